/// <summary>
/// The kinds of battle skill effect SkillCreator builds.
/// </summary>
public enum BSkillEffectType
{
    TAKEPART = 0,       // NPC 난입
    POLYMORPH,
    SUP_UNIT_BATTLE,    // 전투 유닛 스탯 지원
    SUP_UNIT_BODY,      // 유닛 스탯 지원
}

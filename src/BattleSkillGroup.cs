/// <summary>
/// Battle skill group ids (BattleSkillData.groupID) that the code names.
/// </summary>
public enum BattleSkillGroup
{
    ChrGuard_hPower = 1,    // 전술지능A
}

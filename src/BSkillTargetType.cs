/// <summary>
/// Whether a battle skill asks the player to pick a camp (TARGET_CAMP) or needs no pick (NONE).
/// </summary>
public enum BSkillTargetType
{
    NONE = 0,
    TARGET_CAMP,
}

/// <summary>
/// A character's part in the day's battle: none, supported by the player, or left unsupported.
/// </summary>
public enum BattleInfo
{
    NoBattle = 0,
    NonBattle = NoBattle,
    FriendlySupport,
    NoSupport,
}

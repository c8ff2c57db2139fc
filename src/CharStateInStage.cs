/// <summary>
/// Where a character stands in the stage. Saves keep it as an int (curState), so the order is the
/// saved one.
/// </summary>
public enum CharStateInStage
{
    Alive = 0,      // 필드 위
    Staying,        // 여관 투숙 중
    BreakAway,      // 이탈
    Dead,
}

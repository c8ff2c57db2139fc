/// <summary>
/// Values skip 1 and 5, so the grades are not contiguous indices.
/// </summary>
public enum WinRateGrade
{
    MUSTLOSE = 0,    // 확정 패배
    WEAK = 2,    // 고전함
    EQUAL = 3,    // 동등함
    STRONG = 4,    // 우위에 있음
    MUSTWIN = 6,    // 확정 승리
}

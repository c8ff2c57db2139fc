/// <summary>
/// Story chapters done so far; the value is the chapter (theme) number that callers compare with.
/// </summary>
public enum ChapProgress
{
    CHAP_01 = 1,
    CHAP_02,
    CHAP_03,
    CHAP_04,
    CHAP_05,
    CHAP_06,
}

/// <summary>
/// Title pool kinds; the zero default is COMMON, while NOTUSE is 99.
/// </summary>
public enum TitlePoolType
{
    NOTUSE    = 99,
    COMMON    = 0,

    EXCEPT_JOB = 1,
}

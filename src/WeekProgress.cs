/// <summary>
/// Month progress runs NOT_BEGIN, WEEK1 to WEEK4 as 1 to 4, then DONE.
/// </summary>
public enum WeekProgress
{
    NOT_BEGIN = 0,

    WEEK1 = 1,
    WEEK2 = 2,
    WEEK3 = 3,
    WEEK4 = 4,

    DONE = 5,
}

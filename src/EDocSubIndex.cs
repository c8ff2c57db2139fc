/// <summary>
/// Sections of the rulebook, in the order of its pages.
/// </summary>
public enum EDocSubIndex
{
    Main = 0,
    GuestBook = 1,
}

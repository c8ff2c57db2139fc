/// <summary>
/// Pointer sides; BOTTOM is 0 and the default, LEFT is -1, TOP is 2.
/// </summary>
public enum TutorialPointerType
{
    TOP             = 2,
    LEFT            = -1,
    BOTTOM          = 0,
    RIGHT           = 1
}

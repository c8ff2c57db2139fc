/// <summary>
/// Media formats a tutorial file can take; IMAGE, 0, is the default.
/// </summary>
public enum TutorialFileFormat
{
    IMAGE           = 0,
    SPINE           = 1,
    VIDEO           = 2
}

/// <summary>
/// Toast message kinds numbered from 0; the default value is None.
/// </summary>
public enum ToastMsgType
{
    None            = 0,
    Default         = 1,
    Alert           = 2,
    Inform          = 3,
}

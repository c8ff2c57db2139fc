/// <summary>
/// State of one battle skill effect: Normal until its skill is reserved, then Ready.
/// </summary>
public enum BSE_State
{
    Normal = 0,
    Ready,
}

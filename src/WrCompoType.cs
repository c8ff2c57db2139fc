/// <summary>
/// No member is 0, so default(WrCompoType) matches no named value.
/// </summary>
public enum WrCompoType
{
    SKILL               = 1,
    ROOM                = 2,
    FACIL               = 3,
    STAFF               = 4,
}

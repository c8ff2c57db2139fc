/// <summary>
/// default(WrCompoType) is DIRECT_SPAWN (0), a name nothing uses.
/// </summary>
public enum WrCompoType
{
    SKILL               = 1,
    ROOM                = 2,
    FACIL               = 3,
    STAFF               = 4,

    // The copy that stood in TimeXData_Enums.cs, kept with its numbers; nothing names them.
    NONE = -1,

    DIRECT_SPAWN = 0,
    ADD_GOLD,
    ADD_MATERIAL,
    ADD_WISPIE
}

/// <summary>
/// NONE is -1, so default(WorkerType) is WISPIE, not NONE.
/// </summary>
public enum WorkerType
{
    // Kept in ascending order (NONE last) with the main name first in each value, so ToString
    // gives WISPIE, SARA, BUTTER, BAMI and MAY. SUPPORTER..ADVERT are the names of the copy that
    // stood in TimeXData_Enums.cs, with its numbers; nothing uses them.
    WISPIE              = 0,
    WISP                = WISPIE,
    SUPPORTER           = 0,
    SARA                = 1,
    LABOR               = SARA,     // LABOR..MERCHANT: the four staff, as Worker.cs names them
    PORTER              = 1,
    BUTTER              = 2,
    SCOUT               = BUTTER,
    TRAINER             = 2,
    BAMI                = 3,
    MECHANIC            = BAMI,
    ADVERT              = 3,
    MAY                 = 4,
    MERCHANT            = MAY,
    VILLAGE             = MAY,      // the last staff: callers loop SARA..VILLAGE and SARA..MERCY
    MERCY               = MAY,
    FIGHTER             = 5,
    HERO                = 6,
    NONE                = -1,
}

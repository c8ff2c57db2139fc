/// <summary>
/// NONE is -1, so default(WorkerType) is WISPIE, not NONE.
/// </summary>
public enum WorkerType
{
    WISPIE              = 0,
    SARA                = 1,
    BUTTER              = 2,
    BAMI                = 3,
    MAY                 = 4,
    NONE                = -1,
}

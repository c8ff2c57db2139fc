/// <summary>
/// Pairs an event with a state and four workers, each kept as its own type and cost fields rather
/// than an array; a zeroed value reads NORMAL, not NONE, and its worker types read WISPIE.
/// </summary>
public struct TlcWorkerInfo
{
    public TlcEventType eventType;
    public string eventName;    // 날개 명

    public TlcWorkerState tlcWorkerState;

    // 캐릭터 정보 ( 4명 )
    public WorkerType workerType1;
    public int workerCost1;

    public WorkerType workerType2;
    public int workerCost2;

    public WorkerType workerType3;
    public int workerCost3;

    public WorkerType workerType4;
    public int workerCost4;
}
public enum TlcWorkerState
{
    NORMAL = 0,
    SELECTED = 1,
    RESERVED = 2,
    USING = 3,
    NONE = 4,          // NULL 데이터
}

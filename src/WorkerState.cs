/// <summary>
/// Implicit values are SELECTED 1, RESERVED 2 and USING 3, the same as the first four
/// TlcWorkerState values.
/// </summary>
public enum WorkerState
{
    NORMAL = 0,        // 선택 대기 상태
    SELECTED,          // 선택 된 상태
    RESERVED,          // 스킬 선택 상태 이기 때문에 스킬 선택 화면 출력 중
    USING,
}

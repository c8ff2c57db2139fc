/// <summary>
/// Describes one event entry for display, with its type, UI state, name and icon file; TlcEventType
/// lists the event kinds.
/// </summary>
public struct TlcEventInfo
{
    public TlcEventType eventType;
    public CommonUIState uiState;
    public string eventName;    // 날개 명
    public string iconName;     // 날개 아이콘 파일
}
public enum TlcEventType
{
    Weather = 0,
    HpnCase = 1,
    HpnItem = 2,
    Skill = 3 ,
}

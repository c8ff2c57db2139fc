using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Inn event row naming the dialogue and the callbacks run before and after it.
/// </summary>
public class InnEventData
{
    public string uName;
    public string strTitle;
    public EventLoc eventLocation;
    public bool isRepeatable;
    public string dialogueName;
    public string prevCallbackName; // 이벤트 게시 전에 실행해 주어야 하는 CallbackFunc
    public string endCallbackName; // 이벤트 후 실행해 주어야 하는 CallbackFunc
    public bool isCollection; // Page Design-Change
    public sbyte themeNum; // 관련 시나리오 정보 Count
}

/*
 * Holds the event type and UI state of one event entry in a timeline cell. Select and Reserve
 * record the type and mark the item Disabled, while FirmUpUsing records it and marks it Using.
 */
using UnityEngine;
using UnityEngine.UI;

//* 이벤트 항목으로서 사용된다.
public class TimelineCellEventItem : MonoBehaviour
{
    #region Fields
    CommonUIState _eventItemState;
    TlcEventType _eventType;
    #endregion

    #region Properties
    public CommonUIState EventItemState
    {
        get { return _eventItemState; }
    }

    public TlcEventType EventType
    {
        get { return _eventType; }
    }
    #endregion

    #region Method

    #region
    /// <summary>
    /// Only stores the new state; nothing else in this class reacts to the change.
    /// </summary>
    void ChangeState(CommonUIState targetState, bool refreshUI)
    {
        this._eventItemState = targetState;
    }
    #endregion

    #region Select, Reserve, Firm : Event Type is set
    public void Select(TlcEventInfo eventInfo, bool refreshUI)
    {
        this._eventType = eventInfo.eventType;
        ChangeState(CommonUIState.Disabled, refreshUI);
    }

    public void Reserve(TlcEventInfo eventInfo, bool refreshUI)
    {
        this._eventType = eventInfo.eventType;
        ChangeState(CommonUIState.Disabled, refreshUI);
    }

    public void FirmUpUsing(TlcEventInfo eventInfo, bool refreshUI)
    {
       this._eventType = eventInfo.eventType;
       ChangeState(CommonUIState.Using, refreshUI);
    }
    #endregion

    #region soft reset : Event Type is not changed
    public void SetState(TlcEventInfo eventInfo, bool refreshUI)
    {
        // Weather, HpnCase and HpnItem all go to FirmUpUsing, which also sets the event type. For
        // any other type the item's type and state stay as they were.
        switch (eventInfo.eventType)
        {
            case TlcEventType.Weather:
                // 날씨
                this.FirmUpUsing(eventInfo, refreshUI);
                break;
            case TlcEventType.HpnCase:
                // 이벤트
                this.FirmUpUsing(eventInfo, refreshUI);
                break;
            case TlcEventType.HpnItem:
                // 이벤트
                this.FirmUpUsing(eventInfo, refreshUI);
                break;
            default:
                break;
        }
    }
    #endregion

    #endregion
}

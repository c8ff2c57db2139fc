/*
 * Draws one timeline cell event icon from a TlcEventInfo. It picks the sprite by event type and
 * the tint by UI state, and it keeps the event name so UITimelineCellEvents can find this item
 * again.
 */
using UnityEngine;

public class UITimelineCellEventItem : MonoBehaviour
{
    [SerializeField] private UISprite _eventTypeImg;
    private string _imgNamePrefix = "common_shape_";
    private string _eventName;
    public string EventName { get { return _eventName; } }

    // UITimelineCellEventItem의 이미지를 설정
    public void SetEventIcon(TlcEventInfo info)
    {
        TlcEventType iconType = info.eventType;
        CommonUIState iconColorType = info.uiState;
        string iconShapeType = "roundedbox";
        // The name is stored before the sprite null check, so lookups by EventName still work when
        // no sprite is assigned.
        _eventName = info.eventName;

        if (_eventTypeImg == null)
        {
            return;
        }

        string eventImgName;
        Color eventImgColor;
        switch (iconType)
        {
            default:
            case TlcEventType.Weather:
            case TlcEventType.HpnItem:
            case TlcEventType.Skill:
                eventImgName = _imgNamePrefix + iconShapeType;
                break;
            // Happening cases get their own sprite; every other type, unknown ones included,
            // shares the prefix-plus-shape name.
            case TlcEventType.HpnCase:
                eventImgName = "timeline_event_default";
                break;
        }
        _eventTypeImg.spriteName = eventImgName;

        switch (iconColorType)
        {
            default:
            case CommonUIState.Enabled:
                eventImgColor = Color.white;
                break;
            // Disabled is the only state with its own tint; Reserved, None and every other state
            // fall to the default branch and draw white, like Enabled and Using.
            case CommonUIState.Disabled:
                eventImgColor = new Color(100f / 255, 198f / 255, 0f / 255, 100f);
                break;
            case CommonUIState.Using:
                eventImgColor = Color.white;
                break;
        }
        _eventTypeImg.color = eventImgColor;

    }
}

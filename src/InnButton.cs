/*
 * While the pointer hovers, highlights the inn sprite's outline and shows a tooltip with both
 * camps' current and maximum capacity, then restores everything on exit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InnButton : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _sprite;

    private void SetOutlineColor(float fAlpha)
    {
        // Renderer.material gives this renderer its own material instance, so only this sprite's
        // outline changes. The value read here is replaced by fAlpha.
        float newValue = _sprite.material.GetFloat("_OutlineAlpha");
        newValue = fAlpha;
        _sprite.material.SetFloat("_OutlineAlpha", newValue);
    }

    private void Awake()
    {
        CreateEventTrigger();
    }

    private void CreateEventTrigger()
    {
        // Needs an EventTrigger component on the same object, to which both entries are added
        // during Awake.
        EventTrigger eventTrigger = GetComponent<EventTrigger>();

        EventTrigger.Entry pointerEnter = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter
        };
        pointerEnter.callback.AddListener((data) => OnPointerEnterDelegate((PointerEventData)data));
        eventTrigger.triggers.Add(pointerEnter);

        EventTrigger.Entry pointerExit = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit
        };
        pointerExit.callback.AddListener((data) => OnPointerExitDelegate((PointerEventData)data));
        eventTrigger.triggers.Add(pointerExit);
    }

    /// <summary>
    /// The hover effects apply only while the stage's execute action button is enabled and the
    /// pointer is not over UI, so the inn does not highlight underneath panels.
    /// </summary>
    private void OnPointerEnterDelegate(PointerEventData data)
    {
        // check executeAction button state.
        if (!StageView.Instance.executeActionButton.IsEnabled)
        {
            return;
        }
        // check mouse hit UI "raycast checking"
        if (UICamera.Raycast(UnityEngine.InputSystem.Mouse.current.position.ReadValue()))
        {
            return;
        }

        SetOutlineColor(0.8f);
        
        // The world position goes to viewport coordinates and back through the UI camera, then is
        // raised by 0.09 so the tooltip sits above the inn.
        Vector3 v = UnityEngine.Camera.main.WorldToViewportPoint(transform.position);
        v = UICamera.mainCamera.ViewportToWorldPoint(v) + new Vector3(0, 0.09f, 0);

        int mouCur = InnManagerOnStage.Instance.CampStat_Mou.CurCapacity,
            mouMax = InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity,
            seaCur = InnManagerOnStage.Instance.CampStat_Sea.CurCapacity,
            seaMax = InnManagerOnStage.Instance.CampStat_Sea.MaxCapacity;
        // The Sea counts come first, then the Mou counts, separated by a colored bar.
        string strTxt = $"{Localization.Get("STRSYS_UI_COMMON_BTN_TODAYLOG")}\n" +
            $"<sprite index=4> {seaCur}/{seaMax} " +
            $"<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Brown400)}>|</color> " +
            $"<sprite index=4> {mouCur}/{mouMax}";

        CommonToolTip.Instance.Show(strTxt, v);

        MouseControl.SetCursor(MouseCursorType.Clickable);
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        // The exit handler resets without checking any condition, which also covers hovers that
        // were skipped.
        SetOutlineColor(0);
        CommonToolTip.Instance.Hide();
        MouseControl.SetToDefault();
    }
}

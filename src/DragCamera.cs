/*
 * Forwards pointer events and Input System actions to a CameraControl and sets the mouse cursor.
 * Pointer down and drag are ignored when UICamera.Raycast finds an NGUI element under the mouse.
 * FixedUpdate polls the scroll wheel, Pan and PanY actions and turns them into Scroll calls while
 * no popup is open.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class DragCamera : MonoBehaviour, IPointerEnterHandler,
                                          IPointerExitHandler,
                                          IPointerDownHandler,
                                          IPointerUpHandler,
                                          IDragHandler
{
    public CameraControl mainCameraControl;

    /// <summary>
    /// Scroll amount for a full pan stick or key deflection.
    /// </summary>
    static float amountKeyScroll = 3.5f;



    // Use this for initialization
    void Start()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Over UI, or while a gamepad is the current device, the default cursor is shown;
        // otherwise the open hand is shown.
        if (UICamera.Raycast(Mouse.current.position.ReadValue()) || Managers.Instance.IsCurrentDeviceGamepad)
        {
            MouseControl.SetCursor(MouseCursorType.Default);
            return;
        }

        MouseControl.SetCursor(MouseCursorType.Hand);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (UICamera.Raycast(Mouse.current.position.ReadValue())) return;        

        mainCameraControl.Press(true);
        MouseControl.SetCursor(MouseCursorType.HandGrab);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Release is sent before the UI check, so a drag that ends over UI still releases the
        // camera.
        mainCameraControl.Press(false);

        if (UICamera.Raycast(Mouse.current.position.ReadValue()) || Managers.Instance.IsCurrentDeviceGamepad)
            return;        
        
        MouseControl.SetCursor(MouseCursorType.Hand);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (UICamera.Raycast(Mouse.current.position.ReadValue())) return;

        if (base.enabled && NGUITools.GetActive(gameObject) && mainCameraControl != null && mainCameraControl.enabled)
        {
            mainCameraControl.Drag(eventData.delta);
            MouseControl.SetCursor(MouseCursorType.HandGrab);
        }
    }

    void FixedUpdate()
    {
        // Any open popup of either kind blocks all camera scrolling from this component.
        if (PopupBase.Popups.Count != 0 || FunctionPopupBase.Popups.Count != 0) return;

        if (Managers.Instance == null) 
            return;
        
        if (base.enabled && NGUITools.GetActive(gameObject) && mainCameraControl != null && mainCameraControl.enabled)
        {
            // ScrollWheel 체크
            var scrollWheel = Managers.Instance.InputActions.FindActionMap("UI").FindAction("ScrollWheel").ReadValue<Vector2>();
            if (scrollWheel.y != 0)
            {
                // Wheel values are quartered, so a wheel y of 120 scrolls by 30.
                mainCameraControl.Scroll(scrollWheel.y * 0.25f);
            }
        }

        var pan = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").ReadValue<Vector2>();
        // Uses a 0.1 deadzone, and a full pan up gives Scroll(3.5); Scroll itself still ignores
        // input when scrolling is off for the current phase.
        if (pan.magnitude > 0.1f) 
            mainCameraControl.Scroll(amountKeyScroll * pan.y);

        if (Joystick.current != null)
        {
            float cameraPan = Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanY").ReadValue<float>();
            if (Mathf.Abs(cameraPan) > 0.1f)
                mainCameraControl.Scroll(amountKeyScroll * -cameraPan);
        }
    }
}

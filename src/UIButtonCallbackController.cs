/*
 * Forwards NGUI hover, click and release messages on this collider to callbacks set by other code;
 * each setter replaces the previous callback, and unset ones are skipped.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIButtonCallbackController : MonoBehaviour
{
    private Action _callbackClick; 
    private Action _callbackHover;
    private Action _callbackMouseOut;

    public void SetCallbackClick(Action action)
    {
        _callbackClick = action;
    }
    
    public void SetCallbackHover(Action action)
    {
        _callbackHover = action;
    }
    
    public void SetCallbackMouseOut(Action action)
    {
        _callbackMouseOut = action;
    }

    private void OnHover(bool isHover)
    {
        if (isHover)
        {
            _callbackHover?.Invoke();
        }
        else
        {
            _callbackMouseOut?.Invoke();
        }
    }

    private void OnClick()
    {
        _callbackClick?.Invoke();
        // Every click also runs the mouse-out callback, after the click callback.
        _callbackMouseOut?.Invoke();
    }
    
    private void OnRelease()
    {
        var btn = GetComponent<UIButton>();
        if (btn != null)
        {
            // Returns a sibling UIButton to Normal on release; false lets it transition rather
            // than snap.
            btn.SetState(UIButtonColor.State.Normal, false);
        }
    }

}

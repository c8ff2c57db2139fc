/*
 * Runs its onClick delegates when NGUI sends OnClick, setting the static current to this button
 * for the length of the call.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISimpleButton : MonoBehaviour
{
    // Whether the button component is enabled and can be clicked
    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected virtual void OnClick()
    {
        // A click is ignored when the button is disabled, when another button is mid-dispatch, or
        // for touch IDs -2 and -3.
        if (current == null && isEnabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public static UISimpleButton current;
}

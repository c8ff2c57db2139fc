/*
 * Gates NGUI key navigation behind a shared availability check, so arrow keys, shift keys, clicks
 * and hover do nothing while popups, dialogue or certain stage phases are active.
 * IsNavigationAvailable is the gate: while it returns false, OnNavigate, OnClick and OnHover clear
 * NGUI's hovered and selected objects. When navigation is allowed, OnNavigate and OnKey look up
 * the neighbour in the chosen direction and move the hover state to it. A static frame stamp on
 * UIKeyNavigation limits this to one move per frame across all instances.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class UIKeyNavigationIfNotDialogue : UIKeyNavigation
{
    /// <summary>
    /// Keep track of which object now has the selection (hover state).
    /// </summary>

    public virtual void OnNavigate(KeyCode key)
    {
        //Avoid null issue when launch editor
        if(!IsNavigationAvailable())
        {
            // Both hovered and selected are cleared, so no highlight stays on screen behind a
            // popup or dialogue.
            UICamera.hoveredObject = null;
            UICamera.selectedObject = null;
            return;
        }
        
        if(UIPopupList.isOpen)
            return;

        // mLastFrame is static and shared by every navigation component, so only the first handler
        // in a frame acts. For example, if two components get the same key in frame 120, the
        // second one sees 120 and returns.
        if (UIKeyNavigation.mLastFrame == Time.frameCount) return;
        UIKeyNavigation.mLastFrame = Time.frameCount;
        GameObject target = null;

        switch (key)
        {
            case KeyCode.LeftArrow:
            target = GetLeft();
            break;

            case KeyCode.RightArrow:
            target = GetRight();
            break;

            case KeyCode.UpArrow:
            target = GetUp();
            break;

            case KeyCode.DownArrow:
            target = GetDown();
            break;
        }

        // Nothing happens when there is no neighbour in that direction or the neighbour is this
        // object. Only the hover moves; the selection is left as it is.
        if (target != null && target != gameObject)
        {
            UICamera.hoveredObject = target;

            // The sound depends on whether any gamepad is connected, not on which device sent the
            // key.
            if(Gamepad.current != null)
                SoundManager.Instance.PlaySoundByName("sfx_key_navigate", 0f);
        }
    }

    /// <summary>
    /// Shift keys move the selection: right shift goes down, left shift goes up.
    /// </summary>

    public virtual void OnKey(KeyCode key)
    {
        //Avoid null issue when launch editor
        if(!IsNavigationAvailable())
            return;

        if(UIPopupList.isOpen)
            return;

        // This uses the same frame stamp as OnNavigate, so a shift key and an arrow key in one
        // frame result in only one move.
        if (UIKeyNavigation.mLastFrame == Time.frameCount) return;
        UIKeyNavigation.mLastFrame = Time.frameCount;
        GameObject target = null;

        switch (key)
        {
            case KeyCode.RightShift:
            target = GetDown();
            break;

            case KeyCode.LeftShift:
            target = GetUp();
            break;
        }

        if (target != null && target != gameObject)
        {
            UICamera.hoveredObject = target;

            if(Gamepad.current != null)
                SoundManager.Instance.PlaySoundByName("sfx_key_navigate", 0f);
        }
    }

    /// <summary>
    /// OnClick event from NGUI.
    /// </summary>
    protected virtual void OnClick()
    {
        //Avoid null issue when launch editor
        if(!IsNavigationAvailable())
        {
            UICamera.hoveredObject = null;
            UICamera.selectedObject = null;
            return;
        }

        // Hover jumps to the inherited onClick target only when that object is active.
        if (NGUITools.GetActive(onClick))
        {
            UICamera.hoveredObject = onClick;
        }
    }

    
    /// <summary>
    /// OnHover only clears the state when navigation is blocked and does nothing otherwise.
    /// </summary>
    protected virtual void OnHover()
    {
        //Avoid null issue when launch editor
        if(!IsNavigationAvailable())
        {
            UICamera.hoveredObject = null;
            UICamera.selectedObject = null;
            return;
        }
    }

    public bool IsNavigationAvailable()
    {
        // The checks run in order and the first match returns false. Function popups block only a
        // gamepad, while any other popup blocks every device.
        if(FunctionPopupBase.Popups.Count > 0 && Managers.Instance.IsCurrentDeviceGamepad)
            return false;
        if(PopupBase.Popups.Count > 0)
            return false;
        if(DialoguePortraitPopup.Instance.isEnd == false)
            return false;
        // The phase checks apply only in the stage view.
        if(ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            if( PhaseManager.Instance.CurrentType == PhaseType.SetupTurn ||
                PhaseManager.Instance.CurrentType == PhaseType.PreNotice)
                    return false;
            // During the Move phase, skill mode blocks navigation only for a gamepad.
            if( PhaseManager.Instance.CurrentType == PhaseType.Move && 
                StageView.Instance.IsOnSkillMode &&
                Managers.Instance.IsCurrentDeviceGamepad)
                    return false;
        }

        return true;
    }
}

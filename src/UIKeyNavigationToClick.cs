/*
 * Key navigation that "clicks" its way along: moving onto another UIKeyNavigationToClick sends it
 * OnPress(true) and hovers it. The component adds itself to the inherited list on enable. It also
 * starts StartColliderEnabled(0.01f), except while the topmost popup is a DifficultyPopup or while
 * a view type above 100 has dialogue running.
 */
using UnityEngine;

/// <summary>
/// Navigation script that also triggers a button's OnPress function.
/// </summary>

public class UIKeyNavigationToClick : UIKeyNavigation
{
    /// <summary>
    /// Because the flag is not serialized, every instance starts with false.
    /// </summary>
    [System.NonSerialized]
    private bool mStarted = false;

    protected virtual void OnEnable() 
    {
        list.Add(this);
        
        // These are the same two guards as in Start. When either applies, the coroutine is
        // skipped, but the list registration above has already happened.
        if(PopupBase.Popups.Count > 0 && PopupBase.LastPopup.GetComponent<DifficultyPopup>() != null)
            return;
        if((int)ViewLoader.Instance.CurrentViewType > 100 && DialoguePortraitPopup.Instance.isEnd == false)
            return;

        // On first activation OnEnable runs before Start while mStarted is false, so Start
        // launches the coroutine instead. On later re-enables OnEnable launches it, which gives
        // one launch per activation.
        if (mStarted)
        StartCoroutine(StartColliderEnabled(0.01f));
    }

    void Start()
    {
        mStarted = true;

        if(PopupBase.Popups.Count > 0 && PopupBase.LastPopup.GetComponent<DifficultyPopup>() != null)
            return;
        if((int)ViewLoader.Instance.CurrentViewType > 100 && DialoguePortraitPopup.Instance.isEnd == false)
            return;

        StartCoroutine(StartColliderEnabled(0.01f));
    }

    /// <summary>
    /// Keep track of which object now has the selection (hover state).
    /// </summary>
    public virtual void OnNavigate(KeyCode key)
    {
        if (UIPopupList.isOpen) return;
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

        if (target != null && target != gameObject)
        {
            if (target.GetComponent<UIKeyNavigationToClick>() != null)
            {
                // The target gets OnPress(true) as if it had been pressed, then becomes hovered.
                UICamera.Notify(target, "OnPress", true);
                UICamera.hoveredObject = target;
            }
            else
            {
                // A target without this component is hovered only while the topmost popup is a
                // DifficultyPopup; otherwise the hover stays where it was.
                if(PopupBase.Popups.Count > 0 && PopupBase.LastPopup.GetComponent<DifficultyPopup>() != null)
                    UICamera.hoveredObject = target;
            }
        }
    }
}

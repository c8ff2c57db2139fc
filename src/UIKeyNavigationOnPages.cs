/*
 * Turns arrow-key navigation into four lists of NGUI EventDelegate callbacks set in the inspector,
 * one list per direction. A UIKeyNavigation must be on the same object. Unlike the other
 * navigation handlers, there is no frame guard or popup check here.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIKeyNavigation)) ]
public class UIKeyNavigationOnPages : MonoBehaviour
{
    public List<EventDelegate>  onEventLeft = new List<EventDelegate>();
    public List<EventDelegate>  onEventRight = new List<EventDelegate>();
    public List<EventDelegate>  onEventUp = new List<EventDelegate>();
    public List<EventDelegate>  onEventDown = new List<EventDelegate>();

    /// <summary>
    /// Any key other than the four arrows is ignored, and each list runs its delegates in order.
    /// </summary>
    public void OnNavigate(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.LeftArrow:
            EventDelegate.Execute(onEventLeft);
            break;

            case KeyCode.RightArrow:
            EventDelegate.Execute(onEventRight);
            break;

            case KeyCode.UpArrow:
            EventDelegate.Execute(onEventUp);
            break;

            case KeyCode.DownArrow:
            EventDelegate.Execute(onEventDown);
            break;
        }
    }
}

/*
 * One row of the replayable-dialogue list. SetDiagItem stores an event and enables the row's
 * button, SetDisabled clears it, and a click starts the stored event's dialogue again at its
 * location.
 */
using UnityEngine;

public class UICollectionDiagItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UIButton _btnStartDiag;

    private InnEventData _refEventData;

    public void SetDiagItem(string strTitle, InnEventData eventData)
    {
        _labelTitle.text = strTitle;

        _refEventData = eventData;

        _btnStartDiag.isEnabled = true;
        gameObject.SetActive(true);
    }

    public void ClickToStartDialogue()
    {
        // Disabled rows hold null, so a click on them does nothing.
        if (_refEventData != null)
        {
            DialoguePortraitPopup.Instance.BeginForReplay(_refEventData.dialogueName, _refEventData.eventLocation, null, null);
        }
    }

    public void SetDisabled()
    {
        _refEventData = null;

        _btnStartDiag.isEnabled = false;
    }
}

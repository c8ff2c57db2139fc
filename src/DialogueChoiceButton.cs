using UnityEngine;

/// <summary>
/// One answer of a player node. Clicking it makes it the node's chosen comment and moves the
/// dialogue on along that answer.
/// </summary>
public class DialogueChoiceButton : MonoBehaviour
{
    [SerializeField] private UILabel _labelChoice;

    private int _choiceIndex;

    public void SetText(int choiceIndex, string choiceText)
    {
        _choiceIndex = choiceIndex;
        _labelChoice.text = choiceText;
    }

    /// <summary>
    /// OnClick event from NGUI.
    /// </summary>
    private void OnClick()
    {
        if (!DialogueManager.isActive)
            return;

        // DialogueManager.Next follows the link of the comment at commentIndex on a player node.
        DialogueManager.nodeData.commentIndex = _choiceIndex;
        DialoguePortraitPopup.Instance.Interact();
    }
}

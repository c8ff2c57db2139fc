/*
 * Turns this navigation component off while any function popup is open and back on when the popup
 * list is empty. It does this by listening to FunctionPopupBase.OnListChange from Awake until
 * OnDestroy. FocusBackToRefSkillBtn moves hover back to the linked skill card.
 */
using UnityEngine;

public class UIKeyNavigationOnDeleteBtn : UIKeyNavigation
{
    public UIMoveSkillCard RefUISkillCard;
    
    void Awake() 
    {
        FunctionPopupBase.OnListChange += OnFunctionPopupChanged;
    }

    /// <summary>
    /// Unsubscribing keeps the static event from calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        FunctionPopupBase.OnListChange -= OnFunctionPopupChanged;
    }

    public void FocusBackToRefSkillBtn()
    {
        if(RefUISkillCard != null)
            UICamera.hoveredObject = RefUISkillCard.gameObject;
    }

    private void OnFunctionPopupChanged()
    {
        if(FunctionPopupBase.Popups.Count > 0)
        {
            this.enabled = false;
            return;
        }

        this.enabled = true;
    }
}

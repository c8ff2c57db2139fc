using UnityEngine.InputSystem;

/// <summary>
/// The credits, opened over the current scene from the title or the system menu; Cancel or the back
/// button returns to the view they were opened from.
/// </summary>
public class CreditView : ViewBase
{
    public override ViewType ViewType => ViewType.CreditView;

    public override void OnLoad(int paramKeyInt = -1)
    {
    }

    public override void OnEnter()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    /// <summary>The back button; ignored until the view has entered.</summary>
    public void ClickBack()
    {
        if (IsEntered) ViewLoader.Instance.LoadPrevView();
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        ClickBack();
    }
}

using System;
using UnityEngine.InputSystem;

/// <summary>
/// The settings popup; its controls are laid out in the prefab. Cancel closes it when it is the
/// topmost popup.
/// </summary>
public class SettingsPopup : FunctionPopupBase
{
    private static SettingsPopup _instance;
    public static SettingsPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<SettingsPopup>("Prefabs/UI/Popups/SettingsPopup", null);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Starts hidden; Show opens it.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // A question asked over the settings takes the key first.
        if (PopupBase.Popups.Count > 0 || LastPopup != this) return;
        Close();
    }
}

using UnityEngine;

/// <summary>
/// Asks a question with a title, a message and an optional sub message, and hands the button
/// pressed (Ok or Cancel) to the callback. Every Show returns null if the prefab fails to load.
/// </summary>
public class OkCancelPopup : PopupBase
{
    private const string PrefabPath = "Prefabs/UI/Popups/OkCancelPopup";

    [SerializeField] private UILabel _titleText;
    [SerializeField] private UILabel _descText;
    [SerializeField] private UILabel _descSubText;

    [SerializeField] private GameObject _okBtn_default;
    [SerializeField] private UILabel _okText_default;
    /// <summary>
    /// Ok button drawn as a warning, for choices such as quitting.
    /// </summary>
    [SerializeField] private GameObject _okBtn_negative;
    [SerializeField] private UILabel _okText_negative;
    [SerializeField] private GameObject _cancelBtn;
    [SerializeField] private UILabel _cancelText;

    [SerializeField] private UIGrid _gridBtns;

    public static OkCancelPopup Show(string title, string desc, string ok, string cancel, PopupCloseCallback callback = null)
    {
        return Open(title, desc, "", ok, cancel, false, callback);
    }

    public static OkCancelPopup ShowWithDescsub(string title, string desc, string descSub, string ok, string cancel, PopupCloseCallback callback = null)
    {
        return Open(title, desc, descSub, ok, cancel, false, callback);
    }

    public static OkCancelPopup ShowWithNegativeBtn(string title, string desc, string ok, string cancel, PopupCloseCallback callback = null)
    {
        return Open(title, desc, "", ok, cancel, true, callback);
    }

    /// <summary>
    /// A notice with the one button; closing it by any means gives the callback.
    /// </summary>
    public static OkCancelPopup ShowOnlyConfirmBtn(string title, string desc, string ok, PopupCloseCallback callback = null)
    {
        return Open(title, desc, "", ok, null, false, callback);
    }

    private static OkCancelPopup Open(string title, string desc, string descSub, string ok, string cancel, bool isNegative, PopupCloseCallback callback)
    {
        var popup = Show<OkCancelPopup>(PrefabPath, callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, desc, descSub, ok, cancel, isNegative);
        return popup;
    }

    private void Init(string title, string desc, string descSub, string ok, string cancel, bool isNegative)
    {
        _titleText.text = title;
        _descText.text = desc;
        _descSubText.text = descSub;
        _descSubText.gameObject.SetActive(!string.IsNullOrEmpty(descSub));

        _okBtn_default.SetActive(!isNegative);
        _okBtn_negative.SetActive(isNegative);
        (isNegative ? _okText_negative : _okText_default).text = ok;

        // Without a cancel text the popup has the Ok button only.
        _cancelBtn.SetActive(cancel != null);
        _cancelText.text = cancel ?? "";

        _gridBtns.Reposition();
    }
}

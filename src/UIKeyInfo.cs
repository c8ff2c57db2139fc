using UnityEngine;

/// <summary>
/// Shows the key bound to an input action of the "UI" map (e.g. Num3) beside a card or button.
/// With the Compose modifier it shows Compose's key too, as holding Compose sends the number keys
/// to the happening cards.
/// </summary>
public class UIKeyInfo : MonoBehaviour
{
    [SerializeField] private UILabel _labelKey;

    private string _actionName = "";
    private bool _withCompose;

    private void OnEnable()
    {
        UpdateLabel();
    }

    /// <summary>
    /// An empty name clears the label.
    /// </summary>
    public void SetActionName(string actionName, bool withCompose = false)
    {
        _actionName = actionName ?? "";
        _withCompose = withCompose;
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (_labelKey == null) return;
        if (_actionName == "" || Managers.Instance == null || Managers.Instance.InputActions == null)
        {
            _labelKey.text = "";
            return;
        }

        var map = Managers.Instance.InputActions.FindActionMap("UI");
        string key = map.FindAction(_actionName).GetBindingDisplayString();
        _labelKey.text = _withCompose ? map.FindAction("Compose").GetBindingDisplayString() + "+" + key : key;
    }
}

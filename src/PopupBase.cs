using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Modal popup made from a prefab under the popup layer. It stays in Popups until Ok or Cancel
/// closes it with that result; the topmost one also takes the Cancel key.
/// </summary>
public class PopupBase : MonoBehaviour
{
    #region Static

    private static readonly List<PopupBase> _popups = new List<PopupBase>();
    /// <summary>
    /// Open popups; the last entry is the topmost one.
    /// </summary>
    public static List<PopupBase> Popups => _popups;

    public static PopupBase LastPopup => _popups.Count > 0 ? _popups[_popups.Count - 1] : null;

    /// <summary>
    /// Returns null when the prefab has no T or cannot be loaded.
    /// </summary>
    public static T Show<T>(string path, PopupCloseCallback closeCallback) where T : PopupBase
    {
        T prefab = Resources.Load<T>(path);
        if (prefab == null)
        {
            return null;
        }

        GameObject popupObject = Instantiate(prefab.gameObject);
        popupObject.transform.SetParent(PopupLayer.Instance.transform);
        popupObject.transform.localPosition = Vector3.zero;
        popupObject.transform.localScale = Vector3.one;

        T popup = popupObject.GetComponent<T>();
        popup._closeCallback = closeCallback;
        _popups.Add(popup);
        popupObject.SetActive(true);
        return popup;
    }

    /// <summary>
    /// Closes every open popup as cancelled, topmost first (before a scene load).
    /// </summary>
    public static void CleanUpNeedlessPopups()
    {
        for (int i = _popups.Count - 1; i >= 0; i--)
        {
            if (i >= _popups.Count) continue;
            if (_popups[i] == null) _popups.RemoveAt(i);
            else _popups[i].Close(PopupResultType.Cancel);
        }
    }

    #endregion

    private PopupCloseCallback _closeCallback;

    public virtual void Ok()
    {
        Close(PopupResultType.Ok);
    }

    public virtual void Cancel()
    {
        Close(PopupResultType.Cancel);
    }

    /// <summary>
    /// The callback runs after the popup leaves Popups but before the object goes, so it can
    /// still read the popup and open the next one.
    /// </summary>
    protected void Close(PopupResultType result)
    {
        if (!_popups.Remove(this)) return;

        var callback = _closeCallback;
        _closeCallback = null;
        callback?.Invoke(result);

        Destroy(gameObject);
    }

    #region Input

    private void OnEnable()
    {
        var cancel = FindCancelAction();
        if (cancel != null) cancel.performed += OnCancelKey;
    }

    private void OnDisable()
    {
        var cancel = FindCancelAction();
        if (cancel != null) cancel.performed -= OnCancelKey;
    }

    private static InputAction FindCancelAction()
    {
        if (Managers.Instance == null || Managers.Instance.InputActions == null) return null;
        return Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel");
    }

    private void OnCancelKey(InputAction.CallbackContext context)
    {
        if (LastPopup == this) Cancel();
    }

    #endregion
}

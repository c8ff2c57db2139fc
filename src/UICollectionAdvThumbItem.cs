/*
 * Shows one slot in the adventurer thumbnail grid and reports presses back to the list as the
 * slot's index. SetThumbItem either binds a character name and a click callback or, with an empty
 * name, shows a locked thumbnail with the button disabled. SetDisabled and Hide clear the index,
 * name and callback, so a later press does nothing.
 */
using System;
using UnityEngine;

public class UICollectionAdvThumbItem : MonoBehaviour
{
    [SerializeField] private UICharacterThumb _charThumb;
    [SerializeField] private UIButton _btnCharThumb;
    [SerializeField] private GameObject _imgFocus;
    [SerializeField] private GameObject _thumbRoot;
    private int _refIndex = -1;
    private string _refUName = "";
    private System.Action<int> _actionClick;
    public string RefUName => _refUName;
    public void SetThumbItem(int nIndex, string charUName, Action<int> actionClick)
    {
        _refIndex = nIndex;
        _refUName = charUName;

        // An empty name means a locked slot: the thumbnail shows the locked look and the button is
        // disabled.
        if (charUName == "")
        {
            _btnCharThumb.isEnabled = false;
            _charThumb.SetLocked();
        }
        else
        {
            _btnCharThumb.isEnabled = true;
            _charThumb.SetCharacterThumbnailByUName(charUName);
        }
        _actionClick = actionClick;
        gameObject.SetActive(true);
    }

    public void SetDisabled()
    {
        _btnCharThumb.isEnabled = false;
        _refIndex = -1;
        _refUName = "";
        _actionClick = null;
    }

    /// <summary>
    /// With no callback bound the press is ignored; otherwise the callback receives this slot's
    /// index on the page, not a character index.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isPress)
        {
            _actionClick?.Invoke(_refIndex);
        }
    }

    /// <summary>
    /// A focused slot disables its own button and runs its scale tween. Unfocusing stops the tween
    /// and restores scale 1, so the slot does not stay mid-animation.
    /// </summary>
    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
        _btnCharThumb.isEnabled = !isFocused;

        if (isFocused)
        {
            var tween = _thumbRoot.GetComponent<TweenScale>();
            if (tween != null)
                tween.enabled = true;
        }
        else
        {
            var tween = _thumbRoot.GetComponent<TweenScale>();
            if (tween != null)
                tween.enabled = false;
            _thumbRoot.transform.localScale = Vector3.one;
        }
    }

    public void Hide()
    {
        SetDisabled();
        gameObject.SetActive(false);
    }
}

/*
 * One thumbnail slot, used by both the gallery and mementos tabs. SetItem stores a uid, a sprite
 * and a click callback and enables the button. SetDisabled clears them and hides the thumbnail. A
 * press calls the callback with the stored uid.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICollectionGalleryItem : MonoBehaviour
{
    [SerializeField]
    private UIButton _buttonItem;
    [SerializeField]
    private GameObject _imgFocus;
    [SerializeField]
    private UISprite _imgThumb;

    private int _refItemUID;
    public int RefItemUID
    {
        get
        {
            return _refItemUID;
        }
    }

    private Action<int> _actionClick;

    public void SetItem(int refUID, string spriteName, Action<int> actionClick)
    {
        _refItemUID = refUID;

        _imgThumb.spriteName = spriteName;
        _imgThumb.gameObject.SetActive(true);

        _buttonItem.isEnabled = true;

        _actionClick = actionClick;
    }

    public void SetDisabled()
    {
        _buttonItem.isEnabled = false;

        _refItemUID = 0;

        _imgThumb.gameObject.SetActive(false);

        _actionClick = null;
    }

    /// <summary>
    /// Fires on press down, not on release. With no callback set, nothing happens.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            _actionClick?.Invoke(_refItemUID);
        }
    }

    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
    }
}

/*
 * Shows one theme slot: SetThemeItem labels it '#' plus the number (theme 3 reads '#3'), enables
 * the button and stores a callback, and a click passes that number back.
 */
using System;
using UnityEngine;

public class UICollectionThemeItem : MonoBehaviour
{
    [SerializeField] UILabel _labelTitle;
    [SerializeField] UIButton _btnTheme;

    [SerializeField] GameObject _imgFocus;

    private int _refThemeNo = -1;
    private Action<int> _actionClick;

    public void SetThemeItem(int themeNo, Action<int> actionClick) {
        _labelTitle.text = string.Format("#{0}", themeNo);
        _refThemeNo = themeNo;
        _btnTheme.isEnabled = true;

        _actionClick = actionClick;
    }

    public void SetDisabled()
    {
        _btnTheme.isEnabled = false;
        _refThemeNo = -1;

        _actionClick = null;
    }

    // by UIEvent > Click
    public void ClickThemeItem() {
        // After SetDisabled the callback is null, so a click does nothing rather than reporting
        // the -1 number.
        _actionClick?.Invoke(_refThemeNo);
    }

    public void SetFocused(bool isFocused) {
        _imgFocus.SetActive(isFocused);
    }
}

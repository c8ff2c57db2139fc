using System;
using UnityEngine;

/// <summary>
/// Tab button of a menu popup: it knows its tab index, shows whether it is the open tab and runs
/// the callback given in Init when clicked.
/// </summary>
public class UITabButtonOnMenu : MonoBehaviour
{
    [SerializeField] private GameObject _objSelected;
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private Color _colorSelected = Color.white;
    [SerializeField] private Color _colorNormal = Color.grey;

    private int _tabIndex;
    private Action _callbackClick;

    public int TabIndex => _tabIndex;

    public void Init(int tabIndex, Action callbackClick)
    {
        _tabIndex = tabIndex;
        _callbackClick = callbackClick;
    }

    public void Set(bool isSelected)
    {
        _objSelected.SetActive(isSelected);
        _labelTitle.color = isSelected ? _colorSelected : _colorNormal;
    }

    /// <summary>
    /// OnClick event from NGUI.
    /// </summary>
    private void OnClick()
    {
        _callbackClick?.Invoke();
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The rulebook popup, one page per section (EDocSubIndex). It reopens on the section last shown,
/// and Cancel closes it when it is the topmost popup.
/// </summary>
public class UIRulebook : FunctionPopupBase
{
    private static UIRulebook _instance;
    public static UIRulebook Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<UIRulebook>("Prefabs/UI/Popups/UIRulebook", null);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Page per EDocSubIndex, in enum order.
    /// </summary>
    [SerializeField] private List<GameObject> _subPages = new List<GameObject>();

    private EDocSubIndex _curSubIndex = EDocSubIndex.Main;

    /// <summary>
    /// Starts hidden; Show opens it.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);
        for (int i = 0; i < _subPages.Count; i++)
        {
            if (_subPages[i] != null) _subPages[i].SetActive(i == (int)_curSubIndex);
        }
    }

    /// <summary>
    /// Opens the rulebook on that section.
    /// </summary>
    public void Show(EDocSubIndex subIndex)
    {
        _curSubIndex = subIndex;
        Show();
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
        if (PopupBase.Popups.Count > 0 || LastPopup != this) return;
        Close();
    }
}

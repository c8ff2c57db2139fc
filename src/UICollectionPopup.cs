/*
 * Hosts the collection popup and switches among its tabs. Instance loads and parents the popup
 * prefab on first access. Init runs only once: it initialises every tab, gives each tab button its
 * index and a SetMenuTab callback, then hides the popup. Show reopens the last selected tab.
 * SetMenuTab wraps the index, shows one tab and hides the rest. Tab and Cancel input is bound
 * while enabled and ignored while another popup or a dialogue is running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionPopup : FunctionPopupBase
{
    private static UICollectionPopup _instance;
    public static UICollectionPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access under the popup layer; later calls return the same
                // component.
                GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Popups/CollectionPopup"),
                                            Vector3.zero,
                                            Quaternion.identity) as GameObject;

                obj.transform.SetParent(PopupLayer.Instance.gameObject.transform);
                obj.transform.localScale = Vector3.one;

                _instance = obj.GetComponent<UICollectionPopup>();
            }
            return _instance;
        }
    }

    public UICollectionAdventurers tabAdventurers;
    public UICollectionDialogues tabDialogues;
    public UICollectionGallery tabGallery;
    public UICollectionVideo tabVideo;
    public UICollectionMementos tabMementos;

    [SerializeField]
    private UIGrid _tabButtonGrid;
    [SerializeField]
    private List<UITabButtonOnMenu> _tabButtons;

    [SerializeField]
    private TweenPosition _twAppear;

    /// <summary>
    /// Index of the selected tab button. It starts at 0, so the first Show opens the first tab.
    /// </summary>
    private int _currentTab;

    private bool _isAlreadyInitiated = false;

    public override void Show(System.Action callback = null)
    {
        SoundManager.Instance.PlaySoundByName("sfx_window_open", 0f);
        base.Show(callback);

        SetMenuTab(_currentTab);
    }

    public void Init()
    {
        if (_isAlreadyInitiated)
        {
            return;
        }

        tabAdventurers.Init();
        tabDialogues.Init();
        tabGallery.Init();
        tabVideo.Init();
        tabMementos.Init();

        for (int i = 0; i < _tabButtons.Count; i++)
        {
            // Copied into a local so each callback captures its own button.
            UITabButtonOnMenu tabBtn = _tabButtons[i];

            tabBtn.Init(i
                , () =>
                {
                    SetMenuTab(tabBtn.TabIndex);
                });

            _tabButtons[i].Set(false);
        }

        gameObject.SetActive(false);

        _isAlreadyInitiated = true;
    }

    public void InitCollectionData()
    {
        tabMementos.InitMementosData();
    }

    #region UI
    public void SetMenuTab(int targetTab)
    {
        // Wraps around: -1 becomes the last tab and one past the last becomes 0, so moving left
        // from the first tab lands on the last.
        if (targetTab < 0)
        {
            targetTab = _tabButtons.Count - 1;
        }
        else if (targetTab > _tabButtons.Count - 1)
        {
            targetTab = 0;
        }

        // The previous button is turned off before the new one is turned on, so when both are the
        // same it ends up on.
        _tabButtons[_currentTab].Set(false);
        _tabButtons[targetTab].Set(true);

        switch (targetTab)
        {
            // Tabs 0 and 1 share the adventurers view with different camp types.
            case 0:
                tabAdventurers.ShowTab(CampType.SEASIDE);
                tabMementos.HideTab();
                tabDialogues.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                break;

            case 1:
                tabAdventurers.ShowTab(CampType.MOUNTAIN);
                tabMementos.HideTab();
                tabDialogues.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                break;

            case 2:
                tabDialogues.ShowTab();
                tabMementos.HideTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                break;

            case 3:
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.ShowTab();
                tabMementos.HideTab();
                tabVideo.HideTab();
                break;

            case 4:
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.ShowTab();
                tabMementos.HideTab();
                break;

            case 5:
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                // tabMementos is hidden by every other case, so leaving tab 5 deactivates it.
                tabMementos.ShowTab();
                break;
        }

        _currentTab = targetTab;

        // The open sound also plays on every tab change, and Show plays it twice because it calls
        // SetMenuTab.
        SoundManager.Instance.PlaySoundByName("sfx_window_open", 0f);
    }

    public void MoveTabToLeft()
    {
        SetMenuTab(_currentTab - 1);
    }

    public void MoveTabToRight()
    {
        SetMenuTab(_currentTab + 1);
    }
    #endregion

    #region Event
    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed += OnTab;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed -= OnTab;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    private void OnTab(InputAction.CallbackContext context)
    {
        // Tab switching is blocked while another popup is open, a dialogue is running or a gallery
        // image is showing.
        if (PopupBase.Popups.Count > 0) 
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (tabGallery.IsImageViewing)
        {
            return;
        }

        // The sign of the Tab axis picks the direction; zero does nothing.
        if (context.ReadValue<float>() > 0f)
        {
            MoveTabToRight();
        }
        else if (context.ReadValue<float>() < 0f)
        {
            MoveTabToLeft();
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // Cancel is ignored while the appear tween is still running.
        if (_twAppear.enabled)
        {
            return;
        }

        if (PopupBase.Popups.Count > 0) 
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        // Cancel first closes an open gallery image; only a later Cancel closes the popup.
        if (tabGallery.IsImageViewing)
        {
            tabGallery.HideImageDetail();
            return;
        }

        Close(null);
    }
    #endregion
}

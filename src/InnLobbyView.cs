/*
 * Drives the inn's between-stage screen: it switches among background-only, attic, lobby and
 * room-management modes, and fills the week, gold, fame, doubt and goal widgets from
 * RecordDataManager and LobbyManager. OnLoad picks the starting mode. OnEnter sets up the week's
 * data, draws the UI, and subscribes to language changes and to the UI input actions; OnQuit
 * removes both subscriptions. SwitchInnLobbyMode turns the attic, background, lobby UI and moon
 * clock on or off and records _currentMode. GoBack, the input handlers and IsAnimating all read
 * that mode. The Execute, Cancel and Menu handlers drop input while a popup, a dialogue or an
 * animation is active.
 */
using MoreMountains.Feedbacks;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class InnLobbyView : ViewBase
{
    public GameObject weekPanel;
    public UISystemMenu systemMenu;
    public GameObject lobbyUI;
    public UIManageInn manageInn;
    public IntermissionStagePreparing intermissionPreparingPopup;

    private static InnLobbyView _instance;
    public static InnLobbyView Instance => _instance;

    public override ViewType ViewType => ViewType.InnLobbyView;

    [SerializeField] private InnAtticManager _atticManager;
    [SerializeField] private GameObject _innBackground;

    [SerializeField] private UILabel _text_weekInfo_themeTitle;
    [SerializeField] private UILabel _text_weekInfo_subTitle;
    [SerializeField] private UILabel _text_totalGold;
    [SerializeField] private UILabel _text_goalGold;

    [SerializeField] private UIButton _btn_preparations;
    [SerializeField] private UIButton _btn_ready;

    [SerializeField] private UIButton _btn_manageRooms;

    [SerializeField] private IntermissionStageInfoCard _weekInfoCard;
    [SerializeField] private UIMonthIncomeSlider _incomeSlider;
    [SerializeField] private UIMoonClock _moonClock;

    [SerializeField] private UICampStatusFame[] _campFames;

    [SerializeField] private UISprite[] _gaugeDoubts;
    [SerializeField] private UILabel[] _labelDoubts;
    [SerializeField] private GameObject _objDoubt;

    [SerializeField] private UIMGoalStickerList _mGoalSticker;

    [SerializeField] private SpriteRenderer _loadingImage;

    [SerializeField] private UIGrid _gridBadges;
    [SerializeField] private UI2DSprite _img_purchasable;
    [SerializeField] private UI2DSprite _img_refundable;
    
    [SerializeField] private GameObject _lobbySpineAnimation;

    /// <summary>
    /// Starts at NONE. SwitchInnLobbyMode changes it only when the switch succeeds, and later
    /// OnLoad calls apply it again.
    /// </summary>
    private InnLobbyMode _currentMode = InnLobbyMode.NONE;

    /// <summary>
    /// Set after the first OnLoad, so later loads restore _currentMode instead of choosing the
    /// opening mode again.
    /// </summary>
    private bool _mStart = false;
    /// <summary>
    /// Cached in OnEnter. It is compared with fixed week codes to gate tutorials, the doubt gauges
    /// and scripted inn events.
    /// </summary>
    private string _weekCode;

    /// <summary>
    /// Written only by CheckOpenSaveLoadInLobby; this class just stores it and exposes it through
    /// IsSaveLoadViewSave.
    /// </summary>
    private bool _isSaveLoadViewSave;
    public bool IsSaveLoadViewSave => _isSaveLoadViewSave;

    /// <summary>
    /// Publishes the singleton and hides the week panel until InitInnLobbyView shows it on load.
    /// </summary>
    void Awake()
    {
        _instance = this;
        weekPanel.gameObject.SetActive(false);
        DialoguePortraitPopup.Instance.Init();
    }

    /// <summary>
    /// Lobby UIs are hidden first so that only the chosen mode turns them back on. On the first
    /// load, stage 1 opens on the background-only scene and every other stage opens on the attic.
    /// Later loads re-enter the last recorded mode.
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        InitInnLobbyView();
        SetActiveLobbyUIs(false);



        if (_mStart == false)
        {
            if (RecordDataManager.Instance.CurStageNum == 1) SwitchInnLobbyMode(InnLobbyMode.ONLY_BACKGROUND);
            else SwitchInnLobbyMode(InnLobbyMode.ATTIC);

            _mStart = true;
        }
        else
        {
            SwitchInnLobbyMode(_currentMode);
        }
    }

    /// <summary>
    /// IsNewInitForLobby decides between starting a fresh week and restoring a loaded one. The UI
    /// is drawn after that so it reads the LobbyManager state just set up. The localization and
    /// input subscriptions are removed in OnQuit, so every OnEnter needs a matching OnQuit to avoid
    /// duplicate handlers.
    /// </summary>
    public override void OnEnter()
    {
        var checkIfNewInit = RecordDataManager.Instance.IsNewInitForLobby;
        var isNewGame = RecordDataManager.Instance.RecordData.isNewGame;
        _weekCode = RecordDataManager.Instance.CurWeekCode;

        if (checkIfNewInit)
        {
            InitDataForNew(false);
        }
        else
        {
            InitDataForLoad();
        }

        InitLobbyViewUI();

        manageInn.Init();

        Localization.onLocalize += new Localization.OnLocalizeNotification(InitLobbyViewUI);

        SetKeyInputOnLobbyView(true);
    }

    /// <summary>
    /// Shows the week panel and initialises the shared popups before any mode is switched on.
    /// </summary>
    private void InitInnLobbyView()
    {
        weekPanel.gameObject.SetActive(true);

        SettingsPopup.Instance.Init();
        MGoalInfoPopup.Instance.InitPopup();
        UIRulebook.Instance.Init();
        UICollectionPopup.Instance.Init();
    }

    /// <summary>
    /// Prepares LobbyManager for a new week, reloads collection data and plays the inn events
    /// queued for entering the intermission. On the first week the lobby UI stays hidden.
    /// </summary>
    private void InitDataForNew(bool isNewGame)
    {
        LobbyManager.Instance.InitForNewWeek(isNewGame);
        UICollectionPopup.Instance.InitCollectionData();
        LobbyManager.Instance.PlayInnEventsOnEnterIntermission();

        if (_weekCode == "theme01_stage01")
        {
            SetActiveLobbyUIs(false);
        }
    }

    private void InitDataForLoad()
    {
        LobbyManager.Instance.InitForLoadWeek();

        UICollectionPopup.Instance.InitCollectionData();
    }

    /// <summary>
    /// Rebuilds every lobby widget from the current record and inn status. It is also the
    /// localization callback, so it runs again whenever the language changes.
    /// </summary>
    public void InitLobbyViewUI()
    {
        _text_weekInfo_themeTitle.text = RecordDataManager.Instance.CurThemeInfo.L10N_MonthName;
        _text_weekInfo_subTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), RecordDataManager.Instance.CurWeekNum);
        // Joins the month name and the week label with a comma, so the title label ends up holding
        // the subtitle text as well.
        _text_weekInfo_themeTitle.text = $"{_text_weekInfo_themeTitle.text}, {_text_weekInfo_subTitle.text}";

        _text_totalGold.text = LobbyManager.Instance.InnStatus.CurGold.ToString();

        UpdateButtons();

        SetInfoIconsForUpgradeLogde();

        _weekInfoCard.Init();

        _moonClock.SetMoonClock(RecordDataManager.Instance.CurWeekNum);

        // Index 0 is the seaside camp's gauge and index 1 the mountain camp's.
        _campFames[0].SetFameValue(CampType.SEASIDE, LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.FameInfos);
        _campFames[1].SetFameValue(CampType.MOUNTAIN, LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.FameInfos);

        // The first two weeks hide the doubt gauges completely.
        if (_weekCode == "theme01_stage01" || _weekCode == "theme01_stage02")
        {
            _objDoubt.SetActive(false);
        }
        else
        {
            _objDoubt.SetActive(true);

            // Fill is current doubt divided by its maximum, so 3 of 10 gives 0.3. As float
            // division, a maximum of 0 gives infinity, or NaN when the current value is also 0.
            _gaugeDoubts[0].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt;
            _gaugeDoubts[1].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt;

            // Tooltips show the raw counts, for example "3 / 10".
            _labelDoubts[0].GetComponent<UIShowToolip>().tooltipDesc = $"{LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt} / {LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt}";
            _labelDoubts[1].GetComponent<UIShowToolip>().tooltipDesc = $"{LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt} / {LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt}";
        }

        _mGoalSticker.InitMGoalStickerList();

        // The slider compares recorded gold with the theme's monthly minimum and maximum goals.
        // The goal label shows only the maximum, for example "/500" when Item2 is 500.
        var curGold = RecordDataManager.Instance.RecordData.gold;
        var minGold = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
        var maxGold = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;
        _incomeSlider.SetSliderInfo(curGold, minGold, maxGold);

        _text_goalGold.text = string.Format("/{0}", maxGold);
    }

    /// <summary>
    /// Reloads week data and UI after a save is loaded in the lobby, and records ATTIC without
    /// switching scenes. The next OnLoad then applies that mode.
    /// </summary>
    public void InitForLoadGameInLobbyView()
    {
        InitDataForLoad();
        InitLobbyViewUI();

        _currentMode = InnLobbyMode.ATTIC;
    }

    /// <summary>
    /// Clears the new-init flag, so the next OnEnter in the same week restores data rather than
    /// starting the week again.
    /// </summary>
    public override void OnQuit()
    {
        // A new delegate for the same instance and method compares equal, so this removes the
        // handler added in OnEnter.
        Localization.onLocalize -= new Localization.OnLocalizeNotification(InitLobbyViewUI); 
        SetKeyInputOnLobbyView(false);

        RecordDataManager.Instance.SetFlagAboutNewInitForLobby(false);
    }

    /// <summary>
    /// Adds or removes the Execute, Cancel and Menu handlers on the "UI" action map. Calling it
    /// with true twice registers each handler twice.
    /// </summary>
    public void SetKeyInputOnLobbyView(bool isActive)
    {
        if (isActive)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnExecute;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Menu").performed += OnMenu;
        }
        else
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnExecute;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Menu").performed -= OnMenu;
        }
    }

    private void UpdateButtons()
    {
        AllButtonEnable(true);
    }

    /// <summary>
    /// The manage-rooms button is always made visible; isEnable only controls whether it accepts
    /// clicks.
    /// </summary>
    private void AllButtonEnable(bool isEnable)
    {
        _btn_manageRooms.gameObject.SetActive(true);
        _btn_manageRooms.isEnabled = isEnable;
    }

    /// <summary>
    /// Shows the purchasable badge when any lobby tile can be bought, then has the badge grid lay
    /// out its children again after the visibility change.
    /// </summary>
    private void SetInfoIconsForUpgradeLogde()
    {
        bool checkInfoIconPurchasable = InnTileManager.Instance.HasPurchasableTileInLobby;
        bool checkInfoIconRefundable = InnTileManager.Instance.HasRefundableTileInLobby;

        _img_purchasable.transform.gameObject.SetActive(checkInfoIconPurchasable);
        _img_refundable.transform.gameObject.SetActive(false);

        _gridBadges.Reposition();
    }

    /// <summary>
    /// Shows or hides the lobby UI together with the preparation popup. Buttons are refreshed only
    /// when showing.
    /// </summary>
    public void SetActiveLobbyUIs(bool isActive)
    {
        lobbyUI.SetActive(isActive);
        intermissionPreparingPopup.gameObject.SetActive(isActive);

        if (isActive)
        {
            UpdateButtons();
        }
    }

    /// <summary>
    /// Hides the button as well as disabling it, so a disabled button is not drawn.
    /// </summary>
    public void SetEnablePreparationBtn(bool isEnable)
    {
        _btn_preparations.isEnabled = isEnable;
        _btn_preparations.gameObject.SetActive(isEnable);
    }

    public void SetEnableReadyBtn(bool isEnable)
    {
        _btn_ready.isEnabled = isEnable;
        _btn_ready.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Hides the ready button for 0.4 seconds after entering the lobby. OnExecute checks
    /// _btn_ready.isEnabled, so Execute cannot start the game during that time.
    /// </summary>
    IEnumerator PlayDisableAndEnableReadyBtn()
    {
        SetEnableReadyBtn(false);

        yield return new WaitForSeconds(0.4f);

        SetEnableReadyBtn(true);
    }

    public void CheckOpenSaveLoadInLobby(bool bOpenSaveLoad)
    {
        _isSaveLoadViewSave = bOpenSaveLoad;
    }

    /// <summary>
    /// Only LOBBY and ATTIC open the menu; other modes do nothing. In LOBBY the lobby UIs are
    /// hidden while the menu is open and restored by its close callback. In ATTIC, attic input is
    /// suspended and re-enabled the same way.
    /// </summary>
    public void ShowSystemMenu()
    {
        if (_currentMode == InnLobbyMode.LOBBY)
        {
            systemMenu.Show(() =>
            {
                SetActiveLobbyUIs(true);
            });

            SetActiveLobbyUIs(false);
        }
        else if (_currentMode == InnLobbyMode.ATTIC)
        {
            systemMenu.Show(() =>
            {
                InnAtticManager.Instance.SetAtticInputAction(true);
            });

            InnAtticManager.Instance.SetAtticInputAction(false);
        }
    }

    public void HideSystemMenu()
    {
        systemMenu.Hide();
    }

    public void ShowMGoalPopup()
    {
        MGoalInfoPopup.Instance.Show();
    }

    /// <summary>
    /// It also refuses while a portrait dialogue or the system menu is open. MANAGE steps back to
    /// LOBBY and LOBBY steps back to ATTIC; ATTIC and background-only have no earlier mode.
    /// </summary>
    public void GoBack()
    {
        // 팝업들 다 끄고 해야됨.
        if (PopupBase.Popups.Count > 0)
            return;

        if (FunctionPopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (systemMenu.IsOpened == true)
            return;

        switch (_currentMode)
        {
            case InnLobbyMode.ONLY_BACKGROUND:
                break;

            case InnLobbyMode.LOBBY:
                SwitchInnLobbyMode(InnLobbyMode.ATTIC);
                break;

            case InnLobbyMode.MANAGE:
                SwitchInnLobbyMode(InnLobbyMode.LOBBY);
                break;

            case InnLobbyMode.ATTIC:
                break;
        }
    }

    /// <summary>
    /// Uses the same guards as GoBack. It enters MANAGE and gives ZoomIn a callback that refreshes
    /// the badges, shows the lobby UI again and may play a week-2 event. The lobby UI is hidden at
    /// the end of this method.
    /// </summary>
    public void ShowManageInnMenu()
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (FunctionPopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (systemMenu.IsOpened == true)
            return;

        SwitchInnLobbyMode(InnLobbyMode.MANAGE, () =>
        {
            SetInfoIconsForUpgradeLogde();
            lobbyUI.gameObject.SetActive(true);
            ApplyInnEventWhenClosedLobbyMenu();
        });

        #region 인게임 이벤트 tutorialAction

        // Runs after a tutorial dialogue closes and marks the currently selected board tile as
        // hovered. The ?. operator yields null when no tile is selected.
        Action hoverSelectedTile = () =>
        {
            UICamera.hoveredObject = manageInn.SelectedUIBoardTile?.gameObject;
        };

        // On these weeks, if the scripted event applies, the hover is queued to run when its
        // dialogue closes.
        switch (_weekCode)
        {
            // w02: 01-2-a-103
            case "theme01_stage02":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_03"))
                    DialoguePortraitPopup.Instance.dialogueCloseAction += hoverSelectedTile;
                break;

            // w05: 02-3-a-09
            case "theme02_stage01":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w05_lobby_t3"))
                    DialoguePortraitPopup.Instance.dialogueCloseAction += hoverSelectedTile;
                break;

            // w10: 03-3-a(1)
            case "theme03_stage02":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w10_lobby_t1"))
                    DialoguePortraitPopup.Instance.dialogueCloseAction += hoverSelectedTile;
                break;

            // w17: 05-1-a-01
            case "theme05_stage01":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w17_lobby_02"))
                    DialoguePortraitPopup.Instance.dialogueCloseAction += hoverSelectedTile;
                break;
        }

        #endregion

        ShowHighlightBtnManageRooms(false);
        lobbyUI.gameObject.SetActive(false);
    }

    public void ShowHighlightBtnPreparations(bool isShow)
    {
        if (isShow)
        {
            CommonTutorialEffect.Show(_btn_preparations.transform.position, TutorialPointerType.TOP);
        }
    }

    /// <summary>
    /// Only true is handled; false leaves any effect already shown as it is.
    /// </summary>
    public void ShowHighlightBtnManageRooms(bool isShow)
    {
        if (isShow)
        {
            CommonTutorialEffect.Show(_btn_manageRooms.transform.position, TutorialPointerType.TOP);
        }
    }

    /// <summary>
    /// Turns scene objects on or off for the target mode and records the mode. Every value not
    /// matched by a case, NONE included, falls to the default branch, which loads the attic scene.
    /// backAction is used only by MANAGE, which hands it to ZoomIn.
    /// </summary>
    private void SwitchInnLobbyMode(InnLobbyMode mode, Action backAction = null)
    {
        bool checkSwitchingSuccess = true;

        switch (mode)
        {
            case InnLobbyMode.ONLY_BACKGROUND:
                HideSystemMenu();

                _atticManager.gameObject.SetActive(false);
                SetActiveLobbyUIs(false);
                _innBackground.gameObject.SetActive(false);

                _lobbySpineAnimation.SetActive(true);
                _moonClock.gameObject.SetActive(false);

                break;

            case InnLobbyMode.LOBBY:
                {
                    // Lobby 모드로 가고 있을 때는, manageInn.ZoomOut() 작업 실행.
                    if (_currentMode == InnLobbyMode.MANAGE)
                    {
                        // Leaving MANAGE needs the camera to zoom out. A false result ends the
                        // method before any object or _currentMode changes.
                        checkSwitchingSuccess = manageInn.ZoomOut();
                    }

                    // ZoomOut 실패시 return 해서 기존 카메라 유지.
                    if (checkSwitchingSuccess == false)
                        return;

                    HideSystemMenu();

                    SetActiveLobbyUIs(true);
                    _atticManager.gameObject.SetActive(false);
                    _innBackground.gameObject.SetActive(true);

                    CheckInnEventInLobby();

                    _moonClock.gameObject.SetActive(true);

                    // Unity cannot start a coroutine on an inactive object, so the ready-button
                    // delay is skipped when this view is inactive.
                    if (gameObject.activeSelf == false) break;

                    StartCoroutine(PlayDisableAndEnableReadyBtn());
                    break;
                }

            case InnLobbyMode.MANAGE:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);

                manageInn.ZoomIn(backAction);
                break;

            default:
                HideSystemMenu();

                _atticManager.gameObject.SetActive(true);
                _atticManager.LoadScene();
                SetActiveLobbyUIs(false);
                _innBackground.gameObject.SetActive(false);

                _moonClock.gameObject.SetActive(true);

                break;
        }

        if (checkSwitchingSuccess == true)
        {
            _currentMode = mode;
        }
    }

    /// <summary>
    /// Ignored while an attic dialogue is running; otherwise moves to the lobby.
    /// </summary>
    public void ClickToPreparations()
    {
        if (AtticDialogueManager.isActive) return;

        SwitchInnLobbyMode(InnLobbyMode.LOBBY);
    }

    /// <summary>
    /// True while InnAtticManager reports IsSaraMoving in ATTIC, or while manageInn is animating in
    /// MANAGE. The input handlers drop input while it is true.
    /// </summary>
    public bool IsAnimating
    {
        get
        {
            if (_currentMode == InnLobbyMode.ATTIC &&
                InnAtticManager.Instance.IsSaraMoving == true)
                return true;

            if (_currentMode == InnLobbyMode.MANAGE &&
                manageInn.IsAnimating == true)
                return true;

            return false;
        }
    }

    /// <summary>
    /// In ATTIC it moves to the lobby. In LOBBY it starts the stage through the preparation popup,
    /// but only once the ready button is enabled.
    /// </summary>
    private void OnExecute(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (IsAnimating == true)
            return;

        if (PopupBase.Popups.Count > 0 ||
            FunctionPopupBase.Popups.Count > 0 || 
            DialoguePortraitPopup.Instance.isEnd == false)
            return;

        switch (_currentMode)
        {
            case InnLobbyMode.ATTIC:
        ClickToPreparations();
                break;

            case InnLobbyMode.LOBBY:
                if (_btn_ready.isEnabled == true)
                    intermissionPreparingPopup.EnterGame();
                break;
        }
    }

    /// <summary>
    /// Cancel is ignored while the rulebook or settings are open. In MANAGE it goes back to the
    /// lobby. Elsewhere, when the system menu is open or a function popup is up, it calls
    /// HideSystemMenu; otherwise only an Escape press opens the menu.
    /// </summary>
    private void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (IsAnimating == true)
            return;

        if (PopupBase.Popups.Count > 0 ||
            DialoguePortraitPopup.Instance.isEnd == false ||
            AtticDialogueManager.isActive == true)
            return;

        if (UIRulebook.Instance.IsOpened == true ||
            SettingsPopup.Instance.IsOpened == true)
            return;

        if (_currentMode == InnLobbyMode.MANAGE)
        {
            GoBack();
            return;
        }

        if (systemMenu.IsOpened == false && FunctionPopupBase.Popups.Count == 0)
        {
            // Only a control whose display name is "Esc" or "escape" opens the menu, so other
            // Cancel bindings cannot.
            if (context.control.displayName == "Esc" || context.control.displayName == "escape")
            {
            ShowSystemMenu();
        }
        }
        else
        {
            HideSystemMenu();
        }
    }

    /// <summary>
    /// Toggles the system menu with no key-name filter. It is blocked by the same popup, dialogue
    /// and animation checks as OnExecute.
    /// </summary>
    private void OnMenu(UnityEngine.InputSystem.InputAction.CallbackContext context)
        {
        if (IsAnimating == true)
                return;

        if (PopupBase.Popups.Count > 0 ||
            FunctionPopupBase.Popups.Count > 0 ||
            DialoguePortraitPopup.Instance.isEnd == false)
            return;

                if (systemMenu.IsOpened == false && FunctionPopupBase.Popups.Count == 0)
                {
                    ShowSystemMenu();
                }
                else
                {
                    HideSystemMenu();
                }
            }

    /// <summary>
    /// Plays the week-2 lobby tutorial event on entering the lobby. It returns false only if that
    /// event did not apply; SwitchInnLobbyMode ignores the result.
    /// </summary>
    public bool CheckInnEventInLobby()
    {
        if (_weekCode == "theme01_stage02")
        {
            if (!InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_01T"))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Runs from the MANAGE back callback, so the week-2 follow-up event plays after room
    /// management closes.
    /// </summary>
    public void ApplyInnEventWhenClosedLobbyMenu()
    {
        if (_weekCode == "theme01_stage02")
        {
            InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_04");
        }
    }
}

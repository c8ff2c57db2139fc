/*
 * Drives the stage screen's UI in both story mode and free mode. OnLoad reads a load key,
 * initialises the matching stage manager, prepares the HUD, and plays the stage-start effect; the
 * effect's callback starts the phase flow. _isFreeMode, set in OnLoad, chooses between
 * StageManager and FM_StageManager in many later methods. Replay, quick load and free-mode restart
 * blank the turn labels and raise _isOnStartEffect, which the base class uses to hold off input;
 * effect callbacks lower it again. Phase changes arrive through the OnPhaseChanged subscription
 * made in OnLoad and removed in OnQuit. ExecutePhaseAction checks each press against tutorial,
 * happening, quest and battle rules before passing it to the current phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageView : StageViewBase
{
    private static StageView _instance;

    /// <summary>
    /// Chosen from the load key in OnLoad. Decides between StageManager and FM_StageManager,
    /// free-mode popups and the token display across the view.
    /// </summary>
    bool _isFreeMode;

    public static StageView Instance
    {
        get
        {
            // Logs when no StageView has awoken yet, but still returns the null reference, so a
            // call made before Awake gets null.
            if (_instance == null) { Debug.Log("StageView Instance Error"); }
            return _instance;
        }
    }
    public override ViewType ViewType => ViewType.StageView;

    private void Awake()
    {
        // The latest awakened StageView becomes the singleton. Its input events are registered
        // here and removed in OnQuit.
        _instance = this;
        InputManagerAtStage.AddAllInputEvents(this);
    }

    public bool IsFreeMode => _isFreeMode;

    public override void OnLoad(int paramKeyInt)
    {
        // The labels stay blank until the first SetupTurn phase change refills them. Raising
        // _isOnStartEffect keeps the base-class Update from polling input while the start effect
        // plays.
        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _labelWeekCount.text = "";
        _isOnStartEffect = true;

        executeActionButton.InitBtnAction(() => ExecutePhaseAction());

        // Paired with the unsubscribe in OnQuit so that each load adds one handler.
        PhaseManager.Instance.OnPhaseChanged += UpdateUIOnChangePhase;

        // 로딩시 퀵로드를 위한 코드
        int questNum = -1;

        // An int that names no KeyForViewLoader member becomes -1. Unless -1 is itself a member,
        // it falls to the default branch and starts a new story stage.
        KeyForViewLoader loadKey = (KeyForViewLoader)(Enum.IsDefined(typeof(KeyForViewLoader), paramKeyInt) ? paramKeyInt : -1);
        switch (loadKey)
        {
            case KeyForViewLoader.STAGE_CONTINUE:
                _isFreeMode = false;
                // Continue branches return the quest number to restore. New-stage branches leave
                // questNum at -1, which later skips the quick-load restore.
                questNum = StageManager.Instance.InitForContinueingStage();
                break;
            case KeyForViewLoader.STAGE_CONTINUE_FM:
                _isFreeMode = true;
                questNum = FM_StageManager.Instance.InitForContinueStageFM();
                // A -1 here means no free-mode save could be resumed, so the title view is loaded;
                // the rest of OnLoad is skipped.
                if (questNum == -1)
                {
                    ViewLoader.Instance.LoadView(ViewType.TitleView);
                    return;
                }
                break;
            case KeyForViewLoader.STAGE_NEW_FM_EASY:
            case KeyForViewLoader.STAGE_NEW_FM_NORMAL:
            case KeyForViewLoader.STAGE_NEW_FM_HARD:
                _isFreeMode = true;
                // Difficulty index comes from the key: HARD gives 2, NORMAL 1, EASY 0. The theme
                // number is fixed for every new free-mode stage.
                int difficulty = (loadKey == KeyForViewLoader.STAGE_NEW_FM_HARD) ? 2 :
                                 (loadKey == KeyForViewLoader.STAGE_NEW_FM_NORMAL) ? 1 : 0;
                int themeNumber = 101101;
                FM_StageManager.Instance.InitForNewStageFM(difficulty, themeNumber);
                break;
            default:
                _isFreeMode = false;
                StageManager.Instance.InitForNewStage();
                break;
        }

        // First-time HUD setup (isReplay false) runs before the quick-load restore and before the
        // start effect.
        InitHud(false);

        // The restore runs only for raw key 1 (StageManager) or 3 (FM_StageManager), and only when
        // a continue branch produced a quest number; the quest card list is then hidden.
        if (paramKeyInt == 1 && questNum != -1)
        {
            StageManager.Instance.InitWhenQuickLoad(questNum, true);
            UIQuestCardList.HideList();
        }
        else if (paramKeyInt == 3 && questNum != -1)
        {
            FM_StageManager.Instance.InitWhenQuickLoad(questNum);
            UIQuestCardList.HideList();
        }

        // When the effect ends, the main camera's CameraControl entry animation plays if one
        // exists. Either way, StartGame begins the phase flow and _isOnStartEffect is cleared,
        // which lets input polling resume.
        PlayStartStageEffect(() => {
            var cc = Camera.main.GetComponent<CameraControl>();
            if (cc != null)
            {
                cc.AnimateOnEnter(() => { PhaseManager.Instance.StartGame(_isFreeMode); _isOnStartEffect = false; });
            }
            else
            {
                PhaseManager.Instance.StartGame(_isFreeMode);
                _isOnStartEffect = false;
            }
        });
    }

    public override void OnEnter()
    {

    }

    /// <summary>
    /// stage scene reset
    /// </summary>
    public void ReplayStage()
    {
        // Resets a story stage in place: StageManager reinitialises, then InitHud(true) and
        // StartGame run only after the start effect finishes. In free mode the method stops after
        // blanking the labels and setting the button state.
        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;

        executeActionButton.SetState(UIExecuteBtnState.OTHERS);

        // 자유모드는 스테이지매니저를 쓰지 않음
        if (_isFreeMode) { return; }

        // 스테이지 재시작시 초기화 로직 수행 (날짜, 전투횟수, 턴 수)
        StageManager.Instance.InitForNewStage();
        PlayStartStageEffect(() => { InitHud(true); PhaseManager.Instance.StartGame(_isFreeMode); _isOnStartEffect = false; });
    }

    /// <summary>
    /// stage scene reset
    /// </summary>
    public void QuickLoadStage(int dayCount)
    {
        // Moves a story stage to dayCount. Free mode is refused here and again inside
        // PlayQuickLoadStageEffect.
        if (_isFreeMode)
        {
            Debug.Log("QuickLoad is not available on Free Mode");
            return;
        }

        // toPast is true when the current day is later than the target. DayCount 5 with dayCount 3
        // gives 5 < 4, false, so toPast is true; dayCount 5 gives 5 < 6, so toPast is false.
        bool toPast = StageManager.Instance.DayCount < dayCount + 1 ? false : true;

        // Runs mid-effect. It closes the first open popup among stage menu, game over and result
        // (the else-if chain closes only one), hides battle and overlay UI, then restores stage
        // state for dayCount.
        Action callbackWhole = () => {
            if (StageMenuPopup.Instance.IsOpened) { StageMenuPopup.Instance.Close(); }
            else if (GameOverPopup.Instance.IsOpened) { GameOverPopup.Instance.Close(); }
            else if (GameResultPopup.Instance.IsOpened) { GameResultPopup.Instance.Close(); }
            if (PhaseManager.Instance.CurrentType == PhaseType.Battle) { BattleWindow.Instance.Hide(true); }
            StageRoomInfo.HideObjBattle();

            NextSpawnInfo.HideNextSpawnInfos();

            StageManager.Instance.InitWhenQuickLoad(dayCount, false);
            ArrivalIndicatorManager.Instance.HideAllIndicator();
            StageManager.Instance.SetSpinesForEvent(false);
        };
        // Runs when the effect finishes: refreshes the HUD, resumes phases through QuickLoadGame
        // and lowers _isOnStartEffect.
        Action callbackStart = () => { InitHud(true); PhaseManager.Instance.QuickLoadGame(_isFreeMode); _isOnStartEffect = false; };

        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);

        // callbackWhole fills the effect's callbackStart slot and callbackStart fills its
        // callbackFinish slot, so the state restore happens before the HUD refresh.
        PlayQuickLoadStageEffect(toPast, callbackWhole, callbackStart);
    }

    /// <summary>
    /// FM mode stage restart
    /// </summary>
    public void RestartStage_FM(Action callbackFinishLoading)
    {
        // Appended to the caller's delegate, so the caller's handlers run first and then the HUD
        // and timeline refresh. A null argument simply yields this lambda alone.
        callbackFinishLoading += () => {
            InitHud(true);
            uiTimelineTable.InitTimelineWhenNextWeek_FM();
            _isOnStartEffect = false;
        };

        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;

        // InitHud(true) skips popup list setup, so today's log tab and the tile and visitor lists
        // are rebuilt here before the effect plays.
        StageMenuPopup.Instance.InitTodayLogTabDirectly();
        EnterInnInfoPopup.Instance.InstantiateTileList();
        UsingFacilPopup.Instance.InstantiateTileList();
        InnCheckoutPopup.Instance.InstantiateOnVisitorList();
        // If the effect prefab cannot spawn, the callback runs immediately inside this call,
        // before the quest cards below are hidden and cleared.
        PlayStartStageEffect(callbackFinishLoading);

        UIQuestCardList.HideList();
        UIQuestCardList.ClearUIQuestCards();
    }

    /// <summary>
    /// Initialize StageView UIs
    /// - Used in OnLoad, ReplayStage, QuickLoadStage, RestartStage_FM
    /// </summary>
    /// <param name="isReplay">재시작인지 여부. true일 경우 재시작</param>
    private void InitHud(bool isReplay)
    {
        //팝업 초기화
        if (!isReplay)
        {
            // Popup and panel setup happens only on the first load; replays keep the popups
            // already built.
            InnCheckoutPopup.Instance.InstantiateOnVisitorList();
            EnterInnInfoPopup.Instance.InstantiateTileList();
            UsingFacilPopup.Instance.InstantiateTileList();

            HappeningNoticePopup.Instance.InitPopup();
            QuestInfoPopup.Instance.InitPopup();
            FameInfoPopup.Instance.InitPopup();

            HappeningDecisionPopup.Instance.InitPopup();
            SimpleEventPopup.Instance.InitPopup();

            // 스토리 모드의 첫 스테이지에서는 마일리스톤 팝업을 초기화하지 않음
            if (_isFreeMode || RecordDataManager.Instance.CurStageNum != 1)
            {
                MGoalInfoPopup.Instance.InitPopup();
            }

            StageMenuPopup.Instance.Init(_isFreeMode);
            DialoguePortraitPopup.Instance.Init();
            uiTimelineTable.Init();

            BattleWindow.Instance.BattleWindowOnLoad();
            CharacterInfoToolTip.Instance.Init();

            UIRulebook.Instance.Init();
            GameOverPopup.Instance.Init();
            if (_isFreeMode)
            {
                GameResultPopup_FM.Instance.Init();
                WispiesHelpPopup.Instance.Init();
            }
            else
            {
                GameResultPopup.Instance.Init();
            }

            // 스킬카드 초기화
            skillCardListForMoveAndBattle.InitDrawCards();
            // Group -1 is also set when an action executes; UpdateUIOnChangePhase switches to
            // group 0 on the Move phase.
            this._gamepadDesc.SetDescListGroup(-1);

            // Panel tweens are rewound without playing, so StartUIPanelTween can later play them
            // forward from the start.
            foreach (var uiPanel in _uiPanels)
            {
                UITweener tweener = uiPanel.GetComponent<UITweener>();
                if (tweener != null)
                {
                    tweener.ResetToBeginning();
                }
            }
        }
        // Load and replay both refresh gold and tokens. The token display is shown only in free
        // mode and is deactivated in story mode.
        goldInfo.Set(InnManagerOnStage.Instance.ThisWeekIncome, true);
        if (_isFreeMode) { fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, true); } else { fmTokenInfo.gameObject.SetActive(false); }

        // Skill cards are sized for PhaseType.None until UpdateUIOnChangePhase resizes them for
        // Move.
        skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.None);

        //Stage 버튼 초기화
        InitStageMenuBtns();

        // The week label is filled only in free mode; this method leaves it untouched in story
        // mode.
        if (_isFreeMode)
        {
            _labelWeekCount.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), FM_StageManager.Instance.CurWeek);
        }

        // On Stage 이벤트카운트 정보 초기화
        _simpleEventInfo.Init(_isFreeMode);
        _bkMktEventInfo.Init(_isFreeMode);
        _battleCountEventInfo.Init(_isFreeMode);

        // The right-side panel is taller (552) in free mode or from story stage 3 onward; story
        // stage 2 gives 392.
        if (IsFreeMode || StageManager.Instance.CurWeekInitData.stageNumber >= 3)
        {
            _imgRightSidePanelBg.height = 552;
        }
        else
        {
            _imgRightSidePanelBg.height = 392;
        }
    }

    public void StartUIPanelTween()
    {
        // Replays each panel's tween from its start; panels without a UITweener are skipped.
        foreach (var uiPanel in _uiPanels)
        {
            UITweener tweener = uiPanel.GetComponent<UITweener>();
            if (tweener != null)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }

    /// <summary>
    /// The callback is the only continuation of the caller's flow, so it is invoked at once when
    /// the prefab cannot be spawned.
    /// </summary>
    public override void PlayStartStageEffect(Action callback)
    {
        Transform effectObj = UILoader.SpawnByPath("Prefabs/Effects/StageStartEffect");
        if (effectObj == null) { callback?.Invoke(); return; };

        effectObj.transform.position = Vector3.zero;
        effectObj.transform.localScale = Vector3.one;

        // 현재 theme에 따라 자유모드/스토리모드 구분
        int curStageNum = 0;
        string titleText = "";
        string commentText = "";
        CommenterType commenter = CommenterType.LILAIN;
        if (_isFreeMode)
        {
            curStageNum = FM_StageManager.Instance.CurWeek;
            titleText = FM_StageManager.Instance.WeekInfo_L10NTitle;
            // A null comment key becomes an empty key before localisation. The free-mode title is
            // passed without a Localization.Get call.
            commentText = Localization.Get(FM_StageManager.Instance.WeekInfo_Comment ?? "");
            commenter = CommenterType.FREEMODE;
        }
        else
        {
            curStageNum = StageManager.Instance.CurWeekInitData.stageNumber;
            titleText = Localization.Get(StageManager.Instance.CurWeekInitData.strTitle);
            commentText = Localization.Get(StageManager.Instance.CurWeekInitData.strComment);
            commenter = StageManager.Instance.CurWeekInitData.commenter;
        }
        // The commenter enum is passed as its int value, and Play takes over the callback.
        effectObj.GetComponent<StageStartEffect>().Play(curStageNum, titleText, (int)commenter, commentText, callback);
    }

    /// <summary>
    /// quickload 이펙트
    /// </summary>
    /// <param name="toPast">과거로? or 미래로?</param>
    /// <param name="callbackStart">퀵로드 돌아가고 지휘관 나올때</param>
    /// <param name="callbackFinish">퀵로드가 끝났을때</param>
    private void PlayQuickLoadStageEffect(bool toPast, Action callbackStart, Action callbackFinish)
    {
        // If the prefab cannot spawn, both callbacks run back to back, so the restore and the
        // restart still happen in order.
        Transform effectObj = UILoader.SpawnByPath("Prefabs/Effects/StageQuickLoad");
        if (effectObj == null) { callbackStart?.Invoke(); callbackFinish?.Invoke(); return; }

        if (_isFreeMode)
        {
            Debug.Log("QuickLoad is not available in Free Mode");
            return;
        }

        effectObj.transform.position = Vector3.zero;
        effectObj.transform.localScale = Vector3.one;

        int curStageNum = StageManager.Instance.CurWeekInitData.stageNumber;
        string titleText = Localization.Get(StageManager.Instance.CurWeekInitData.strTitle);
        CommenterType commenter = StageManager.Instance.CurWeekInitData.commenter;
        // Formats the story turn count, read before the restore runs, into the localised
        // quick-load message.
        string commentText = string.Format(Localization.Get("STRSYS_UI_STAGE_VIEW_COMMENTINQUICKLOAD"), StageManager.Instance.TurnCount);

        effectObj.GetComponent<StageQuickLoad>().Play(toPast, commentText, callbackStart, callbackFinish);
    }

    public override void OnQuit()
    {
        // Undoes OnLoad's phase subscription and Awake's input registration. An open battle window
        // is deactivated when the view is left.
        PhaseManager.Instance.OnPhaseChanged -= UpdateUIOnChangePhase;
        if (BattleWindow.Instance.IsOpen) BattleWindow.Instance.gameObject.SetActive(false);
        InputManagerAtStage.RemoveAllInputEvents();
    }

    public override void QuitGame()
    {
        ViewLoader.Instance.LoadPrevView();
    }

    public override void MoveToNextPhase()
    {
        PhaseManager.Instance.ChangeToNextPhase();
    }

    public override void ExecutePhaseAction()
    {
        // Guards run in order, and each failing guard ends the call: disabled button (toast),
        // story tutorial blocked by inn events (silent), unhandled expiring happenings (toast plus
        // notice), then phase-specific checks.
        if (!executeActionButton.IsEnabled)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_PHASE_CANNOT_EXECUTE"));
            return;
        }

        if (!_isFreeMode && StageManager.Instance.NeedsTutorial && IsUnavailableByInnEventsWithTutorial) { return; }

        if (HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_STAGE_ERROR_NOTCOPEDHPNS"));
            HappeningCaseManager.Instance.InformMustCopedHpns();
            return;
        }

        switch (PhaseManager.Instance.CurrentType)
        {
            case PhaseType.Move:
                // Quest and theme goal checks run first. A failed essential pre-battle quest then
                // shows the game-over popup instead of executing the action.
                QuestManager.Instance.Check_BeforeBattle();
                (IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_BeforeBattle();
                if (IsUnavailableByQuestFailedByBattle)
                {
                    List<Quest> failedQuests = QuestManager.Instance.GetFailedEssentialQuestAboutPreBattle;
                    Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 전투 진입 전 체크");
                    GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(failedQuests);
                    return;
                }
                break;
            case PhaseType.Battle:
                // A true result means an inn event takes the press before the battle starts, so
                // the action is not executed.
                if (BattleWindow.Instance.CheckInnEventBeforeStarBattle())
                {
                    return;
                }
                break;
        }
        // The UI is locked (button, gamepad hints, skill cards, menu buttons) before the phase
        // action runs; UpdateUIOnChangePhase unlocks it on the next Move phase.
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        this._gamepadDesc.SetDescListGroup(-1);
        skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.None);
        SetActiveStageMenuBtns(false);
        PhaseManager.Instance.CurrentPhase.ExecuteAction();
        SoundManager.Instance.PlaySoundByName("sfx_executebtn_press");
    }
    // 현재 페이즈 상태에서 UI 버튼 클릭을 통한 팝업 띄우기 관련 처리 함수들
    public override void OpenMenuPopup(StageMenuTab stageMenuType)
    {
        // Browsing mode and the skill option close before the menu opens. Bottom buttons are
        // hidden while the menu shows, and the close callback restores them along with gamepad
        // group 0.
        OffBrowsingMode();
        skillCardListForMoveAndBattle.HideSaraSkillOption();

        StageMenuPopup.Instance.ShowStageMenu(stageMenuType, () => {
            SetBottomUIButtonsActive(true);
            _gamepadDesc.SetDescListGroup(0);
        });
        SetBottomUIButtonsActive(false);
    }

    public void OnClickDevStageClearBtn()
    {
        // This developer shortcut works only in the Move phase. In story week 4 it forces an S
        // rank on the theme before showing the result.
        if (PhaseManager.Instance.CurrentType != PhaseType.Move)
        {
            return;
        }
        if (_isFreeMode)
        {
            GameResultPopup_FM.Instance.Show();
        }
        else
        {
            if (RecordDataManager.Instance.CurWeekNum == 4)
            {
                RecordDataManager.Instance.RecordData.curThemeInfo.SetRankSForTest();
            }
            GameResultPopup.Instance.Show();
        }
    }

    /// <summary>
    /// The turn, day and turn-length sources switch with the mode: free mode counts within the
    /// week, and story mode reads StageManager's counters.
    /// </summary>
    int CurTurnCount => _isFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
    int CurDayCount => _isFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
    int TurnLenOnWeek => _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek: StageManager.Instance.WholeTurnLength;

    void UpdateUIOnChangePhase(PhaseType type)
    {
        // Every phase change first resets the execute button; only SetupTurn and Move change
        // anything else.
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        if (type == PhaseType.SetupTurn)
        {
            turnNumberText.text = CurTurnCount.ToString();
            dayNumberText.text = CurDayCount.ToString();
            // Turn length is padded to two digits: 8 shows as "/08", and 12 as "/12".
            maxTurnNumberText.text = $"/{TurnLenOnWeek:D2}";
            weatherIconImg.spriteName = WeatherManager.Instance.WeatherIconNameOnThisTurn;

            NextSpawnInfo.HideNextSpawnInfos();
            WeatherManager.Instance.PlayWeatherEffectOnThisTurn();
        }
        else if (type == PhaseType.Move)
        {
            // Move re-enables what ExecutePhaseAction locked: button, skill cards, menu buttons,
            // quest list and gamepad group 0.
            executeActionButton.SetState(UIExecuteBtnState.MOVE_NORMAL);
            skillCardListForMoveAndBattle.ResizeSkillsByPhase(type);
            SetActiveStageMenuBtns(true);
            UIQuestCardList.ShowList();
            _gamepadDesc.SetDescListGroup(0);
        }
    }

    #region 스테이지 메뉴
    private void InitStageMenuBtns()
    {
        // Every menu button calls OpenMenuPopup with its own tab. The first button is forced
        // visible in free mode, hidden on story stage 1, and left as it is otherwise.
        Action<StageMenuTab> callback = (menuType => OpenMenuPopup(menuType));
        for (int i = 0; i < _stageBtns.Length; i++)
        {
            _stageBtns[i].InitBtn(callback);
        }
        if (_isFreeMode)
        {
            _stageBtns[0].gameObject.SetActive(true);
        }
        else
        {
            if (RecordDataManager.Instance.CurStageNum == 1)
                _stageBtns[0].gameObject.SetActive(false);
        }
        // Buttons start disabled; the Move phase enables them.
        SetActiveStageMenuBtns(false);
    }

    private void SetActiveStageMenuBtns(bool isActive)
    {
        for (int i = 0; i < _stageBtns.Length; i++)
        {
            _stageBtns[i].EnableButton(isActive);
        }
    }

    /// <summary>
    /// True when QuestManager reports a failed essential quest tied to the pre-battle check.
    /// </summary>
    bool IsUnavailableByQuestFailedByBattle => QuestManager.Instance.HasFailedEssentialQuestAboutPreBattle;
    bool IsUnavailableByInnEventsWithTutorial
    {
        get
        {
            // Reports whether an inn event blocks executing the move; ExecutePhaseAction reads it
            // only during story tutorials.
            if (InnEventManager.Instance.CheckUnavailableExecuteMoveWithEvent()) { return true; }
            return false;
        }
    }
    #endregion
}

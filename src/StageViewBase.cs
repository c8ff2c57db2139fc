/*
 * Holds the stage screen's UI references and three flags (skill mode, browsing mode, start effect)
 * that gate player input. Update polls stage input only when no start effect is playing, the view
 * is entered, and the phase asks for the user. OnBrowsingMode and OffBrowsingMode switch between
 * UI interaction and camera-and-cursor control; OnSkillMode swaps UI tweens and locks the execute
 * button, and each updates the gamepad description group. The remaining methods are helpers for
 * skill descriptions, gold and token displays, tutorial highlights, doubt gauges and staff info.
 */
using UnityEngine;
using System;

/// <summary>
/// Base Class for StageView
/// </summary>
public class StageViewBase : ViewBase
{
    #region Stage Components
    public UISkillCardList skillCardListForMoveAndBattle;
    public GameObject skillComponentsForHappening;
    public GameObject skillComponentsForWeather;

    public UIHappeningCardList UIHpnCardList;
    public UIQuestCardList UIQuestCardList;
    public UIInnSupEffectIconList UIInnSupEffectIconList;

    public UITokenInfo tokenInfo;               // 보유 토큰
    public GameObject objGoldIncome;

    public UIWispInfo UIWispInfo;
    public UIStaffInfo UIStaffInfo;
    public UIStatusExpInfo UIStatusExpInfo;

    public UIExecuteButton executeActionButton;
    public UILongPressButton exeActionLongPressBtn;
    public UILabel maxTurnNumberText;
    public UILabel dayNumberText;           // DayCount 텍스트
    public UILabel turnNumberText;	        // TurnCount 텍스트

    public UIStatusGold goldInfo;
    public UIStatusGold fmTokenInfo;

    public UISprite weatherIconImg;         // Stage Weather Image

    [SerializeField] protected UILabel _labelWeekCount;
    #endregion Stage Components

    [SerializeField] protected UITweenController _stageUITweenController;
    [SerializeField] protected UISkillDescPopup _skillDescPopup;
    [SerializeField] protected UIStageMenuBtn[] _stageBtns;
    [SerializeField] protected GameObject doubtGameBg;
    [SerializeField] protected GameObject[] _actionObjects;
    [SerializeField] protected UIGamepadDescription _gamepadDesc;
    [SerializeField] protected UIEventCountInfo _simpleEventInfo;
    [SerializeField] protected UIEventCountInfo _bkMktEventInfo;
    [SerializeField] protected UIEventCountInfo _battleCountEventInfo;

    [SerializeField] protected UISprite _imgRightSidePanelBg;
    /// <summary> 개발자용 스테이지 클리어 강제 호출 버튼 </summary>
    [Tooltip("Stage Clear Button for Developer Mode")]
    [SerializeField] protected UIButton _devClearButton;
    [SerializeField] protected UIPanel[] _uiPanels;
    [SerializeField] protected UIPanel[] _exceptUIAtGameOver;
    /// <summary>
    /// True while the developer view has faded the panels out; SetOnDeveloperViewMode flips it.
    /// </summary>
    protected bool _devViewOff;


    // 테스트를 위한 타이머
    protected float _testTimer;

    #region Stage Popups
    public UIMovePreviewInfo StageRoomInfo;
    public UICampStatusInfo CampStatInfo_Forest;
    public UICampStatusInfo CampStatInfo_Seaside;
    public UIStageNextSpawnInfo NextSpawnInfo;
    #endregion

    public UITimelineTable uiTimelineTable;

    // StageView internal flags
    protected bool _isOnSkillMode;
    protected bool _isOnBrowsingMode;
    /// <summary>
    /// Set by the derived view while a start or quick-load effect plays. Update and OnBrowsingMode
    /// ignore input while it is true.
    /// </summary>
    protected bool _isOnStartEffect;
    public bool IsOnSkillMode => _isOnSkillMode;
    public bool IsOnBrowsingMode => _isOnBrowsingMode;
    public bool IsOnStartEffect => _isOnStartEffect;


    void Start()
    {
    }

    public override ViewType ViewType { get; }

    public override void OnLoad(int paramKeyInt)
    {
    }

    public override void OnEnter()
    {
    }

    public override void OnQuit()
    {
        // Characters and skills are destroyed only when their managers exist.
        if (CharacterManager.Instance != null) CharacterManager.Instance.DestroyAllCharacters();
        if (SkillManager.Instance != null) SkillManager.Instance.DestroyAllSkills();
    }

    public virtual void PlayStartStageEffect(Action callback) { }

    public void ShowLeftInfos(bool isShow)
    {

    }

    public virtual void QuitGame()
    {
        ViewLoader.Instance.LoadPrevView();
    }

    public virtual void MoveToNextPhase()
    {
        PhaseManager.Instance.ChangeToNextPhase();
    }

    public virtual void ExecutePhaseAction()
    {
    }

    // 현재 페이즈 상태에서 UI 버튼 클릭을 통한 팝업 띄우기 관련 처리 함수들
    public virtual void OpenMenuPopup(StageMenuTab stageMenuType) {}


    void Update()
    {
        // _testTimer accumulates every frame, before the input gates are checked.
        _testTimer += Time.deltaTime;

        // Input checks wait for the start effect to end and the view to be entered, and then run
        // only when the phase asks for the user.
        if (_isOnStartEffect || !IsEntered) { return; }

        if (PhaseManager.Instance.IsRequireUserReady)
        {
            InputManagerAtStage.CheckKeyInput();			  // 마우스 혹은 키보드 입력체크
        }
    }

    // 개발자용 UI 페이드 아웃 처리
    public void SetOnDeveloperViewMode()
    {
        // Toggles between full panel alpha and 0.01; SetUIAlpha changes only the panels in
        // _uiPanels.
        if (_devViewOff)
        { SetUIAlpha(1f); _devViewOff = false; }
        else
        { SetUIAlpha(0.01f); _devViewOff = true; }
    }

    public void SetUIAlpha(float alpha)
    {
        foreach (UIPanel panel in _uiPanels)
        {
            panel.alpha = alpha;
        }
    }

    public void SetStageviewUIActive(bool isActive)
    {
        // Only panels listed in _exceptUIAtGameOver are toggled. Hiding them also resets the
        // execute button to OTHERS.
        foreach (UIPanel panel in _exceptUIAtGameOver)
        {
            panel.gameObject.SetActive(isActive);
        }

        if (isActive == false)
        {
            executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        }
    }

    public void SetBottomUIButtonsActive(bool isActive)
    {
        if (_actionObjects.Length == 0)
        {
            return;
        }
        foreach (GameObject obj in _actionObjects)
        {
            obj.gameObject.SetActive(isActive);
        }
    }

    public bool OnBrowsingMode(bool onStage = true)
    {
        // Returns true only when browsing mode is entered. Every failing guard, such as browsing
        // mode already on, an open popup or an unfinished dialogue, returns false with no side
        // effects.
        if (_isOnStartEffect || !IsEntered) { return false; }
        if (_isOnSkillMode) { return false; }
        if (_isOnBrowsingMode) { return false; }
        if (PopupBase.Popups.Count > 0) { return false; }
        if (!DialoguePortraitPopup.Instance.isEnd) { return false; }

        // Browsing is allowed only in the Move phase with the execute button enabled. On stage,
        // the camera must accept LStick mode first; otherwise nothing changes.
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && executeActionButton.IsEnabled)
        {
            if (onStage && !Camera.main.GetComponent<CameraControl>().OnLStickMode(true)) { return false; }   // 카메라 LStick 모드 사용

            _isOnBrowsingMode = true;
            MouseControl.ShowAndHideCursor(true);
            MouseControl.SetCursor(MouseCursorType.Default);
            MouseControl.ToCenter();
            SetBottomUIButtonsActive(false);

            if(onStage)
                _gamepadDesc.SetDescListGroup(2);
            else
                _gamepadDesc.SetDescListGroup(-1);

            return true;
        }
        return false;
    }

    public void OffBrowsingMode(bool onStage = true)
    {
        if (!_isOnBrowsingMode) { return; }

        // On stage, if the camera refuses to leave LStick mode, the view stays in browsing mode.
        if (onStage && !Camera.main.GetComponent<CameraControl>().OnLStickMode(false)) { return; }   // 카메라 LStick 모드 사용

        MouseControl.ShowAndHideCursor(false);
        SetBottomUIButtonsActive(true);
        _isOnBrowsingMode = false;
        _gamepadDesc.SetDescListGroup(0);

        // 강제로 UI 선택 제거
        UICamera.hoveredObject = null;
        UICamera.selectedObject = null;
    }

    public virtual void OnSkillMode(bool enterOrQuit, Action callback = null)
    {
        // Requesting the current state changes nothing but still invokes the callback. Otherwise
        // the callback is handed to the tween controller.
        if (enterOrQuit == _isOnSkillMode) { callback?.Invoke(); return; }

        _isOnSkillMode = enterOrQuit;
        if (_isOnSkillMode)
        {
            _stageUITweenController.EnterSkillMode(callback);
            // The execute button is disabled for the whole of skill mode and re-enabled on
            // leaving; gamepad groups change only in the Move phase.
            executeActionButton.EnableButton(false);

            if(PhaseManager.Instance.CurrentType == PhaseType.Move)
                _gamepadDesc.SetDescListGroup(1);
        }
        else
        {
            _stageUITweenController.QuitSkillMode(callback);
            executeActionButton.EnableButton(true);

            if (PhaseManager.Instance.CurrentType == PhaseType.Move)
                _gamepadDesc.SetDescListGroup(0);
        }
    }

    public void SetSkillDesc(MoveSkill refSkill)
    {
        string skillName = refSkill.L10N_Name;
        int costType = (int)CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType);      // 0: Noang, 1: Kimsia, 2: Amy, 3: Saraph
        int costValue = refSkill.CostValue;                 // precond value
        // Move skills show area duration and cooldown as separate values.
        int durationValue = refSkill.AreaDuration;
        int coolingValue = refSkill.Cooldown;
        string skillDesc = refSkill.L10N_Desc;
        string durationText = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_USING"); //"지속시간: ";
        string coolingText = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_COOL"); // "쿨타임: ";
        string skillImagePath = refSkill.CardImgIcon;
        _skillDescPopup.SetSkillDescPopupInfo(skillName, costType, costValue, durationValue, coolingValue, skillDesc, durationText, coolingText, skillImagePath);
    }

    public void SetSkillDesc(BattleSkill refSkill)
    {
        string skillName = refSkill.L10N_Name;
        int costType = (int)CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType);      // 0: Noang, 1: Kimsia, 2: Amy, 3: Saraph
        int costValue = refSkill.CostValue;                 // precond value
        // Battle skills show one charge period, cost duration plus cooldown (2 and 3 give 5), with
        // no separate cooling value or label.
        int durationValue = refSkill.CostDuration + refSkill.Cooldown;
        int coolingValue = 0;
        string skillDesc = refSkill.L10N_Desc;
        string durationText = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_COOL_BSKILL"); // "충전기간: ";
        string coolingText = "";
        string skillImagePath = refSkill.CardImgIcon;
        _skillDescPopup.SetSkillDescPopupInfo(skillName, costType, costValue, durationValue, coolingValue, skillDesc, durationText, coolingText, skillImagePath);
    }

    public virtual void UpdateGoldText()
    {
        goldInfo.Set(InnManagerOnStage.Instance.ThisWeekIncome, false);
    }
    public void PlayGoldEffect(int varIncrease)
    {
        goldInfo.PlayGoldEffect(varIncrease);
    }
    public virtual void UpdateFMTokenText()
    {
        fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, true);
    }
    public void PlayFMTokenEffect(int varIncrease)
    {
        fmTokenInfo.PlayGoldEffect(varIncrease);
    }
    public void EnableExecuteBtnForTutorial(bool value)
    {
        // Enabling the button also highlights it. HighlightExecuteBtnForTutorial does nothing
        // while the button is disabled.
        executeActionButton.EnableButton(value);

        if(value)
        {
            HighlightExecuteBtnForTutorial();
        }
    }
    public void HighlightExecuteBtnForTutorial()
    {
        if (!executeActionButton.IsEnabled) { return; }

        executeActionButton.SetState(UIExecuteBtnState.ACTIVE);
    }
    public void HighlightButtonsForTutorial(int nType, string actionName, bool isActive = true)
    {
        // Types 0 and 1 look up skill cards and type 2 a happening card. Type 3 and any other
        // value leave the pointer at Vector3.zero.
        Vector3 toHighlight = Vector3.zero;
        switch (nType)
        {
            case 0:     //Move
                toHighlight = skillCardListForMoveAndBattle.GetSkillCardPos(nType, actionName);
            break;
            case 1:     //Battle
                toHighlight = skillCardListForMoveAndBattle.GetSkillCardPos(nType, actionName);
            break;
            case 2:     //Happening
                toHighlight = UIHpnCardList.GetHpnCardPos(actionName);
            break;
            case 3:     //Weather
            break;
        }

        CommonTutorialEffect.Show(toHighlight, TutorialPointerType.TOP, 1f);
    }
    public void SetDoubtGaugesActive(bool isActive)
    {
        // Both camp gauges and the shared background switch together.
        CampStatInfo_Seaside.SetDoubtGaugeActive(isActive);
        CampStatInfo_Forest.SetDoubtGaugeActive(isActive);
        doubtGameBg.SetActive(isActive);
    }

    /// <summary>
    /// 인원수가 바뀌어서 스태프 인포 업데이트 필요할 때 사용
    /// </summary>
    public void SetStaffUIActive(bool isActive)
    {
        if(isActive)
        {
            var set = WorkerManager.Instance.Workers;
            // Worker types from SARA to MERCY are walked by enum increment. Find runs inside each
            // iteration, so the lambda sees that iteration's type; missing workers are skipped.
            for (WorkerType type = WorkerType.SARA; type <= WorkerType.MERCY; type++)
            {
                Predicate<Worker> match = x => x.WorkerType == type;
                var worker = set.Find(match);
                if(worker != null)
                {
                    UIStaffInfo.SetWorker(type, worker.WorkerState, worker.CurAP);
                }
            }
            // Staff UI is initialised and unlocked after all workers are set; passing false only
            // locks it.
            UIStaffInfo.InitUIStaffInfo();
            UIStaffInfo.SetLocked(false);
        }
        else
        {
            UIStaffInfo.SetLocked(true);
        }
    }
}

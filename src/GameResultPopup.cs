/*
 * Shows the end-of-week result popup: guest counts, doubt, fame and gold for the seaside and
 * forest camps, this week's quests, and a monthly income slider. Show resets the panels, fills the
 * static labels from the camp stats, then starts PlayResultAnimation, which reveals quests,
 * incomes and goal badges in timed steps and only at the end enables key input. Key handlers are
 * added and removed as a set through SetKeyInputActive, and the quick-load panel and goal detail
 * popup swap them out while open. ClickToNext records the finished stage in story mode and loads
 * the next view, guarded so that it runs once per showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class GameResultPopup : FunctionPopupBase
{
    private static GameResultPopup _instance;
    public static GameResultPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Built from the prefab on first access and cached; Unity's overloaded null check
                // also makes a destroyed instance count as null, so the popup is created again.
                _instance = CreateWindow<GameResultPopup>("Prefabs/UI/Popups/GameResultPopup");
            }
            return _instance;
        }
    }

    [SerializeField] private UILabel labelResultTitle;
    [SerializeField] private UITable _tableValues;

    [SerializeField] private UILabel[] seasideGuestCount;
    [SerializeField] private UILabel[] forestGuestCount;
    [SerializeField] private UILabel totalGuestCount;

    [SerializeField] private UILabel seasideDoubtValue;
    [SerializeField] private UILabel forestDoubtValue;
    [SerializeField] private GameObject _objDoubts;

    [SerializeField] private UILabel seasideFameValue;
    [SerializeField] private UILabel forestFameValue;

    [SerializeField] private UILabel seasideEarnedGold;
    [SerializeField] private UILabel forestEarnedGold;
    [SerializeField] private UILabel totalEarnedGold;

    [SerializeField] private UIQuestCard[] uIQuestCard;
    [SerializeField] private UIGrid _gridQuestCards;
    [SerializeField] private UILabel[] labelSuccess;

    [SerializeField] private UIMonthIncomeSlider _incomeSlider;

    [SerializeField] private GameObject _objQuests;
    [SerializeField] private GameObject _objIncomes;
    [SerializeField] private GameObject _objFooter;

    [SerializeField] private UIMGoalGroup _uIMGoalGroup;

    [SerializeField] private UIButton _btnClose;

    // 추가 ui
    [SerializeField] private UIButton _btnMonthlyGoal;

    // QuickLoad Panel ui
    [SerializeField] private GameObject _quickLoadPanel;
    [SerializeField] private UIQuickLoad _uiQuickLoad;

    /// <summary>
    /// Assigned in Show and read later by PlayResultAnimation, so Show must run before the
    /// coroutine uses them.
    /// </summary>
    CampStatOnStage _refCampStat_Forest;
    CampStatOnStage _refCampStat_Seaside;

    /// <summary>
    /// This week's income, which the animation counts up to.
    /// </summary>
    int _curGoldInHand;

    /// <summary>
    /// Set once the player moves on, so repeated Submit presses or clicks cannot finish the stage
    /// or load a view twice; ResetUI clears it.
    /// </summary>
    bool _isActionClose;

    public void Init()
    {
        gameObject.SetActive(false);

        // In week 1 the quest and income panels are moved to x = 480 and the doubt row is hidden,
        // so the table is repositioned to close the gap.
        _uiQuickLoad.GetSPList();

        if(RecordDataManager.Instance.CurStageNum == 1)
        {
            // 1주차에서는 이달의 목표, 지출 안 나오게 만들기
            _objQuests.transform.localPosition = new Vector3(480, _objQuests.transform.localPosition.y, 0);
            _objIncomes.transform.localPosition = new Vector3(480, _objIncomes.transform.localPosition.y, 0);

            _btnMonthlyGoal.gameObject.SetActive(false);
            _objDoubts.SetActive(false);
            // Repositioning the table here closes the gap left by the hidden doubt row.
            _tableValues.Reposition();
        }
    }

    public void Show()
    {
        ResetUI();
        gameObject.SetActive(true);

        SoundManager.Instance.PlaySoundByName("sfx_stage_result");

        _refCampStat_Forest = InnManagerOnStage.Instance.CampStat_Mou;
        _refCampStat_Seaside = InnManagerOnStage.Instance.CampStat_Sea;
        // Only the week number source differs by mode; every label below is filled the same way in
        // both modes.
        _curGoldInHand = InnManagerOnStage.Instance.ThisWeekIncome;

        var questList = QuestManager.Instance.AllQuestItems;

        int weekNumber;
        // Free Mode sequence
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log("This Class Is Not Available On FreeMode - Use GameResultPopup_FM");
            weekNumber = FM_StageManager.Instance.CurWeek;
        }
        // Continuous sequence
        else
        {
            weekNumber = StageManager.Instance.CurWeekInitData.stageNumber;
        }
        
        labelResultTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGERESULT_TITLE"), weekNumber);

        // The grade counts are shown in reverse order after the total. For grades {5, 3, 1}, slot
        // 1 shows 1, slot 2 shows 3 and slot 3 shows 5.
        int[] temp = new int[3];

        for (int i = 0; i < 3; i++)
        {
            temp[i] = _refCampStat_Seaside.TotalVisitOfEachGrade[i];
        }
        seasideGuestCount[0].text = _refCampStat_Seaside.TotalVisit.ToString();
        seasideGuestCount[1].text = temp[2].ToString();
        seasideGuestCount[2].text = temp[1].ToString();
        seasideGuestCount[3].text = temp[0].ToString();

        for (int i = 0; i < 3; i++)
        {
            temp[i] = _refCampStat_Forest.TotalVisitOfEachGrade[i];
        }
        forestGuestCount[0].text = _refCampStat_Forest.TotalVisit.ToString();
        forestGuestCount[1].text = temp[2].ToString();
        forestGuestCount[2].text = temp[1].ToString();
        forestGuestCount[3].text = temp[0].ToString();

        seasideDoubtValue.text = string.Format("{0}%", _refCampStat_Seaside.CurDoubtRate);
        forestDoubtValue.text = string.Format("{0}%", _refCampStat_Forest.CurDoubtRate);

        seasideEarnedGold.text = TextEffect.AddPlusSign(_refCampStat_Seaside.TotalIncome);
        forestEarnedGold.text = TextEffect.AddPlusSign(_refCampStat_Forest.TotalIncome);

        seasideFameValue.text = string.Format("{0}", _refCampStat_Seaside.CurFameValue);
        forestFameValue.text = string.Format("{0}", _refCampStat_Forest.CurFameValue);

        #region Animation target
        // Both totals start at zero and are filled in by PlayResultAnimation.
        totalGuestCount.text = "0";
        totalEarnedGold.text = "0";
        #endregion

        // 임무 실패,성공 업데이트
        int questCount = 0;
        // Cards beyond the number of quests are hidden, and questCount counts only the shown cards
        // so the animation delay matches them.
        for (int i = 0; i < uIQuestCard.Length; i++)
        {
            if (i < questList.Count)
            {
                uIQuestCard[i].Init(questList[i], false);

                // 실패 판정 임시표기
                labelSuccess[i].text = questList[i].IsSuccess ? Localization.Get("STRSYS_UI_STAGERESULT_QUEST_SUCCESS") : Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
                // The label text holds success or failure, but the label is visible only for
                // successful quests.
                labelSuccess[i].gameObject.SetActive(questList[i].IsSuccess);

                questCount++;
            }
            else
            {
                uIQuestCard[i].gameObject.SetActive(false);
            }
        }
        // Reposition is called after cards are hidden so that the grid lays out only the active
        // ones.
        _gridQuestCards.Reposition();

        // UIQuickLoad slot 갱신
        _uiQuickLoad.InitQuickLoadSlots();

        _uIMGoalGroup.Init();

        StartCoroutine(PlayResultAnimation(questCount));

        MouseControl.SetCursor(MouseCursorType.FinishLoading);
    }

    // [총 손님 수] < [임무] < [수익] 부분 fade in 과 동시에 수치 업데이트
    private IEnumerator PlayResultAnimation(int questNum)
    {
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.PlaySoundByName("sfx_cashRegister");

        // 총 손님 수 -> 의뢰 -> 수익 순으로 나옴. 
        yield return new WaitForSeconds(0.7f); // 1. 총 손님 수 fade in
        _objQuests.SetActive(true);

        yield return new WaitForSeconds(0.5f + questNum * 0.1f); // 2. 임무 fade in(임무 만큼 딜레이 증가)

        // Gold 프로그레스바 니들 활성화
        int thisMonthGoldEarn;
        int thisMonthGoldMIN;
        int thisMonthGoldMAX;
        // Free mode takes the minimum from the weekly gold goal and sets the maximum to 0. Story
        // mode takes both bounds from the current theme's monthly goals.
        if (StageView.Instance.IsFreeMode)
        {
            thisMonthGoldEarn = InnManagerOnStage.Instance.FM_curGold;
            thisMonthGoldMIN = FM_StageManager.Instance.GoldGoalOnWeek;
            thisMonthGoldMAX = 0;
            _incomeSlider.SetSliderInfo_FM(thisMonthGoldEarn, thisMonthGoldMIN);
        }
        else
        {
            thisMonthGoldEarn = RecordDataManager.Instance.RecordData.gold;
            thisMonthGoldMIN = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
            thisMonthGoldMAX = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;
            _incomeSlider.SetSliderInfo(thisMonthGoldEarn, thisMonthGoldMIN, thisMonthGoldMAX);
        }
        _objIncomes.SetActive(true);

        totalGuestCount.text = (_refCampStat_Seaside.TotalVisit + _refCampStat_Forest.TotalVisit).ToString();

        int tempNum = 0;
        // 3. 수익 fade in
        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop", SoundType.SFX);
        TweenScale.Begin(totalEarnedGold.gameObject, 0.2f, Vector3.one * 1.3f);
        // Counts up in steps of 11, with at least 0.01 s between steps. For an income of 100 the
        // label shows 0, 11, …, 99, and the loop stops at 110. The exact value is then set after
        // the loop, so the final label and slider never overshoot. If the income is zero or
        // negative the loop is skipped.
        while (tempNum < _curGoldInHand)
        {
            totalEarnedGold.text = TextEffect.AddPlusSign(tempNum);

            // Gold 프로그레스바  니들 상승
            _incomeSlider.SetSliderInfo(thisMonthGoldEarn + tempNum, thisMonthGoldMIN, thisMonthGoldMAX);

            tempNum += 11;
            yield return new WaitForSeconds(0.01f);
        }
        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        // Scales back to normal size after the count-up.
        TweenScale.Begin(totalEarnedGold.gameObject, 0.2f, Vector3.one);
        totalEarnedGold.text = TextEffect.AddPlusSign(_curGoldInHand);
        _incomeSlider.SetSliderInfo(thisMonthGoldEarn + _curGoldInHand, thisMonthGoldMIN, thisMonthGoldMAX);

        yield return new WaitForSeconds(0.4f); // 4. BadgeGroup fadein
        // Goal badges appear only in story mode after week 1; these are the same conditions that
        // hide the monthly goal button in Init.
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum != 1)
        {
            _uIMGoalGroup.ShowGroup();
            yield return new WaitForSeconds(0.3f); // 5. 각 Badge별 fade in (겹치므로 숫자 양이 크지 않다.)
        }

        // Input is enabled only at the end, so Submit or Cancel cannot act before the results have
        // finished showing.
        SetKeyInputActive(true);
        yield break;
    }

    /// <summary>
    /// Adds or removes all three UI handlers together and shows the footer with them. Each true
    /// call must be balanced by a false call, or the handlers pile up on the shared input actions.
    /// </summary>
    private void SetKeyInputActive(bool isActive)
    {
        if (isActive)
        {
            _objFooter.SetActive(true);
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnRetry;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;

            _uIMGoalGroup.scrollActive = true;
        }
        else
        {
            _objFooter.SetActive(false);
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnRetry;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;

            _uIMGoalGroup.scrollActive = false;
        }
    }

    /// <summary>
    /// Called at the start of Show and in Close, so the next showing starts hidden and with the
    /// close guard cleared.
    /// </summary>
    private void ResetUI()
    {
        _objQuests.SetActive(false);
        _objIncomes.SetActive(false);
        _uIMGoalGroup.HideGroup();
        _objFooter.SetActive(false);

        _isActionClose = false;
    }

    public void ClickToNext(System.Action callback = null)
    {
        if (_isActionClose)
        {
            return;
        }

        // Stage data is recorded before the view load begins.
        FinishedStageData();

        LoadNextView();

        _isActionClose = true;
        _btnClose.isEnabled = false;
        // Removes key handlers so that no further Submit reaches this popup while the next view
        // loads.
        SetKeyInputActive(false);
    }

    public override void Close(System.Action callback = null)
    {
        base.Close(callback);

        ResetUI();
        SetKeyInputActive(false);
        // HideQuickLoadList turns key input back on, so the second SetKeyInputActive(false) after
        // it removes those handlers again.
        HideQuickLoadList();
        SetKeyInputActive(false);
    }

    private void OnDestroy()
    {
        // Closing on destroy removes this object's handlers from the shared input actions, which
        // would otherwise still point at it.
        Close();
    }

    #region QuickLoad panel methods
    /// <summary>
    /// Removes the normal handlers so Cancel closes the panel instead of calling OnRetry again.
    /// </summary>
    public void ShowQuickLoadList()
    {
        _quickLoadPanel.SetActive(true);
        SetKeyInputActive(false);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCloseQuickLoadPanel;
    }

    /// <summary>
    /// Restores the normal handlers once the panel is gone.
    /// </summary>
    public void HideQuickLoadList()
    {
        _quickLoadPanel.SetActive(false);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCloseQuickLoadPanel;
        SetKeyInputActive(true);
    }
    #endregion

    #region 이달의 목표 자세히
    // 자세히 보기 버튼
    public void ShowMonthlyGoalDetailed()
    {
        // Keys stay off while the detail popup is open; its close callback turns them back on.
        SetKeyInputActive(false);
        MGoalInfoPopup.Instance.Show(()=> { SetKeyInputActive(true); });
    }
    #endregion

    // 스토리 모드 전용, 게임 오버 or 클리어 체크
    private void FinishedStageData()
    {
        // Marks the stage as cleared and not continuable, and flags the lobby for new init. This
        // happens in story mode only; free mode records nothing here.
        if (!StageView.Instance.IsFreeMode)
        {
            RecordDataManager.Instance.UpdateInnStatusToRecordDataWhenClearStage();

            CommonMethods.SetContinuableStageFlag(false); // 스테이지 클리어 했으므로 이어하면 안됨.
            RecordDataManager.Instance.SetFlagAboutNewInitForLobby(true);
        }
    }

    // 스토리 클리어 확인 및 넘기기
    private void LoadNextView()
    {
        // Story mode
        if (!StageView.Instance.IsFreeMode)
        {
            // A finished theme goes to the monthly result, otherwise back to the lobby. Free mode
            // loads no view from here.
            if (RecordDataManager.Instance.IsCurThemeDone)
            {
                ViewLoader.Instance.LoadView(ViewType.MonthlyResultView);
            }
            else
            {
                ViewLoader.Instance.LoadView(ViewType.InnLobbyView); // topbar typeflag를 몰라서 이제는 임의로 바꾸지 않는다.
            }
        }
    }

    // 데모버전 - 우선 클리어하면 타이틀로 보냄.
    public void CloseForDemo()
    {
        // Goes straight to the title view, skipping stage recording, and removes the key handlers.
        ViewLoader.Instance.LoadView(ViewType.TitleView);
        base.Close();
        SetKeyInputActive(false);
    }

    #region Key input methods
    void OnNext(InputAction.CallbackContext context)
    {
        ClickToNext();
    }

    void OnShowMGoalDetail(InputAction.CallbackContext context)
    {
        // The same conditions as the badge display, so ViewDetail does nothing in free mode or
        // week 1.
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum != 1)
        {
            ShowMonthlyGoalDetailed();
        }
    }

    void OnRetry(InputAction.CallbackContext context)
    {
        ShowQuickLoadList();
    }

    void OnCloseQuickLoadPanel(InputAction.CallbackContext context)
    {
        if(FunctionPopupBase.Popups.Count > 0)
        {
            // 이보다 더 위에 팝업이 있을 때는 _quickLoadPanel에서 백스페이스킬 처리하지 않는다. (CommonPopup 등등)
            return;
        }

        // Only hides the panel when it is actually open.
        if (_quickLoadPanel.gameObject.activeSelf)
        {
            HideQuickLoadList();
        }
    }
    #endregion
}

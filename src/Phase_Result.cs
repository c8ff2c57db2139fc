/*
 * Closes a turn by reporting results. On enter it collects the quests and happenings whose outcome
 * must be shown, notes whether this is the night checkout turn and whether simple events must be
 * drawn, and plays entry inn events. Once those dialogues end, a popup chain runs: turn results,
 * then checkout, then simple events, with ExecuteAction in the last callback. Execute clears
 * expired skill tiles and plays the stage epilogue, a scripted event or the collected result
 * events. CheckEndPhase holds the phase until the epilogue animation and dialogue are done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Phase_Result : Phase
{
    #region Variables

    private List<CharacterInStage> _characters;
    /// <summary>
    /// Inn event names taken from this turn's quest and happening results; rebuilt in each OnEnter
    /// and played in PlayInnEventsOnExecute.
    /// </summary>
    private List<string> _eventUNames;
    private bool _hasInnEventOnEnter = false;
    private bool _hasInnEventOnExcute = false;
    /// <summary>
    /// True while the stage success animation plays; the animation's end callback starts the
    /// epilogue event.
    /// </summary>
    private bool _isPlayingAnim = false;

    private bool _isCheckOutTurn = false;
    private bool _needTurnResultPopup = false;
    private bool _needSimpleEventPopup = false;

    #endregion

    #region Getter, Setter

    public override PhaseType Type => PhaseType.Result;
    public override bool IsRequireUserReady => true;

    #endregion

    #region Functions

    protected override void OnEnter()           //  사건 서류 철회 or 결과보고서 or 체크아웃볼트
    {
        _eventUNames = new List<string>();

        CheckToRequiresUserReady();

        // When an entry inn event plays, the result popups are deferred until CheckEventOnEnter
        // sees the dialogue end.
        _hasInnEventOnEnter = PlayInnEventsOnEnter();
        if (!_hasInnEventOnEnter)
        {
            PopupResultOrCheckoutWindow();
        }
    }

    protected override void OnExecute()
    {
        // Skill Tile 처리
        SkillManager.Instance.RefreshExpiredAllSkillCategoriesforResult();

        // 템플릿별 두번째 턴 대사
        _hasInnEventOnExcute = PlayInnEventsOnExecute();
    }

    protected override void OnQuit()
    {
        MouseControl.SetCursor(MouseCursorType.Loading);
        // 반드시 Hpn, Qst 팝업보다 위에 있어야 함 <전 후>
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        else
        {
            StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        QuestManager.Instance.RefreshQuestItems();
    }

    public override bool CheckEventOnEnter()
    {
        if (_hasInnEventOnEnter)
        {
            if (DialoguePortraitPopup.Instance.isEnd)
            {
                // The flag is cleared before the popup chain starts, so later polls do not open
                // the chain a second time.
                _hasInnEventOnEnter = false;
                PopupResultOrCheckoutWindow();
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public override bool CheckEndPhase()
    {
        if (_hasInnEventOnExcute)
        {
            // Both must be clear, because the epilogue dialogue only starts from the success
            // animation's callback.
            if (!_isPlayingAnim && DialoguePortraitPopup.Instance.isEnd)
            {
                _hasInnEventOnExcute = false;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private void CheckToRequiresUserReady()
    {
        // All three flags are reset first so nothing carries over from the previous turn's result
        // phase.
        _isCheckOutTurn = false;
        _needTurnResultPopup = false;
        _needSimpleEventPopup = false;

        // Extra 와 Case의 판정 결과를 확인하고(드로우된 카드 중에 열린 것) 팝업창 UI 띄우기 
        if (HappeningCaseManager.Instance.NeedExecuteHpnItems.Count > 0 || QuestManager.Instance.NeedExecuteQuestItems.Count > 0)
        {
            MakeEventUNamesForInnEvents();
            _needTurnResultPopup = true;
        }

        // 체크 아웃 페이즈 체크
        if (CurPeriod == PeriodOfDay.NIGHT)         // 1일의 마지막 턴에만 해당
        {
            _isCheckOutTurn = true;
        }

        // 1일의 마지막 턴 : 간단 모험 판정 체크
        if (CurPeriod == PeriodOfDay.NIGHT && InnManagerOnStage.Instance.SimpleEventCon.NeedDrawSimpleEvent)
        {
            _needSimpleEventPopup = true;
        }
    }

    /// <summary>
    /// Picks the head of the popup chain. With results to show, the result popup closes into the
    /// checkout window on night turns, or straight into ExecuteAction otherwise. With no results,
    /// it goes directly to checkout or ExecuteAction. A night turn with one finished quest
    /// therefore shows results, then checkout, then the simple event popup if it is needed.
    /// </summary>
    public void PopupResultOrCheckoutWindow()
    {
        if (_needTurnResultPopup)
        {
            Action nextAction = null;
            if (_isCheckOutTurn)
            {
                nextAction = delegate { PopupCheckOutWindow(); };
            }
            else
            {
                nextAction = delegate { ExecuteAction(); };
            }
            PopupResultWindow(nextAction);
        }
        else
        {
            if (_isCheckOutTurn)
            {
                PopupCheckOutWindow();
            }
            else
            {
                ExecuteAction();
            }
        }
    }

    private void PopupResultWindow(Action callbackClose = null)
    {
        // 팝업창 UI 띄우기 
        HappeningResultPopup win = HappeningResultPopup.Instance;
        List<object> objs = new List<object>();

        // 현재 턴에 드로우된 것 중 열린 것을 가져오기 
        List<Quest> refQuests = QuestManager.Instance.NeedExecuteQuestItems;
        List<HappeningItem> refHpnItems = HappeningCaseManager.Instance.NeedExecuteHpnItems;

        objs.AddRange(refQuests);
        objs.AddRange(refHpnItems);

        // 보상은 여기서 한꺼번에 부여- Callback을 쓰는 이유는 보상을 받은 후에 다음 Phase로 넘어 가야 하므로. 
        Action supplyRewards = delegate
        {
            for (int i = 0; i < refQuests.Count; i++)
            {
                refQuests[i].SupplyQuestReward();
            }

            for (int i = 0; i < refHpnItems.Count; i++)
            {
                refHpnItems[i].Result();
            }
        };

        // Delegate combination runs supplyRewards before callbackClose, so every listed quest and
        // happening is rewarded before the next popup or phase execution. A null callbackClose
        // leaves only the reward delegate. The lambda reads the two lists when the popup closes.
        win.ShowTurnResultPopup(objs, supplyRewards + callbackClose);

        // 커서를 다시 원래대로 복구
        MouseControl.SetCursor(MouseCursorType.FinishLoading);
    }

    private bool PopupCheckOutWindow()
    {
        // After the checkout panel closes, pins are pulled for all characters and the day's camp
        // stats are added to the stage totals before the simple event popup or ExecuteAction runs.
        bool hasCheckOutPopup = InnManagerOnStage.Instance.ShowCheckOut(delegate
        {
            // 체크아웃 패널 표시가 끝나면 일괄 핀 뽑기
            CharacterManager.Instance.ApplyCheckoutAll();

            // 체크아웃 패널에 캠프별 스탯 표시 => 캠프별 스테이지 점수에 합산 (스탯을 그대로 점수로 합산)
            InnManagerOnStage.Instance.SumCampStatsOnDayToTotalAtCheckOutTurn();

            // 1일의 마지막 턴 : 간단 모험 판정 체크
            if (_needSimpleEventPopup)
            {
                PopupSimpleEventWindow(delegate
                {
                    // Simple event results are supplied only after their popup closes, and the
                    // phase executes after that.
                    InnManagerOnStage.Instance.SimpleEventCon.SupplySimpleEventResult();
                    ExecuteAction();
                });
            }
            else
            {
                ExecuteAction();
            }
        });

        // 커서를 다시 원래대로 복구
        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        return hasCheckOutPopup;
    }

    private bool PopupSimpleEventWindow(Action callback)
    {
        List<SimpleEventItem> eventsToDay = InnManagerOnStage.Instance.SimpleEventCon.GetCurrentSimpleEventsToday();

        SimpleEventPopup.Instance.ShowSimpleEventPopup(eventsToDay, callback);
        return true;
    }

    /// <summary>
    /// Story mode only. The prologue stage at turn 4 plays its fixed event and returns that call's
    /// result without consulting the regular on-enter check.
    /// </summary>
    protected override bool PlayInnEventsOnEnter()
    {
        //  00. 프리모드에서는 여관이벤트 X
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        //  01. 프롤로그 특수 세팅일 경우 (w01_stage_05 는 4턴 고정 스테이지임 && 프롤로그 스테이지)
        //      특수세팅은 그 조건을 하드코딩하는 수밖에...
        string curWeekCode = RecordDataManager.Instance.CurWeekCode;
        if (curWeekCode == "theme01_stage01" && StageManager.Instance.TurnCount == 4)
        {
            return InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t05");
        }

        //  02. On_Enter 타임 체크
        if (InnEventManager.Instance.CheckEvent_OnEnter_Result())
        {
            return true;
        }

        return false;
    }

    private bool PlayInnEventsOnExecute()
    {
        // 01. 스토리 스테이지 에필로그
        if (IsShowStageEpilogue())
        {
            return true;
        }

        // 02. 주간&턴별 특수 세팅
        if (IsShowInnEventsByLevelDesign())
        {
            return true;
        }

        // Reached only when neither the epilogue nor a scripted event returned true; every
        // collected result event then plays, quests before happenings.
        if (_eventUNames?.Count > 0)
        {
            foreach (string name in _eventUNames)
            {
                InnEventManager.Instance.ApplyInnEventsOnStage(name);
            }
            return true;
        }

        return false;
    }

    private void MakeEventUNamesForInnEvents()
    {
        // 의뢰의 경우 : 드로우된 이벤트 있으면 이름 추출 (캠프 정보 반영)
        List<Quest> refQuests = QuestManager.Instance.NeedExecuteQuestItems;
        if (refQuests != null)
        {
            foreach (Quest q in refQuests)
            {
                // A quest contributes its success or failure event according to IsSuccess, and
                // only when that name exists in the inn event table. A null name is looked up as
                // an empty string.
                string eventUName = q.IsSuccess ? q.SuccessEventName : q.FailedEventName;
                if (TableDataManager.Instance.FindInnEventData(eventUName ?? "") != null)
                {
                    _eventUNames.Add(eventUName);
                }
            }
        }
        // 사건의 경우 : 드로우된 이벤트 있으면 이름 추출(전부 공용 이벤트)
        List<HappeningItem> refHpnItems = HappeningCaseManager.Instance.NeedExecuteHpnItems?.FindAll(x => TableDataManager.Instance.FindInnEventData(x.ResultEventUName ?? "") != null);
        if (refHpnItems != null)
        {
            foreach (HappeningItem hpn in refHpnItems)
            {
                _eventUNames.Add(hpn.ResultEventUName);
            }
        }
    }

    private bool IsShowStageEpilogue()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // 마지막 턴이 아님 OR 의뢰 미달성 시 에필로그 미노출
        if (!StageManager.Instance.IsLastTurn || !QuestManager.Instance.CheckStageClearAtLastTurn())
        {
            // The epilogue plays only on the last turn when the stage clear check passes;
            // otherwise execution falls through to the other event sources.
            return false;
        }

        WeekInitData curWData = StageManager.Instance.CurWeekInitData;

        Component successMsg = UILoader.SpawnByPath("Prefabs/Effects/StageSuccessMsg");
        successMsg.transform.position = Vector3.zero;
        successMsg.transform.localScale = Vector3.one;

        // Raised before Play so that CheckEndPhase waits for the animation even if the dialogue
        // popup already reports ended.
        _isPlayingAnim = true;
        successMsg.GetComponent<StageSuccessMsg>().Play(curWData.stageNumber, delegate
        {
            _isPlayingAnim = false;
            InnEventManager.Instance.ApplyInnEventsOnStage(curWData.eventOnPostStage);
        });

        return true;
    }

    private bool IsShowInnEventsByLevelDesign()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        switch (RecordDataManager.Instance.CurWeekCode)
        {
            case "theme02_stage03":
                // [땅 따먹기] 가 마지막까지 중립일 때 팝업 출력하고 확정
                if (StageManager.Instance.TurnCount >= 9
                    && StageManager.Instance.IsOccuredEvent("w07_stage_b0")
                    && !StageManager.Instance.IsOccuredEvent("w07_stage_b1")
                    && CharacterManager.Instance.HasUsedFacilTileOnCurPeriod(CampType.MOUNTAIN))
                {
                    // Plays w07_stage_b1 from turn 9 on, only after b0, only while b1 has not
                    // occurred, and only if a mountain facility tile was used this period. The
                    // move phase later requires b1 before it plays b2.
                    InnEventManager.Instance.ApplyInnEventsOnStage("w07_stage_b1");
                    return true;
                }
                break;

            case "theme02_stage04":
                // [폭장계원로의 소명] 1턴 마지막에 체크 받음 
                if (StageManager.Instance.TurnCount == 1)
                {
                    // Returns the apply result, so turn 1 skips the collected result events only
                    // when this event actually applies.
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w08_stage_02");
                }
                break;

            case "theme03_stage02":
                // [엘프의 물결 11] 사건 - (STAGE) 악몽 (w10_stage_08)
                if (StageManager.Instance.TurnCount == 13
                    && !StageManager.Instance.IsOccuredEvent("w10_stage_08Aa")
                    && !StageManager.Instance.IsOccuredEvent("w10_stage_08Ab")
                    && !StageManager.Instance.IsOccuredEvent("w10_stage_08Ac")
                    && !StageManager.Instance.IsOccuredEvent("w10_stage_08Ad"))
                {
                    if (StageManager.Instance.IsOccuredEvent("w10_stage_05Rb") || StageManager.Instance.IsOccuredEvent("w10_stage_06Rc"))
                    {
                        // Adds a happening case to the drawn table instead of playing dialogue.
                        // This branch never returns true, so the collected result events still
                        // play this turn.
                        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrX1_spec_t03", 14);
                    }
                }
                break;
        }

        return false;
    }
    #endregion
}

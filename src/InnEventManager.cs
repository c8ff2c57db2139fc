/*
 * Runs scripted story and tutorial events for an inn management game. Each event is looked up by
 * name in a table and checked against occurrence records. It then plays a portrait dialogue,
 * invokes callback methods on this same object (found by reflection from names stored in the
 * table), or both. ApplyInnEventsOnPreInter, ApplyInnEventsOnIntermission and
 * ApplyInnEventsOnStage are the three ways in, and many SInnE_* callbacks call them again to chain
 * follow-up events or queue dialogue on later turns. The public Check*, Get*, Has* and Show* hooks
 * are called by other systems at fixed moments and dispatch on RecordDataManager.CurStageNum to
 * week-specific handlers. The class keeps no game state of its own; whether a non-repeatable event
 * may fire again depends only on the occurrence flag written into the record or stage managers
 * right after it starts.
 */
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class InnEventManager
{
    /// <summary>
    /// The single shared object, created on the first read of Instance and never replaced
    /// afterwards. Because callbacks are invoked with this as their target, table callbacks and
    /// direct calls such as Instance.ApplyInnEventsOnStage always act on the same object.
    /// </summary>
    static InnEventManager _instance;
    public static InnEventManager Instance
    {
        get
        {
            // Lazy creation on first access; every later read returns the object built here.
            if (_instance == null)
            {
                _instance = new InnEventManager();
            }
            return _instance;
        }
    }

    // 휴게시간에 동작하는 이벤트들 : 대화 이벤트와 콜백 실행
    public void ApplyInnEventsOnPreInter(InnEventData innEventData)
    {
        // Only events located in the lobby are handled; a null event or any other EventLoc returns
        // silently, with no result to tell the caller nothing happened.
        if (innEventData == null) return;
        if (innEventData.eventLocation != EventLoc.IN_LOBBY) return;

        // Unlike the stage and intermission paths, isRepeatable is not consulted here, so once
        // RecordDataManager holds the flag for this uName the event never plays through this
        // method again.
        if (RecordDataManager.Instance.IsOccuredEvent(innEventData.uName)) return;

        // The prev callback runs before the dialogue opens and gets no arguments; a null name
        // yields a null MethodInfo and the ?. skips the call.
        MethodInfo prevMethod = GetCallbackMethod(innEventData.prevCallbackName);
        prevMethod?.Invoke(this, null);

        // The end callback is not run here: it is passed to DialoguePortraitPopup.Begin together
        // with this instance as the target, so the popup decides when it runs after dialogueName
        // plays.
        MethodInfo endMethod = GetCallbackMethod(innEventData.endCallbackName);
        DialoguePortraitPopup.Instance.Begin(innEventData.dialogueName, endMethod, this);

        // The flag is written as soon as Begin returns, not when the dialogue finishes, so a
        // second call while the dialogue is still open already sees the event as occurred.
        bool value = true;
        RecordDataManager.Instance.TurnOnInnEventFlag(innEventData.uName, value);
    }

    // 휴게시간에 동작하는 이벤트들 : 콜백만 실행 (레퍼런스 파라미터 있음)
    public bool ApplyInnEventsOnIntermission(string innEventUName, object[] param = null)
    {
        // Returns true only when the event was started; a null name, a name missing from the
        // table, or a non-repeatable event already recorded all return false before any callback
        // runs.
        if (innEventUName == null) return false;

        // The caller passes the event's uName instead of an InnEventData, so the entry is resolved
        // from TableDataManager first.
        InnEventData eventData = TableDataManager.Instance.FindInnEventData(innEventUName);
        if (eventData == null)
        {
            return false;
        }

        // Repeatable events skip the record check entirely and replay on every call, although
        // their flag is still written below.
        if (!eventData.isRepeatable)
        {
            bool occured = RecordDataManager.Instance.IsOccuredEvent(innEventUName);
            if (occured) return false;
        }

        // Here the prev callback is invoked with no arguments even when param is supplied; only
        // the end callback can receive param, and only on the no-dialogue branch.
        MethodInfo prevMethod = GetCallbackMethod(eventData.prevCallbackName);
        prevMethod?.Invoke(this, null);

        MethodInfo endMethod = GetCallbackMethod(eventData.endCallbackName);

        // With a dialogue, the end callback is deferred to the popup and param is not forwarded.
        // With an empty or null dialogueName, the end callback runs immediately with param, so
        // callbacks that take arguments only get them on this branch.
        if (!string.IsNullOrEmpty(eventData.dialogueName))
        {
            DialoguePortraitPopup.Instance.Begin(eventData.dialogueName, endMethod, this);
        }
        else
        {
            endMethod?.Invoke(this, param);
        }

        // Records the occurrence in RecordDataManager, the same store that
        // ApplyInnEventsOnPreInter, SelectSkillRows_Week13 and the week 16/17 follow-up callbacks
        // read.
        bool value = true;
        RecordDataManager.Instance.TurnOnInnEventFlag(eventData.uName, value);
        return true;
    }

    // 스테이지에 동작하는 이벤트들 : 대화 이벤트와 콜백 실행 (레퍼런스 파라미터 있음)
    public bool ApplyInnEventsOnStage(string innEventUName, object[] param = null)
    {
        // Free mode is read first so that both the occurrence test and the flag write go to
        // FM_StageManager instead of StageManager; story stages and free mode therefore keep
        // separate occurrence records.
        bool isFreeMode = StageView.Instance.IsFreeMode;
        if (innEventUName == null) return false;

        InnEventData eventData = TableDataManager.Instance.FindInnEventData(innEventUName);
        if (eventData == null)
        {
            return false;
        }

        // Non-repeatable events are skipped if the active stage manager already recorded them. The
        // week handlers depend on this, because they re-check every turn or phase and expect a
        // dialogue to fire only once.
        if (!eventData.isRepeatable)
        {
            bool occured = isFreeMode ? FM_StageManager.Instance.IsOccuredEvent(innEventUName) : StageManager.Instance.IsOccuredEvent(innEventUName);
            if (occured) return false;
        }

        // Unlike the intermission path, param is also passed to the prev callback, so a prev
        // callback's parameter list has to match whatever the caller supplies here.
        MethodInfo prevMethod = GetCallbackMethod(eventData.prevCallbackName);
        prevMethod?.Invoke(this, param);

        MethodInfo endMethod = GetCallbackMethod(eventData.endCallbackName);
        // Logs the event name next to its end callback name before anything is invoked, which
        // helps match table entries to method names.
        Debug.Log("endMethod1 " + innEventUName + " / " + eventData.endCallbackName);

        // In the no-dialogue branch the end callback runs synchronously. Many SInnE_* callbacks
        // call this method again, so a whole chain of events can run before this call returns and
        // writes its own flag.
        if (!string.IsNullOrEmpty(eventData.dialogueName))
        {
            DialoguePortraitPopup.Instance.Begin(eventData.dialogueName, endMethod, this);
        }
        else
        {
            endMethod?.Invoke(this, param);
        }

        // The flag write comes after the callbacks, so an end callback run in the no-dialogue
        // branch still sees this event as not yet occurred.
        bool value = true;
        if (isFreeMode) FM_StageManager.Instance.TurnOnInnEventFlag(eventData.uName, value);
        else StageManager.Instance.TurnOnInnEventFlag(eventData.uName, value);
        return true;
    }

    /// <summary>
    /// Resolves a callback by name on the runtime type, public or non-public, instance members
    /// only. The event tables refer to the SInnE_* methods purely by name, so renaming one breaks
    /// its link: the lookup returns null and callers skip the call without any error.
    /// </summary>
    MethodInfo GetCallbackMethod(string methodName)
    {
        if (methodName == null) return null;

        // GetMethod by name throws AmbiguousMatchException when the name is overloaded, so every
        // callback name must stay unique within this class.
        return GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
    }

    // 전체 공통
    void SInnE_resultOnEnterCommon_E()
    {
        // Acts only while the Result phase is current; from any other phase it returns without
        // effect, so it can be attached to events in any week.
        if(PhaseManager.Instance.CurrentType != PhaseType.Result) return;

        // The cast assumes that whenever CurrentType is PhaseType.Result, CurrentPhase is a
        // Phase_Result instance.
        Phase_Result phase = (Phase_Result)PhaseManager.Instance.CurrentPhase;
        phase.PopupResultOrCheckoutWindow();
    }

    #region Event for WEEK03
    void SInnE_diagW03_S04B_E()
    {
        // Callbacks that create quests or happenings schedule them for the next turn; for example,
        // at turn 4, goal_t01S03_s2 is drawn for day 5.
        var dayCount = StageManager.Instance.TurnCount + 1;
        var result = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t01S03_s2", dayCount);
    }

    void SInnE_diagW03_S07_E()
    {
        UnityEngine.Debug.Log("여관에 진입불가 효과 걸기");
        // Looks up the close-inn support effect; if the table has no such entry, the method stops
        // after the log line and nothing is attached.
        var supportEffectData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_CloseInn");
        if (supportEffectData == null) return;

        var turn = StageManager.Instance.TurnCount;
        // The spawn ID is the no-name tag, the separator, the turn padded to two digits, a literal
        // T, the separator again and the camp name; turn 3 gives tag + separator + "03" + "T" +
        // separator + "INN".
        var spawnID = string.Format("{0}{1}{2:D2}T{3}{4}",
                                     DIConstants.NoNameTagForGenID, DIConstants.SeparatorForSpawnID, turn,
                                     DIConstants.SeparatorForSpawnID, CampType.INN);
        // The duration is the turn count parsed from the string "0D" plus one, computed by
        // CommonMethods.
        var duration = CommonMethods.ConvertStrTurnInfoToInt("0D") + 1;
        var mseUName = "";
        InnManagerOnStage.Instance.AttachSupEffect(supportEffectData, spawnID, duration, mseUName);
    }
    void SInnE_diagW03_S10_E()
    {
        UnityEngine.Debug.Log("여관에 걸려있던 진입불가 효과 제거");
    }
    // 이하 내용은 기존의 내부 컨텐츠에서 발췌하여 사용하는 것과는 다르게, localize table에다가 통째로 옮겨서 사용 중임
    void SInnE_week03_story_s1l_E()
    {
        // Picks one follow-up from what this stage has already recorded: s1b and s1g give s1k, s1b
        // without s1g gives s1j, and no s1b gives s1h. Each branch goes through
        // ApplyInnEventsOnStage, which refuses the follow-up if it is non-repeatable and already
        // recorded.
        if (StageManager.Instance.IsOccuredEvent("week03_story_s1b"))
        {
            if (StageManager.Instance.IsOccuredEvent("week03_story_s1g"))
            {
                ApplyInnEventsOnStage("week03_story_s1k");
            }
            else
            {
                ApplyInnEventsOnStage("week03_story_s1j");
            }
        }
        else
        {
            ApplyInnEventsOnStage("week03_story_s1h");
        }
    }
    #endregion


    void SInnE_UnlockGalleryCG(int galleryUid)
    {
        // Writes one collection gallery flag for the given id; the unlock and week callbacks call
        // it directly with fixed ids right after unlocking skills.
        RecordDataManager.Instance.TurnOnColGalleryFlag(galleryUid);
    }
    void SInnE_Unlock_Sara1_P()
    {
        // Each SInnE_Unlock_* callback unlocks its skills through UnlockSkillAndSetReady first and
        // only then writes its gallery flag.
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_Promote");
        SInnE_UnlockGalleryCG(799006);
    }
    void SInnE_Unlock_Sara2_P()
    {
        // Unlocks five related skills in one step (the copy skill and its four mSkill_Sara_CC_*
        // variants), then one gallery flag.
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CopyCat");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_HandOut");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_FoodStall");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_Caffeine");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_Wheel");
        SInnE_UnlockGalleryCG(799017);
    }
    void SInnE_Unlock_Bami1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Bami_WaitMoment");
        SInnE_UnlockGalleryCG(799007);
    }
    void SInnE_Unlock_Butter1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("bSkill_Butter_Engagement");
        SInnE_UnlockGalleryCG(799009);
    }
    void SInnE_Unlock_Butter2_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Butter_Ambush");
        SInnE_UnlockGalleryCG(799015);
    }
    void SInnE_Unlock_May1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_May_SimplePortal");
        SInnE_UnlockGalleryCG(799012);
    }

    void SInnE_PointUp_SaraS()
    {
        // Points at the move-skill button for the base name when a skill with that exact UName
        // exists, and otherwise at the _lv2 name. Because the match is exact, any other UName (a
        // higher level, or no such skill) leads to the _lv2 highlight.
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_Promote"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote_lv2");
        }
    }
    void SInnE_PointUp_SaraS2()
    {
        // Same exact-name test as the other PointUp callbacks, falling back to the _lv2 button
        // name.
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_CopyCat"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_CopyCat");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_CopyCat_lv2");
        }
    }
    void SInnE_PointUp_BamiS()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Bami_WaitMoment"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Bami_WaitMoment");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Bami_WaitMoment_lv2");
        }
    }
    void SInnE_PointUp_ButterS()
    {
        // Same pattern, but it searches BattleSkills and passes index 1. Throughout this class,
        // index 0 goes with move-skill names, 1 with battle-skill names and 2 with happening-case
        // names.
        if (SkillManager.Instance.BattleSkills.Exists(x => x.UName == "bSkill_Butter_Engagement"))
        {
            StageView.Instance.HighlightButtonsForTutorial(1, "bSkill_Butter_Engagement");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(1, "bSkill_Butter_Engagement_lv2");
        }
    }
    void SInnE_PointUp_ButterS2()
    {
        // Searches MoveSkills again even though the Butter battle skill above uses BattleSkills,
        // because Ambush is a move skill name.
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Butter_Ambush"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Butter_Ambush");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Butter_Ambush_lv2");
        }
    }
    void SInnE_PointUp_MayS()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_May_SimplePortal"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_May_SimplePortal");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_May_SimplePortal_lv2");
        }
    }

    void SInnE_ShowSpawnRow()
    {
        // Camera helpers tilt to a fixed row: row 1 here and row 12 in SInnE_ShowEnterInnRow.
        // Other callbacks reuse the latter before tutorial highlights.
        CommonMethods.TiltCameraToRow(1);
    }
    void SInnE_ShowEnterInnRow()
    {
        CommonMethods.TiltCameraToRow(12);
    }
    void SInnE_HighligntPrepare()
    {
        // The lobby highlight helpers only ever pass true here; nothing in this class switches
        // these highlights off.
        InnLobbyView.Instance.ShowHighlightBtnPreparations(true);
    }
    void SInnE_HighligntManageRooms()
    {
        InnLobbyView.Instance.ShowHighlightBtnManageRooms(true);
    }
    void SInnE_HighlightExecuteBtn()
    {
        // Wrapped so table entries and week callbacks can reach the execute-button highlight by
        // name.
        StageView.Instance.HighlightExecuteBtnForTutorial();
    }

    void SInnE_CBT2407_END_E()
    {
        // Ends the session by loading the title view; SInnE_diagW04_T_END_E does exactly the same.
        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }

    #region For Week04
    void SInnE_diagW04_S02_P()
    {
        // Requires an active CameraControl in the scene, found with FindObjectOfType. The fixed
        // target vector and 0.25 are passed straight to TiltForcingCamera.
        Object.FindObjectOfType<CameraControl>().TiltForcingCamera(new Vector3(0, -2, 49), 0.25f);
        Debug.Log("퀘스트 캐릭터(항구관리) 반짝이게 하기");
    }
    void SInnE_diagW04_S05_P()
    {
        // Same camera target as S02; only the log text differs.
        Object.FindObjectOfType<CameraControl>().TiltForcingCamera(new Vector3(0, -2, 49), 0.25f);
        Debug.Log("퀘스트 캐릭터(산악관리) 반짝이게 하기");
    }
    #endregion
    #region For Interactive Inn Event System
    /* 스테이지 및 정비 이벤트 트리거 방법
     * 1. Table_InnEventEx, Other Event, Locale_ExceptionTexts_Table 등을 확인해 특정 스테이지에서 어떤 이벤트가 일어나는지 찾는다.
     *  - Table_InnEventEx에서 Prev/End Callbasck을 주목해서 보면 됨
     *  - Table_InnEventData에는 스토리와 관련 없는 이벤트도 있기 때문에 Ex까지 합쳐서 확인해야 함
     *  - Table_InnEventData의 이벤트 중 특정 스트링 팝 유형 이벤트도 있는데 결국엔 동일하게 이벤트 발동 될 때 마다 체크해줘야 함
     * 2. 이벤트 발동 타이밍에 맞게 함수 작성
     *  - 스테이지 인 가능 타이밍에서의 이벤트 : 7번째 인자를 true로 한 CheckTimeForExecuteMove를 오버라이드 시킨 전용함수 -> CheckUnavailableExecuteMoveWithEventForWeekXX
     *      -> 이벤트가 발동되면 두번째 인자 GoNextDay();를 false로 지정해주고, 이벤트가 끝난 후 내부적으로 GoNextDay()를 콜해주면서 턴 및 시점 변경을 일으키게 됨
     *  - 해당 턴 캐릭터가 인 들어갔을 시 이벤트 : UpdateQuestUI_OnExecuteAfterUnitEnterInn_EnterInn을 오버라이드 시킨 전용함수 -> CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeekXX
     *  - 결과 팝업 중 이벤트 : StageView.Instance.OnEnterResults()를 오버라이드 시킨 전용함수 -> CheckEvent_OnEnter_ResultForWeekXX
     * 3. 이벤트는 다양하나, 대부분은 ApplyInnEventsOnStage 혹은 ApplyInnEventsOnIntermission를 통해 다양한 콜백 실행
     *
     * 그 외 참고할 것
     * 금발은 1P/2P 에서 대사가 전부 나옴. 같은 이벤트에 simButter를 붙이기도 함
     * 5,6화 세번 째 이벤트는 이벤트 그룹에서 체크하는 경우가 많으며, 5화에서는 스킬 사용수는 캐릭터 스킬 사용수와 호 스킬 사용수 둘 다 확인하기에 추가로 체크 필요
     * 
     * */

    public bool CheckUnavailableExecuteMoveWithEvent()
    {
        // Dispatches the check made before a move executes. Free mode never runs story checks, and
        // a stage with no handler returns false, which is also the result every handler gives when
        // no event took over.
        if (StageView.Instance.IsFreeMode) return false;

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 1:
                return CheckUnavailableExecuteMoveWithEventForWeek01();
            case 2:
                return CheckUnavailableExecuteMoveWithEventForWeek02();
            case 4:
                return CheckUnavailableExecuteMoveWithEventForWeek04();
            case 6:
                return CheckUnavailableExecuteMoveWithEventForWeek06();
            case 7:
                return CheckUnavailableExecuteMoveWithEventForWeek07();
            case 10:
                return CheckUnavailableExecuteMoveWithEventForWeek10();
            case 14:
                return CheckUnavailableExecuteMoveWithEventForWeek14();
            case 15:
                return CheckUnavailableExecuteMoveWithEventForWeek15();
            case 17:
                return CheckUnavailableExecuteMoveWithEventForWeek17();
            case 18:
                return CheckUnavailableExecuteMoveWithEventForWeek18();
            case 19:
                return CheckUnavailableExecuteMoveWithEventForWeek19();
            case 20:
                return CheckUnavailableExecuteMoveWithEventForWeek20();
            case 24:
                return CheckUnavailableExecuteMoveWithEventForWeek24();
        }

        return false;
    }

    public bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInn()
    {
        // Called after a unit enters the inn during execution; only weeks 14 and 16 to 21 have
        // handlers, and true means one of their dialogue events started.
        if (StageView.Instance.IsFreeMode) return false;

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 14:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek14();
            case 16:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek16();
            case 17:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek17();
            case 18:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek18();
            case 19:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek19();
            case 20:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek20();
            case 21:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek21();
        }

        return false;
    }

    public bool CheckEventBeforeUnitDie(string uName)
    {
        // Only week 14 reacts to a unit about to die; the unit's uName is passed through so the
        // handler can match one specific character.
        if (StageView.Instance.IsFreeMode) return false;

        if (RecordDataManager.Instance.CurStageNum == 14)
        {
            return CheckUnitDieEventForWeek14(uName);
        }

        return false;
    }

    public bool CheckEvent_OnEnter_Result()
    {
        // Dispatch for entering the results screen. Most week handlers key on TurnCount, so
        // reaching the same turn again would retry the same event, which ApplyInnEventsOnStage
        // skips once it is recorded.
        if (StageView.Instance.IsFreeMode) return false;

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 14:
                return CheckEvent_OnEnter_ResultForWeek14();
            case 15:
                return CheckEvent_OnEnter_ResultForWeek15();
            case 16:
                return CheckEvent_OnEnter_ResultForWeek16();
            case 18:
                return CheckEvent_OnEnter_ResultForWeek18();
            case 19:
                return CheckEvent_OnEnter_ResultForWeek19();
            case 20:
                return CheckEvent_OnEnter_ResultForWeek20();
            case 24:
                return CheckEvent_OnEnter_ResultForWeek24();
        }

        return false;
    }

    public bool CheckEvent_CharacterFindPath(string charUName)
    {
        // Only week 16 watches path finding; true means the handler started its event for the
        // given character.
        if (StageView.Instance.IsFreeMode) return false;

        if (RecordDataManager.Instance.CurStageNum == 16)
        {
            return CheckEvent_CharacterFindPathForWeek16(charUName);
        }

        return false;
    }

    #region FreeMode
    void SInnE_FM_speEX_01()
    {
        // Orders the camps by current fame sums. A strictly greater mountain sum puts MOUNTAIN
        // first; a tie or a lower sum puts SEASIDE first. For example, 12 against 10 gives
        // MOUNTAIN, SEASIDE, and 10 against 10 gives SEASIDE, MOUNTAIN.
        bool moreFamousMou = InnManagerOnStage.Instance.CampStat_Mou.CurFameSum > InnManagerOnStage.Instance.CampStat_Sea.CurFameSum;
        var camps = new CampType[2];
        camps[0] = moreFamousMou ? CampType.MOUNTAIN : CampType.SEASIDE;
        camps[1] = moreFamousMou ? CampType.SEASIDE : CampType.MOUNTAIN;
        Debug.Log(string.Format("More Famous MOU? [{0}] -> {1} / {2}", moreFamousMou, camps[0], camps[1]));

        // Index i pairs with camps[i]: the more famous camp gets its officer and quest one turn
        // after the current week turn, and the other camp five turns after it. With
        // TurnCountOnWeek 3, that means turns 4 and 8.
        var turns = new int[2];
        turns[0] = FM_StageManager.Instance.TurnCountOnWeek + 1;
        turns[1] = FM_StageManager.Instance.TurnCountOnWeek + 5;
        var officers = new string[] { "officerM_FM_sprEX1", "officerS_FM_sprEX1" };
        var quests = new string[] { "goal_fm_sprEX_01_M", "goal_fm_sprEX_01_S" };
        // The first three effect names are shared by both camps. Slot 3 is overwritten per camp
        // inside the loop, so it must be set before that iteration's spawn reserves the effects.
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "" };

        for (int i = 0; i < camps.Length; i++)
        {
            if (camps[i] == CampType.NONE) continue;

            // Every per-camp choice (officer, slot-3 effect, quest) is derived from this one flag,
            // so adding a camp type would need each ternary extended.
            bool isMou = camps[i] == CampType.MOUNTAIN;
            string unitUName = isMou ? officers[0] : officers[1];
            mseUNames[3] = isMou ? "mse_fm_EnterHpn_sprEX1_b1m" : "mse_fm_EnterHpn_sprEX1_b1s";
            string questUName = isMou ? quests[0] : quests[1];

            // A single officer name is requested, so only the first returned spawn ID is
            // decorated. Each of the four effect names is reserved on that spawn so they apply
            // when it appears.
            string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turns[i], unitUName, camps[i]);
            // The next loop uses this result without a null check, so
            // AddCharactersToSpawnTimeTableByQuest must have registered the spawn data before
            // returning.
            var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
            foreach (var mseUName in mseUNames)
            {
                spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
            }
            // The quest is drawn for the same turn the officer spawns.
            QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turns[i]);
        }
    }
    void SInnE_FM_speEX_01Mo_E()
    {
        string refParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        // Appends M to the theme's RefParam, joined by SeparatorChar when something is already
        // there: null or empty becomes "M", and "S" becomes "S" + separator + "M". The 02M
        // callbacks later test RefParam for M to pick their effect variant, so this must run
        // before them.
        string newParam = string.IsNullOrEmpty(refParam) ? "M" : string.Format("{0}{1}M", refParam, DIConstants.SeparatorChar);
        Debug.Log("FREEMODE [" + refParam + "] -> [" + newParam + "]");
        FM_StageManager.Instance.CurFmThemeInfo.SetRefParam(newParam);
    }
    void SInnE_FM_speEX_01So_E()
    {
        string refParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        // Mirror of the mountain version for S. A RefParam can collect both letters; "M" followed
        // by this call gives "M" + separator + "S".
        string newParam = string.IsNullOrEmpty(refParam) ? "S" : string.Format("{0}{1}S", refParam, DIConstants.SeparatorChar);
        Debug.Log("FREEMODE [" + refParam + "] -> [" + newParam + "]");
        FM_StageManager.Instance.CurFmThemeInfo.SetRefParam(newParam);
    }
    void SInnE_FM_speEX_02M1_E()
    {
        // Spawns one mountain examiner on the next week turn with four reserved effects; the quest
        // is drawn for that same turn.
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string unitUName = "examinerM_FM_sprEX";
        string questUName = "goal_fm_sprEX_02_M";
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia1m" };
        // Contains is a plain substring test on the whole RefParam, so any M recorded by
        // SInnE_FM_speEX_01Mo_E keeps the ia1m effect; without it, slot 3 switches to ib1m.
        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("M"))
        {
            mseUNames[3] = "mse_fm_EnterHpn_sprEX1_ib1m";
        }

        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, unitUName, CampType.MOUNTAIN);
        var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (var mseUName in mseUNames)
        {
            spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turn);
    }
    void SInnE_FM_speEX_02S1_E()
    {
        // Seaside counterpart of 02M1: the examiner, quest and effect pair use the S names, and
        // the variant is chosen by whether RefParam contains S.
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string unitUName = "examinerS_FM_sprEX";
        string questUName = "goal_fm_sprEX_02_S";
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia1s" };
        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("S"))
        {
            mseUNames[3] = "mse_fm_EnterHpn_sprEX1_ib1s";
        }

        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, unitUName, CampType.SEASIDE);
        var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (var mseUName in mseUNames)
        {
            spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turn);
    }
    void SInnE_FM_speEX_02M2_E()
    {
        // Same as 02M1 but with the ia2m/ib2m effect pair. The examiner and quest name are shared,
        // so each round draws goal_fm_sprEX_02_M again for its own turn.
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string unitUName = "examinerM_FM_sprEX";
        string questUName = "goal_fm_sprEX_02_M";
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia2m" };
        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("M"))
        {
            mseUNames[3] = "mse_fm_EnterHpn_sprEX1_ib2m";
        }

        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, unitUName, CampType.MOUNTAIN);
        var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (var mseUName in mseUNames)
        {
            spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turn);
    }
    void SInnE_FM_speEX_02S2_E()
    {
        // Seaside second round, with the ia2s/ib2s pair chosen by the S test.
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string unitUName = "examinerS_FM_sprEX";
        string questUName = "goal_fm_sprEX_02_S";
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia2s" };
        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("S"))
        {
            mseUNames[3] = "mse_fm_EnterHpn_sprEX1_ib2s";
        }

        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, unitUName, CampType.SEASIDE);
        var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (var mseUName in mseUNames)
        {
            spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turn);
    }
    void SInnE_FM_speEX_03_E()
    {
        // The camp order is fixed here: SEASIDE at week turn + 1 and MOUNTAIN at week turn + 9.
        // RefParam is only logged and does not affect the outcome.
        string refParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        var camps = new CampType[] { CampType.SEASIDE, CampType.MOUNTAIN };
        Debug.Log(string.Format("[{0}] -> {1} / {2}", refParam, camps[0], camps[1]));

        var turns = new int[2];
        turns[0] = FM_StageManager.Instance.TurnCountOnWeek + 1;
        turns[1] = FM_StageManager.Instance.TurnCountOnWeek + 9;
        // Row 0 holds the mountain officer and examiner, and row 1 the seaside pair. The two names
        // are joined with SeperatorForSlash into one request, so one call can return two spawn
        // IDs.
        var units = new string[,] { { "officerM_FM_sprEX2", "examinerM_FM_sprEX" }, { "officerS_FM_sprEX2", "examinerS_FM_sprEX" } };
        var quests = new string[] { "goal_fm_sprEX_03_M", "goal_fm_sprEX_03_S" };
        var mseUNames = new string[] { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "" };

        for (int i = 0; i < camps.Length; i++)
        {
            if (camps[i] == CampType.NONE) continue;

            bool isMou = camps[i] == CampType.MOUNTAIN;
            int unitRow = isMou ? 0 : 1;
            string unitUNames = string.Format("{0}{1}{2}", units[unitRow, 0], DIConstants.SeperatorForSlash, units[unitRow, 1]);
            // Slot 3 is again rewritten per camp, this time with the b2m/b2s effects.
            mseUNames[3] = isMou ? "mse_fm_EnterHpn_sprEX1_b2m" : "mse_fm_EnterHpn_sprEX1_b2s";
            string questUName = isMou ? quests[0] : quests[1];

            string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turns[i], unitUNames, camps[i]);
            // Unlike the 01 event, every returned spawn ID gets all four effects, so both the
            // officer and the examiner carry them.
            foreach (var spawnID in spawnIDs)
            {
                var spawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnID);
                foreach (var mseUName in mseUNames)
                {
                    spawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
                }
            }
            QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questUName, turns[i]);
        }
    }
    #endregion

    #region Week01
    void SInnE_diagW01_LB01_E()
    {
        // Moves from the lobby into the stage view through LobbyManager's delayed entry.
        LobbyManager.Instance.EnterStageViewOnDelay();
    }
    void SInnE_diagW01_S_T01A_E()
    {
        // Week 01 tutorial steps: unlock an inn move skill with its gallery flag, tilt the camera
        // to the row being taught, and point at the matching move-skill button.
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Handout");
        SInnE_UnlockGalleryCG(799001);
        // The execute button is disabled here and re-enabled by SInnE_diagW01_S_T01B_E, so the two
        // must play in that order or the button stays off.
        StageView.Instance.EnableExecuteBtnForTutorial(false);
    }
    void SInnE_diagW01_S_T01B_E()
    {
        StageView.Instance.EnableExecuteBtnForTutorial(true);
    }
    void SInnE_diagW01_S_T01C_E()
    {
        // T01C, T04A and T04B repeat the same row-11 tilt and Handout highlight, so any of them
        // can re-point the player at that skill.
        CommonMethods.TiltCameraToRow(11);
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout");
    }
    void SInnE_diagW01_S_T03A_E()
    {
        // Unlocking and highlighting the food stall skill are split across T03A and T03B, both
        // tilting to row 7.
        CommonMethods.TiltCameraToRow(7);
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_FoodStall");
        SInnE_UnlockGalleryCG(799002);
    }
    void SInnE_diagW01_S_T03B_E()
    {
        CommonMethods.TiltCameraToRow(7);
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_FoodStall");
    }
    void SInnE_diagW01_S_T04A_E()
    {
        CommonMethods.TiltCameraToRow(11);
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout");
    }
    void SInnE_diagW01_S_T04B_E()
    {
        CommonMethods.TiltCameraToRow(11);
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout");
    }
    void SInnE_diagW01_S_T06A_E()
    {
        // The caffeine skill follows the same unlock-then-highlight split, on row 9.
        CommonMethods.TiltCameraToRow(9);
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Caffeine");
        SInnE_UnlockGalleryCG(799003);
    }
    void SInnE_diagW01_S_T06B_E()
    {
        CommonMethods.TiltCameraToRow(9);
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Caffeine");
    }
    void SInnE_diagW01_S_T07_E()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Wheel");
        SInnE_UnlockGalleryCG(799004);
    }
    void SInnE_diagW01_S_T14_E()
    {
        Debug.Log("인 스테이지 메뉴 버튼을 요 때 활성화한다");
    }
    void SInnE_diagW01_S_T09_E()
    {
        Debug.Log("오토세이브/퀵로드 접근 권한을 요 때 활성화한다?");
    }
    void SInnE_diagW01_S_T10A_E()
    {
    }
    void SInnE_diagW01_S_T11B_E()
    {
        // Reuses the row-12 tilt before the log line.
        SInnE_ShowEnterInnRow();
        Debug.Log("퀵로드버튼 반짝");
    }
    void SInnE_diagW01_S_T11CD_E()
    {
        // Tilts to the enter-inn row and then points at the food stall skill.
        SInnE_ShowEnterInnRow();
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_FoodStall");
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek01()
    {
        // TurnCount decides which inn move skill must be RESERVED before the move executes.
        int count = StageManager.Instance.TurnCount;

        switch (count)
        {
            case 1:
                // Turns 1, 3, 4 and 5 each require one specific skill in RESERVED state. If it is
                // missing or not reserved, a reminder dialogue starts and true is returned;
                // otherwise control falls through to the battle check below.
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout" && x.State == SkillState.RESERVED))
                {
                    ApplyInnEventsOnStage("w01_stage_t01c");
                    return true;
                }
                break;

            case 3:
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_FoodStall" && x.State == SkillState.RESERVED))
                {
                    ApplyInnEventsOnStage("w01_stage_t03b");
                    return true;
                }
                break;

            case 4:
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout" && x.State == SkillState.RESERVED))
                {
                    ApplyInnEventsOnStage("w01_stage_t04b");
                    return true;
                }
                break;

            case 5: // 2026 2/4 spec patch : 보습담당 카페인 지원효과 사용 가능하도록..
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Caffeine" && x.State == SkillState.RESERVED))
                {
                    ApplyInnEventsOnStage("w01_stage_t06a");
                    return true;
                }
                break;
        }

        // A pending battle during the Move phase always starts a dialogue and returns true, even
        // if ApplyInnEventsOnStage declines a dialogue that is already recorded.
        if (CharacterManager.Instance.BeInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            // Turn 8 gets t11c. On other turns, the phase's BeBattleOnEnter selects t11a when
            // false and t11b when true.
            if (count == 8)
            {
                ApplyInnEventsOnStage("w01_stage_t11c");
            }
            else
            {
                if (!((Phase_Move)PhaseManager.Instance.CurrentPhase).BeBattleOnEnter)
                {
                    ApplyInnEventsOnStage("w01_stage_t11a");
                }
                else
                {
                    ApplyInnEventsOnStage("w01_stage_t11b");
                }
            }
            return true;
        }

        return false;
    }
    #endregion

    #region Week02
    void SInnE_diagW02_LB01_P()
    {
        //버터관련(isButterTutorialActive) if문이 있었는데 현재는 출석체크로 개편
    }
    void SInnE_diagW02_LB02_E()
    {
        // LB02 and LB03 share the same highlight, so both table entries lead to identical
        // behaviour.
        SInnE_diagW02_LB03_E();
    }
    void SInnE_diagW02_LB03_E()
    {
        // Highlights room 1 on the mountain side or room 8 on the seaside side, depending on the
        // camp selected in manageInn; any other selection highlights nothing.
        CampType curSelectedCamp = InnLobbyView.Instance.manageInn.SelectedCamp;

        if (curSelectedCamp == CampType.MOUNTAIN)
        {
            InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 1);
        }
        else if (curSelectedCamp == CampType.SEASIDE)
        {
            InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 8);
        }
    }
    void SInnE_diagW02_LB04_E()
    {
        // Chains straight into the lobby event w02_lobby_05T through the intermission path.
        ApplyInnEventsOnIntermission("w02_lobby_05T");
    }
    void SInnE_diagW02_LB05T_E()
    {
    }
    void SInnE_diagW02_S_T1B_E()
    {
        // Tilts to the enter-inn row first, then highlights the execute button.
        SInnE_ShowEnterInnRow();
        SInnE_HighlightExecuteBtn();
    }
    void SInnE_diagW02_S_T1C_E()
    {
        // Unlocks the guard battle skill with its gallery flag and turns the doubt gauges on in
        // the stage view.
        SkillManager.Instance.UnlockSkillAndSetReady("bSkill_Inn_Guard");
        SInnE_UnlockGalleryCG(799005);
        StageView.Instance.SetDoubtGaugesActive(true);
    }
    void SInnE_diagW02_S_T1F_E()
    {
        // Index 1 selects the battle-skill group for the guard skill's button.
        StageView.Instance.HighlightButtonsForTutorial(1, "bSkill_Inn_Guard");
    }
    void SInnE_diagW02_S_T1G_E()
    {
        // Swaps quest m4 for m5: the old quest is removed before the new one is drawn for the next
        // turn.
        var dayCount = StageManager.Instance.TurnCount + 1;
        QuestManager.Instance.RemoveQuestItemByInnEvent("goal_t01S02_m4");
        var result = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t01S02_m5", dayCount);
    }
    void SInnE_diagW02_S_T08A_E()
    {
        // Index 2 points at a happening-case button rather than a skill.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_fleaMarketS_W02");
    }
    void SInnE_diagW02_S_T08B_E()
    {
        //버터 관련(isButterTutorialActive) if문이 있었는데 현재는 체크에서 제외
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_fleaMarketS_W02");
    }

    // Week02 -> 3 순환로비 설치 (로비 통합으로 메서드만 남기고 미사용)
    void SInnE_eventW03_S_S1B()
    {
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek02()
    {
        // Only on turn 5: a drawn flea-market happening still in NORMAL state triggers the t08b
        // reminder and returns true. A missing case, or one in any other state, lets the check
        // pass.
        if (StageManager.Instance.TurnCount == 5)
        {
            var flea = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_fleaMarketS_W02");
            if (flea != null && flea.State == HpnCaseState.NORMAL)
            {
                ApplyInnEventsOnStage("w02_stage_t08b");
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Week03
    void SInnE_diagW03_S_T2A_E()
    {
        // Immediately chains into w03_stage_t2b.
        ApplyInnEventsOnStage("w03_stage_t2b");
    }
    void SInnE_diagW03_S_T2B_P()
    {
        // Tilts to the CloseTileRow of the tile holding the muddy road skill. If FindSkillTile
        // returns null, the ?. and ?? fall back to row 0.
        var muddy = SkillManager.Instance.MoveSkills.Find(x => x.UName == "mSkill_Wea_MuddyRoad");
        var turn = StageManager.Instance.skillTileMap.FindSkillTile(muddy)?.CloseTileRow ?? 0;

        UnityEngine.Debug.Log($"[TEST] 웅덩이 위치로 카메라 이동: {muddy} {turn}");
        CommonMethods.TiltCameraToRow(turn);
    }
    void SInnE_eventW03_S_S3A()
    {
        // Places the black market on the camp with more dead adventurers. For example, 3 mountain
        // against 1 seaside gives hpn_blackMarketM_w03.
        var mouCount = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Mou;
        var seaCount = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Sea;
        string caseUName;

        if (mouCount > seaCount)
        {
            caseUName = "hpn_blackMarketM_w03";
        }
        else if (mouCount < seaCount)
        {
            caseUName = "hpn_blackMarketS_w03";
        }
        else
        {
            // A tie is a coin flip: integer Random.Range(0, 100) returns 0 to 99, and the 50
            // values below 50 pick the mountain case.
            caseUName = UnityEngine.Random.Range(0, 100) < 50 ? "hpn_blackMarketM_w03" : "hpn_blackMarketS_w03";
        }

        var dayCount = StageManager.Instance.TurnCount + 1;
        // The chosen case is drawn for the next turn.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(caseUName, dayCount);
    }
    #endregion

    #region Week04
    void SInnE_diagW04_T_END_E()
    {
        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek04()
    {
        // Applies only during a Move-phase battle. Every in-progress DUE_DILIGENCE quest is
        // compared with the characters ready to battle.
        if (CharacterManager.Instance.BeInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            var quests = QuestManager.Instance.DrawedQuestItems.FindAll(x => x.ConditionType == QConditionType.DUE_DILIGENCE && x.State == QuestState.IN_PROGRESS);

            if (quests != null && quests.Count != 0)
            {
                foreach (var quest in quests)
                {
                    // A match means the quest's CheckAction.ParamForCheck equals a battle-ready
                    // character's SpawnID; the first match starts w04_stage_s2c and returns true.
                    if((CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.SpawnID == quest.CheckAction.ParamForCheck)))
                    {
                        // Goes through Instance rather than this; both are the same singleton.
                        Instance.ApplyInnEventsOnStage("w04_stage_s2c");
                        return true;
                    }
                }
            }
        }

        return false;
    }
    #endregion

    #region Week05
    void SInnE_diagW05_LB01_E()
    {
        // Lobby chain: LB01 starts w05_lobby_t1, and LB_T1 in turn starts w05_lobby_t2.
        ApplyInnEventsOnIntermission("w05_lobby_t1");
    }
    void SInnE_diagW05_LB_T1_E() // 금발 가능한 이벤트
    {
        ApplyInnEventsOnIntermission("w05_lobby_t2");
    }
    void SInnE_diagW05_S_T1_E() // 5주차 이벤트 끝나고 talking / event 이벤트 발동
    { 
        // Switches the staff UI on in the stage view.
        StageView.Instance.SetStaffUIActive(true);
    }
    #endregion

    #region Week06
    void SInnE_diagW06_LB01_E()
    {
    }
    void SInnE_diagW06_LB_T1_E()
    {
        Debug.Log("캐릭터 스킬 소개 페이지로 이동");
        // The same event name w06_stage_t1 is reached from the lobby through the intermission path
        // and from the stage through the stage path, which keep separate occurrence records.
        ApplyInnEventsOnIntermission("w06_stage_t1");
    }
    void SInnE_diagW06_S_T0_E()
    {
        Debug.Log("캐릭터 스킬 소개 페이지로 이동");
        ApplyInnEventsOnStage("w06_stage_t1");
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek06()
    {
        // Two independent checks run in order. While TurnCount is at most 4, a RESERVED Promote
        // skill (matched by substring, so _lv2 names count too) starts w06_stage_t2 without
        // changing the result.
        if(StageManager.Instance.TurnCount <= 4) 
        {
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED))
            {
                ApplyInnEventsOnStage("w06_stage_t2");
            }
        }
        // On turn 4, with goal_t02S02_1 not cleared and no RESERVED Promote skill, t4 plays and
        // true is returned. A single call cannot start both t2 and t4, because they require
        // opposite reservation states.
        if (StageManager.Instance.TurnCount == 4 && !(QuestManager.Instance.IsClearedQuest("goal_t02S02_1")))
        {
            if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED)) 
            {
                ApplyInnEventsOnStage("w06_stage_t4");
                return true; // 해당 자리로 프로모트 이동을 안 했다면 알림 이벤트 출력 후 리턴
            }
        }
        return false; // 나머지는 넘김
    }
    #endregion

    #region Week07
    void SInnE_diagW07_S_A0_E()
    {
        // Queues the next dialogue according to the camp of the tile holding the Promote skill.
        var turnCount = StageManager.Instance.TurnCount;
        var promote = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));
        // Neither the Find result nor the tile is null-checked, so a Promote skill placed on a
        // tile is a precondition for this callback.
        var camp = StageManager.Instance.skillTileMap.FindSkillTile(promote).Camp;
        if (camp == CampType.MOUNTAIN)
        {
            // MOUNTAIN queues w07_stage_a1 two turns later.
            turnCount += 2;
            UnityEngine.Debug.Log($"07 A0->A1_{turnCount}");
            StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_a1", turnCount);
        }
        else
        {
            // Any other camp queues w07_stage_b0 after the skill's RemainedTurnForArea; for
            // example, turn 3 with 4 remaining gives turn 7.
            turnCount += promote.RemainedTurnForArea;
            UnityEngine.Debug.Log($"07 A0->B0_{turnCount}");
            StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_b0", turnCount);
        }
    }

    void SInnE_diagW07_S_A1_E()
    {
        var promote = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));
        // Queues a2 at the current turn plus the Promote skill's RemainedTurnForArea, for example
        // turn 5 + 2 = 7; a Promote skill must exist.
        int turnCount = StageManager.Instance.TurnCount + promote.RemainedTurnForArea;

        StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_a2", turnCount);
    }

    void SInnE_diagW07_QuestAdd()
    {
        var dayCount = StageManager.Instance.TurnCount + 1;
        var result = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t02S03_3", dayCount);
    }

    void SInnE_diagW07_S_END_E()
    {
        // end2 plays only when b1 occurred and b2 did not; every other combination, including
        // neither, plays end1.
        if (StageManager.Instance.IsOccuredEvent("w07_stage_b1") && !StageManager.Instance.IsOccuredEvent("w07_stage_b2"))
        {
            ApplyInnEventsOnStage("w07_stage_end2");
        }
        else
        {
            ApplyInnEventsOnStage("w07_stage_end1");
        }
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek07()
    {
        // Before turn 9, and only until w07_stage_a0 is recorded, a RESERVED Promote skill starts
        // a0. Every path returns false, so this week's check never takes over the move.
        if (StageManager.Instance.TurnCount < 9 && !StageManager.Instance.IsOccuredEvent("w07_stage_a0"))
        {
            var promote = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED);

            if (promote != null)
            {
                ApplyInnEventsOnStage("w07_stage_a0");
                return false; // 해당 자리로 프로모트 이동 시, 로그 찍고 넘김
            }
            else return false;
        }
        return false; // 나머지는 넘김
    }
    #endregion

    #region Week08
    void SInnE_diagW08_S_01_E()
    {
        // Points at the flower festival happening in the happening-case group.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_flowerfest_spec_t02");
    }
    void SInnE_diagW08_S_02_E()
    {
        // Chains straight into w08_stage_T1.
        ApplyInnEventsOnStage("w08_stage_T1");
    }
    void SInnE_diagW08_S_03_E()
    {
        // Writes a gallery flag, then queues w08_stage_04 two turns ahead. Steps 04, 05 and 06
        // each queue the next one two turns after themselves, forming the festival chain.
        SInnE_UnlockGalleryCG(799008);

        int turn = StageManager.Instance.TurnCount + 2;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_04", turn);
    }
    void SInnE_diagW08_S_04_E()
    {
        int turn = StageManager.Instance.TurnCount;
        string quests;
        // One random visitor is requested, or two on HARD; multiple requests are joined with
        // slashes.
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random"; }
        else { quests = "random"; }
        // Visitors are added to the mountain spawn timetable for the next turn.
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.MOUNTAIN);

        // Every spawned visitor is marked must-visit on that turn with the wantsToEnter_00 effect.
        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_flowerFest_wantsToEnter_00");

        // The next step is queued two turns ahead, one turn after these visitors arrive.
        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_05", turn + 2);
    }
    void SInnE_diagW08_S_05_E()
    {
        int turn = StageManager.Instance.TurnCount;
        string quests;
        // Step 05 raises the count to two visitors, or three on HARD.
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random/random"; }
        else { quests = "random/random"; }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.MOUNTAIN);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_flowerFest_wantsToEnter_00");

        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_06", turn + 2);
    }
    void SInnE_diagW08_S_06_E()
    {
        int turn = StageManager.Instance.TurnCount;
        string quests;
        // Step 06 uses the same counts as 05 before adding the closing spawn effect below.
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random/random"; }
        else { quests = "random/random"; }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.MOUNTAIN);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_flowerFest_wantsToEnter_00");

        // This closing step also attaches the mountain visitor-spawn support effect.
        var supportEffectData = TableDataManager.Instance.FindSupportEffectData("sup_InnSpawnVisitor_Mou");
        // The spawn ID is w08_stage_07, the separator, turn + 2 padded to two digits, T, the
        // separator and MOUNTAIN; for example, turn 6 gives "w08_stage_07" + separator + "08T" +
        // separator + "MOUNTAIN".
        var spawnID = string.Format("w08_stage_07{0}{1:D2}T{2}{3}",
                             DIConstants.SeparatorForSpawnID, turn + 2,
                             DIConstants.SeparatorForSpawnID, CampType.MOUNTAIN);
        // The effect string joins 1, random and the wantsToEnter_01 effect name with
        // SeparatorChar.
        var mseUName = string.Format("1{0}random{1}mse_flowerFest_wantsToEnter_01",
                             DIConstants.SeparatorChar, DIConstants.SeparatorChar);
        // The effect is attached for 4 turns.
        InnManagerOnStage.Instance.AttachSupEffect(supportEffectData, spawnID, 4, mseUName);
    }
    void SInnE_diagW08_S_07_E()
    {
        // Picks the ending from two quests: both cleared gives 07C, only goal_t02S04_3 gives 07B,
        // only goal_t02S04_4 gives 07A, and neither gives 07D.
        var q1 = QuestManager.Instance.IsClearedQuest("goal_t02S04_3");
        var q2 = QuestManager.Instance.IsClearedQuest("goal_t02S04_4");
        UnityEngine.Debug.Log($"Q1{q1} / Q2{q2}");
        if (q1 && q2) ApplyInnEventsOnStage("w08_stage_07C");
        else if(q1) ApplyInnEventsOnStage("w08_stage_07B");
        else if(q2) ApplyInnEventsOnStage("w08_stage_07A");
        else ApplyInnEventsOnStage("w08_stage_07D");
    }

    #endregion

    #region Week09
    void SInnE_diagW09_LB01_E()
    {
        // Lobby and stage entries each chain straight into their week 09 follow-up.
        ApplyInnEventsOnIntermission("w09_lobby_t1");
    }
    void SInnE_diagW09_S_02_E()
    {
        ApplyInnEventsOnStage("w09_stage_t1");
    }
    void SInnE_diagW09_S_05F1_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 메이 퀘스트 실패 게임 오버 - 대화 post");
        // Finds the failed quest by name among all quests and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t03S01_3");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    #endregion

    #region  Week10
    void SInnE_diagW10_LB_T1_E()
    {
        UnityEngine.Debug.Log("카페 깜빡 가능할까?");
        //카페인 깜빡불 재보충 가능
    }
    void SInnE_diagW10_S_01_E()
    {
        //카페인 소환 가능
    }
    void SInnE_diagW10_S_T1_E()
    {
        // Same exact-name Promote highlight as SInnE_PointUp_SaraS.
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_Promote"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote");
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote_lv2");
        }
    }
    void SInnE_diagW10_S_T2_E()
    {
        //카페인 소환 가능
    }
    void SInnE_diagW10_S_QC_E()
    {
        // 없어진 퀘스트
    }
    void SInnE_W10_PortalError_P()
    {
    }
    void SInnE_diagW10_S_02Ra_E()
    {
        int dayCount = StageManager.Instance.TurnCount;
        // Draws portal error B for the next turn.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrB_spec_t03", dayCount + 1);
    }
    void SInnE_diagW10_S_02Rb_E()
    {
        // Ca and Cb are placed on fixed turn 11, not relative to the current turn.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrCb_spec_t03", 11);
    }
    void SInnE_diagW10_S_03Rc_E()
    {
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrCa_spec_t03", 11);
    }
    void SInnE_diagW10_S_05Ra_E()
    {
        // If the X case is already on the timetable, the D case is not added.
        if (HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Exists(x => x.UName == "hpn_portalErrX_spec_t03"))
        {
            return; //B, C에서 전부 2턴 지연으로 했기에 포탈 수리 과정 없이 바로 폐쇄 가능, 퀘스트 완성은 필요함
        }

        // Otherwise D is drawn for the next turn.
        int dayCount = StageManager.Instance.TurnCount;
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrD_spec_t03", dayCount + 1);
    }
    void SInnE_diagW10_S_08A_E()
    {
        // Writes a gallery flag, then runs the shared 08 handling.
        SInnE_UnlockGalleryCG(799010);
        SInnE_diagW10_S_08_E();
    }
    void SInnE_diagW10_S_08_E()
    {
        // Closes the inn until the stage ends. endTime = WholeTurnLength - TurnCount + 2; for
        // example, 12 turns total at turn 8 gives 6.
        int dayCount = StageManager.Instance.TurnCount;
        var endTime = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 2; //1에서 2로 변경 : 넘어오는 턴 동기화 문제
        InnManagerOnStage.Instance.AttachSupEffectForCloseInn(endTime);

        // Then draws the X case for the next turn.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrX_spec_t03", dayCount + 1);

        // If a D case is still NORMAL on the timetable, the D case found by name is expired with
        // BeExpired(true).
        if(HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Exists(x => x.UName == "hpn_portalErrD_spec_t03" && x.State == HpnCaseState.NORMAL)) // 만약 수리 완료 직전이었으면, 파괴 처리
        {
            HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Find(x => x.UName == "hpn_portalErrD_spec_t03").BeExpired(true);
        }
    }
    void SInnE_diagW10_S_10_E()
    {
        // Same closure length formula as S_08, without drawing any case.
        var endTime = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 2;
        InnManagerOnStage.Instance.AttachSupEffectForCloseInn(endTime);
    }
    void SInnE_diagW10_S_End_E()
    {
        // endB plays if any of the six listed events occurred, checked in order with an early
        // return; endA plays only when none did.
        var checkEvents = new string[] { "w10_stage_07", "w10_stage_10", "w10_stage_08Aa", "w10_stage_08Ab", "w10_stage_08Ba", "w10_stage_08Bb" };
        for (int i = 0; i < checkEvents.Length; i++)
        {
            if (StageManager.Instance.IsOccuredEvent(checkEvents[i]))
            {
                ApplyInnEventsOnStage("w10_stage_endB");
                return;
            }
        }

        ApplyInnEventsOnStage("w10_stage_endA");
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek10()
    {
        // All portal handling applies only after portalErrA occurred and while goal_t03S02_2 is
        // not cleared.
        var count = StageManager.Instance.TurnCount;
        var qA = HappeningCaseManager.Instance.HasOccuredHpn("hpn_portalErrA_spec_t03");
        var qClear = QuestManager.Instance.IsClearedQuest("goal_t03S02_2");

        if (qA && !qClear)
        {
            // Branches are tried in the order B, Ca, D, X, X1, then a NORMAL X or X1; only the
            // first match runs, and only the last branch can return true.
            if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrB_spec_t03"))
            {
                var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrB_spec_t03");
                // Reads the remaining duration of the reserved item. A zero duration attaches
                // nothing; duration 2 closes the inn for 3 and then asks SkillManager to
                // recalculate move-skill paths.
                int duration = hpn.CurReservedHpnItem.Duration;
                if (duration != 0) { InnManagerOnStage.Instance.AttachSupEffectForCloseInn(duration + 1); SkillManager.Instance.ReCalculatePathForMoveSkill(); }
                return false;
                /* duration은 턴이 줄어들면서 갱신되나, 이게 row_00 / row_11 에서 예약하지 않았을 때와는 다르게 다음 턴에 닫는 것이 아니라 바로 닫아버림
                 * 따라서 그걸 방지하기 위해 지속 시간으로부터 1턴을 더 추가하는 것.
                 * */
            }
            else if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrCa_spec_t03"))
            {
                var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrCa_spec_t03");
                int duration = hpn.CurReservedHpnItem.Duration;
                // Ca and D also refresh the unstable-portal support effect to the same duration +
                // 1.
                if (duration != 0) { InnManagerOnStage.Instance.AttachSupEffectForCloseInn(duration + 1); InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", duration + 1); SkillManager.Instance.ReCalculatePathForMoveSkill(); }
                return false;
            }
            else if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrD_spec_t03"))
            {
                var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrD_spec_t03");
                int duration = hpn.CurReservedHpnItem.Duration;
                if (duration != 0) { InnManagerOnStage.Instance.AttachSupEffectForCloseInn(duration + 1); InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", duration + 1); SkillManager.Instance.ReCalculatePathForMoveSkill(); }
                return false;
            }
            else if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX_spec_t03"))
            {
                var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX_spec_t03");
                int duration = hpn.CurReservedHpnItem.Duration;
                // For a reserved X or X1, no closure is attached. The existing unstable-portal and
                // close-inn effects are refreshed to duration + 1, with no zero check.
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", duration + 1);
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_CloseInn", duration + 1);
                return false;
            }
            else if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX1_spec_t03"))
            {
                var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX1_spec_t03");
                int duration = hpn.CurReservedHpnItem.Duration;
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", duration + 1);
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_CloseInn", duration + 1);
                return false;
            }
            else if (HappeningCaseManager.Instance.HasNormalHpn("hpn_portalErrX_spec_t03") || HappeningCaseManager.Instance.HasNormalHpn("hpn_portalErrX1_spec_t03"))
            {
                // Once X or X1 is NORMAL, the free wispie workers are the total minus those in
                // USING state; for example, 3 total with 2 using leaves 1.
                var countTotal = WorkerManager.Instance.WispieWorkers.Count;
                var countOnTrip = WorkerManager.Instance.WispieWorkers.FindAll(x => x.WorkerState == WorkerState.USING)?.Count ?? 0;
                var remainWispies = countTotal - countOnTrip;
                // At least one free worker starts w10_stage_09x and returns true; with none, false
                // is returned.
                if (remainWispies >= 1)
                {
                    ApplyInnEventsOnStage("w10_stage_09x");
                    return true;

                }
                //네이 출장 여부로 가능 여부 체크  
                return false;
            }

        }

        return false;
    }

    public bool BeClosedInnTempWeek10()
    {
        // Reports the inn as temporarily closed when the B or D case has choice1 or choice2
        // reserved, or any Ca item is reserved. FindRerservedItemName is called separately for
        // each comparison.
        if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrB_spec_t03") == "hpn_portalErrB_spec_t03_choice1")
        {
            return true;
        }
        else if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrB_spec_t03") == "hpn_portalErrB_spec_t03_choice2")
        {
            return true;
        }
        else if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrCa_spec_t03"))
        {
            return true;
        }
        else if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrD_spec_t03") == "hpn_portalErrD_spec_t03_choice1")
        {
            return true;
        }
        else if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrD_spec_t03") == "hpn_portalErrD_spec_t03_choice2")
        {
            return true;
        }

        return false;
    }

    public void CheckToBeRepairedPortalOnThisTurnForQClearTempWeek10()
    {
        // Clears goal_t03S02_2 through the special-event path when a close-inn support effect on
        // the inn has at most one turn left, for example RemainedTurn 1.
        if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.UName == "sup_Inn_CloseInn" && x.RemainedTurn <= 1))
        {
            QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t03S02_2");
        }
    }

    #endregion

    #region Week11
    void SInnE_diagW11_S_01_E()
    {
        string[] chars = new string[4];
        // Integer Random.Range excludes the maximum, so this draws 1, 2 or 3.
        int shuffledVariant = Random.Range(1, 4); //1,2,3 중 하나를 먼저 뽑아 8턴 찾도록
        // The next step maps 2 to 3 and 3 to 4, leaving 1, 3 or 4 for the front skin; Skin2 never
        // leads.
        shuffledVariant = shuffledVariant == 1 ? shuffledVariant : shuffledVariant + 1; //시작을 3으로 잡아놔서 2 이상은 1칸씩 당겨줌
        string frontChar = $"turtleN01_T03_Skin{shuffledVariant}";
        // The front turtle spawns on turn 10 at the seaside camp.
        string[] firstSpawnID = SpawnManager.Instance.AddCharactersToSpawnTimeTable(10, frontChar, CampType.SEASIDE);
        // The back group always starts with Skin2 and adds the two of Skin1, Skin3 and Skin4 not
        // chosen for the front, joined by slashes; a front Skin3 gives Skin2/Skin1/Skin4 on turn
        // 11.
        string backChar = "turtleN01_T03_Skin2";
        for (int i = 1; i < 5; i++)
        {
            if (i != shuffledVariant && i != 2)
            {
                string str = $"/turtleN01_T03_Skin{i}";
                backChar += str;
            }
        }
        string[] endSpawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTable(11, backChar, CampType.SEASIDE);

        // Collects the front spawn ID and the first three back spawn IDs, so
        // AddCharactersToSpawnTimeTable must return at least three IDs for the three-name list.
        chars[0] = firstSpawnID[0];
        for (int i = 0; i < 3; i++)
        {
            chars[i + 1] = endSpawnIDs[i];
        }

        // All four spawns get attribute score 30, and each spawn ID must resolve to spawn data.
        for (int i = 0; i < 4; i++)
        {
            SpawnManager.Instance.FindCharSpawnDataWithSpawnID(chars[i]).SetAttrScore(30);
        }
    }

    void SInnE_diagW11_S_QC_E()
    {
        // QC and QF settle the same quest goal_t03S03_2 in opposite directions, through the
        // special-event clear and fail paths.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t03S03_2");
    }
    void SInnE_diagW11_S_QF_E()
    {
        QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
    }
    #endregion

    #region Week13
    void SInnE_diagW13_LB01_E()
    {
        // Chains straight into the week 13 lobby event.
        ApplyInnEventsOnIntermission("w13_lobby_t1");
    }
    void SInnE_diagW13_LBT1_E() // 금발 가능한 이벤트
    {
    }
    void SInnE_diagW13_S_01_E()
    {
        ApplyInnEventsOnStage("w13_stage_t1");
    }
    public (int, int, int) SelectSkillRows_Week13()
    {
        // Returns three skill rows as a tuple: (1, 3, 5) before w13_stage_02 is in
        // RecordDataManager, and (1, 2, 11) afterwards. This reads the record store, not
        // StageManager.
        if(!RecordDataManager.Instance.IsOccuredEvent("w13_stage_02"))
        {
            return (1, 3, 5);
        }
        else
        {
            return (1, 2, 11);
        }
    }
    void SInnE_diagW13_S_T1_P()
    {
        // Same as the week 03 muddy-road tilt, but for the lightning row skill, falling back to
        // row 0.
        var lightning = SkillManager.Instance.MoveSkills.Find(x => x.UName == "mSkill_Wea_LightningRow");
        var turn = StageManager.Instance.skillTileMap.FindSkillTile(lightning)?.CloseTileRow ?? 0;
        CommonMethods.TiltCameraToRow(turn);
    }
    #endregion

    #region Week14
    void SInnE_diagW14_S_END_E()
    {
        // endB plays when either 04c or 05 occurred; otherwise endA.
        if (StageManager.Instance.IsOccuredEvent("w14_stage_04c") || StageManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w14_stage_endB");
        }
        else
        {
            ApplyInnEventsOnStage("w14_stage_endA");
        }
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek14()
    {
        // Runs only while goal_t04s02_3 is in progress.
        if (!QuestManager.Instance.IsInProgressQuest("goal_t04s02_3")) return false;
        else
        {
            var worker = WorkerManager.Instance.FindStaff(WorkerType.SARA);
            // Further requires the WorkerType.SARA staff to be RESERVED with CurAP exactly 1;
            // otherwise false.
            if (worker.WorkerState == WorkerState.RESERVED && worker.CurAP == 1) // 현재 보습의 추가행동에 대한 유효성 판단
            {
                bool appliedStage06 = false;
                // A reservation whose RefObjUName lacks the Promote name starts w14_stage_06.
                if (!worker.RefObjUName.Contains("mSkill_Sara_Promote")) // worker 상태 파악해서 예약 프로모트가 걸리지 않음
                {
                    appliedStage06 = true;
                    ApplyInnEventsOnStage("w14_stage_06");
                }
                else
                {
                    // 예약한 프로모트가 시그레인에 있다 = promote 스킬을 찾아서 camp 판별하면 됨
                    var promote = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));
                    // With a Promote reservation, 06 starts only when the Promote skill's tile is
                    // not on the SEASIDE camp; the tile must exist.
                    var camp = StageManager.Instance.skillTileMap.FindSkillTile(promote).Camp;
                    if (camp != CampType.SEASIDE) // 시그레이는 표시 안되다는 점 인식 필요
                    {
                        appliedStage06 = true;
                        ApplyInnEventsOnStage("w14_stage_06");
                    }
                }

                // The dialogue plays on any difficulty, but only difficulty N returns true.
                if (appliedStage06 && RecordDataManager.Instance.GetCurDifficulty == DifficultyType.N)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }
    }

    bool CheckUnitDieEventForWeek14(string uName)
    {
        // When the unit about to die is chestnutR02, w14_stage_05 is started and its result
        // returned; once 05 is recorded, this returns false.
        if(uName == "chestnutR02")
        {
            return ApplyInnEventsOnStage("w14_stage_05");
        }

        return false;
    }

    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek14()
    {
        // After w14_stage_02, the battle info of a staying chestnutR02 picks the dialogue.
        if (StageManager.Instance.IsOccuredEvent("w14_stage_02"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if(visitors.Exists(x => x.UName == "chestnutR02"))
            {
                // NoBattle gives 03, FriendlySupport gives 04a, and NoSupport gives 04b; any other
                // value falls out of the switch and returns false.
                switch (visitors.Find(x => x.UName == "chestnutR02").CurBattleInfo)
                {
                    case BattleInfo.NoBattle:
                        return ApplyInnEventsOnStage("w14_stage_03");
                    case BattleInfo.FriendlySupport:
                        return ApplyInnEventsOnStage("w14_stage_04a");
                    case BattleInfo.NoSupport:
                        return ApplyInnEventsOnStage("w14_stage_04b");
                }
            }

            return false;
        }
        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek14()
    {
        // On entering results at NIGHT, 03a plays once 03 has occurred and while 03a has not.
        if(StageManager.Instance.IsOccuredEvent("w14_stage_03") && !StageManager.Instance.IsOccuredEvent("w14_stage_03a"))
        {
            if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
            {
                return ApplyInnEventsOnStage("w14_stage_03a");
            }
        }

        return false;
    }
    #endregion

    #region Week15
    void SInnE_diagW15_S_01_E()
    {
        // These are independent ifs, so every Handout level present is highlighted, and more than
        // one button can light.
        if(SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout");
        }
        if(SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv2"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv2");
        }
        if(SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv3"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv3");
        }
    }

    void SInnE_diagW15_S_01A_E()
    {
        // Points at the pioneer festival happening in the happening-case group.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_pioneerfest_spec_t04");
    }

    void SInnE_diagW15_S_01B_E()
    {
        // If no Handout level is RESERVED (substring match), the available levels are highlighted
        // as in S_01; if one is reserved, the execute button is highlighted instead.
        if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Inn_Handout") && x.State == SkillState.RESERVED))
        {
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout");
            }
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv2"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv2");
            }
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv3"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv3");
            }
        }
        else { SInnE_HighlightExecuteBtn(); }
    }

    void SInnE_diagW15_S_02_E()
    {
        // Chains straight into w15_stage_t1.
        ApplyInnEventsOnStage("w15_stage_t1");
    }

    void SInnE_diagW15_S_04_E()
    {
        // Writes a gallery flag and queues w15_stage_05 for the next turn. Steps 05 and 06 then
        // each queue the following step two turns later, like week 08 but on the seaside camp.
        SInnE_UnlockGalleryCG(799013);

        int turn = StageManager.Instance.TurnCount;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_05", turn + 1);
    }
    void SInnE_diagW15_S_05_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Creates goal_t04s03_5 for the next turn. Its first returned item, quest[0], becomes the
        // mark reserved on each visitor spawned in this step.
        var quest = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t04s03_5", turn + 1);

        string quests;
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random"; }
        else { quests = "random"; }
        // One random visitor, or two on HARD, is added to the seaside timetable for the next turn
        // and marked must-visit with wantsToEnter_00.
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_pioneerFest_wantsToEnter_00");
        foreach (var spawnID in spawnIDs)
        {
            var charSpawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(spawnID);

            // Spawn IDs without spawn data are skipped rather than marked.
            if (charSpawnData != null)
            {
                charSpawnData.ReserveQuestMarkWhenSpawn(quest[0]);
            }
        }

        // Queues step 06 two turns ahead.
        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_06", turn + 2);
    }
    void SInnE_diagW15_S_06_E()
    {
        int turn = StageManager.Instance.TurnCount;
        string quests;
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random/random"; }
        else { quests = "random/random"; }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_pioneerFest_wantsToEnter_00");

        // Later steps find the same quest by name among all quests instead of creating it again.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
        foreach (var spawnID in spawnIDs)
        {
            var charSpawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(spawnID);

            if (charSpawnData != null)
            {
                charSpawnData.ReserveQuestMarkWhenSpawn(quest);
            }
        }

        // Queues step 07 two turns ahead.
        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_07", turn + 2);
    }
    void SInnE_diagW15_S_07_E()
    {
        int turn = StageManager.Instance.TurnCount;
        string quests;
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) { quests = "random/random"; }
        else { quests = "random"; }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn + 1, quests, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, turn + 1, "mse_pioneerFest_wantsToEnter_00");
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
        foreach (var spawnID in spawnIDs)
        {
            var charSpawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(spawnID);

            if (charSpawnData != null)
            {
                charSpawnData.ReserveQuestMarkWhenSpawn(quest);
            }
        }

        //최종 이벤트
        int duration = 5;
        // The last step attaches the seaside visitor-spawn effect for 5 turns. Its spawn ID is
        // w15_stage_07, the separator, turn + 2 as two digits, T, the separator and SEASIDE.
        var supportEffectData = TableDataManager.Instance.FindSupportEffectData("sup_InnSpawnVisitor_Sea");
        var spawnID2 = string.Format("w15_stage_07{0}{1:D2}T{2}{3}",
                             DIConstants.SeparatorForSpawnID, turn + 2,
                             DIConstants.SeparatorForSpawnID, CampType.SEASIDE);
        var mseUName = string.Format("1{0}random{1}mse_pioneerFest_wantsToEnter_01",
                             DIConstants.SeparatorChar, DIConstants.SeparatorChar);
        InnManagerOnStage.Instance.AttachSupEffect(supportEffectData, spawnID2, duration, mseUName);
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek15()
    {
        // Turn 1 requires a RESERVED Handout level and turn 2 a RESERVED SimplePortal skill, both
        // matched by substring.
        switch (StageManager.Instance.TurnCount)
        {
            case 1:
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Inn_Handout") && x.State == SkillState.RESERVED))
                {
                    // A missing reservation starts the reminder and returns true; other turns
                    // return false.
                    ApplyInnEventsOnStage("w15_stage_01b");
                    return true;
                }
                break;
            case 2:
                if (!SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_May_SimplePortal") && x.State == SkillState.RESERVED))
                {
                    ApplyInnEventsOnStage("w15_stage_02a");
                    return true;
                }
                break;
        }

        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek15()
    {
        if(StageManager.Instance.TurnCount == 2)
        {
            // On turn 2, results start w15_stage_03 and return whether it started.
            return ApplyInnEventsOnStage("w15_stage_03");
        }

        return false;
    }
    #endregion

    #region Week16
    void SInnE_diagW16_S_03F_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 대화 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s04_3");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }

    void SInnE_diagW16_S_03_E()
    {
        // Picks the week 16 follow-up from which week 14 outcome is in RecordDataManager, checked
        // in the order 03, 04a, 04b, 04c, 05. Both the 05 branch and the fallback play 03a5.
        if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_03"))
        {
            ApplyInnEventsOnStage("w16_stage_03a1");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04a"))
        {
            ApplyInnEventsOnStage("w16_stage_03a2");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04b"))
        {
            ApplyInnEventsOnStage("w16_stage_03a3");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04c"))
        {
            ApplyInnEventsOnStage("w16_stage_03a4");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w16_stage_03a5");
        }
        else
        {
            ApplyInnEventsOnStage("w16_stage_03a5");
        }
    }
    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek16()
    {
        // Until w16_stage_03 has occurred, a staying chestnutU01 starts it.
        if (!StageManager.Instance.IsOccuredEvent("w16_stage_03"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            // A null visitor list counts as no match through ?. and ?? false.
            if (visitors?.Exists(x => x.UName == "chestnutU01") ?? false)
            {
                return ApplyInnEventsOnStage("w16_stage_03");
            }
        }

        return false;
    }
    bool CheckEvent_OnEnter_ResultForWeek16()
    {
        // Same night-time result pattern as week 14: 05 plays at NIGHT after 03 and until 05 is
        // recorded.
        if (StageManager.Instance.IsOccuredEvent("w16_stage_03") && !StageManager.Instance.IsOccuredEvent("w16_stage_05"))
        {
            if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
            {
                return ApplyInnEventsOnStage("w16_stage_05");
            }
        }

        return false;
    }
    bool CheckEvent_CharacterFindPathForWeek16(string charUName)
    {
        // Path finding for chestnutU01 starts w16_stage_04; any other character returns false.
        if (charUName == "chestnutU01")
        {
            return ApplyInnEventsOnStage("w16_stage_04");
        }
        return false;
    }
    int GetPriorityForPickVisitorsOnStoryWeek16(string uName)
    {
        // During week 16 visitor picks, chestnutU01 gets priority 100 and everyone else 0.
        if (uName == "chestnutU01")
        {
            return 100;
        }
        else return 0;
    }
    #endregion

    #region Week17
    void SInnE_diagW17_LB03_E()
    {
        // With the room panel closed, the Manage Rooms button is highlighted instead of any room.
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
        }
        else
        {
            // 추가 좌측 확장 방 판별
            bool already3M = InnTileManager.Instance.IsExpanded(3, CampType.MOUNTAIN);
            bool already4M = InnTileManager.Instance.IsExpanded(4, CampType.MOUNTAIN);
            bool already3S = InnTileManager.Instance.IsExpanded(3, CampType.SEASIDE);
            bool already4S = InnTileManager.Instance.IsExpanded(4, CampType.SEASIDE);

            // Rooms 3 and 4 of a camp are highlighted only when neither of them is expanded yet,
            // so a camp with one of the two already expanded gets no highlight.
            if(!already3M && !already4M)
            {
                if (!already3M)
                {
                    InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 3);
                }
                if (!already4M)
                {
                    InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 4);
                }
            }
            
            if (!already3S && !already4S)
            {
                if (!already3S)
                {
                    InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 3);
                }
                if (!already4S)
                {
                    InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 4);
                }
            }
        }
    }

    void SInnE_W17_S_01A_END_E()
    {
        // 01A and 01B both draw goal_t05s01_2 for the next turn.
        var result = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_2", StageManager.Instance.TurnCount + 1);
    }
    void SInnE_W17_S_01B_END_E()
    {
        var result = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_2", StageManager.Instance.TurnCount + 1);
    }
    void SInnE_diagW17_S_02_P()
    {
        // Tilts to chestnutR02's current row, or to row 7 when that character is not on the field.
        var turn = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == "chestnutR02")?.TilePosition.row ?? 7;
        CommonMethods.TiltCameraToRow(turn);
    }
    void SInnE_diagW17_S_02AB_E()
    {
        // Chains straight into w17_stage_02T.
        ApplyInnEventsOnStage("w17_stage_02T");
    }
    void SInnE_diagW17_S_02D_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s01_2");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_W17_S_03_END_E()
    {
        // 04c takes precedence over 05; with neither recorded, 03AB plays.
        if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04c"))
        {
            ApplyInnEventsOnStage("w17_stage_03C");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w17_stage_03D");
        }
        else
        {
            ApplyInnEventsOnStage("w17_stage_03AB");
        }
    }
    void SInnE_diagW17_S_03_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Draws the three choteh happenings on the next three turns and goal_t05s01_4 on the next
        // turn. The week 17 enter-inn handler checks that quest against choteh1 to 3 on turns 6, 7
        // and 8.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh1", turn + 1);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh2", turn + 2);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh3", turn + 3);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_4", turn + 1);
    }
    void SInnE_diagW17_S_06_E()
    {
        // The quest's outcome picks 07A when cleared and 07B otherwise.
        if (QuestManager.Instance.IsClearedQuest("goal_t05s01_4"))
        {
            ApplyInnEventsOnStage("w17_stage_07A");
        }
        else
        {
            ApplyInnEventsOnStage("w17_stage_07B");
        }
    }
    void SInnE_diagW17_S_07_E()
    {
        int turn = StageManager.Instance.TurnCount + 1;
        // Queues w17_stage_08 for the next turn.
        StageManager.Instance.PushSpecDiagEventToTimeTable("w17_stage_08", turn);
    }
    void SInnE_diagW17_S_08_E()
    {
        // Keeps the WorkerType.BUTTER staff in use for the rest of the stage: WholeTurnLength -
        // TurnCount + 1, so 10 turns total at turn 7 gives 4.
        var remainD = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 1;
        WorkerManager.Instance.SetUsingStateStaff(WorkerType.BUTTER, remainD);
    }
    void SInnE_diagW17_S_10_E()
    {
        // Only writes a gallery flag.
        SInnE_UnlockGalleryCG(799014);
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek17()
    {
        // Checks only in the first three turns.
        if (StageManager.Instance.TurnCount <= 3)
        {
            var chestnut = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == "chestnutR02");

            // Nothing fires before chestnutR02 is on the field.
            if (chestnut == null) return false; //체스넛이 아직 안 들어온 경우

            var curRow = chestnut.TilePosition.row;
            // The next row is the current row plus Speed; row 2 with speed 3 covers rows 2 to 5
            // inclusive.
            var nextRow = curRow + chestnut.Speed;

            // 스킬 타일이 캐릭터 Step 내에 놓인 경우 대화 이벤트 여부 확인
            if (StageManager.Instance.skillTileMap.AdvSkillTiles.Exists(x => x.RefSkillOnTile != null && (x.CloseTileRow >= curRow && x.CloseTileRow <= nextRow)))
            {
                // A placed adventurer skill tile whose CloseTileRow lies in that span starts 01A.
                ApplyInnEventsOnStage("w17_stage_01A");
                return false;
            }
            else if (StageManager.Instance.TurnCount == 3 && !StageManager.Instance.IsOccuredEvent("w17_stage_01A"))
            {
                // Otherwise, on turn 3, if 01A never occurred, 01B plays. Every path returns
                // false, so these dialogues never take over the move.
                ApplyInnEventsOnStage("w17_stage_01B");
                return false;
            }
        }
        return false;
    }

    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek17()
    {
        // Until w17_stage_03 has occurred, a staying chestnutR02 starts it and returns early,
        // skipping the quest checks below on that call.
        if (!StageManager.Instance.IsOccuredEvent("w17_stage_03"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (visitors?.Exists(x => x.UName == "chestnutR02") ?? false)
            {
                return ApplyInnEventsOnStage("w17_stage_03");
            }
        }
        // Turns 6, 7 and 8 each feed one choteh happening to goal_t05s01_4 through Check_OnlyCode,
        // matching the turns S_03 drew them for.
        switch (StageManager.Instance.TurnCount)
        {
            case 6:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh1");
                break;
            case 7:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh2");
                break;
            case 8:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh3");
                break;
        }

        return false; // 이벤트 중복 방지 (2중 이벤트 방지), 특정 이벤트 발동 체크만 필요한 경우
    }

    public bool ShowEventToAlertBattleOnWeek17()
    {
        // Battle alerts only play on difficulty N; every other difficulty returns false at once.
        if (RecordDataManager.Instance.GetCurDifficulty != DifficultyType.N)
        {
            return false;
        }
        if ((CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == "chestnutR02")))
        {
            // A battle-ready chestnutR02 starts 02C, and true is returned even if the dialogue was
            // already recorded.
            ApplyInnEventsOnStage("w17_stage_02C");
            return true;
        }
        return false;
    }
    #endregion

    #region Week18
    void SInnE_diagW18_S_03A_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s02_1");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW18_S_04_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Draws two quests for the next turn.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s02_2", turn + 1);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s02_4", turn + 1);
    }
    void SInnE_diagW18_S_03B_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s02_2");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW18_S_09_E()
    {
        // Clears goal_t05s02_2 and then passes false to SetSpinesForEvent.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s02_2");
        StageManager.Instance.SetSpinesForEvent(false);
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek18()
    {
        // While goal_t05s02_2 is in progress and a seaside character is ready to enter without
        // battle, the story-event battle exception is set; the result is false regardless.
        if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2")) // 퀘스트 진행 중에는 전투 불가능 상태
        {
            if (CharacterManager.Instance.HasReadyToEnterWithoutBattle(CampType.SEASIDE))
            {
                CharacterManager.Instance.SetBeInBattleExceptionForStoryEvent();
            }
        }

        return false; // 이벤트 중복 방지 (2중 이벤트 방지), 특정 이벤트 발동 체크만 필요한 경우
    }

    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek18()
    {
        // Until w18_stage_04 has occurred, a staying chestnutU01 starts it.
        if (!StageManager.Instance.IsOccuredEvent("w18_stage_04"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (visitors?.Exists(x => x.UName == "chestnutU01") ?? false)
            {
                return ApplyInnEventsOnStage("w18_stage_04");
            }
        }

        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek18()
    {
        // Result dialogues by turn: 5 gives 05, 6 gives 06, 7 gives 09, and 8 gives 10.
        if (StageManager.Instance.TurnCount == 5)
        {
            return ApplyInnEventsOnStage("w18_stage_05");
        }
        else if (StageManager.Instance.TurnCount == 6)
        {
            return ApplyInnEventsOnStage("w18_stage_06");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w18_stage_09");
        }
        else if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w18_stage_10");
        }

        return false;
    }

    public bool ShowEventToAlertBattleOnWeek18()
    {
        if (RecordDataManager.Instance.GetCurDifficulty != DifficultyType.N)
        {
            return false;
        }
        // With goal_t05s02_1 in progress, only a battle-ready chestnutU01 triggers 02A. With
        // goal_t05s02_2 in progress instead, 02B plays without any character check.
        if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_1"))
        {
            if ((CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == "chestnutU01")))
            {
                ApplyInnEventsOnStage("w18_stage_02A");
                return true;
            }
        }
        else if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2"))
        {
            ApplyInnEventsOnStage("w18_stage_02B");
            return true;
        }
        return false;
    }
    #endregion

    #region Week19
    void SInnE_W19_S_00_END_E()
    {
        // Bars the SARA staff from trips for 11 turns from the start turn.
        InnManagerOnStage.Instance.AttachSupEffectForNoTrip(WorkerType.SARA, 11); // 아무런 사유 없이 시작턴으로부터 11턴 까지 보습 출장 X
    }

    void SInnE_diagW19_S_03_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_1");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW19_S_19_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest quest;

        // Day 2 fails goal_t05s03_2; any other day fails goal_t05s03_5.
        if (StageManager.Instance.DayCount == 2)
        {
            quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_2");
        }
        else
        {
            quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_5");
        }

        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW19_S_05_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Draws chebur1 and chebur2 on the next two turns, together with goal_t05s03_2 for the
        // next turn.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur1", turn + 1);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur2", turn + 2);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s03_2", turn + 1);
    }
    void SInnE_diagW19_S_09_E()
    {
        // Clears goal_t05s03_2 and passes false to SetSpinesForEvent, as week 18 does for its
        // quest.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s03_2");
        StageManager.Instance.SetSpinesForEvent(false);
    }
    void SInnE_diagW19_S_12_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Only chebur3 is placed two turns ahead, while goal_t05s03_5 starts next turn. The
        // results handler on turn 10 reads the choice made on chebur3.
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur3", turn + 2);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s03_5", turn + 1);
    }
    void SInnE_diagW19_S_14_E()
    {
        // Chains straight into w19_stage_14T.
        ApplyInnEventsOnStage("w19_stage_14T");
    }
    void SInnE_diagW19_S_16_E()
    {
        // Clears goal_t05s03_5 and passes false to SetSpinesForEvent.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s03_5");
        StageManager.Instance.SetSpinesForEvent(false);
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek19()
    {
        // Either quest being in progress sets the story battle exception when a seaside character
        // is ready to enter without battle.
        if(QuestManager.Instance.IsInProgressQuest("goal_t05s03_2") || QuestManager.Instance.IsInProgressQuest("goal_t05s03_5"))
        {
            if (CharacterManager.Instance.HasReadyToEnterWithoutBattle(CampType.SEASIDE))
            {
                CharacterManager.Instance.SetBeInBattleExceptionForStoryEvent();
            }
        }

        // Turns 8 and 12 start their dialogues without returning, so the trip check below can
        // still start w19_stage_01A on turn 8 and return true.
        if(StageManager.Instance.TurnCount == 8)
        {
            ApplyInnEventsOnStage("w19_stage_11");
        }

        if (StageManager.Instance.TurnCount == 12)
        {
            ApplyInnEventsOnStage("w19_stage_17");
        }

        if (StageManager.Instance.TurnCount < 13)
        {
            // Before turn 13, a reserved trip happening whose current item has a SARA cost above
            // zero is searched for.
            var tripHpn = HappeningCaseManager.Instance.GetReservedHpnCasesWithNeedTripItem();
            if (tripHpn != null && tripHpn.Count != 0) // 출장 진행 중인 것들 중 사라출장 요구 이벤트가 있는지 판별
            {
                if (tripHpn.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0))
                {
                    // If one exists, w19_stage_01A starts, each such happening is highlighted in
                    // the happening-case group, and true is returned.
                    ApplyInnEventsOnStage("w19_stage_01A");
                    var saraTripHpn = tripHpn.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
                    for (int i = 0; i < saraTripHpn.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial(2, saraTripHpn[i].UName);
                    }
                    return true;
                }
            }
        }

        return false;
    }

    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek19()
    {
        if (!StageManager.Instance.IsOccuredEvent("w19_stage_05"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            // Until w19_stage_05 has occurred, a staying chestnutR02 or chestnutU01 starts it and
            // returns early.
            if (visitors?.Exists(x => x.UName == "chestnutR02" || x.UName == "chestnutU01") ?? false)
            {
                return ApplyInnEventsOnStage("w19_stage_05");
            }
        }

        // On turn 8, when the check above did not return first, w19_stage_12 starts.
        if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w19_stage_12");
        }

        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek19()
    {
        if (StageManager.Instance.TurnCount == 5)
        {
            // Turn 5 plays 06 and turn 7 plays 09.
            return ApplyInnEventsOnStage("w19_stage_06");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w19_stage_09");
        }
        else if (StageManager.Instance.TurnCount == 10)
        {
            // On turn 10, the completed choice on chebur3 selects 15A1, 15B1 or 15C1; an unmatched
            // name, including a missing choice, falls through to false.
            var copmleteItemChoice = HappeningCaseManager.Instance.FindCopedItemName("hpn_specT05W3_chebur3");
            UnityEngine.Debug.Log(copmleteItemChoice);
            switch (copmleteItemChoice)
            {
                case "hpnS_t05w3_chebur3_choice1":
                    return ApplyInnEventsOnStage("w19_stage_15A1");
                case "hpnS_t05w3_chebur3_choice2":
                    return ApplyInnEventsOnStage("w19_stage_15B1");
                case "hpnS_t05w3_chebur3_choice3":
                    return ApplyInnEventsOnStage("w19_stage_15C1");
            }
        }
        else if (StageManager.Instance.TurnCount == 11)
        {
            // Turn 11 plays 16 and turn 12 plays 18.
            return ApplyInnEventsOnStage("w19_stage_16");
        }
        else if (StageManager.Instance.TurnCount == 12)
        {
            return ApplyInnEventsOnStage("w19_stage_18");
        }

        return false;
    }

    public bool ShowEventToAlertBattleOnWeek19()
    {
        if (RecordDataManager.Instance.GetCurDifficulty != DifficultyType.N)
        {
            return false;
        }
        // Either chestnut ready to battle on difficulty N starts w19_stage_02 and returns true.
        if ((CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == "chestnutR02" || x.UName == "chestnutU01")))
        {
            ApplyInnEventsOnStage("w19_stage_02");
            return true;
        }
        return false;
    }
    #endregion

    #region Week20
    void SInnE_diagW20_S_01_E()
    {
        // Highlights the meeting happening and bars the SARA staff from trips for 7 turns from the
        // start turn.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_specT05W4_meeting0");
        InnManagerOnStage.Instance.AttachSupEffectForNoTrip(WorkerType.SARA, 7); // 아무런 사유 없이 시작턴으로부터 7턴 까지 보습 출장 X
    }
    void SInnE_diagW20_S_01A_E()
    {
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_specT05W4_meeting0");
    }
    void SInnE_diagW20_S_03_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_1");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW20_S_04_E()
    {
        // Marks quest-giver visitors for goal_t05s04_2.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_2");
        var questGiver = new string[]{ "humanClericR02", "dwarfN01", "beeN02", "potatoR01", "rabbitN01" };

        int count = InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity;
        // The loop runs MaxCapacity - 2 times over the five names in order; capacity 6 gives
        // humanClericR02, dwarfN01, beeN02 and potatoR01. Capacity must therefore be at most 7.
        for (int i = 0; i < count -2; i++)
        {
            var charData = TableDataManager.Instance.FindCharacterData(questGiver[i]);
            // FindCharSpawnData is called with the character data and the arguments 4, 6 and true,
            // and its result receives the quest mark directly.
            SpawnManager.Instance.FindCharSpawnData(charData, 4, 6, true).ReserveQuestMarkWhenSpawn(quest);
        }
    }
    void SInnE_diagW20_S_06_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Creates goal_t05s04_3 for the next turn and immediately chains w20_stage_07.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s04_3", turn + 1);
        ApplyInnEventsOnStage("w20_stage_07");
    }
    void SInnE_diagW20_S_09_QF_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Finds the failed quest by name and hands it to the game-over popup.
        var quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_3");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    void SInnE_diagW20_S_14_E()
    {
        // Only writes a gallery flag.
        SInnE_UnlockGalleryCG(799016);
    }
    void SInnE_diagW20_S_16_E()
    {
    }
    bool CheckUnavailableExecuteMoveWithEventForWeek20() // 출장 관련해서는 W19와 동일
    {
        // Turn 8 starts w20_stage_14 without returning.
        if (StageManager.Instance.TurnCount == 8)
        {
            ApplyInnEventsOnStage("w20_stage_14");
        }

        // The trip check mirrors week 19 but stops at turn 9 and reuses the w19_stage_01A
        // dialogue.
        if (StageManager.Instance.TurnCount < 9)
        {
            var tripHpn = HappeningCaseManager.Instance.GetReservedHpnCasesWithNeedTripItem();
            if (tripHpn != null && tripHpn.Count != 0) // 출장 진행 중인 것들 중 사라출장 요구 이벤트가 있는지 판별
            {
                if (tripHpn.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0))
                {
                    ApplyInnEventsOnStage("w19_stage_01A");
                    var saraTripHpn = tripHpn.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
                    for (int i = 0; i < saraTripHpn.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial(2, saraTripHpn[i].UName);
                    }
                    return true;
                }
            }
        }

        return false;
    }

    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek20()
    {
        // Until w20_stage_06 has occurred, a staying chestnut starts it and returns early.
        if (!StageManager.Instance.IsOccuredEvent("w20_stage_06"))
        {
            var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (visitors?.Exists(x => x.UName == "chestnutR02" || x.UName == "chestnutU01") ?? false)
            {
                return ApplyInnEventsOnStage("w20_stage_06");
            }
        }

        // Turn 6 plays 11 and turn 7 plays 13.
        if (StageManager.Instance.TurnCount == 6)
        {
            return ApplyInnEventsOnStage("w20_stage_11");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w20_stage_13");
        }

        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek20()
    {
        // On turn 8, results play w20_stage_15.
        if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w20_stage_15");
        }

        return false;
    }

    public bool ShowEventToAlertBattleOnWeek20()
    {
        if (RecordDataManager.Instance.GetCurDifficulty != DifficultyType.N)
        {
            return false;
        }
        // A battle-ready chestnut takes precedence. Otherwise an in-progress goal_t05s04_3 plays
        // 08. Both return whether the dialogue started, not a fixed true.
        if ((CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == "chestnutR02" || x.UName == "chestnutU01")))
        {
            return ApplyInnEventsOnStage("w20_stage_02");
        }

        if (QuestManager.Instance.IsInProgressQuest("goal_t05s04_3"))
        {
            return ApplyInnEventsOnStage("w20_stage_08");
        }

        return false;
    }
    #endregion

    //전체적으로 적용됨, 특정 타일 열지 못하게 하는 이벤트
    //Table_InnEventData와는 관련 없는 이벤트도 체크해줘야 함에 주의할 것
    //턴 초기화가 일어난 후부터 발동되는 타이밍이, 스킬 타일을 함부로 올릴 수 없게 막는 이벤트
    //테이블을 가지고 커스터마이징할 수는 없긴 한데, 모든 Skill Spawn 테이블에 적용되니 StageManager의 스킬스폰 처리 스킬 방식 그대로 스토리 이벤트에도 적용되었다 보면 됨
    public bool CheckAvailableForSetWeatherSkillOnStory(int closeTileRow, CampType camp)
    {
        // Only stage 19 restricts where weather skills may be placed; every other stage number
        // returns true.
        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 19:
                return CheckAvailableForSetWetherSkillOnStoryWeek19(closeTileRow, camp);
        }
        return true;
    }

    bool CheckAvailableForSetWetherSkillOnStoryWeek19(int closeTileRow, CampType camp)
    {
        // On turn 5, mountain tiles with CloseTileRow above 8 are refused (row 9 gives false, row
        // 8 gives true); seaside tiles and all other turns are allowed.
        if (StageManager.Instance.TurnCount == 5 && camp == CampType.MOUNTAIN && closeTileRow > 8)
        {
            return false;
        }
        return true;
    }

    // 캐릭터 손님 스폰 이벤트 CompVisitorSpawn(bool isToday)가 발동되면, SpawnManager.Instance.PrepareRandomSpawn 과정에서 캐릭터 선택 시 다른 캐릭터를 제외하고 선택하기 위한 지점
    // 인 영업시간에 입실 이벤트가 필요한 경우, 입실 이벤트가 일어나는 턴의 전날 저녁 혹은 입실한 턴의 아침에 손님 이벤트가 체크되니 이 부분을 고려해서 캐릭터 Pick하는 이벤트를 넣을 것
    // default는 0
    public int GetPriorityForPickVisitorsOnStory(string unitUName)
    {
        // Returns a pick weight for a candidate visitor. Free mode and stages other than 16, 19
        // and 20 give 0 to everyone.
        if (StageView.Instance.IsFreeMode) return 0;

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 16:
                return GetPriorityForPickVisitorsOnStoryWeek16(unitUName);
            case 19:
                return GetPriorityForPickVisitorsOnStoryWeek19(unitUName);
            case 20:
                return GetPriorityForPickVisitorsOnStoryWeek20(unitUName);
         }

        return 0; //default = 0
    }

    int GetPriorityForPickVisitorsOnStoryWeek19(string uName)
    {
        // In week 19, both chestnut characters get 100 and everyone else 0.
        if(uName == "chestnutR02" || uName == "chestnutU01")
        {
            return 100;
        }
        else return 0;
    }

    int GetPriorityForPickVisitorsOnStoryWeek20(string uName)
    {
        // Rivals get 100, and the five supporting quest givers (the same names
        // SInnE_diagW20_S_04_E marks) get 90; dwarfN01 gives 90 and anyone unlisted gives 0.
        var rivals = new string[] { "chestnutU01", "chestnutR02" };
        var support = new string[] { "humanClericR02", "dwarfN01", "beeN02", "potatoR01", "rabbitN01" };

        if(System.Array.Exists(rivals, x => x == uName))
        {
            return 100;
        }
        else if(System.Array.Exists(support, x => x == uName))
        {
            return 90;
        }
        else return 0;
    }

    // 타일 행동과 관련된 스킬 및 이벤트 설치와 관련 없이, 그냥 해당 턴 혹은 해당 주간에는 열 수 없도록 막아놓는 이벤트 : 버터 이벤트
    public bool HasRestrictByStoryEvent(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, int intCamp)
    {
        // Stages 18 to 20 use the chapter 5 rule and 21 to 24 the chapter 6 rule; any other stage
        // returns false, leaving the tile unrestricted.
        int wIdx = RecordDataManager.Instance.CurStageNum;

        if (wIdx >= 18 && wIdx <= 20) // 5챕터 전용 스토리, w20은 고려하지 않아도 되긴하지만 혹시 모르니 추가
        {
            return HasRestrictByStoryEventOnChap05(tilePosIndex, boughtStep, ownStep, unlockStep, intCamp);
        }
        else if(wIdx >= 21 && wIdx <= 24)
        {
            return HasRestrictByStoryEventOnChap06(tilePosIndex, boughtStep, ownStep, unlockStep, intCamp);
        }

        return false;
    }

    bool HasRestrictByStoryEventOnChap05(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, int intCamp)
    {
        // The integer camp is cast straight to CampType.
        var camp = (CampType)intCamp;

        // For a tile index below 6, any expandable room from 6 to 11 on the same camp starts the
        // w18_lobby_tc05 lobby event and restricts the tile. Indices of 6 and above are never
        // restricted here.
        if (tilePosIndex < 6)
        {
            //6열 ~ 11열 중 확장 가능한 공간이 있을 시, 확장 대화 이벤트
            for (int i = 6; i <= 11; i++)
            {
                if (InnTileManager.Instance.IsExpandable(i, camp))
                {
                    ApplyInnEventsOnIntermission("w18_lobby_tc05");

                    return true;
                }
            }
        }
        return false;
    }

    void SInnE_diagW20_LB01A_E()
    {
        // With the room panel closed, only the Manage Rooms button is highlighted.
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
        }
        else
        {
            // Highlights the expandable mountain rooms 6 to 11 only; seaside rooms are not shown
            // here, unlike SInnE_diagW18_TC05_E.
            for (int i = 6; i <= 11; i++)
            {
                if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN))
                {
                    InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
                }
            }
        };
    }

    void SInnE_diagW18_TC05_E()
    {
        //6열 ~ 11열 중 확장 가능한 공간이 있을 시, 해당 방들에 대한 지시 이벤트
        for (int i = 6; i <= 11; i++)
        {
            // Highlights every expandable room from 6 to 11 on both camps, without checking
            // whether the room panel is open.
            if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
            }
            if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, i);
            }
        }
    }

    // Week21 foreshadowing 준비: 추가 정비 로비 대사 참고용
    void SInnE_diagW21_LB01_E()
    {
        // Highlights the Manage Rooms button only while the room panel is closed.
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
        }
    }

    // Week21 foreshadowing : 폭염, 대화가 없으니 이벤트 넣어줘야 함.
    void SInnE_diagW21_S_02_E()
    {
        int turn = StageManager.Instance.TurnCount;
        // Draws the heatwave for the next turn on the mountain side if any staying visitor belongs
        // to the mountain camp, otherwise on the seaside; a null visitor list counts as no
        // mountain visitor.
        if (CharacterManager.Instance.FindVisitorsInStayingCurPeriod()?.Exists(x => x.Camp == CampType.MOUNTAIN) ?? false)
        {
            HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT06W2_heatwaveM", turn + 1);
            return;
        }
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT06W2_heatwaveS", turn + 1);
    }
    void SInnE_diagW21_S_03AB_E()
    {
        // Highlights whichever heatwave case occurred, checking the seaside case first.
        if (HappeningCaseManager.Instance.HasOccuredHpn("hpn_specT06W2_heatwaveS"))
        {
            StageView.Instance.HighlightButtonsForTutorial(2, "hpn_specT06W2_heatwaveS");
            return;
        }
        else if (HappeningCaseManager.Instance.HasOccuredHpn("hpn_specT06W2_heatwaveM"))
        {
            StageView.Instance.HighlightButtonsForTutorial(2, "hpn_specT06W2_heatwaveM");
        }
    }
    bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek21()
    {
        // Outside NIGHT, after 01 and before 02 is recorded, a unit entering the inn starts
        // w21_stage_02; at NIGHT nothing fires.
        if (StageManager.Instance.CurPeriodOfDay != PeriodOfDay.NIGHT && StageManager.Instance.IsOccuredEvent("w21_stage_01") && !StageManager.Instance.IsOccuredEvent("w21_stage_02"))
        {
            return ApplyInnEventsOnStage("w21_stage_02");
        }
        return false;
    }

    #region week23
    void SInnE_diagW23_S_01_E()
    {
        // Week 23 entries each chain straight into the next named event.
        ApplyInnEventsOnStage("w23_stage_t01");
    }
    void SInnE_diagW23_S_T01_E()
    {
        ApplyInnEventsOnStage("w23_stage_02");
    }
    #endregion

    #region Week24
    void SInnE_diagW24_S_01_E()
    {
        // Points at the vacation happening in the happening-case group.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_specT06W4_vacation");
    }
    void SInnE_diagW24_S_02_E()
    {
        //카페인 소환 가능
        SInnE_UnlockGalleryCG(799018);
    }
    void SInnE_diagW24_S_03_E()
    {
        // Only writes a gallery flag.
        SInnE_UnlockGalleryCG(799019);
    }
    void SInnE_diagW24_S_05_E()
    {
        // Grants unlimited action points before starting w24_stage_t01, so the effect is already
        // in place when the dialogue opens.
        AddSupFxToInnForUnlimitedAP_Week24();
        ApplyInnEventsOnStage("w24_stage_t01");
    }
    void SInnE_diagW24_S_END_E()
    {
        // A cleared goal_t06s04_3 plays endA; otherwise endB.
        if (QuestManager.Instance.IsClearedQuest("goal_t06s04_3"))
        {
            ApplyInnEventsOnStage("w24_stage_endA");
        }
        else
        {
            ApplyInnEventsOnStage("w24_stage_endB");
        }
    }

    void AddSupFxToInnForUnlimitedAP_Week24()
    {
        string mseUName = $"mse_noSkill_infiniteAP";
        // Duration covers the rest of the stage plus one: WholeTurnLength - TurnCount + 1, so 10
        // turns total at turn 5 gives 6.
        int duration = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 1; // +1(day.6)은 버티기 이벤트를 최대한 확실하게 처리하기 위해 일단 냅둠

        // Attaches mse_noSkill_infiniteAP to the inn for that duration, then refreshes every
        // worker's UI so the change shows at once.
        InnManagerOnStage.Instance.AttachSupEffectByMSE(mseUName, duration);
        WorkerManager.Instance.UpdateUIAllWorkerInfo();
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek24()
    {
        // On turn 1, a drawn vacation happening still in NORMAL state starts w24_stage_01a and
        // returns true.
        if (StageManager.Instance.TurnCount == 1)
        {
            var hpn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_specT06W4_vacation");
            if (hpn != null && hpn.State == HpnCaseState.NORMAL)
            {
                ApplyInnEventsOnStage("w24_stage_01a");
                return true;
            }
        }

        return false;
    }

    bool CheckEvent_OnEnter_ResultForWeek24()
    {
        // On turn 4, results play w24_stage_03.
        if (StageManager.Instance.TurnCount == 4)
        {
            return ApplyInnEventsOnStage("w24_stage_03");
        }

        return false;
    }


    #endregion

    #region Chapter 6
    public bool HasRestrictionStartingStageByTutorial
    {
        get
        {
            // Stages 21 to 24 block starting the stage while any room can still be expanded; every
            // other stage returns false.
            int wIdx = RecordDataManager.Instance.CurStageNum;

            if (wIdx >= 21 && wIdx <= 24)
            {
                return HasRestrictionStartingStageByTutorialOnChap06;
            }

            return false;
        }
    }

    void SInnE_diagW21_TC06A_E()
    {
        //양 진영 중 해금 가능한 곳에 표시
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
        }

        // For each row from 0 to 11 the mountain side wins: a seaside room is highlighted only
        // when the mountain room in the same row is not expandable. The highlights are set whether
        // or not the panel was closed.
        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
            }
            else if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, i);
            }
        }
    }
    void SInnE_diagW21_TC06B_E()
    {
        //선택한 진영 중 해금 가능한 곳에 표시
        var curCamp = InnLobbyView.Instance.manageInn.SelectedUIBoardTile.RefSpace.CampType;
        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, curCamp, false))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(curCamp, i);
            }
        }
    }
    bool HasRestrictByStoryEventOnChap06(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, int intCamp)
    {
        var camp = (CampType)intCamp;

        // A tile that is itself expandable is never restricted. Otherwise, if any room from 0 to
        // 11 on the same camp is expandable, the w21_lobby_tc06b lobby event starts and the tile
        // is restricted.
        if (InnTileManager.Instance.IsExpandable(tilePosIndex, camp, false)) return false;

        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, camp, false))
            {
                ApplyInnEventsOnIntermission("w21_lobby_tc06b");

                return true;
            }
        }

        return false;
    }

    bool HasRestrictionStartingStageByTutorialOnChap06
    {
        get
        {
            // True as soon as any row from 0 to 11 on either camp is expandable, checked with the
            // two-argument IsExpandable.
            for (int i = 0; i <= 11; i++)
            {
                if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN))
                {
                    return true;
                }
                else if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE))
                {
                    return true;
                }
            }

            return false;
        }
    }

    #endregion
    #endregion
}

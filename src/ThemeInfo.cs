/*
 * Holds the state of one month's theme: the theme table data looked up by month, the current week,
 * per-week difficulty, income goals, rank, a record of drawn quests and the list of monthly goals.
 * Init builds it from a saved progress struct and the theme table, then creates goals from the
 * table's separator-joined goal ids. Game events call the CheckGoal_ methods, which pass the
 * event's data only to goals whose condition type matches. UpdateInfoWhenClearStage records the
 * stage's quests, advances the goals and the week counter, then judges the rank from the
 * thresholds and the reward sums of completed goals.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;


public class ThemeInfo
{
    protected int _uid;
    protected string _uName;
    protected int _themeNo; //"첫~마지막", 2장일때는 1 or 2
    protected int _monthNo; //"3월~12월"

    protected string _strTitle;
    public int ThemeNum { get => _themeNo; }
    public string L10N_ThemeTitle { get => Localization.Get(_strTitle, true); }
    /// <summary>
    /// One name per week, indexed by _weeklyNum - 1, so CurWeekUName only works while _weeklyNum is
    /// 1 to 4.
    /// </summary>
    protected string[] _weekUNames;
    public virtual string L10N_MonthName { get => Localization.Get(CommonMethods.GetMonthNameL10N(_monthNo), true); }
    public string CurWeekUName { get => _weekUNames[_weeklyNum - 1]; }

    /// <summary>
    /// Starts from the saved week progress and is incremented once per cleared stage in
    /// UpdateInfoWhenClearStage.
    /// </summary>
    protected int _weeklyNum; //n회에 주차
    public WeekProgress CurWeekProgress { get => CommonMethods.ConvertWeekNumToProgress(_weeklyNum); }
    public int WeeklyNum { get => _weeklyNum; }

    /// <summary>
    /// Always four entries, one per week; ChangeThemeInfoByChangedDifficulty overwrites only the
    /// current week and the weeks after it.
    /// </summary>
    protected DifficultyType[] _curDifficultyAtEachWeek;
    public DifficultyType[] CurDifficultyAtEachWeek { get => _curDifficultyAtEachWeek; }

    protected (int, int) _monthlyIncomeGoals; //이미 리턴이 튜플 타입
    public (int, int) MonthlyIncomeGoals { get => _monthlyIncomeGoals; }

    protected ThemeRank _themeRank;
    public ThemeRank ThemeRank { get => _themeRank; }

    /// <summary>
    /// Keys are built by MakeDictKey_QuestInfo and turned back into quest uids by
    /// DecodeQuestUidFromDictKey.
    /// </summary>
    protected Dictionary<int, bool> _occuredQuestInfos; //Key-quest uid/대기열+순번mix, Value-success/fail
    public Dictionary<int, bool> OccuredQuestInfos { get => _occuredQuestInfos; }
    protected List<MonthlyGoal> _curMonthGoals;
    public virtual List<MonthlyGoal> CurMonGoals { get => _curMonthGoals; }

    /// <summary>
    /// Ordered B, A, S, so index 2 is the S threshold and index 1 is the A threshold in
    /// JudgeThemeRank.
    /// </summary>
    protected int[] _critRanks;
    public int[] CritRanks { get => _critRanks; }

    protected bool needAutoS;

    /// <summary>
    /// Returns this so creation and Init can be chained. baseStruct.diffcultiesEachWeek must hold
    /// at least four entries, because four are copied.
    /// </summary>
    public ThemeInfo Init(ThemeProgressInfo baseStruct)
    {
        ThemeInfoData data = CommonMethods.GetThemeInfoData(baseStruct.monthNum); //from excel data table

        _uid = data.uid;
        _uName = data.uName;

        _themeNo = data.themeNo;
        _monthNo = data.monthNo;
        _strTitle = data.strTitle;

        _weekUNames = new string[] { data.week01Name, data.week02Name, 
            data.week03Name, data.week04Name };

        _weeklyNum = CommonMethods.ConvertWeekProgressToNum(baseStruct.weekProgress);
        _curDifficultyAtEachWeek = new DifficultyType[4];
        for (int i = 0; i < _curDifficultyAtEachWeek.Length; i++)
            _curDifficultyAtEachWeek[i] = baseStruct.diffcultiesEachWeek[i];

        _monthlyIncomeGoals = (baseStruct.monthlyIncomeGoals.Item1,
            baseStruct.monthlyIncomeGoals.Item2);

        _themeRank = baseStruct.themeRank;

        //cf. Jan20:이번달에 받은 퀘스트 정보들 Init할 공간이 필요 - but list가 null로 세팅되어 있으면 오류 가능성 있음.
        _occuredQuestInfos = new Dictionary<int, bool>();

        // Runs last because it builds goals and rank thresholds from the table row read above.
        InitMonthlyGoalsForNewChapter(data);

        return this;
    }

    #region Quest Info Related
    protected void UpdateOccuredQuestInfoWhenStageClear()
    {
        // Called during stage clear, before _weeklyNum is incremented, so every key carries the
        // week that was just played.
        foreach (var item in QuestManager.Instance.DrawedQuestItems)
        {
            int key = MakeDictKey_QuestInfo(item.UID);

            bool value = item.IsSuccess ? true : false;

            // A key that is already present is only logged, and its first result is kept.
            if (!_occuredQuestInfos.ContainsKey(key))
                _occuredQuestInfos.Add(key, value);
            else
                Debug.Log("Error - Already Contains Same UID Key");
        }
    }

    //cf. Feb04. '주차'정보도 추가해서 키값 파는 거로 변경. cast key value 주의할 것d
    protected int MakeDictKey_QuestInfo(int uid)
    {
        // The entry count serves as a running sequence number, which lets the same quest uid be
        // stored more than once.
        int lineNum = _occuredQuestInfos.Count;

        // Example: uid 42, with three entries already stored, in week 2 gives 42 * 1000 + 3 * 10 +
        // 2 = 42032.
        int key = uid * 1000 + lineNum * 10 + _weeklyNum;
        return key;
    }

    protected int DecodeQuestUidFromDictKey(int key)
    {
        // Multiplying by 0.001 and truncating drops the last three digits, which hold the sequence
        // and week: 42032 becomes 42.
        return (int)Math.Truncate(key * 0.001f);
    }

    /// <summary>
    /// (본진해결시) 본진 남은수 + 분+중 남은수
    /// </summary>
    public (sbyte, sbyte, sbyte, sbyte) GetOccuredQuestsOnThisMonth()
    {
        sbyte essenEarn = 0;
        sbyte essenMax = 0;
        sbyte detailEarn = 0;
        sbyte detailMax = 0;

        foreach (var item in _occuredQuestInfos)
        {
            int questId = DecodeQuestUidFromDictKey(item.Key);
            QuestData data = TableDataManager.Instance.FindQuestData(questId);

            if (data == null)
            {
                Debug.Log("Error - Can not Find QuestData");
                continue;
            }

            switch (data.questGrade)
            {
                case QuestGrade.ESSENTIAL:
                    essenEarn += (sbyte)(item.Value ? 1 : 0);
                    essenMax++;
                    break;
                case QuestGrade.DETAIL:
                    detailEarn += (sbyte)(item.Value ? 1 : 0);
                    detailMax++;
                    break;
                case QuestGrade.VERY_IMPT:
                default:
                    break;
            }
        }

        return (essenEarn, essenMax, detailEarn, detailMax);
    }
    #endregion

    #region Goals Related

    //file load에서는 Stage 2부터 실행되므로 주의하시오.
    protected void InitMonthlyGoalsForNewChapter(ThemeInfoData baseData)
    {
        // The list is replaced, not appended to, so calling this again drops any existing goals
        // and their progress.
        _curMonthGoals = new List<MonthlyGoal>(); //1,2,3장, 본 메소드 사용은 1회이므로 적절한 위치.

        // Each piece is parsed with int.Parse, which throws on a piece that is not a number; ids
        // with no MonthlyGoalData are skipped without a log.
        string[] splitGoals = baseData.monthlyGoals.Split(DIConstants.SeparatorChar);
        for (int i = 0; i < splitGoals.Length; i++)
        {
            //monthlyGoalData.init에서 goal action init도 진행함
            MonthlyGoalData monthlyGoalData = TableDataManager.Instance.FindMonthlyGoalData(int.Parse(splitGoals[i])); //내부 상속단계에서 cast 처리함
            if (monthlyGoalData != null)
            {
                //init에서 initData 겸 상속 init 진행
                _curMonthGoals.Add(new MonthlyGoal().Init(monthlyGoalData));
            }
        }

        _critRanks = new int[] { baseData.critRankB, baseData.critRankA, baseData.critRankS };
    }

    public void InitMonthlyGoalsForLoad()
    {
        //Update .downKeys data of the Action instance
        ThemeInfoData themeData = TableDataManager.Instance.FindThemeInfoData(_uid);
        // With no goals the method returns before reaching the rank thresholds, so _critRanks
        // keeps its current value.
        if (CurMonGoals == null) return; //예외
        foreach (MonthlyGoal monthGoal in CurMonGoals)
        {
            MonthlyGoalData replicaData = TableDataManager.Instance.FindMonthlyGoalData(monthGoal.UID);
            if (replicaData == null)
                Debug.Log("Error - No MonthlyGoal Data");
            else
                monthGoal.InitForLoad(replicaData);
        }
        // Rebuilt in the same B, A, S order as at new-chapter init.
        _critRanks = new int[] { themeData.critRankB, themeData.critRankA, themeData.critRankS };
    }

    //L[d9] 비상용 기능을 목적으로 만들어진 예비해, dev용 logic
    /// <summary>
    /// Restart from dayIndex, (~~.Quick) 1회성으로 사용됨.
    /// </summary>
    public void InitMonthlyGoalsForQuickLoad(int dayIndex)
    {
        SaveInfo_MonthlyGoal[] saveInfo_MGoals =
            RecordDataManager.Instance.QuickLoadStageData_MonGoals(dayIndex);
        // The null check runs second but still catches null: with a null list the ?. comparison is
        // false and `is null` is true.
        if (CurMonGoals?.Count == 0 || CurMonGoals is null)
        {
            Debug.Log("Error - No MonthlyGoals (QuickLoad)");
            return;
        }
        if (saveInfo_MGoals == null || saveInfo_MGoals.Length == 0)
        {
            Debug.Log("Error - No saveInfo_MGoals (QuickLoad)");
            return;
        }
        // Save entries and goals must match one for one in count before any goal is touched.
        if (saveInfo_MGoals.Length != CurMonGoals.Count)
        {
            Debug.Log("Error - Numbers Not Same (About MonthlyGoal)");
            return;
        }

        foreach (SaveInfo_MonthlyGoal refer in saveInfo_MGoals)
        {
            // Goals are matched by uid, not by position, so the save order need not match the list
            // order.
            MonthlyGoal curMonGoal = CurMonGoals.Find(x => x.UID == refer.uid);
            if (curMonGoal == null)
            {
                Debug.Log("Error - No SaveInfo_MGoal for curMonthlyGoal (QuickLoad)");
                // Returning here leaves goals that were matched earlier in the loop already
                // restored.
                return;
            }
            //각 monthlygoal 하나하나마다 작업할 것들. mQuest-체크리스트-loop (반면 1회성 루틴은 monthlyGoal list 끄트머리 근처에)
            curMonGoal.InitByQuickLoad(refer); //SaveInfo_MonthlyGoal에서 dictKeyValues 분리 및 0915 방식대로 한번에
        }
    }

    //L[d9], 완료
    /// <summary>
    /// Inn -> Lobby 이동에 사용되는 ~ChapterInit 을 대체, 중복 계약 가능, ResetGame 루틴에 있음.
    /// </summary>
    public void InitMonthlyGoalsForMigrationApr25()
    {
        // Only builds goals when none exist; otherwise it logs and leaves the current goals alone.
        if (CurMonGoals != null)
        {
            Debug.Log("Must be CurMonthGoals Null");
            return;
        }

        ThemeInfoData baseData = TableDataManager.Instance.FindThemeInfoData(_uid);

        _curMonthGoals = new List<MonthlyGoal>(); //1,2,3장, 본 메소드 사용은 1회이므로 적절한 위치.

        // Same construction as InitMonthlyGoalsForNewChapter, except that the row is found by _uid
        // instead of by month number.
        string[] splitGoals = baseData.monthlyGoals.Split(DIConstants.SeparatorChar);
        for (int i = 0; i < splitGoals.Length; i++)
        {
            //monthlyGoalData.init에서 goal action init도 진행함
            MonthlyGoalData monthlyGoalData = TableDataManager.Instance.FindMonthlyGoalData(int.Parse(splitGoals[i])); //내부 상속단계에서 cast 처리함
            if (monthlyGoalData != null)
            {
                //init에서 initData 겸 상속 init 진행
                _curMonthGoals.Add(new MonthlyGoal().Init(monthlyGoalData));
            }
        }

        _critRanks = new int[] { baseData.critRankB, baseData.critRankA, baseData.critRankS };
        // Past the first week, the B threshold is overwritten with 3 instead of the table value.
        if (_weeklyNum != 1)
            _critRanks[0] = 3;

        //-(상위 goal이 있어도 실행됨(3단계) - 진입-초기체크) -> 검토완료
        Refresh_CheckGoal_EnterLobby();
    }
    //L[d9], 완료
    public void Refresh_CheckGoal_EnterLobby()
    {
        // Passes no event data, so each goal evaluates its condition from its own state alone.
        foreach (MonthlyGoal monGoal in CurMonGoals)
            monGoal.CheckCondition(null, null);
    }
    //L[d9], 완료
    /// <summary>
    /// 여관 넓히기 시-체크
    /// </summary>
    public void CheckGoal_ExpandTileSpace()
    {
        // Each CheckGoal_ method follows the same pattern: list the condition types the event
        // affects and forward the event data only to goals of those types.
        MgCondType[] checks = new MgCondType[] {
            MgCondType.INNTILE_OPEN_NUM };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(null, null);
        }
    }
    //L[d9], 진입-after, 완료
    public void CheckGoal_AfterEnterInn(CharacterInStage visitor)
    {
        // The arriving visitor is passed as the first argument so visit-type goals can inspect it.
        MgCondType[] checks = new MgCondType[] {
            MgCondType.VISIT, MgCondType.VISIT_RAREPLUS, MgCondType.VISIT_GAP_LESS, MgCondType.FULLBOOKING,
            MgCondType.EARN_GOLD, MgCondType.FAME_BOTH, MgCondType.FAME_MORE };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(visitor, null);
        }
    }
    //L[d9], 완료
    //스킬 방식 - 각 체크가 달아지도록 만들어 두고 굳히면 체크되도록 기존 함수 이용, 양식 맞추기.
    public void CheckGoal_FirmUpSkill(object refSkill)
    {
        MgCondType[] checks = new MgCondType[] {
            MgCondType.SKILL_LESS, MgCondType.SKILL_MORE };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(refSkill, null);
        }
    }
    //L[d9]
    public void CheckGoal_UseCharToken(WorkerType workerType, int workerCount)
    {
        MgCondType[] checks = new MgCondType[] {
            MgCondType.STAFF_USE };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            // The worker count is passed as text in the second argument.
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(workerType, $"{workerCount}");
        }
    }
    //L[d9], 완료
    public void CheckGoal_QuestClearOrFail(Quest refQuest) //df:mQuest level ref
    {
        MgCondType[] checks = new MgCondType[] {
            MgCondType.SUB_QUE_MORE, MgCondType.QUEST_SUCCESS,
            MgCondType.QUEST_SUCCESS_OR, MgCondType.QUEST_FAILED };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(refQuest, null);
        }
    }
    //L[d9], 진입-after, 완료
    public void CheckGoal_BeforeBattle()
    {
        MgCondType[] checks = new MgCondType[] {
            MgCondType.BT_LESS, MgCondType.BT_MORE };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(null, null);
        }
    }
    //L[d9], 진입-after, 완료 - DoubtKeep삭제
    public void CheckGoal_CheckDoubt()
    {
        // Only DOUBT_KEEP goals are re-evaluated here, with no event data.
        MgCondType[] checks = new MgCondType[] { MgCondType.DOUBT_KEEP };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(null, null);
        }
    }
    public void CheckGoal_AllTypeIncome() //_stage
    {
        // Re-evaluates income goals without visitor data, unlike CheckGoal_AfterEnterInn.
        MgCondType[] checks = new MgCondType[] {
            MgCondType.EARN_GOLD };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(null, null);
        }
    }
    public void CheckGoal_AllTypeFame()
    {
    }
    /// <summary>
    /// 진입-after, 계약 마무리 직후 호출됨.
    /// </summary>
    public void CheckGoal_WrapupOnEnter()
    {
        // Covers the gold and fame goals that may change when a contract is wrapped up.
        MgCondType[] checks = new MgCondType[] {
            MgCondType.EARN_GOLD, MgCondType.FAME_BOTH, MgCondType.FAME_MORE };

        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            if (Array.Exists(checks, x => x == monGoal.ConditionType))
                monGoal.CheckCondition(null, null);
        }
    }
    #endregion

    #region ETC

    public void UpdateInfoWhenClearStage()
    {
        // Must run before _weeklyNum++ so that quest keys record the week being cleared.
        UpdateOccuredQuestInfoWhenStageClear();

        int checkStageNum = 0;
        foreach (MonthlyGoal monthGoal in CurMonGoals)
        {
            // Every goal updates its progress; only when the week being cleared is WEEK4 does each
            // goal also get its last-week judgement.
            monthGoal.UpdateProgressInfosWhenClearStage();
            checkStageNum = _weeklyNum;
            if (CommonMethods.ConvertWeekNumToProgress(checkStageNum) == WeekProgress.WEEK4)
            {
                monthGoal.JudgeStateAtLastWeek();
            }
        }
        // The increment comes before JudgeThemeRank, which only ranks once the new week number
        // converts to DONE.
        _weeklyNum++;

        _themeRank = JudgeThemeRank();
    }

    //L[d9], cheat, testDevelop
    public void SetRankSForTest()
    {
        // Only sets the flag; the income change below is what pushes the result toward the goal.
        needAutoS = true;

        //financial > % 목표
        int lackGold = _monthlyIncomeGoals.Item2 - RecordDataManager.Instance.RecordData.gold;
        // Example: goal 5000 and recorded gold 4200 give lackGold 800; with CurGold 4200 the
        // income becomes 5000 plus 250 to 500, since Random.Range with ints excludes the upper
        // bound.
        InnManagerOnStage.Instance.SetCurIncomeForTest(InnManagerOnStage.Instance.CurGold + lackGold + UnityEngine.Random.Range(250, 501));
    }

    //cf. feb04:계약 완료 직후 호출해야 함(else 다른 곳에서 막아)
    protected ThemeRank JudgeThemeRank()
    {
        // Before the month is DONE, the stored rank is returned unchanged.
        if (CommonMethods.ConvertWeekNumToProgress(_weeklyNum) == WeekProgress.DONE)
        {
            // Only goals that are both DONE and SUCCESS count, weighted by their RewardNum.
            int fulfilled = CurSmileCount_2_DoneSuccess; //succeeded

            // Example with thresholds {B, A=6, S=8}: 8 or more gives S, 6 or 7 gives A, and
            // anything lower gives B. The B threshold itself is never compared.
            if (fulfilled >= _critRanks[2]) //Idx타기팅, 미만S-A-B>대소비교:>=_crit[물컵B] 등(100-90-80)
            {
                return ThemeRank.RANK_S;
            }
            else if (fulfilled >= _critRanks[1])
            {
                return ThemeRank.RANK_A;
            }
            else return ThemeRank.RANK_B;
        }
        else return _themeRank;
    }

    /// <summary>
    /// Reassigns difficulty for the remaining weeks, reloads goal actions for the new difficulty
    /// and replaces both income goals with the table values for that difficulty.
    /// </summary>
    public void ChangeThemeInfoByChangedDifficulty(DifficultyType toBe)
    {
        // Table is looked up by month number here, as in Init.
        ThemeInfoData baseData = CommonMethods.GetThemeInfoData(_monthNo);

        //Week, Difficulty
        //다난이도 설정 등에 대비해 배열로 보관함
        for (int i = 0; i < 4; i++)
        {
            // Example: with _weeklyNum 3, only indices 2 and 3 (weeks 3 and 4) change, and weeks
            // already played keep their difficulty.
            if (_weeklyNum <= i + 1) //1스테이지가 완료되지 않은 경우 1스테이지부터 적용시킴... 1스테이지 진입전에는 weeklyNum이 1
            {
                _curDifficultyAtEachWeek[i] = toBe;
            }
        }

        //goals
        foreach (MonthlyGoal monGoal in CurMonGoals)
        {
            // Goals without a CheckAction are skipped by the null-conditional call.
            monGoal.CheckAction?.ReloadByChangeDifficulty(toBe);
        }

        //income
        _monthlyIncomeGoals.Item1 = baseData.MontlyIncomeGoals(toBe).Item1;
        _monthlyIncomeGoals.Item2 = baseData.MontlyIncomeGoals(toBe).Item2;
    }

    /// <summary>
    /// Update TimeInfo ~ when GameLoad
    /// </summary>
    public void UpdateCurThemeInfoForLoadGame(ThemeProgressInfo baseStruct)
    {
        _monthlyIncomeGoals.Item1 = baseStruct.monthlyIncomeGoals.Item1;
        _monthlyIncomeGoals.Item2 = baseStruct.monthlyIncomeGoals.Item2;

        if (_occuredQuestInfos == null)
            _occuredQuestInfos = new Dictionary<int, bool>(); //41012-cf:과거이력사항 Load기능 추가-ext
    }
    #endregion

    #region 타 system 대응 variables

    /// <summary>
    /// Each count sums RewardNum over a filtered set of goals and is 0 when there is no goal list.
    /// </summary>
    public int AllSmileCount => CurMonGoals?.Sum(x => x.RewardNum) ?? 0;
    /// <summary>
    /// Counts CLEAR_CHAP goals whatever their state or result.
    /// </summary>
    public int CurSmileCount_1_Assured => CurMonGoals?.FindAll(x => x.ConditionType == MgCondType.CLEAR_CHAP)?.Sum(y => y.RewardNum) ?? 0; //dropvalid
    /// <summary>
    /// JudgeThemeRank uses this sum as the score it compares against _critRanks.
    /// </summary>
    public int CurSmileCount_2_DoneSuccess => CurMonGoals?.FindAll(x => x.State == MgState.DONE && x.MgCondState == MgCondState.SUCCESS)?.Sum(y => y.RewardNum) ?? 0;
    public int CurSmileCount_3_ResultSuccess => CurMonGoals?.FindAll(x => x.State == MgState.RESULT && x.MgCondState == MgCondState.SUCCESS)?.Sum(y => y.RewardNum) ?? 0;
    public int CurSmileCount_4_ProgressSuccess => CurMonGoals?.FindAll(x => x.State == MgState.PROGRESS && x.MgCondState == MgCondState.SUCCESS)?.Sum(y => y.RewardNum) ?? 0; //dropvalid
    public int CurSmileCount_5_ResultFailed => CurMonGoals?.FindAll(x => x.State == MgState.RESULT && x.MgCondState == MgCondState.FAILED)?.Sum(y => y.RewardNum) ?? 0;
    public int CurSmileCount_6_DoneFailed => CurMonGoals?.FindAll(x => x.State == MgState.DONE && x.MgCondState == MgCondState.FAILED)?.Sum(y => y.RewardNum) ?? 0;
    #endregion
}

/*
 * Holds a theme for the free (endless) mode: its ten week assignments, monthly goals, difficulty
 * per week and end-of-theme rank, building on ThemeInfo's fields. A new game enters through
 * Init(uid) or Init(uName), which draw a week-init name for each week at random from the table. A
 * save enters through Init(FmWeeklyRecordData), which restores week names, week count and
 * refParam. Both paths run InitCommon first, which refuses outside free mode and rebuilds the
 * goals. After each cleared stage, UpdateInfoWhenClearStage advances the week, and the rank is
 * judged once the last week is past.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FM_ThemeInfo: ThemeInfo
{
    #region [Props]
    // To be Added
    private string _refParam;    
    #endregion

    #region [Temporary Props]
    /// <summary>
    /// Created empty by InitCommon.
    /// </summary>
    private Dictionary<int, bool> _occuredQuestInfos;
    /// <summary>
    /// Goals built from the theme's fmThemeGoals list; CurMonGoals exposes this same list.
    /// </summary>
    private List<MonthlyGoal> _curThemeGoals;
    #endregion

    #region [Props - Outer]
    public int UID => _uid;  
    public override string L10N_MonthName => L10N_ThemeTitle;
    public override List<MonthlyGoal> CurMonGoals => _curThemeGoals;
    public string RefParam => _refParam;

    /// <summary>
    /// _weeklyNum counts from 1. With 10 weeks, before end-of-week handling the last week is
    /// _weeklyNum &gt;= 10; after UpdateInfoWhenClearStage has run it is &gt; 10, that is 11.
    /// </summary>
    public bool IsLastWeek(bool isBeforeOnEndWeek)
    {
        if (isBeforeOnEndWeek)
            return _weeklyNum >= _weekUNames.Length;
        return _weeklyNum > _weekUNames.Length; 
    }
    #endregion

    #region [Public Methods]
    #region [Init]
    /// <summary>
    /// Starts a new theme at week 1 and picks each week's init name from the candidates listed for
    /// that week.
    /// </summary>
    public FM_ThemeInfo Init(int uid)
    {
        var baseData = TableDataManager.Instance.FindFMThemeInfoData(uid);
        
        if (baseData == null)
        {
            Debug.Log
                (string.Format("Failed To Find FM_ThemeInfoData: {0}", uid));
            return null;
        }

        if (!InitCommon(baseData))
            return null;

        _weeklyNum = 1;
        for (int i = 0; i < _weekUNames.Length; i++)
        {
            // Weeks in the table are numbered from 1. Slots are filled in order, so each pick can
            // see the names already chosen for earlier weeks.
            _weekUNames[i] = InitWeekInitUName(baseData.GetWeekNames(i + 1));
            Debug.Log(
                string.Format("##### [fmThemeInfo] Init WeekUNames ~ Week{0:D2} - {1}",
                i, _weekUNames[i]));
        }

        _refParam = "";

        return this;
    }

    /// <summary>
    /// Restores a saved theme. The base data can be null here; InitCommon rejects it.
    /// </summary>
    public FM_ThemeInfo Init(FmWeeklyRecordData saveWeeklyInfo)
    {
        var baseData = TableDataManager.Instance.FindFMThemeInfoData(saveWeeklyInfo.curFmThemeInfoUID);
        if (!InitCommon(baseData))
            return null;
                
        _weeklyNum = saveWeeklyInfo.curWeekTotal;
        for (int i = 0; i < _weekUNames.Length; i++)
        {
            // weekInitUIDs needs at least ten entries; a UID not found in the table leaves a null
            // name.
            _weekUNames[i] = TableDataManager.Instance.FindWeekInitData(saveWeeklyInfo.weekInitUIDs[i], false)?.uName;
            Debug.Log(
                string.Format("##### [fmThemeInfo] Init WeekUNames ~ Week{0:D2} - [{1}]",
                i, _weekUNames[i]));
        }

        _refParam = saveWeeklyInfo.refParam;

        return this;
    }
    /// <summary>
    /// Shared setup for both Init paths. It returns false outside free mode or when there is no
    /// table row, and otherwise resets rank, goals and income goals.
    /// </summary>
    private bool InitCommon(FM_ThemeInfoData baseData)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only Available Endless Mode - FM_ThemeInfo");
            return false;
        }

        if (baseData == null)
        {
            Debug.Log("Failed To Find FM_ThemeInfoData");            
            return false;
        }

        _uid = baseData.uid;
        _uName = baseData.uName;
        _themeNo = baseData.themeNo;
        _strTitle = baseData.strTitle;
        // The theme always has ten weeks; the difficulty array and every week-count check derive
        // from this length.
        _weekUNames = new string[10];

        _curDifficultyAtEachWeek = new DifficultyType[_weekUNames.Length];
        for (int i = 0; i < _curDifficultyAtEachWeek.Length; i++)
            _curDifficultyAtEachWeek[i] = FM_StageManager.Instance.Difficulty;

        _themeRank = ThemeRank.NONE;

        _occuredQuestInfos = new Dictionary<int, bool>();

        InitMonthlyGoalsForNewFreeMode(baseData);
        _monthlyIncomeGoals = FindMinMaxIncomeGoalsFromThemeGoals();

        return true;
    }

    public FM_ThemeInfo Init(string uName)
    {
        var baseData = TableDataManager.Instance.FindFMThemeInfoData(uName);
        if (baseData == null)
        { 
            Debug.Log
                ("Failed To Find FM_ThemeInfoData: " + uName);
            return null;
        }

        return Init(baseData.uid);
    }
    #endregion

    #region [Init - File]
    /// <summary>
    /// Splits the separator-joined candidate list and picks one name not already given to an
    /// earlier week. It falls back to the common name when the input is empty or every candidate is
    /// taken.
    /// </summary>
    private string InitWeekInitUName(string orgParam)
    {
        var commonFileNameForEmpty = "fm_normal1"; // 예비용. 왠만하면 안 뜸.

        if (string.IsNullOrEmpty(orgParam))
        {
            Debug.LogError("Not Valid Data For Init FM_ThemeInfo weekNames");
            return commonFileNameForEmpty;
        }

        var strParams = orgParam.Split(DIConstants.SeparatorChar).ToList();
        var validDatum = new List<string>();
        foreach (var strParam in strParams)
        {
            // The fallback name may repeat across weeks; any other name already placed in an
            // earlier slot is skipped (later slots are still null).
            if (strParam == commonFileNameForEmpty ||                 
                !_weekUNames.Contains(strParam))            
                validDatum?.Add(strParam);
        }

        if (validDatum.Count == 0)
            return commonFileNameForEmpty;
        if (validDatum.Count == 1)
            return validDatum[0];
        // The integer overload of Random.Range excludes its upper bound, so any index from 0 to
        // Count-1 can come out.
        return validDatum[Random.Range(0, validDatum.Count)];
    }
    #endregion

    #region [Update]
    private void UpdateOccuredQuestInfoWhenStageClear()
    {
        // 무한모드에서는 별도로 필요없음.
        Debug.Log("Pass - Update Occurred QuestInfo on Endless Mode");        
    }
    #endregion

    #region [SetProps]
    public void SetRefParam(string targetParam) => _refParam = targetParam;
    #endregion

    #region [Init - MonthlyGoal]
    /// <summary>
    /// Builds fresh goals from the separator-joined goal numbers in the theme data, skipping
    /// numbers with no goal data.
    /// </summary>
    private void InitMonthlyGoalsForNewFreeMode(FM_ThemeInfoData baseData) // LoadGame-AfterChooseCharactersOnFreeMode
    {
        _curThemeGoals = new List<MonthlyGoal>();

        string[] _tempMgNos = baseData.fmThemeGoals.Split(DIConstants.SeparatorChar);
        Debug.Log(_tempMgNos.Length);   
        for (int i = 0; i < _tempMgNos.Length; i++)
        {
            // Each token must be an integer; int.Parse throws on anything else.
            var targetData = TableDataManager.Instance.FindMonthlyGoalData(int.Parse(_tempMgNos[i]));
            if (targetData != null)
            {
                _curThemeGoals.Add(new MonthlyGoal().Init(targetData));
            }
        }

        // Smile-count thresholds for ranks; JudgeThemeRank reads indices 1 (A) and 2 (S).
        _critRanks = new int[] { 10, 13, 16 };

        // Debug Message
        string strDebug = string.Format("@@@ [New] MonthlyGoals ({0:D2}) ", _curThemeGoals.Count);
        foreach (var goal in _curThemeGoals)
            strDebug += string.Format("{0}-{1} / ", goal.UID, goal.CurValueForCheck_Stage);
        Debug.Log(strDebug);
    }
    public void InitMonthlyGoalsForLoad()
    {
        // 무한모드는 어차피 로드가 불가능함.
        Debug.Log("Not Available For Endless Mode");
        return;
    }

    /// <summary>
    /// Re-initialises the existing goals from table data, then overlays the progress saved for
    /// dayIndex. It gives up if the saved entries are missing or their count differs from the goal
    /// count.
    /// </summary>
    public void InitMonthlyGoalsForContinue_FM(int dayIndex)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Error - Only Available At Endless Mode");
            return;
        }

        foreach (var goal in _curThemeGoals)
        { 
            var targetData = TableDataManager.Instance.FindMonthlyGoalData(goal.UID);
            if (targetData == null)
            {
                Debug.Log("Error - No MonthlyGoal Data");
                continue;
            }

            goal.InitForLoad(targetData);
        }
        _critRanks = new int[] { 10, 13, 16 };

        // QuickLoad If Exists
        var saveInfos_MGoals = StageSaveManager.Instance.QuickLoadStageData_MonGoals(dayIndex);
        if((CurMonGoals?.Count ?? 0) == 0)
        {
            Debug.Log("Error - No MonthlyGoals (QuickLoad)");
            return;
        }
        if (saveInfos_MGoals == null || saveInfos_MGoals.Length == 0)
        {
            Debug.Log("Error - No saveInfo_MGoals (QuickLoad)");
            return;
        }

        if(saveInfos_MGoals.Length != CurMonGoals.Count)
        {
            Debug.Log("Error - Numbers Not Same (About MonthlyGoal)");
            return;
        }
        foreach (var refer in saveInfos_MGoals)
        {
            // 주의
            var curMGoal = CurMonGoals.Find(x => x.UID == refer.uid);
            if (curMGoal == null)
            {
                Debug.Log("Error - No SaveInfo_MGoal for curMonthlyGoal (QuickLoad)");
                return;
            }

            curMGoal.InitByQuickLoad(refer);
        }
    }
    #endregion

    #region [Main Interface]
    /// <summary>
    /// Advances one week and returns true once the theme is over. Example: at _weeklyNum 10 every
    /// goal is judged for the last week, the count becomes 11, the rank is set, and 11 &gt; 10
    /// returns true.
    /// </summary>
    public bool UpdateInfoWhenClearStage()
    {
        foreach (var monthlyGoal in _curThemeGoals)
        {
            monthlyGoal.UpdateProgressInfosWhenClearStage();
            if(_weeklyNum == _weekUNames.Length)
            {
                monthlyGoal.JudgeStateAtLastWeek();
            }
        }

        _weeklyNum++;
        _themeRank = JudgeThemeRank();
        return (_weeklyNum > _weekUNames.Length);
    }

    // 주의 - Debug
    private bool _setRankSForTest;
    public void SetRankSForTest() => _setRankSForTest = true;

    /// <summary>
    /// Judges every goal as if the last week had ended, without advancing the week.
    /// </summary>
    public void JudgeAllGoals_EarlySettlement()
    {
        foreach (var monthlyGoal in CurMonGoals)
        { 
            monthlyGoal.JudgeStateAtLastWeek();
        }
    }

    /// <summary>
    /// Keeps the current rank until the last week is past, then rates CurSmileCount_2_DoneSuccess.
    /// Example: 16 or more gives S, 13–15 gives A, and anything lower gives B.
    /// </summary>
    private ThemeRank JudgeThemeRank() // End of Week
    {
        if (_weeklyNum <= _weekUNames.Length)
            return _themeRank; // Rank is changed only At End of month.

        var curValueForRank = CurSmileCount_2_DoneSuccess;
        if (curValueForRank >= _critRanks[2])
            return ThemeRank.RANK_S;
        if (curValueForRank >= _critRanks[1])
            return ThemeRank.RANK_A;        
        return ThemeRank.RANK_B;
    }

    /// <summary>
    /// Scans only TRIBUTE goals with an EARN_GOLD condition. Example: criteria 300, 500 and 400
    /// give (300, 500); with no such goal the result is (0, 0).
    /// </summary>
    private (int, int) FindMinMaxIncomeGoalsFromThemeGoals()
    {
        int tempIncomeMinGoal = 0, tempIncomeMaxGoal = 0;
        bool isFirst = true;
        foreach (MonthlyGoal eachGoal in _curThemeGoals)
        {
            if (eachGoal.Category == MgCategory.TRIBUTE)
            {
                if (eachGoal.ConditionType == MgCondType.EARN_GOLD)
                {
                    MgCondition_EarnGold tempCondition = (MgCondition_EarnGold)eachGoal.CheckAction;
                    if (isFirst)
                    {
                        tempIncomeMinGoal = tempCondition.Criterion;
                        tempIncomeMaxGoal = tempCondition.Criterion;
                        isFirst = false;
                    }
                    else
                    {
                        tempIncomeMinGoal = (tempIncomeMinGoal > tempCondition.Criterion) ? tempCondition.Criterion : tempIncomeMinGoal;
                        tempIncomeMaxGoal = (tempIncomeMaxGoal < tempCondition.Criterion) ? tempCondition.Criterion : tempIncomeMaxGoal;
                    }
                }
            }
        }
        return (tempIncomeMinGoal, tempIncomeMaxGoal);
    }
    #endregion

    #endregion

    /// <summary>
    /// Logs and always returns the progress for week number 0.
    /// </summary>
    public WeekProgress CurWeekProgress
    {
        get
        {
            Debug.Log("CurWeekProgress - FM_ThemeInfo - Not Use?");
            return CommonMethods.ConvertWeekNumToProgress(0);
        }
    }

    /// <summary>
    /// Maps each week's init name back to its UID, giving 0 when the name is not found.
    /// </summary>
    public int[] GetCurWeekUIDs // 로드게임 때만 사용. (FM에서는 Last 시점에서 로드게임을 할 수가 없으므로.)
    {
        get
        {
            int[] refDatum = new int[_weekUNames.Length];
            for (int i = 0; i < refDatum.Length; i++)        
                refDatum[i] = TableDataManager.Instance.FindWeekInitData(_weekUNames[i])?.uid ?? 0;
            return refDatum;
        }
    }
}

/*
 * Runs a free-mode stage: it sets up a new, replayed or continued run, moves turns and weeks
 * forward, and holds the per-week state that other managers read. The three entry points each
 * create a weekly reward controller and then fill theme info, week init data and the turn
 * counters, in that order. After that they call the init methods of the other singleton managers
 * in a fixed sequence. Special dialogue events live in a per-turn string table, and inn event
 * flags live in a dictionary. Both are rebuilt each week and restored on quick load. Many
 * properties just forward to the reward controller and its InnStatFM.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FM_StageManager : MonoBehaviour
{
    /// <summary>
    /// Prefabs in this asset are indexed by week number, zero-based, and LoadStageBackground picks
    /// from them.
    /// </summary>
    [SerializeField]
    StageBackgroundDataAsset _stageBackgroundDataAsset;
    [SerializeField]
    Transform _backgroundTrans;

    public TileMap fmTileMap;
    public SkillTileMap fmSkillTileMap;
    public WeatherEffect weatherEffect;
    public InnCapacityInfo[] signCapacityInfo;


    //---싱글톤
    static FM_StageManager _instance;
    /// <summary>
    /// The instance is looked up with FindObjectOfType on first access and cached. If no manager is
    /// in the scene it stays null and the search runs again on the next access.
    /// </summary>
    public static FM_StageManager Instance
    {
        get
        {
            if (_instance == null) // 없다면?
            {
                _instance = FindObjectOfType<FM_StageManager>();
            }

            return _instance;
        }
    }



    //----------------------- stage 진행 상황 저장 -------------------------- 
    int _curTurnTotal;
    int _curWeekTotal;
    PeriodOfDay _curPeriod;
    /// <summary>
    /// Number of turns in one week. Every init path sets it to 20, which with four periods per day
    /// gives five days.
    /// </summary>
    int _turnLenOnWeek;
    DifficultyType _difficullty;

    FM_ThemeInfo _curFmThemeInfo;
    WeekInitData _curWeekInitData;

    /// <summary>
    /// Index 0 holds the mountain camp's visitor count for the week and index 1 the seaside count,
    /// matching GetSpawnNumOnWeek.
    /// </summary>
    int[] _spawnNumsOnWeek;
    int _defaultQUidOnWeek;


    /// <summary>
    /// Holds one slot per turn of the week, at index turn minus one. A slot can hold several
    /// dialogue names joined by SeparatorChar when PushSpecDiagEventToTimeTable adds to a filled
    /// turn.
    /// </summary>
    string[] _specNoticeEventTimeTable; //특별 인인국 디아로그 이벤트 타임테이블
    /// <summary>
    /// A key being present means the inn event already happened this week; the value is its result.
    /// </summary>
    Dictionary<string, bool> _innEventFlagsOnStage;

    FM_WeeklyRewardController _weeklyRewardController;




    public FM_ThemeInfo CurFmThemeInfo { get { return _curFmThemeInfo; } }
    public WeekInitData CurWeekInitData { get { return _curWeekInitData; } }
    public string[] SpecDiagEventTimeTable { get { return _specNoticeEventTimeTable; } }
    public Dictionary<string, bool> InnEventFlagsOnStage { get { return _innEventFlagsOnStage; } }

    public int TurnCountTotal { get { return _curTurnTotal; } }
    /// <summary>
    /// Removes the turns of the finished weeks. For example, week 2 with total turn 23 gives 23 -
    /// 20 * 1 = 3.
    /// </summary>
    public int TurnCountOnWeek { get { return _curTurnTotal - _turnLenOnWeek * (_curWeekTotal - 1); } }

    /// <summary>
    /// Four turns make a day. Turns 1 to 4 give day 1, and turn 5 gives (int)(4 * 0.25) + 1 = 2.
    /// </summary>
    public int DayCountTotal { get { return (int)((_curTurnTotal - 1) * 0.25f) + 1; } }
    public int DayCountOnWeek { get { return (int)((TurnCountOnWeek - 1) * 0.25f) + 1; } }

    public int TurnLenOnWeek { get { return _turnLenOnWeek; } }
    public int CurWeek { get { return _curWeekTotal; } } 
    public PeriodOfDay CurPeriod { get { return _curPeriod; } }
    public DifficultyType Difficulty { get { return _difficullty; } }

    /// <summary>
    /// With the week length of 20, this is true only on turn 20 of the week.
    /// </summary>
    public bool IsLastTurnOnWeek { get { return TurnCountOnWeek == TurnLenOnWeek; } }
    public int GoldGoalOnWeek { get { return 9999; } }

    //test용 고른 스토리 정보
    public string WeekInfo_L10NTitle { get { return _curFmThemeInfo.L10N_ThemeTitle; } }
    public string WeekInfo_Comment { get { return _curWeekInitData.strTitle; } }
    public int DefaultQUidOnWeek { get { return _defaultQUidOnWeek; } }



    //---------- Initialize --------------------
    public void InitForNewStageFM(int intDifficulty, int themeUID = 101101) 
    {
        // A new run resets the stage record, and the int is cast straight to DifficultyType. The
        // theme defaults to 101101 when none is given.
        StageSaveManager.Instance.InitStageRecordData(true);

        _difficullty = (DifficultyType)intDifficulty;

        _weeklyRewardController = new FM_WeeklyRewardController();
        _weeklyRewardController.Init();

        InitForDefaultState(themeUID);
    }

    /// <summary>
    /// Puts the tile, spawn and happening managers into free-mode behaviour. Every init path calls
    /// this before doing its own setup.
    /// </summary>
    void SetFreeModeFlagOnManagers() 
    {
        InnTileManager.Instance.SetFreeModeFlag(true);
        SpawnManager.Instance.SetFreeModeFlag(true);
        HappeningCaseManager.Instance.SetFreeModeFlag(true);
    }

    //--------------- 시작화면으로 돌아왔을 때와 같이 리셋 후 리플레이
    public void InitForReplayStageFM()
    {

        _weeklyRewardController = new FM_WeeklyRewardController();
        _weeklyRewardController.Init();

        // Reuses the theme UID from the last run, so a previous init must have set
        // _curFmThemeInfo. The difficulty is kept as it was.
        InitForDefaultState(_curFmThemeInfo.UID);
    }

    /// <summary>
    /// Returns -1 when either save key is missing, with nothing loaded. Otherwise it returns 0 if
    /// the save sits on day 1 or earlier, which is the start of a week, and 1 for mid-week.
    /// </summary>
    public int InitForContinueStageFM()
    {
        // Both keys are checked before returning, so each missing key gets its own log line.
        bool isErr = false;

        string saveFilePath = DIConstants.SaveFilePath;
        // The key is the prefix plus the slot number padded to two digits; slot 3 gives the prefix
        // followed by "03".
        string saveKey_stgData = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_stageDataFM, DIConstants.FreemodeSlotNumber);
        string saveKey_weekData = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_weeklyDataFM, DIConstants.FreemodeSlotNumber);

        if (ES3.KeyExists(saveKey_stgData, saveFilePath) == false) //error check
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY For FM StageData");
            isErr = true;

        }

        if (ES3.KeyExists(saveKey_weekData, saveFilePath) == false)
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY For FM WeeklyData");
            isErr = true;
        }

        if (isErr == true)
            return -1; 



        SetFreeModeFlagOnManagers();

        StageSaveData curStageSaveData = ES3.Load<StageSaveData>(saveKey_stgData, saveFilePath);
        FmWeeklyRecordData curFmWeeklyRecData = ES3.Load<FmWeeklyRecordData>(saveKey_weekData, saveFilePath);

        // Difficulty comes from the weekly record, not from the stage data.
        _difficullty = (DifficultyType)curFmWeeklyRecData.curDifficulty;

        _weeklyRewardController = new FM_WeeklyRewardController();
        // The controller must exist before InitStageBasicInfo_Continue, which calls
        // ReflectForContinue_ExpandTile on it.
        _weeklyRewardController.Init_Continue(curFmWeeklyRecData, curStageSaveData);

        StageSaveManager.Instance.InitStageSaveDataWhenContinue(curStageSaveData.dailyRecordData, true); //Mission Uids 조정
        // Theme info comes first because InitWeekInitData_Continue reads its CurWeekUName. Week
        // data must be ready before the basic info step, which builds the special event table from
        // _curWeekInitData.
        InitFmThemeInfo_Continue(curFmWeeklyRecData); 
        InitWeekInitData_Continue(curFmWeeklyRecData);
        InitStageBasicInfo_Continue(curFmWeeklyRecData);

        // Skill tiles are laid out from the week data restored just above.
        fmSkillTileMap.InitSkillTiles(_curWeekInitData);


        SpawnManager.Instance.InitSpawnTiemTableAndSpawnDataListOnContinue(curStageSaveData.allSpawnDatas);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableEveryWeek_FM(true); //FM인데 이어하기인 경우 
        QuestManager.Instance.InitForNewStage();
        WeatherManager.Instance.Init();

        // Quest markings are added only after QuestManager has been reset for the stage.
        SpawnManager.Instance.InitCharSpawnData_AddQuestMarkingForContinue(curStageSaveData.allSpawnDatas);
        SkillManager.Instance.InitForContniueFM(curFmWeeklyRecData);
        SetUpWorkers();

        StageView.Instance.SetDoubtGaugesActive(true); //[Hotfix] 기획 변경 의하심궈. 지금은 fm만 사용.
        StageView.Instance.SetStaffUIActive(true);  //[Hotfix]

        // WeeklyNum counts from one. Any index past the end of the prefab array falls back to the
        // first prefab.
        LoadStageBackground(_curFmThemeInfo.WeeklyNum - 1); //one base index;

        // 세이브 + 일반 같이 적용    0:매주 시작, 1:도중 
        if (curStageSaveData.curDay <= 1)
            return 0;
        else
            return 1;


    }

    /// <summary>
    /// Shared by new and replay starts. Theme, week data and basic info must run in this order for
    /// the same reasons as in the continue path.
    /// </summary>
    void InitForDefaultState(int themeUID)
    {
        SetFreeModeFlagOnManagers();

        InitFmThemeInfo(themeUID); 
        InitWeekInitData(true); 
        InitStageBasicInfo();

       


        fmSkillTileMap.InitSkillTiles(_curWeekInitData);

        // Starting characters are placed after the skill tiles exist and before the weekly spawn
        // table is built.
        SetStageInitialPosition();



        SpawnManager.Instance.InitSpawnTimeTableEveryWeek_FM(true);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableEveryWeek_FM(true);
        QuestManager.Instance.InitForNewStage();
        WeatherManager.Instance.Init();
        SkillManager.Instance.Init();
        SetUpWorkers();
        StageView.Instance.SetDoubtGaugesActive(true); //[Hotfix] 기획 변경 의하심궈. 지금은 fm만 사용.
        StageView.Instance.SetStaffUIActive(true); //[Hotfix]

        

        LoadStageBackground(_curFmThemeInfo.WeeklyNum - 1); //one base index;

    }


    /// <summary>
    /// Rebuilds the stage state for a saved day inside the current week. It reads TurnCountOnWeek
    /// but never changes it, so the turn counter must already match the loaded day.
    /// </summary>
    public void InitWhenQuickLoad(int dayIndex)
    {
        // Event flags and the dialogue table are restored before the inn manager and the other
        // managers reload.
        InitInnEventListsAndSpecTimeTableForQuickLoad(dayIndex); //Freemode 추가코드.
        InnManagerOnStage.Instance.InitByQuickLoad(dayIndex);

        StageView.Instance.uiTimelineTable.ResetTimelineToTargetTurn(TurnCountOnWeek);
        SpawnManager.Instance.InitSpawnTimeTableOnQuickLoad(dayIndex);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableOnQuickLoad(dayIndex);
        QuestManager.Instance.InitQuestItemDrawnTableOnQuickLoad(dayIndex);

        SkillManager.Instance.InitForQuickLoad(dayIndex); 
       
        
       
        WorkerManager.Instance.Init(dayIndex);

        //worker,happenings 등은 filtered counting으로 할 수 있음. 
        fmSkillTileMap.InitSkillTilesWhenQuickLoad(dayIndex); 

        SpawnManager.Instance.CreateCharactersWhenQuickLoad(dayIndex); //spawn 캐릭터는 반드시지막에 놓아주기. worker,hpn,quest 끝난후.
        StageView.Instance.uiTimelineTable.SetTimelineDrawnEventWhenQuickLoad(TurnCountOnWeek);

        // Monthly goals are restored from the same day index as everything else.
        _curFmThemeInfo.InitMonthlyGoalsForContinue_FM(dayIndex);

        StageView.Instance.UpdateFMTokenText();
    }



    void InitStageBasicInfo()
    {
        // A fresh run starts at turn 1, morning, week 1.
        _curTurnTotal = 1;
        _curPeriod = PeriodOfDay.MORNING;
        _curWeekTotal = 1;
        _turnLenOnWeek = 20;

        InitSpecDiagEventTimeTable();
        InitInnEventList();
        InnTileManager.Instance.InitOnEnterStageFM();
        InnManagerOnStage.Instance.InitForFM();

        SpawnManager.Instance.MakeAllSpawnPoolsForFM(true);
    }

    void InitStageBasicInfo_Continue(FmWeeklyRecordData saveWeeklyInfo)
    {
        // Rounds the saved turn down to the first turn of its day and restarts that day in the
        // morning. A saved turn of 7 gives (int)(6 * 0.25) = 1, so the turn becomes 1 * 4 + 1 = 5.
        int innerDayNum = (int)((saveWeeklyInfo.curTurnTotal - 1) * 0.25f);
        _curTurnTotal = innerDayNum * 4 + 1;
        _curPeriod = PeriodOfDay.MORNING;
        _curWeekTotal = saveWeeklyInfo.curWeekTotal;
        _turnLenOnWeek = 20;

        InitSpecDiagEventTimeTable();
        InitInnEventList();
        InnTileManager.Instance.InitOnEnterStageFM();
        _weeklyRewardController.ReflectForContinue_ExpandTile();
        InnManagerOnStage.Instance.InitForFM();

        SpawnManager.Instance.MakeAllSpawnPoolsForFM(true);
    }

    /// <summary>
    /// Encodes candidate tiles as row * 10 + column, for columns 0 to 3 and rows from
    /// LowestNormalTileRow up to but not including HighestNormalTileRow. With lowest 2 and highest
    /// 5 this gives 12 codes, from 20 to 43.
    /// </summary>
    void SetStageInitialPosition() 
    {
        int charCount = 3;
        List<int> availableMouTileXYs = new List<int>();
        List<int> availableSeaTileXYs = new List<int>();


        for (int j = 0; j < fmTileMap.HighestNormalTileRow - fmTileMap.LowestNormalTileRow; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                availableMouTileXYs.Add((fmTileMap.LowestNormalTileRow + j) * 10 + i);
                availableSeaTileXYs.Add((fmTileMap.LowestNormalTileRow + j) * 10 + i);
            }
        }

        // In each of the three rounds it picks one code per camp at random, so each camp gets
        // three different tiles. If a list holds fewer than three codes, the indexing below
        // throws.
        for (int i = 0; i < charCount; i++)
        {

            int ranIdx = Random.Range(0, availableMouTileXYs.Count);
            int ranY = Random.Range(0, availableSeaTileXYs.Count);

            // DivRem splits a code back into row and column; 32 gives row 3 and column 2.
            int rotMou = System.Math.DivRem(availableMouTileXYs[ranIdx], 10, out int remMou);
            int rotSea = System.Math.DivRem(availableSeaTileXYs[ranY], 10, out int remSea);

            Tile mouTile = Instance.fmTileMap.GetTile(CampType.MOUNTAIN, rotMou, remMou);
            Tile seaTile = Instance.fmTileMap.GetTile(CampType.SEASIDE, rotSea, remSea);

           
             SpawnManager.Instance.PlaceInitialCharacterOnTile_FM(mouTile);
             SpawnManager.Instance.PlaceInitialCharacterOnTile_FM(seaTile);
            

            // Removing the used code means the same tile is never chosen twice within one camp.
            availableMouTileXYs.RemoveAt(ranIdx);
            availableSeaTileXYs.RemoveAt(ranY);
        }
    }

    void SetUpWorkers()
    { 
        // Four wispies are created every time, alongside the staff.
        int wispNum = 4;

        WorkerManager.Instance.CreateWispiesOnStage(wispNum);
        WorkerManager.Instance.CreateStaffsOnStage();
    }
   


    //-----게이지 정보

    public void PlayWeatherEffect(WeatherType weatherType)
    {
        weatherEffect.PlayWeatherEffect(weatherType);
    }

    /// <summary>
    /// Both entrance signs show as unavailable while any support effect on the inn is I_CLOSEINN.
    /// The array needs at least two entries.
    /// </summary>
    public void UpdateSignObjStateAtEntrance()
    {
        if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_CLOSEINN))
        {
            signCapacityInfo[0].SetStateAvailable(false);   
            signCapacityInfo[1].SetStateAvailable(false);
        }
        else
        {
            signCapacityInfo[0].SetStateAvailable(true);
            signCapacityInfo[1].SetStateAvailable(true);
        }
    }

    //주단위 턴진행 정보 처리--
    public void OnEndTurn() //턴종료 처리
    {
        _curTurnTotal++;
        // The period moves on by one each turn and wraps from NIGHT back to MORNING, so NIGHT must
        // be the last value of the enum.
        _curPeriod = _curPeriod == PeriodOfDay.NIGHT ? PeriodOfDay.MORNING : _curPeriod + 1;
    }

    /// <summary>
    /// Returns what UpdateInfoWhenClearStage reports. Only when that is false does it prepare the
    /// next week here.
    /// </summary>
    public bool OnEndWeek() //주끝 처리
    {

        // Weekly stats are finalised before the turn and week counters move on.
        _weeklyRewardController.InnStatFM.UpdateCountsForResultWeekly();

        OnEndTurn(); // I need turnNum for result stat. so... this line should be before updating count number fm.
        _curWeekTotal++;

        bool result = _curFmThemeInfo.UpdateInfoWhenClearStage();
        if (result == false)
            ResetForNextWeekForFMAfterUpgrade();

        return result;
    }

    public bool CheckClearThisWeek()
    {
        return QuestManager.Instance.CheckStageClearAtLastTurn();
    }

    /// <summary>
    /// Must run after the week counter has gone up, because the spawn curve in InitWeekInitData
    /// uses CurWeek. It also reads last week's _defaultQUidOnWeek so the same goal is not picked
    /// again.
    /// </summary>
    void ResetForNextWeekForFMAfterUpgrade()
    {
        Debug.Log("다음 주를 위한 셋업작업. 업그레이드 구매 처리가 먼저 되어 있어야 한다.");

        InitWeekInitData(false);
      
        InnTileManager.Instance.RefreshTilesListFmOnNextWeek();
        StageView.Instance.CampStatInfo_Forest.RefreshInfoForFmNextWeek(InnManagerOnStage.Instance.CampStat_Mou);
        StageView.Instance.CampStatInfo_Seaside.RefreshInfoForFmNextWeek(InnManagerOnStage.Instance.CampStat_Sea);


        InitSpecDiagEventTimeTable();
        InitInnEventList();

        InitSpecDiagEventTimeTable();
        InitInnEventList();

        //---여기 다음주를 위한 initiate 작업-----
        SpawnManager.Instance.InitSpawnTimeTableEveryWeek_FM(false);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableEveryWeek_FM(false);

        QuestManager.Instance.InitForNewStage();
        WeatherManager.Instance.Init();

        // The skill to swap in comes from the controller's most recent upgrade.
        int beUpgrdedSkillUID = _weeklyRewardController.GetNextSkillUidByRecentlyUpgrade();
        SkillManager.Instance.TryToReplaceSkillForFreeMode(beUpgrdedSkillUID, true);

        // Staff condition is restored at the start of each new week.
        WorkerManager.Instance.RecoverStaffsCondition();

    }





    //Fm only
    public void WrapUpRewardsOnThisWeek()
    {
        // No rewards are drawn when IsLastWeek(true) holds.
        if (_curFmThemeInfo.IsLastWeek(true) == true) //last week && clear
            return;

        _weeklyRewardController.DrawWeeklyRewardsOnThisWeek();
    }

    public bool TryToReRollRewards()
    {
       return _weeklyRewardController.ReDrawWeeklyRewards();
    }
    public bool IsReRollable { get { return _weeklyRewardController.IsReRollable; } }
    public int GetRemainedReRollCount { get { return _weeklyRewardController.GetRemainedReRollCount; } }
    public int GetCurRerollCost { get { return _weeklyRewardController.GetCurRerollCost; } }

    public bool TryToUpgradeByWeeklyReward(int index)
    {
        return _weeklyRewardController.TryToUpgradeByWeeklyReward(index);
    }

    public bool TryToBuyWispieHelpItem(int index)
    {
        return _weeklyRewardController.TryToBuyWispieHelpItem(index);
    }

    public bool IsTurnToOpenWispieShop
    {
        get
        {
            // The shop opens only on the first turn of weeks 1, 4, 7 and 9.
            int[] turnFstWeeks = { 1, 4, 7, 9 };
            return (TurnCountOnWeek == 1 && System.Array.Exists(turnFstWeeks, x => x == CurWeek));
        }
    }
    public void SetWispieShopItem()
    {
        _weeklyRewardController.SetWispieShopItem();
    }
    /// <summary>
    /// Builds a new array field by field from the controller's entries, so the caller never gets
    /// the controller's own array.
    /// </summary>
    public FmWeeeklyRewardInfos[] GetThisWeeklyRewardInfos
    {
        get
        {
            FmWeeeklyRewardInfos[] originEntities = _weeklyRewardController.GetThisWeeklyRewardInfos;

            FmWeeeklyRewardInfos[]  infos = new FmWeeeklyRewardInfos[originEntities.Length];
            for (int i = 0; i < originEntities.Length; i++)
            {
                infos[i].camp = originEntities[i].camp;
                infos[i].tokenCost = originEntities[i].tokenCost;
                infos[i].wrType = originEntities[i].wrType;
                infos[i].refValue1 = originEntities[i].refValue1;
                infos[i].refValue1 = originEntities[i].refValue1;
                infos[i].cardIllust = originEntities[i].cardIllust;
                infos[i].effectIconName = originEntities[i].effectIconName;
                infos[i].isBought = originEntities[i].isBought;
            }

            return infos;
        }
    }

    public FmWispieItemInfo[] GetFmWispieItemInfos
    {
        get
        {
            // A UID of zero marks an empty slot, which is shown as hidden.
            int[] uids = _weeklyRewardController.WispieItemInfos_Skill;
            FmWispieItemInfo[] infos = new FmWispieItemInfo[uids.Length];


            for (int i = 0;i<uids.Length;i++)
            {
                infos[i].isHidden = (uids[i] == 0);
                infos[i].itemUid = uids[i];
                Debug.Log(string.Format("TEST -  GetFmWispieItemInfos -({0})", uids[i]));

            }

            return infos;
        }
    }

    // ------------Fm 전용 스탯정보 -------------- 
    void InitFmThemeInfo(int themeUID) 
    {
        _curFmThemeInfo = new FM_ThemeInfo();
        _curFmThemeInfo.Init(themeUID); 
    }

    void InitFmThemeInfo_Continue(FmWeeklyRecordData saveWeeklyInfo)
    {
        _curFmThemeInfo = new FM_ThemeInfo();
        _curFmThemeInfo.Init(saveWeeklyInfo);
    }

    //------------ Week Init 관련 --------------
    void InitWeekInitData(bool isBeginningFM)
    {
        // Week data is found by the theme's current week name.
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(_curFmThemeInfo.CurWeekUName);

        Debug.Log($"### [Endless] curWeek {_curWeekInitData.stageNumber}");

        // spawn exp curve
        _spawnNumsOnWeek = new int[2];
        // The spawn bonus is 3 times the cube root of the week; a beginning run always uses 1,
        // which gives 3. In week 8 it is 3 * 2 = 6, so a range of 5 to 10 becomes 11 to 16 before
        // the float is cut to an int.
        float expCurveCubed = (float)(3 * System.Math.Cbrt(isBeginningFM == true ? 1 : CurWeek));
        _spawnNumsOnWeek[0] = (int)Random.Range(_curWeekInitData.spawnMinMou + expCurveCubed, _curWeekInitData.spawnMaxMou + expCurveCubed);
        _spawnNumsOnWeek[1] = (int)Random.Range(_curWeekInitData.spawnMinSea + expCurveCubed, _curWeekInitData.spawnMaxSea + expCurveCubed);

        int defaultQuid = 410001; //MonthlyRewardQuest
        // A new run has no earlier goal. Otherwise last week's goal name is left out so the same
        // goal does not come twice in a row.
        string recentUName = isBeginningFM == true ? "" : TableDataManager.Instance.FindQuestData(_defaultQUidOnWeek).uName;


        // A null goals string yields no candidates, because the loop then walks an empty array.
        string[] goals = _curWeekInitData.goals?.Split(DIConstants.SeparatorChar);

        var avaiableGoals = new List<string>();
        foreach (var x in goals ?? new string[0])
        {
            if (x == recentUName)
                continue;
            avaiableGoals.Add(x);
        }

        // When nothing is left to pick, the fallback quest is used. For example, this happens when
        // the only listed goal was last week's.
        if (avaiableGoals == null || avaiableGoals.Count == 0)
        {
            Debug.Log($"Can not Find Available Quest For Endless Mode. Use {defaultQuid}");
            _defaultQUidOnWeek = defaultQuid;
            return;
        }

        int ranIdx = Random.Range(0, avaiableGoals.Count);
        string qUName = avaiableGoals[ranIdx]; 
        // A name with no quest entry also falls back to the default UID.
        _defaultQUidOnWeek = TableDataManager.Instance.FindQuestData(qUName)?.uid ?? defaultQuid;
    } //Check uName Duplication

    void InitWeekInitData_Continue(FmWeeklyRecordData saveWeeklyInfo)
    {
        // A continued week takes its visitor counts and goal from the save instead of rolling them
        // again.
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(_curFmThemeInfo.CurWeekUName);

        _spawnNumsOnWeek = new int[2] { saveWeeklyInfo.spawnNumsOnWeekMou, saveWeeklyInfo.spawnNumsOnWeekSea };
        _defaultQUidOnWeek = saveWeeklyInfo.defaultQUidOnWeek;

    }

    //주 특별이벤트 가능한 턴 테이블
    void InitSpecDiagEventTimeTable()
    {
        // The array is created once and cleared after that, with its size taken from
        // TurnLenOnWeek.
        if (_specNoticeEventTimeTable == null)
        {
            _specNoticeEventTimeTable = new string[TurnLenOnWeek];
        }
        else
        {
            System.Array.Clear(_specNoticeEventTimeTable, 0, TurnLenOnWeek);
        }

        // When the week uses no special events, every slot stays null.
        if (_curWeekInitData.useSpecEvent == false)
            return;

        List<StageSpecEventData> eventDatas = TableDataManager.Instance.FindStageSpecEventDatas(_curWeekInitData.uName);
        for (int i = 0; i < eventDatas.Count; i++)
        {
            // Only dialogue-only events whose name is a known inn event are placed. TargetTurn
            // counts from one, and a later event for the same turn overwrites an earlier one.
            if (eventDatas[i].eventType == StageEventType.ONLY_DIALOGUE && string.IsNullOrEmpty(eventDatas[i].objNames) == false)
            {
                if (TableDataManager.Instance.FindInnEventData(eventDatas[i].objNames) != null)
                {
                    int turnNum = eventDatas[i].TargetTurn - 1; // second to first idex..
                    _specNoticeEventTimeTable[turnNum] = eventDatas[i].objNames;
                }
            }
        }
    }

    public void PushSpecDiagEventToTimeTable(string diagName, int targetTurnCount) //딜레이 턴 증가시킨 경우
    {
        // The target turn counts from one and must lie within the week. A filled slot "A" with "B"
        // pushed into it becomes "A", the separator, then "B".
        int targetIndex = targetTurnCount - 1;
        if (string.IsNullOrEmpty(_specNoticeEventTimeTable[targetIndex]) == false)
        {
            diagName = diagName.Insert(0, DIConstants.SeparatorChar.ToString());
        }

        _specNoticeEventTimeTable[targetIndex] += diagName; //미발동된턴
    }

    void InitInnEventList()
    {
        // A fresh dictionary each week means event flags do not carry over between weeks.
        _innEventFlagsOnStage = new Dictionary<string, bool>();
    }

    //QuickLoad-----------
    void InitInnEventListsAndSpecTimeTableForQuickLoad(int dayIndex)
    {
        InitInnEventList(dayIndex);
        InitSpecEventTimeTableWhenQuickLoad(dayIndex); 
    }

    void InitSpecEventTimeTableWhenQuickLoad(int dayIndex)
    {
        // The saved per-turn names replace every slot, so the saved array must be at least as long
        // as the table, and the table must already exist.
        SaveInfo_SpecEventIdsPerTurn specEvents = StageSaveManager.Instance.QuickLoadStageData_specEventDrawIds(dayIndex);
        for (int i = 0; i < _specNoticeEventTimeTable.Length; i++)
        {
            _specNoticeEventTimeTable[i] = specEvents.specEventsUName[i];
        }
    }

    void InitInnEventList(int dayIndex)
    {
        // Reuses the dictionary when it exists, so anyone holding InnEventFlagsOnStage still sees
        // the live data.
        if (_innEventFlagsOnStage == null)
        {
            _innEventFlagsOnStage = new Dictionary<string, bool>();
        }
        else
        {
            _innEventFlagsOnStage.Clear();
        }

        SaveInfo_InnEvents[] innEvents = StageSaveManager.Instance.QuickLoadStageData_innEventFlags(dayIndex);

        if (innEvents == null)
            return;

        for (int i = 0; i < innEvents.Length; i++)
        {
            // Add throws if the save holds the same event name twice.
            _innEventFlagsOnStage.Add(innEvents[i].innEventUName, innEvents[i].eventResult);
        }
    }
    public bool IsOccuredEvent(string innEventUName)
    {
        return _innEventFlagsOnStage.ContainsKey(innEventUName);
    }
    /// <summary>
    /// The first result recorded wins. A repeat returns false and leaves the stored value as it is.
    /// </summary>
    public bool TurnOnInnEventFlag(string innEventUName, bool eventResult)
    {
        if (IsOccuredEvent(innEventUName) == true)
            return false;

        _innEventFlagsOnStage.Add(innEventUName, eventResult);

        return true;
    }

    /// <summary>
    /// Removing the key lets the event be recorded again later; returns false when it was never
    /// set.
    /// </summary>
    public bool ResetEventFlag(string innEventUName)
    {
        if (_innEventFlagsOnStage.ContainsKey(innEventUName) == false)
            return false;

        _innEventFlagsOnStage.Remove(innEventUName);

        return true;
    }

    /// <summary>
    /// Copies the table into a new array so that changes made by the caller cannot reach the live
    /// table.
    /// </summary>
    public string[] GetSpecEventDrawIDsPerTurn()
    {
        string[] eventIdsPerTurn = new string[_specNoticeEventTimeTable.Length];

        for(int i=0; i< _specNoticeEventTimeTable.Length; i++)
        {
            eventIdsPerTurn[i] = _specNoticeEventTimeTable[i];
        }

        return eventIdsPerTurn;
    }


    void LoadStageBackground(int stageNum)
    {
        int index = 0;
        if (stageNum < _stageBackgroundDataAsset.StageBackgroundPrefab.Length)
            index = stageNum;

        // The new background is put under _backgroundTrans with zero local position and unit
        // scale.
        GameObject background = Instantiate(_stageBackgroundDataAsset.StageBackgroundPrefab[index]);
        background.transform.SetParent(_backgroundTrans);
        background.transform.localPosition = Vector3.zero;
        background.transform.localScale = Vector3.one;
    }

    public bool HasEnoughTokenToUpgrade_WeeklyReward(int index)
    {
        return _weeklyRewardController.HasEnoughTokenOnWeeklyRewards_Index(index);
    }
    public bool HasEnoughTokenToUpgrade_WispieShop(int index)
    {
        return _weeklyRewardController.HasEnoughTokenOnWispieHelpItem(index);
    }

    /// <summary>
    /// Any camp other than MOUNTAIN reads the seaside count.
    /// </summary>
    public int GetSpawnNumOnWeek(CampType camp)
    {
        return camp == CampType.MOUNTAIN ? _spawnNumsOnWeek[0] : _spawnNumsOnWeek[1];
    }

    public string GetGoal
    {
        get
        {
            // Looks up the name of the current week's default quest by its UID.
            return TableDataManager.Instance.FindQuestData(_defaultQUidOnWeek).uName;
        }
    }

    public int TotalVisitorsCount_Mou
    {
        get
        {
            return _weeklyRewardController.InnStatFM.GetTotalVisitorsCountOnFreeMode((int)CampType.MOUNTAIN);
        }
    }

    public int TotalVisitorsCount_Sea
    {
        get
        {
            return _weeklyRewardController.InnStatFM.GetTotalVisitorsCountOnFreeMode((int)CampType.SEASIDE);
        }
    }

    public int TotalBattleCount
    {
        get
        {
            return _weeklyRewardController.InnStatFM.GetTotalBattleNumber();
        }
    }

    public int TotalVisitCount_Mou_LastWeek
    {
        get
        {
            return _weeklyRewardController.InnStatFM.VisitCountTotal_Mou_lastWeek;
        }
    }
    public int TotalVisitCount_Sea_LastWeek
    {
        get
        {
            return _weeklyRewardController.InnStatFM.VisitCountTotal_Sea_lastWeek;
        }
    }

    public int TotalNumberOfBattles_LastWeek
    {
        get
        {
            return _weeklyRewardController.InnStatFM.NumberOfBattlesTotal_lastWeek;
        }
    }



    public int GetTotalTurnForSaveWeeklyInfo
    {
        get
        {
            // Subtracts the period's numeric value from the total turn. Because the period moves
            // one step per turn, this lands on the day's first turn when the first period's value
            // is 0.
            return _curTurnTotal - (int)CurPeriod;
        }
    }

    public int[] GetUpgradedWrUids
    {
        get
        {
            return _weeklyRewardController.InnStatFM.GetUpgradedWrUids;
        }
    }
    public void UpdateEquipSkillInfos()
    {
        _weeklyRewardController.InnStatFM.UpdateEquipSkillInfos();
    }

    public int GetBeUpgradedSkillUID
    {
        get
        {
            return _weeklyRewardController.InnStatFM.BeUpgradedUID_everyDayInit;
        }
    }

    public string GetEquipperBattleSkillUNames
    {
        get
        {
            return _weeklyRewardController.InnStatFM.EquippedBSkillNames_everyDayInit;
        }
    }

    public string GetEquipperMoveSkillUNames
    {
        get
        {
            return _weeklyRewardController.InnStatFM.EquippedMSkillNames_everyDayInit;
        }
    }

    /// <summary>
    /// Scans the upgraded reward UIDs for STAFF entries whose first parameter matches workerType
    /// and takes their second parameter. The last match wins, not a sum: matches of 1 and then 2
    /// give 2. With no upgrades it returns 0.
    /// </summary>
    public int GetCurWorkerCount(int workerType)
    {
        int[] workerUideds = _weeklyRewardController.InnStatFM.GetUpgradedWrUids;
        if (workerUideds == null || workerUideds.Length == 0)
        {
            return 0;
        }

        int workerCount = 0;
        foreach (int wrUid in workerUideds)
        {
            FM_WeeklyRewardData wrData = TableDataManager.Instance.FindFmWrData(wrUid);
            if (wrData.wrType == WrCompoType.STAFF && wrData.wrParam1 == workerType)
            {
                workerCount = wrData.wrParam2;
            }
        }
        return workerCount;


    }
}

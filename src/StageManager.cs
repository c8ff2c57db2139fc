/*
 * Coordinates one stage of a week, built fresh, from the saved stage slot, or rewound to a saved
 * day. It holds the turn clock, the per-turn special dialogue table, this stage's inn event flags,
 * the locked skill names and the entry obstacles that switch off the entrance signs. Each setup
 * path loads the week's init data first, since basic info, skill tiles and the dialogue table read
 * it. It then calls the spawn, happening-case, quest, weather, skill and worker managers in a
 * fixed order. Other code reads stage state through the singleton's properties and advances time
 * with OnEndTurn.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public TileMap tileMap;
    public SkillTileMap skillTileMap;
    public WeatherEffect weatherEffect;
    public InnCapacityInfo[] signCapacityInfo;

    [SerializeField] private StageBackgroundDataAsset _stageBackgroundDataAsset;
    [SerializeField] private Transform _backgroundTrans;
    /// <summary>
    /// These are parent slots for event characters, indexed in step with the name array in
    /// CreateObjectsForEvent.
    /// </summary>
    [SerializeField] private Transform[] _transForEventChars;

    private static StageManager _instance;

    private List<string> _obstaclesToEntry = new List<string>(); // if not empty, remove around sign center.
    /// <summary>
    /// InitStageBasicInfo sets this to 20, and it also sizes the special dialogue table.
    /// </summary>
    private int _wholeTurnLength;
    /// <summary>
    /// Three turns shorter than the whole stage, so 17 with the current length.
    /// </summary>
    private int _spawnTurnLength;
    /// <summary>
    /// One-based turn counter: 1 on stage entry, raised by OnEndTurn, and dayIndex*4+1 after a
    /// quick load.
    /// </summary>
    private int _curTurn;
    private PeriodOfDay _curPeriodOfDay;

    private WeekInitData _curWeekInitData;
    private bool _needsTutorial;

    /// <summary>
    /// One slot per turn at index turn-1. Each slot is null or holds one or more dialogue names
    /// joined by DIConstants.SeparatorChar.
    /// </summary>
    private string[] _specNoticeEventTimeTable;
    /// <summary>
    /// Events flagged during this stage, keyed by event name with their result. Events from earlier
    /// play are checked through RecordDataManager instead.
    /// </summary>
    private Dictionary<string, bool> _innEventFlagsOnStage;

    /// <summary>
    /// Working copies of the locked skill names, filled from the record on setup or from the day's
    /// save on quick load.
    /// </summary>
    private List<string> _lockedMoveSkillUNames;
    private List<string> _lockedBattleSkillUNames;

    /// <summary>
    /// Event skeletons keyed by character name, so each event character is created at most once.
    /// </summary>
    private Dictionary<string, SkeletonAnimation> _skelsForEvent = new();

    /// <summary>
    /// Finds the scene's StageManager on first access and caches it for later calls.
    /// </summary>
    public static StageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StageManager>();
            }
            return _instance;
        }
    }

    public int WholeTurnLength
    {
        get { return _wholeTurnLength; }
    }
    public int SpawnTurnLength
    {
        get { return _spawnTurnLength; }
    }
    public int TurnCount
    {
        get { return _curTurn; }
    }
    public int DayCount
    {
        // Four turns make a day. Turns 1 to 4 give 0 to 0.75, truncated to 0, so day 1; turn 5
        // gives 1, so day 2.
        get { return (int)((_curTurn - 1)*0.25f) + 1; }
    }
    public PeriodOfDay CurPeriodOfDay
    {
        get { return _curPeriodOfDay; }
    }
    public List<string> ObstaclesToEntry
    {
        get { return _obstaclesToEntry; }
    }
    public bool HasObstacleToEntry
    {
        get {
            if (_obstaclesToEntry.Count > 0) {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// True for every turn before the last, so turns 1 to 19 with 20 turns.
    /// </summary>
    public bool IsNormalTurn
    {
        get {
            if (_curTurn >= _wholeTurnLength) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// True only on turn 20 itself; a later turn counts as neither normal nor last.
    /// </summary>
    public bool IsLastTurn
    {
        get {
            if (_curTurn != _wholeTurnLength) {
                return false;
            }
            return true;
        }
    }
    public WeekInitData CurWeekInitData
    {
        get { return _curWeekInitData; }
    }
    public bool NeedsTutorial
    {
        get { return _needsTutorial; }
    }
    public string[] SpecDiagEventTimeTable
    {
        get { return _specNoticeEventTimeTable; }
    }
    public Dictionary<string, bool> InnEventFlagsOnStage
    {
        get { return _innEventFlagsOnStage; }
    }
    public List<string> LockedMoveSkillUNames
    {
        get { return _lockedMoveSkillUNames; }
    }
    public List<string> LockedBattleSkillUNames
    {
        get { return _lockedBattleSkillUNames; }
    }
    /// <summary>
    /// Resets the stage record data before the default setup reads the week code from it.
    /// </summary>
    public void InitForNewStage()
    {
        RecordDataManager.Instance.InitStageRecordData();
        InitForDefaultState();
    }
    /// <summary>
    /// Rebuilds a stage from the saved slot and returns the zero-based day to resume, the saved
    /// curDay minus one, so a save on day 3 returns 2. Without a saved key it falls back to the
    /// default setup and returns -1.
    /// </summary>
    public int InitForContinueingStage()
    {
        // 스테이지 저장 데이터가 없으면 뉴 게임으로 진입시킴
        string keyPath = DIConstants.SaveFilePath;
        // The slot number is padded to two digits, so slot 1 gives the prefix followed by 01.
        string stageKey = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_stageData, DIConstants.OnlyStageSaveSlotNumber);
        if (ES3.KeyExists(stageKey, keyPath) == false)
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY");
            InitForDefaultState();
            return -1;
        }

        SetFreeModeFlagOnManagers();
        StageSaveData stageSaveData = ES3.Load<StageSaveData>(stageKey, keyPath);

        RecordDataManager.Instance.InitStageRecordDataWhenContinue(stageSaveData.dailyRecordData);
        // Week data must be loaded before InitStageBasicInfo, which sizes and fills the dialogue
        // table from it, and before the skill tiles are set up.
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode); ;

        InitStageBasicInfo();
        CheckFlagForTutorial();
        skillTileMap.InitSkillTiles(_curWeekInitData);

        // cause it does not save specHdl to json file, so init spec hdl table again.
        // 보유 정보에 따른 폴드출력 가능성을 먼저 체크해서 IsDrawable 상태 초기화
        SpawnManager.Instance.InitSpawnTiemTableAndSpawnDataListOnContinue(stageSaveData.allSpawnDatas);
        HappeningCaseManager.Instance.InitNewHpnCaseDrawnTable(); // this method including init quest - Must be called before SpawnManager.Instance.InitCharSpawnData_AddQuestMarkingForContinue */
        QuestManager.Instance.InitForNewStage(); // Must be Preceded by SpawnManager - init skill in CreateMoveSkillFromReward() method
        WeatherManager.Instance.Init();
        // This runs only after the quest manager is ready. It reuses the same saved spawn data to
        // place characters with their quest markings.
        SpawnManager.Instance.InitCharSpawnData_AddQuestMarkingForContinue(stageSaveData.allSpawnDatas);

        SetUpInnSkills();
        SetUpWispWorker();
        SetUpStaffWorker(); // this is default setting for worker when do continue, init at the end of day
        SetSomeStageViewUI_AffectedByEvent();
        LoadStageBackground(_curWeekInitData.stageNumber);

        return (stageSaveData.curDay - 1);
    }
    /// <summary>
    /// Follows the continue path's sequence but builds a fresh spawn time table and reads nothing
    /// from the save. When the week asks for it, initial units are placed before spawning is set
    /// up.
    /// </summary>
    private void InitForDefaultState()
    {
        SetFreeModeFlagOnManagers();

        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InitStageBasicInfo();
        CheckFlagForTutorial();
        skillTileMap.InitSkillTiles(_curWeekInitData);
        if (_curWeekInitData.useInitPos == true)
        {
            SetStageInitialPosition();
        }

        // make hdl table and set all hpn cases
        SpawnManager.Instance.InitSpawnTimeTable();
        HappeningCaseManager.Instance.InitNewHpnCaseDrawnTable(); // this method including init quest - Must be called before SpawnManager.Instance.InitCharSpawnData_AddQuestMarkingForNewStage */
        QuestManager.Instance.InitForNewStage(); // Must be preceded by SpawnManager - use initSkill2 method for Quest (random move skill rewards)

        WeatherManager.Instance.Init();

        SetUpInnSkills();
        SetUpWispWorker();
        SetUpStaffWorker(); // this is default setting for worker when do continue, init at the end of day
        SetSomeStageViewUI_AffectedByEvent();
        LoadStageBackground(_curWeekInitData.stageNumber);
    }
    /// <summary>
    /// All three managers are switched out of free mode, since both setup paths build a regular
    /// stage.
    /// </summary>
    private void SetFreeModeFlagOnManagers()
    {
        InnTileManager.Instance.SetFreeModeFlag(false);
        SpawnManager.Instance.SetFreeModeFlag(false);
        HappeningCaseManager.Instance.SetFreeModeFlag(false);
    }
    /// <summary>
    /// This is called after the event flags are in place, because IsOccuredEvent consults both the
    /// record and this stage's flags.
    /// </summary>
    private void SetSomeStageViewUI_AffectedByEvent()
    {
        // 3주차 마지막 전투에서 이벤트 발생, 1.5버전 이상 > 무조건 가능 // w02_stage_t1g
        bool isActive = RecordDataManager.Instance.TestWeek > 2 || IsOccuredEvent("w02_stage_t1g");
        StageView.Instance.SetDoubtGaugesActive(isActive);

        // 6주차 초입에서 이벤트 발생 1.5버전 이상 > 무조건 가능 // w05_stage_t1
        isActive = RecordDataManager.Instance.TestWeek > 5 || IsOccuredEvent("w05_stage_t1");
        StageView.Instance.SetStaffUIActive(isActive);
    }
    /// <summary>
    /// Rewinds the stage to the morning of a zero-based day. It clears characters, tiles and the
    /// timeline, then restores flags, the dialogue table, locked skills and each manager's state
    /// for that day before recreating characters. It clears the existing flag dictionary and locked
    /// lists and copies into the existing dialogue table, so a normal stage setup must have run
    /// first.
    /// </summary>
    public void InitWhenQuickLoad(int dayIndex, bool isForContinue)
    {
        ClearObjectsForQuickLoad();

        // Day index 2 gives turn 9, the first turn of the third day.
        _curTurn = (dayIndex)*4 + 1;
        _curPeriodOfDay = PeriodOfDay.MORNING;

        InitInnEventListsAndSpecTimeTableForQuickLoad(dayIndex);
        InnManagerOnStage.Instance.InitByQuickLoad(dayIndex);
        InitLockedSkills(dayIndex);

        StageView.Instance.uiTimelineTable.ResetTimelineToTargetTurn(_curTurn);

        CharacterManager.Instance.SetCharacterInfosForUpdateDBWhenQuickLoad(dayIndex);

        SpawnManager.Instance.InitSpawnTimeTableOnQuickLoad(dayIndex);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableOnQuickLoad(dayIndex);
        QuestManager.Instance.InitQuestItemDrawnTableOnQuickLoad(dayIndex);

        SkillManager.Instance.InitForQuickLoad(dayIndex, isForContinue);

        WorkerManager.Instance.Init(dayIndex);
        skillTileMap.InitSkillTilesWhenQuickLoad(dayIndex);
        // Characters are recreated only after tiles, workers and skills have been reset for the
        // day.
        SpawnManager.Instance.CreateCharactersWhenQuickLoad(dayIndex);

        StageView.Instance.uiTimelineTable.SetTimelineDrawnEventWhenQuickLoad(_curTurn);
        RecordDataManager.Instance.CurThemeInfo.InitMonthlyGoalsForQuickLoad(dayIndex);

        // This runs last so the UI sees the flags restored for that day.
        SetSomeStageViewUI_AffectedByEvent();
    }
    /// <summary>
    /// Removes everything the current timeline placed, so no characters or tile occupants carry
    /// into the reloaded day.
    /// </summary>
    private void ClearObjectsForQuickLoad()
    {
        CharacterManager.Instance.DestroyAllCharacters();
        InnTileManager.Instance.ClearVisitInfosForQuickLoad();
        skillTileMap.ClearAllSkillTiles();
        tileMap.ResetCharactersOnTiles();
        StageView.Instance.uiTimelineTable.ClearTimelineDatas();
    }
    /// <summary>
    /// Resets the turn clock and stage flags and prepares inn and spawn data. _curWeekInitData must
    /// already be set, because the dialogue table reads it.
    /// </summary>
    private void InitStageBasicInfo()
    {
        _wholeTurnLength = 20;
        _spawnTurnLength = _wholeTurnLength - 3;

        _curTurn = 1;
        _curPeriodOfDay = PeriodOfDay.MORNING;
        InitSpecDiagEventTimeTable();
        InitInnEventList();

        InnTileManager.Instance.InitOnEnterStage();
        InnManagerOnStage.Instance.Init();
        SpawnManager.Instance.MakeAllSpawnPools();
    }
    private void SetupDeptLeader()
    {

    }
    /// <summary>
    /// Prepares the record's skill lists, copies the locked names, then initializes the skill
    /// manager, in that order.
    /// </summary>
    private void SetUpInnSkills()
    {
        RecordDataManager.Instance.RecordData.InitSkillListsBeforeStartStage();
        InitLockedSkills();
        SkillManager.Instance.Init();
    }
    private void SetUpWispWorker()
    {
        int wispCnt = RecordDataManager.Instance.RecordData.wispNum;
        WorkerManager.Instance.CreateWispiesOnStage(wispCnt);
    }
    private void SetUpStaffWorker()
    {
        WorkerManager.Instance.CreateStaffsOnStage();
    }
    /// <summary>
    /// Adds the name only once, but disables both entrance signs on every call.
    /// </summary>
    public void RegistObstacleToEntry(string name)
    {
        if (_obstaclesToEntry.Find(x => x==name) == null) {
            _obstaclesToEntry.Add(name);
        }

        signCapacityInfo[0].SetStateAvailable(false);
        signCapacityInfo[1].SetStateAvailable(false);
    }
    /// <summary>
    /// The signs stay off while any obstacle remains. When the last one is removed,
    /// UpdateSignObjStateAtEntrance decides from the inn's support effects; an unknown name leaves
    /// the list unchanged.
    /// </summary>
    public void RemoveObstacleToEntry(string name)
    {
        if (_obstaclesToEntry.Find(x => x==name) != null) {
            _obstaclesToEntry.Remove(name);
        }
        if (_obstaclesToEntry.Count == 0) {
            UpdateSignObjStateAtEntrance();
            return;
        }

        signCapacityInfo[0].SetStateAvailable(false);
        signCapacityInfo[1].SetStateAvailable(false);
    }
    /// <summary>
    /// Advances one turn. NIGHT wraps to MORNING, and any other period moves to the next enum
    /// value.
    /// </summary>
    public void OnEndTurn()
    {
        _curTurn += 1;
        _curPeriodOfDay = (_curPeriodOfDay == PeriodOfDay.NIGHT) ? PeriodOfDay.MORNING : _curPeriodOfDay + 1;
    }
    // + 이전 데이터 핸들링 방식 개선: 5주차에서 이 방식으로 문자열 리스트 전달, 이벤트 종류 구분해서 할당하도록 개선
    private void InitSpecDiagEventTimeTable()
    {
        // The table is allocated even when the week has no special events, so later pushes and
        // reads can index it.
        _specNoticeEventTimeTable = new string[_wholeTurnLength];

        if (_curWeekInitData.useSpecEvent == false )
        {
            return;
        }

        List<StageSpecEventData> specEventDatas = TableDataManager.Instance.FindStageSpecEventDatas(_curWeekInitData.uName);
		for (int i = 0; i < specEventDatas.Count; i++)
		{
            // Only dialogue-only entries whose name resolves to inn event data are placed, at
            // TargetTurn minus one. A later entry for the same turn overwrites an earlier one.
            if (specEventDatas[i].eventType == StageEventType.ONLY_DIALOGUE)
            {
                if (string.IsNullOrEmpty(specEventDatas[i].objNames) == false && TableDataManager.Instance.FindInnEventData(specEventDatas[i].objNames) != null)
                {
                    int turnIndex = specEventDatas[i].TargetTurn - 1;
                    _specNoticeEventTimeTable[turnIndex] = specEventDatas[i].objNames;
                }
            }
		}
    }
    /// <summary>
    /// Appends a dialogue name to a turn's slot, with turns counted from 1. An empty slot takes the
    /// name alone; otherwise the separator goes first, so pushing b into a slot holding a gives a,
    /// the separator, then b.
    /// </summary>
    public void PushSpecDiagEventToTimeTable(string diagName, int targetTurnCount)
    {
        int turnIndex = targetTurnCount - 1;
        if (string.IsNullOrEmpty(_specNoticeEventTimeTable[turnIndex]) == false)
        {
            diagName = DIConstants.SeparatorChar + diagName;
        }
        // Concatenating onto a null slot treats it as an empty string.
        _specNoticeEventTimeTable[turnIndex] += diagName;
    }
    /// <summary>
    /// Only entries of type UNIT are placed; other object types are skipped.
    /// </summary>
    private void SetStageInitialPosition()
    {
        List<StageInitPosData> originPosDatas = TableDataManager.Instance.FindStageInitPosDatas(_curWeekInitData.uName);
        for (int i = 0; i < originPosDatas.Count; i++)
        {
            StageObjType objType = originPosDatas[i].objectType;
            if (objType == StageObjType.UNIT)
            {
                Tile targetTile = CalculateInitialTilePos(originPosDatas[i]);
                SpawnManager.Instance.PlaceInitialCharacterOnTile(originPosDatas[i], targetTile);
            }
        }
    }
    /// <summary>
    /// Picks a random row and lane from two ranges, each stored as two numbers joined by the
    /// separator. Either order works: parts 5 and 3 give Random.Range(3, 6), so 3, 4 or 5.
    /// </summary>
    private Tile CalculateInitialTilePos(StageInitPosData baseInitData)
    {
        // set random row
        string[] divideData = baseInitData.rowScope.Split(DIConstants.SeparatorChar);
        int[] rowRels = new int[] { int.Parse(divideData[0]), int.Parse(divideData[1]) };
        int selectedRow = Random.Range(System.Math.Min(rowRels[0], rowRels[1]), System.Math.Max(rowRels[0], rowRels[1]) + 1); // Random.Range(min, max) has exclusive max value

        // set random lane
        divideData = baseInitData.laneScope.Split(DIConstants.SeparatorChar);
        // The same array is reused for the lane bounds.
        rowRels[0] = int.Parse(divideData[0]);
        rowRels[1] = int.Parse(divideData[1]);
        int selectedLaneIndex = Random.Range(System.Math.Min(rowRels[0], rowRels[1]), System.Math.Max(rowRels[0], rowRels[1]) + 1);

        return StageManager.Instance.tileMap.GetTile(baseInitData.campType, selectedRow, selectedLaneIndex);
    }
    /// <summary>
    /// Turns both entrance signs off while the inn carries a close-inn support effect and on
    /// otherwise. It does not look at the obstacle list, so callers check that first.
    /// </summary>
    public void UpdateSignObjStateAtEntrance()
    {
        SupportEffect closeFX = InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.SupType==SupportType.I_CLOSEINN);
        if (closeFX != null)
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
    public void PlayWeatherEffect(WeatherType weatherType)
    {
        weatherEffect.PlayWeatherEffect(weatherType);
    }
    private void CheckFlagForTutorial()
    {
        _needsTutorial = _curWeekInitData.needsTutorial;
    }
    /// <summary>
    /// A new empty dictionary per stage; the quick-load overload below clears and refills the
    /// existing one instead.
    /// </summary>
    private void InitInnEventList()
    {
        _innEventFlagsOnStage = new Dictionary<string, bool>();
    }
    // - case 66 -- innEvent, bossTalk 혼재방식 개선
    private void InitInnEventListsAndSpecTimeTableForQuickLoad(int dayIndex)
    {
        InitInnEventList(dayIndex);
        InitSpecEventTimeTableWhenQuickLoad(dayIndex);
    }
    /// <summary>
    /// Copies the saved per-turn names into the table, so the saved array must hold at least as
    /// many entries as the table.
    /// </summary>
    private void InitSpecEventTimeTableWhenQuickLoad(int dayIndex)
    {
        SaveInfo_SpecEventIdsPerTurn getData = RecordDataManager.Instance.QuickLoadStageData_specEventDrawIds(dayIndex);
        for (int i = 0; i < _specNoticeEventTimeTable.Length; i++)
        {
            _specNoticeEventTimeTable[i] = getData.specEventsUName[i];
        }
    }
    /// <summary>
    /// Refills the stage's flags from the day's save. With no saved flags the dictionary stays
    /// empty, and a name saved twice would throw from Dictionary.Add.
    /// </summary>
    private void InitInnEventList(int dayIndex)
    {
        _innEventFlagsOnStage.Clear();
        SaveInfo_InnEvents[] innEventFlags = RecordDataManager.Instance.QuickLoadStageData_innEventFlags(dayIndex);
        if (innEventFlags == null) return;
        for (int i = 0; i < innEventFlags.Length; i++)
        {
            _innEventFlagsOnStage.Add(innEventFlags[i].innEventUName, innEventFlags[i].eventResult);
        }
    }
    /// <summary>
    /// An event counts as occurred if the record has it or this stage flagged it, whatever result
    /// was stored.
    /// </summary>
    public bool IsOccuredEvent(string innEventUName) // use in check event condition, hpn condition
    {
        bool result = RecordDataManager.Instance.IsOccuredEvent(innEventUName);
        if (result)
        {
            return true;
        }
        
        result = _innEventFlagsOnStage.ContainsKey(innEventUName);
        return result;
    }
    /// <summary>
    /// Returns false without changes if the event already occurred anywhere, which also keeps
    /// Dictionary.Add from meeting a duplicate key. It returns true when the flag is added.
    /// </summary>
    public bool TurnOnInnEventFlag(string innEventUName, bool eventResult)
    {
        // + data cleaning: 4%에서 이벤트가 리셋되어 발생할 여지가 있어서 추가
        if (IsOccuredEvent(innEventUName) == true) // disable to make duplicated 
        {
            return false;
        }

        _innEventFlagsOnStage.Add(innEventUName, eventResult);
        return true;
    }
    /// <summary>
    /// Only this stage's flag is removed; an event kept by RecordDataManager still reads as
    /// occurred in IsOccuredEvent.
    /// </summary>
    public bool ResetEventFlag(string innEventUName) // reset event uname -> trigger again // call in DataCleaning class
    {
        if (_innEventFlagsOnStage.ContainsKey(innEventUName) == false)
        {
            return false;
        }
        
        _innEventFlagsOnStage.Remove(innEventUName);
        return true;
    }
    /// <summary>
    /// New lists are built, so removals during the stage do not touch RecordDataManager's lists.
    /// </summary>
    private void InitLockedSkills()
    {
        _lockedMoveSkillUNames = new List<string>(RecordDataManager.Instance.LockedMoveSkillUNames);
        _lockedBattleSkillUNames = new List<string>(RecordDataManager.Instance.LockedBattleSkillUNames);
    }
    /// <summary>
    /// Each saved name is matched against the move skill table first, then the battle skill table;
    /// names found in neither are dropped.
    /// </summary>
    private void InitLockedSkills(int dayIndex)
    {
        string[] lockedSkillUNames = RecordDataManager.Instance.QuickLoadStageData_lockedSkillUNames(dayIndex);

        _lockedMoveSkillUNames.Clear();
        _lockedBattleSkillUNames.Clear();

        if (lockedSkillUNames == null) return;

        for (int i = 0; i < lockedSkillUNames.Length; i++)
        {
            if (TableDataManager.Instance.FindMoveSkillData(lockedSkillUNames[i]) != null)
            {
                _lockedMoveSkillUNames.Add(lockedSkillUNames[i]);
            }
            else if (TableDataManager.Instance.FindBattleSkillData(lockedSkillUNames[i]) != null)
            {
                _lockedBattleSkillUNames.Add(lockedSkillUNames[i]);
            }
        }
    }
    /// <summary>
    /// Removes the name from the list of whichever table knows it, checking move skills first.
    /// </summary>
    public void RemoveFromLockedSkillUNames(string uName)
    {
        if (TableDataManager.Instance.FindMoveSkillData(uName) != null)
        {
            _lockedMoveSkillUNames.Remove(uName);
        }
        else if (TableDataManager.Instance.FindBattleSkillData(uName) != null)
        {
            _lockedBattleSkillUNames.Remove(uName);
        }
    }
    /// <summary>
    /// Returns a new array, so callers can change it without touching the table.
    /// </summary>
    public string[] GetSpecEventDrawIDsPerTurn()
    {
        string[] eventIds = new string[_specNoticeEventTimeTable.Length];
        for (int i = 0; i < _specNoticeEventTimeTable.Length; i++)
        {
            eventIds[i] = _specNoticeEventTimeTable[i];
        }
        return eventIds;
    }
    // Background WithoutAsset
    private void LoadStageBackground(int stageNum) {
        int stageIdx = 0;
        if ((stageNum-1) < _stageBackgroundDataAsset.StageBackgroundPrefab.Length) {
            stageIdx = (stageNum-1);
        }
        GameObject objBackground = Instantiate(_stageBackgroundDataAsset.StageBackgroundPrefab[stageIdx]);
        objBackground.transform.SetParent(_backgroundTrans);
        objBackground.transform.localPosition = Vector3.zero;
        objBackground.transform.localScale = Vector3.one;
    }
    public bool CreateObjectsForEvent(int weekNum) { // for event - spawn pre-created characters on stage by event
        int eventCnt = 0;
        string[] eventChars = new string[]{ "", "" };
        string playingAnimation = "";
        // Only weeks 18 and 19 define an event character. For other weeks nothing is created, but
        // skeletons made earlier are still shown; the method returns true only when this call
        // created one.
        switch (weekNum)
        {
            case 18:
                eventCnt = 1;
                eventChars[0] = "chestnutU01";
                playingAnimation = "investigate";
                break;
            case 19:
                eventCnt = 1;
                eventChars[0] = "chestnutR02";
                playingAnimation = "investigate";
                break;
        }

        bool isCreated = false;

        if (eventCnt != 0)
        {
            for (int i = 0; i < eventCnt; i++)
            {
                // Keeps the index within the two-slot name array.
                if (i >= eventChars.Length) break;
                // A character already in the dictionary is not created again.
                if (_skelsForEvent.ContainsKey(eventChars[i]) == true) continue;

                SkeletonAnimation skelAnim = CreateSpineForEvent(eventChars[i]);
                skelAnim.transform.SetParent(_transForEventChars[i]);
                skelAnim.transform.localPosition = Vector3.zero;
                skelAnim.transform.localScale = Vector3.one * 0.32f;

                MeshRenderer meshRenderer = skelAnim.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.sortingOrder = 9;
                }

                // Plays the event animation on track 1, looping.
                skelAnim.state.SetAnimation(1, playingAnimation, true);
                _skelsForEvent.TryAdd(eventChars[i], skelAnim);

                isCreated = true;
            }
        }

        // This runs whether or not anything was created, showing event skeletons made earlier
        // again.
        SetSpinesForEvent(true);

        return isCreated;
    }
    /// <summary>
    /// Shows or hides every event skeleton created so far.
    /// </summary>
    public void SetSpinesForEvent(bool isActive) {
        if (_skelsForEvent.Count == 0) {
            return ;
        }

        foreach(KeyValuePair<string, SkeletonAnimation> pair in _skelsForEvent) {
            pair.Value.gameObject.SetActive(isActive);
        }
    }
    /// <summary>
    /// Looks up the character's spine resource name and spawns it; returns null when spawning gives
    /// no object.
    /// </summary>
    private SkeletonAnimation CreateSpineForEvent(string UName) {
        CharacterData charData = TableDataManager.Instance.FindCharacterData(UName);
        GameObject gObj = CharacterResourceLoader.Instance.SpawnByResourceName(charData.spineName);
        if (gObj == null) {
            return null;
        }

        return gObj.GetComponent<SkeletonAnimation>();
    }
}

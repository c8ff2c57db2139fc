/*
 * Loads the game's table data from JSON text assets under Resources/TableDatas into in-memory
 * lists, and answers lookups over them through one shared instance. LoadTableDatas must run first.
 * It calls one loader per table, and each loader reads its asset, deserializes a wrapper whose
 * data member holds the rows, and stores that list in a private field. The Find methods then scan
 * a list from the start and return the first row whose key matches, or null. The list queries
 * instead gather every matching row. A table's field stays null until its loader succeeds, so
 * every lookup depends on that earlier call, and all callers share the same lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps every table for the whole run. Nothing shown here clears or replaces a list after
/// LoadTableDatas has completed, so the lists reflect the assets as they were read on that call.
/// </summary>
public class TableDataManager
{
    /// <summary>
    /// Backing field for Instance. It is created on first access, and no shown code resets it.
    /// </summary>
    private static TableDataManager _instance;

    /// <summary>
    /// Each table field starts null and is assigned only by its own loader. If the asset is missing
    /// or parses to null, the field stays null, so the lookups over that table must not run.
    /// </summary>
    private List<CharacterData> _characterDatas = null;
    /// <summary>
    /// Read only by FindUnitHpnListData, which matches on uName.
    /// </summary>
    private List<UnitHpnListData> _unitHpnListDatas = null;

    /// <summary>
    /// Move skill rows. They are looked up by uName or uid, and filtered by generator type in
    /// AllPlayableMoveSkillDatas.
    /// </summary>
    private List<MoveSkillData> _moveSkillDatas = null;
    private List<MoveSkillEffectData> _moveSkillEffectDatas = null;

    /// <summary>
    /// Battle skill rows. They are looked up by uName or uid, and filtered by generator type in
    /// AllPlayableBattleSkillDatas.
    /// </summary>
    private List<BattleSkillData> _battleSkillDatas = null;
    private List<BattleSkillEffectData> _battleSkillEffectDatas = null;

    private List<SupportEffectData> _supportEffectDatas = null;

    /// <summary>
    /// The three happening tables are separate lists with separate loaders; none of the lookups
    /// shown joins one table to another.
    /// </summary>
    private List<HappeningCaseData> _hpnCaseData = null;
    private List<HappeningItemData> _hpnItemData = null;
    private List<HappeningEffectData> _hpnEffectDatas = null;
    /// <summary>
    /// Handed out whole by GetAllSimpleEventCaseDatas, with no lookup of its own.
    /// </summary>
    private List<SimpleEventItemData> _simpleEventItemDatas = null;

    private List<QuestData> _questDatas = null;
    private List<QuestRewardData> _questRewardDatas = null;
    private List<MonthlyGoalData> _monthlyGoalDatas = null;

    private List<WeatherData> _weatherDatas = null;

    private List<InnEventData> _innEventDatas = null;

    private List<CollectionGalleryData> _colGalleryDatas = null;
    /// <summary>
    /// Returns the stored list itself, not a copy. Adding or removing rows through it changes what
    /// FindCGData and IsValidData_Col_Gallery see.
    /// </summary>
    public List<CollectionGalleryData> ColGalleryDatas => _colGalleryDatas;

    private List<CollectionVideoData> _colVideoDatas = null;
    /// <summary>
    /// Same list the video lookups scan. It is null until LoadCollectionVideoDatas succeeds.
    /// </summary>
    public List<CollectionVideoData> ColVideoDatas => _colVideoDatas;

    private List<TutorialData> _tutorialDatas = null;
    /// <summary>
    /// Shared with FindTutorialData and IsValidData_Col_Tutotial, so edits made through this
    /// property reach them too.
    /// </summary>
    public List<TutorialData> TutorialDatas => _tutorialDatas;

    /// <summary>
    /// Memento rows. They are looked up by uid, and split by MementoType into the gift and trophy
    /// lists near the end of the class.
    /// </summary>
    private List<MementoData> _mementoDatas = null;

    private List<TipData> _tipDatas = null;


    /// <summary>
    /// Dialogue rows grouped by diagSceneName. FindDialogueData returns every row of one scene, in
    /// table order.
    /// </summary>
    private List<DialogueData> _diagDatas = null;
    private List<AtticDiagData> _atticDiagDatas = null;

    /// <summary>
    /// Filled from the asset named tileLocTable, not from one named after this type.
    /// </summary>
    private List<TileSpaceData> _tileSpaceDatas = null;
    private List<FacilTileData> _facilTileDatas = null;
    private List<RoomTileData> _roomTileDatas = null;
    /// <summary>
    /// Rows keyed by facilHpnKey, read by FindFacilityHpn.
    /// </summary>
    private List<FacilityHpns> _facilityHpnsDatas = null;

    private List<FameBonusData> _fameBonusDatas = null;
    /// <summary>
    /// Declared ahead of its backing field. Like the other public table properties, it returns the
    /// loaded list itself and is null until LoadFmWeeklyRewardsDatas succeeds.
    /// </summary>
    public List<FM_WeeklyRewardData> FmWeeklyRewardDatas => _fmWeeklyRewardDatas;
    /// <summary>
    /// Returns the list filled by LoadFmWispieItemsDatas, which is the same one FindFmWispieData
    /// scans.
    /// </summary>
    public List<FM_WispieItemsData> FMWispieItemsDatas => _fmWispieItemsDatas;

    /// <summary>
    /// Used both by FindThemeInfoData, keyed by uid, and by GetStrKey_Chapter, keyed by themeNo.
    /// </summary>
    private List<ThemeInfoData> _themeInfoDatas = null;

    private List<FM_ThemeInfoData> _fmThemeInfoDatas = null;

    /// <summary>
    /// Rows from weekInit. They are searched by uName, uid or stageNumber, and sampled at random by
    /// FindWeekInitDataForFM.
    /// </summary>
    private List<WeekInitData> _weekInitData = null;

    /// <summary>
    /// Position and event rows for stages. Both are filtered by stageCode and can hold many rows
    /// per stage.
    /// </summary>
    private List<StageInitPosData> _stageInitPosDatas = null;

    private List<StageSpecEventData> _stageSpecEventDatas = null;

    private List<FM_WeeklyRewardData> _fmWeeklyRewardDatas = null;

    private List<FM_WispieItemsData> _fmWispieItemsDatas = null;

    /// <summary>
    /// String pool rows read by FindNormalNamePool and FindNormalTitlePool. Each lookup accepts a
    /// row only when the row's other pool type is NOTUSE.
    /// </summary>
    private List<NormalPoolData> _normalPooDatas = null;

    /// <summary>
    /// These three properties hand out the loaded lists directly and are null before loading.
    /// </summary>
    public List<CharacterData> CharacterDatas => _characterDatas;
    public List<TileSpaceData> AllTileSpaceDatas => _tileSpaceDatas;
    public List<QuestData> AllQuestDatas => _questDatas;

    #region Instance
    /// <summary>
    /// Creates the instance on the first read and returns that same object on every later read, so
    /// all callers share one set of tables.
    /// </summary>
    public static TableDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TableDataManager();
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Guards LoadTableDatas against a second full pass. It is set after all loaders have returned,
    /// whether or not each one stored its list.
    /// </summary>
    private bool isLoaded = false;

    /// <summary>
    /// Fills every table by calling one loader per asset. A missing asset or a null parse only logs
    /// an error and returns, so the remaining loaders still run. None of the loaders reads another
    /// table, so the call order decides only the order of any log output.
    /// </summary>
    public void LoadTableDatas()
    {
        // Later calls return at once, so a table that failed to load on the first pass is not
        // retried by calling this again.
        if (isLoaded)
        {
            return;
        }

        LoadCharacterData();
        LoadNormalPoolData();
        LoadUnitHpnListData();
        LoadMoveSkillData();
        LoadMoveSkillEffectData();
        LoadBattleSkillData();
        LoadBattleSkillEffectData();
        LoadSupportEffectData();
        LoadHappeningCaseData();
        LoadHappeningItemData();
        LoadHappeningEffectData();
        LoadSimpleEventItemData();
        LoadQuestData();
        LoadQuestRewardData();
        LoadMonthlyGoalData();
        LoadWeatherData();
        LoadInnEventData();
        LoadCollectionGalleryDatas();
        LoadCollectionVideoDatas();
        LoadMementoDatas();
        LoadTutorialDatas();
        LoadTipDatas();

        LoadDialogueData();
        LoadAtticDiagData();

        LoadTileLocTableDatas();
        LoadRoomTileDatas();
        LoadFacilTileDatas();
        LoadFacilityHpnsDatas();

        LoadFameBonusDatas();

        LoadWeekInitDatas();
        LoadStageInitPosDatas();
        LoadStageSpecEventDatas();

        LoadThemeInfoDatas();

        LoadFMThemeInfoDatas();
        LoadFmWeeklyRewardsDatas();
        LoadFmWispieItemsDatas();

        // Reached only when every loader returns normally. If JsonConvert throws on malformed
        // text, this flag stays false, and the next call runs all loaders from the first again.
        isLoaded = true;
    }

    /// <summary>
    /// Shape of every table asset: a JSON object whose data member holds the array of rows of T. If
    /// that member is absent, the wrapper still deserializes and data stays null, which the loader
    /// then stores as is.
    /// </summary>
    private class JsonDataList<T>
    {
        public List<T> data;
    }

    #region ===================== [ Load Data start ] =====================
    /// <summary>
    /// Every loader below follows this pattern. Resources.Load takes a path relative to a Resources
    /// folder, without a file extension, and returns null when nothing is found there.
    /// DeserializeObject returns null for empty text or a literal null, and throws on malformed
    /// JSON.
    /// </summary>
    private void LoadCharacterData()
    {
        // Loaded as a plain Object. The ToString call below still dispatches to the TextAsset
        // override and yields the file's text.
        UnityEngine.Object textAsset = Resources.Load("TableDatas/unitBase");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load UnitBase");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<CharacterData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse UnitBase.json");
            return;
        }

        // This is the only assignment, so both failure branches above leave the field at its
        // previous value, which is null on the first pass.
        _characterDatas = data.data;
    }

    private void LoadNormalPoolData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/normalPoolData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load normalPoolData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<NormalPoolData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse normalPoolData.json");
            return;
        }

        // Stored for the two string pool lookups.
        _normalPooDatas = data.data;
    }

    private void LoadUnitHpnListData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/unitHpnList");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load unitHpnListData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<UnitHpnListData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse unitHpnListData.json");
            return;
        }

        // Only FindUnitHpnListData reads this list.
        _unitHpnListDatas = data.data;
    }

    private void LoadMoveSkillData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/MoveSkill");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load MoveSkill");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<MoveSkillData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse MoveSkill.json"); 
            return;
        }

        // Both skill lookups and AllPlayableMoveSkillDatas read this list. If it stays null, all
        // three need it loaded first.
        _moveSkillDatas = data.data;
    }

    private void LoadMoveSkillEffectData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/MoveSkillEffect");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load MoveSkillEffect");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<MoveSkillEffectData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse MoveSkillEffect.json");
            return;
        }

        _moveSkillEffectDatas = data.data;
    }

    private void LoadBattleSkillData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/BattleSkill");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load BattleSkill");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<BattleSkillData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse BattleSkill.json");
            return;
        }

        // Both battle skill lookups and AllPlayableBattleSkillDatas depend on this assignment.
        _battleSkillDatas = data.data;
    }

    private void LoadBattleSkillEffectData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/BattleSkillEffect");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load BattleSkillEffect");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<BattleSkillEffectData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse BattleSkillEffect.json");
            return;
        }

        _battleSkillEffectDatas = data.data;
    }

    private void LoadSupportEffectData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/SupportEffect");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load SupportEffect");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<SupportEffectData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse SupportEffect.json");
            return;
        }

        _supportEffectDatas = data.data;
    }

    private void LoadHappeningCaseData()
    {
        // 합 목록
        UnityEngine.Object textAsset = Resources.Load("TableDatas/HappeningCase");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load HappeningCase");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<HappeningCaseData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse HappeningCase.json");
            return;
        }

        // The happening case list serves lookups by both uid and uName.
        _hpnCaseData = data.data;
    }

    private void LoadHappeningItemData()
    {
        // 합 아이템
        UnityEngine.Object textAsset = Resources.Load("TableDatas/HappeningItem");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load HappeningItem");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<HappeningItemData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse HappeningItem.json");
            return;
        }

        _hpnItemData = data.data;
    }

    private void LoadSimpleEventItemData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/SimpleEventItem");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load SimpleEventItem");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<SimpleEventItemData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse SimpleEventItem.json");
            return;
        }

        // Handed out unfiltered by GetAllSimpleEventCaseDatas.
        _simpleEventItemDatas = data.data;
    }

    private void LoadHappeningEffectData()
    {
        // 합 이펙트
        UnityEngine.Object textAsset = Resources.Load("TableDatas/HappeningEffect");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load HappeningEffect");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<HappeningEffectData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse HappeningEffect.json");
            return;
        }

        _hpnEffectDatas = data.data;
    }

    private void LoadQuestData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/Quest");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load Quest");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<QuestData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse Quest.json");
            return;
        }

        // Also exposed through AllQuestDatas.
        _questDatas = data.data;
    }

    private void LoadQuestRewardData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/QuestReward");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load QuestReward");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<QuestRewardData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse QuestReward.json");
            return;
        }

        _questRewardDatas = data.data;
    }

    private void LoadMonthlyGoalData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/MonthlyGoal");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load MonthlyGoal");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<MonthlyGoalData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse MonthlyGoal.json");
            return;
        }

        _monthlyGoalDatas = data.data;
    }

    private void LoadWeatherData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/Weather");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load Weather");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<WeatherData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse Weather.json");
            return;
        }

        _weatherDatas = data.data;
    }

    private void LoadInnEventData() 
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/innEventData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load Inn Event Data");
            return;
        }

        // The asset name starts in lower case, and the path must match the asset's name exactly.
        var data = JsonConvert.DeserializeObject<JsonDataList<InnEventData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse innEventData.json");
            return;
        }

        // Read by FindInnEventData and by the collection filter GetAllInnEventDataForCollection.
        _innEventDatas = data.data;
    }

    private void LoadDialogueData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/DialogueData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load Dialogue Data");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<DialogueData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse DialogueData.json");
            return;
        }

        // Grouped later by scene name, not by a key of its own.
        _diagDatas = data.data;
    }

    private void LoadAtticDiagData()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/AtticDiagData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load AtticDiag Data");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<AtticDiagData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse AtticDiagData.json");
            return;
        }

        _atticDiagDatas = data.data;
    }

    private void LoadTileLocTableDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/tileLocTable");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load tileLocTable");
            return;
        }

        // The tileLocTable asset supplies TileSpaceData rows for FindTileSpaceData,
        // AllTileSpaceDatas and GetTileLocCounts.
        var data = JsonConvert.DeserializeObject<JsonDataList<TileSpaceData>>(textAsset.ToString());
        if(data == null)
        {
            Debug.LogError("failed to parse tileLocTable.json");
            return;
        }

        _tileSpaceDatas = data.data;
    }

    private void LoadRoomTileDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/roomTile");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load roomTile");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<RoomTileData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse roomTile.json");
            return;
        }

        _roomTileDatas = data.data;
    }

    private void LoadFacilTileDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/facilTile");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load facilTile");
            return;
        }

        // Rows from facilTile. They can be looked up by uName, uid or tileSubType.
        var data = JsonConvert.DeserializeObject<JsonDataList<FacilTileData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse facility.json");
            return;
        }

        _facilTileDatas = data.data;
    }

    private void LoadFacilityHpnsDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/facilityHpns");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load facilityHpns");
            return;
        }

        // The asset and the row type share the name FacilityHpns, and FindFacilityHpn reads this
        // list.
        var data = JsonConvert.DeserializeObject<JsonDataList<FacilityHpns>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse facilityHpns.json");
            return;
        }

        _facilityHpnsDatas = data.data;
    }

    private void LoadFameBonusDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/fameBonus");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load fameBonus");
            return;
        }

        // Grouped by camp in GetFameBonusDatas, and looked up by uid in FindFameBonusData.
        var data = JsonConvert.DeserializeObject<JsonDataList<FameBonusData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse fameBonus.json");
            return;
        }

        _fameBonusDatas = data.data;
    }

    private void LoadWeekInitDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/weekInit");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load weekInit");
            return;
        }

        // This list backs all four week-init lookups, including the random FM pick.
        var data = JsonConvert.DeserializeObject<JsonDataList<WeekInitData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse weekInit.json");
            return;
        }

        _weekInitData = data.data;
    }

    private void LoadStageInitPosDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/stageInitPos");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load stageInitPos");
            return;
        }

        // Unlike most tables, these stage rows are read only in batches through
        // FindStageInitPosDatas.
        var data = JsonConvert.DeserializeObject<JsonDataList<StageInitPosData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse stageInitPos.json");
            return;
        }

        _stageInitPosDatas = data.data;
    }

    private void LoadStageSpecEventDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/stageSpecEvent");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load stageSpecEvent");
            return;
        }

        // Filtered by stageCode through FindStageSpecEventDatas. That method returns null itself
        // when this list is null or empty.
        var data = JsonConvert.DeserializeObject<JsonDataList<StageSpecEventData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse stageSpecEvent.json");
            return;
        }

        _stageSpecEventDatas = data.data;
    }

    private void LoadThemeInfoDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/themeInfo");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load themeInfo");
            return;
        }

        // Theme rows, which GetStrKey_Chapter turns into chapter title strings.
        var data = JsonConvert.DeserializeObject<JsonDataList<ThemeInfoData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse themeInfo.json");
            return;
        }

        _themeInfoDatas = data.data;
    }

    private void LoadFMThemeInfoDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/fmThemeInfo");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load fmThemeInfo");
            return;
        }

        // FM theme rows, kept apart from the plain theme list and searched by uid or uName.
        var data = JsonConvert.DeserializeObject<JsonDataList<FM_ThemeInfoData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse fmThemeInfo.json");
            return;
        }

        _fmThemeInfoDatas = data.data;
    }

    private void LoadCollectionGalleryDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/collectionGalleryData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load collectionGalleryData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<CollectionGalleryData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse collectionGalleryData.json");
            return;
        }

        _colGalleryDatas = data.data;
    }

    private void LoadCollectionVideoDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/collectionVideoData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load collectionVideoData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<CollectionVideoData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse collectionVideoData.json");
            return;
        }

        _colVideoDatas = data.data;
    }

    private void LoadTutorialDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/tutorialData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load tutorialData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<TutorialData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse tutorialData.json");
            return;
        }

        // Also exposed through TutorialDatas.
        _tutorialDatas = data.data;
    }

    private void LoadTipDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/tipData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load tipData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<TipData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse tipData.json");
            return;
        }

        // FindTipData checks this list for null and empty itself, unlike most lookups.
        _tipDatas = data.data;
    }


    private void LoadMementoDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/mementoData");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load mementoData");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<MementoData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse mementoData.json");
            return;
        }

        // Source list for FindMementoData, IsValidData_Col_Memento and the gift and trophy
        // properties.
        _mementoDatas = data.data;
    }

    private void LoadFmWeeklyRewardsDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/FmWeeklyRewards");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load FmWeeklyRewards");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<FM_WeeklyRewardData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse FmWeeklyRewards.json");
            return;
        }

        _fmWeeklyRewardDatas = data.data;
    }

    private void LoadFmWispieItemsDatas()
    {
        UnityEngine.Object textAsset = Resources.Load("TableDatas/FmWispieItems");
        if (textAsset == null)
        {
            Debug.LogError("Can't Load FmWispieItems");
            return;
        }

        var data = JsonConvert.DeserializeObject<JsonDataList<FM_WispieItemsData>>(textAsset.ToString());
        if (data == null)
        {
            Debug.LogError("failed to parse FmWispieItems.json");
            return;
        }

        _fmWispieItemsDatas = data.data;
    }

    #endregion

    #region [ Find Char data functions start ]
    /// <summary>
    /// Scans in table order and returns the first row whose uid matches, so with duplicate uids
    /// later rows are never reached. Returns null when no row matches, and needs the character
    /// table loaded.
    /// </summary>
    public CharacterData FindCharacterData(int id)
    {
        foreach (var data in _characterDatas)
        {
            if (data.uid == id)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// String == is an ordinal, case-sensitive comparison, so "Abc" does not match "abc". A null
    /// uName matches only rows whose uName is also null.
    /// </summary>
    public CharacterData FindCharacterData(string uName)
    {
        foreach (var data in _characterDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// First row whose uName equals the argument, or null.
    /// </summary>
    public UnitHpnListData FindUnitHpnListData(string uName)
    {
        foreach (var data in _unitHpnListDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Name-based overload. It returns the first match, so two rows sharing a uName resolve to the
    /// earlier one.
    /// </summary>
    public MoveSkillData FindMoveSkillData(string uName)
    {
        foreach (var data in _moveSkillDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Id-based overload over the same list as the name lookup above.
    /// </summary>
    public MoveSkillData FindMoveSkillData(int uid)
    {
        foreach (var data in _moveSkillDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Effects can be found by uid here or by uName in the next overload. Each overload stops at
    /// its first hit.
    /// </summary>
    public MoveSkillEffectData FindMoveSkillEffectData(int uid)
    {
        foreach (var data in _moveSkillEffectDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    public MoveSkillEffectData FindMoveSkillEffectData(string uName)
    {
        foreach (var data in _moveSkillEffectDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }


    /// <summary>
    /// Name lookup over the battle skill list, with the same first-match rule.
    /// </summary>
    public BattleSkillData FindBattleSkillData(string uName)
    {
        foreach (var data in _battleSkillDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Id lookup. It returns null both for an unknown uid and for an empty table.
    /// </summary>
    public BattleSkillData FindBattleSkillData(int uid)
    {
        foreach (var data in _battleSkillDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Battle skill effects can be found only by uName; there is no uid overload.
    /// </summary>
    public BattleSkillEffectData FindBattleSkillEffectData(string uName)
    {
        foreach (var data in _battleSkillEffectDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Support effects can be found only by uName.
    /// </summary>
    public SupportEffectData FindSupportEffectData(string uName)
    {
        foreach (var data in _supportEffectDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    #endregion

    #region [ Find Col datas ]
    /// <summary>
    /// Gallery lookup by uid. IsValidData_Col_Gallery answers the same question as a bool.
    /// </summary>
    public CollectionGalleryData FindCGData(int uid)
    {
        foreach (var data in _colGalleryDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Video lookup by uid, returning the first match or null.
    /// </summary>
    public CollectionVideoData FindCVData(int uid)
    {
        foreach (var data in _colVideoDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Tutorial lookup by uName with an ordinal, case-sensitive comparison.
    /// </summary>
    public TutorialData FindTutorialData(string uName)
    {
        foreach (var data in _tutorialDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Memento lookup by uid. Unlike the gift and trophy lists, it ignores isNotUse and
    /// mementoType.
    /// </summary>
    public MementoData FindMementoData(int uid)
    {
        foreach (var data in _mementoDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Valid 확인용 함수들 ]
    /// <summary>
    /// List.Exists stops at the first match and returns true only when at least one gallery row has
    /// this uid. It needs the table loaded, like the Find methods.
    /// </summary>
    public bool IsValidData_Col_Gallery(int uid)
    {
        return _colGalleryDatas.Exists(x => x.uid == uid);
    }

    /// <summary>
    /// Same existence test over the video rows.
    /// </summary>
    public bool IsValidData_Col_Video(int uid)
    {
        return _colVideoDatas.Exists(x => x.uid == uid);
    }

    /// <summary>
    /// Existence test keyed by uName, comparing with ==, so case must match exactly.
    /// </summary>
    public bool IsValidData_Col_Tutotial(string uName)
    {
        return _tutorialDatas.Exists(x => x.uName == uName);
    }

    /// <summary>
    /// Counts any memento with this uid, including rows that GetValidGiftDatas would exclude for
    /// isNotUse.
    /// </summary>
    public bool IsValidData_Col_Memento(int uid)
    {
        return _mementoDatas.Exists(x => x.uid == uid);
    }
    #endregion

    #region [ Find happening data functions start ]
    /// <summary>
    /// Happening case by uid, returning the first match or null.
    /// </summary>
    public HappeningCaseData FindHappeningCaseData(int uid)
    {
        foreach (var data in _hpnCaseData)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Happening case by uName, using the same list as the uid overload.
    /// </summary>
    public HappeningCaseData FindHappeningCaseData(string uName)
    {
        foreach (var data in _hpnCaseData)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Happening items can be found only by uName.
    /// </summary>
    public HappeningItemData FindHappeningItemData(string uName)
    {
        foreach (var data in _hpnItemData)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Happening effects can be found only by uName.
    /// </summary>
    public HappeningEffectData FindHappeningEffectData(string uName)
    {
        foreach (var data in _hpnEffectDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the loaded list itself rather than a filtered copy. It is null before loading.
    /// </summary>
    public List<SimpleEventItemData> GetAllSimpleEventCaseDatas()
    {
        return _simpleEventItemDatas;
    }
    #endregion

    #region [ Find Quest data functions start ]
    /// <summary>
    /// Quest lookup by uName. AllQuestDatas exposes the same list in full.
    /// </summary>
    public QuestData FindQuestData(string uName)
    {
        foreach (var data in _questDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Quest lookup by uid, returning the first match.
    /// </summary>
    public QuestData FindQuestData(int uid)
    {
        foreach (var data in _questDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Reward lookup by uName over the quest reward list.
    /// </summary>
    public QuestRewardData FindQuestRewardData(string uName)
    {
        foreach (var data in _questRewardDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Reward lookup by uid, returning null when no row matches.
    /// </summary>
    public QuestRewardData FindQuestRewardData(int uid)
    {
        foreach (var data in _questRewardDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Monthly goals can be found only by uid.
    /// </summary>
    public MonthlyGoalData FindMonthlyGoalData(int uid)
    {
        foreach (var data in _monthlyGoalDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find Weather ]
    /// <summary>
    /// Weather lookup by uName, returning the first match.
    /// </summary>
    public WeatherData FindWeatherData(string uName)
    {
        foreach (var data in _weatherDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Weather lookup by uid over the same list.
    /// </summary>
    public WeatherData FindWeatherData(int uid)
    {
        foreach (var data in _weatherDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find Diag ]
    /// <summary>
    /// Collects every row of the scene, in table order, into a new list. A scene with no rows
    /// yields an empty list rather than null, so callers should test Count rather than null.
    /// </summary>
    public List<DialogueData> FindDialogueData(string diagSceneName)
    {
        List<DialogueData> datas = new List<DialogueData>();

        foreach (var data in _diagDatas)
        {
            if (data.diagSceneName == diagSceneName)
            {
                datas.Add(data);
            }
        }

        if (datas != null)
            return datas;
        else
            return null;
    }

    /// <summary>
    /// Same grouping over the attic dialogue table, matching on atticDiagSceneName.
    /// </summary>
    public List<AtticDiagData> FindAtticDiagData(string diagSceneName)
    {
        List<AtticDiagData> datas = new List<AtticDiagData>();

        foreach (var data in _atticDiagDatas)
        {
            if(data.atticDiagSceneName == diagSceneName)
            {
                datas.Add(data);
            }
        }

        if (datas != null)
            return datas;
        else
            return null;
    }

    /// <summary>
    /// Returns null when the tip table is missing or empty. Otherwise it returns a new list,
    /// possibly empty, of the rows whose departure and destination both match. Direction matters: a
    /// row stored as B to A is not returned for a query from A to B.
    /// </summary>
    public List<TipData> FindTipData(ViewType departure, ViewType destination)
    {
        if(_tipDatas == null || _tipDatas.Count == 0)
            return null;

        List<TipData> datas = new List<TipData>();

        foreach (var data in _tipDatas)
        {
            if (data.departureScene == departure && data.destinationScene == destination)
            {
                datas.Add(data);
            }
        }

        if (datas != null)
            return datas;
        else
            return null;
    }
    #endregion

    #region [ Find Map ]
    /// <summary>
    /// Row count of the tile location table. Reading it needs that table loaded.
    /// </summary>
    public int GetTileLocCounts => _tileSpaceDatas.Count;

    /// <summary>
    /// Tile lookup by uName, returning the first match.
    /// </summary>
    public TileSpaceData FindTileSpaceData(string uName)
    {
        foreach (var data in _tileSpaceDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Tile lookup by uid over the same list.
    /// </summary>
    public TileSpaceData FindTileSpaceData(int uid)
    {
        foreach (var data in _tileSpaceDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Room tile by uName, returning the first match or null.
    /// </summary>
    public RoomTileData FindRoomTileData(string uName)
    {
        foreach (var data in _roomTileDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Room tile by uid, returning the first match or null.
    /// </summary>
    public RoomTileData FindRoomTileData(int uid)
    {
        foreach (var data in _roomTileDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Facility tile by uName.
    /// </summary>
    public FacilTileData FindFacilTileData(string uName)
    {
        foreach (var data in _facilTileDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Facility tile by uid.
    /// </summary>
    public FacilTileData FindFacilTileData(int uid)
    {
        foreach (var data in _facilTileDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first facility tile whose tileSubType equals the argument. If several rows share
    /// a sub type, only the earliest one can be returned.
    /// </summary>
    public FacilTileData FindFacilTileData(FacilitySubType facilSubType)
    {
        foreach (var data in _facilTileDatas)
        {
            if (data.tileSubType == facilSubType)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find Fame ]
    /// <summary>
    /// Fame bonus by uid. GetFameBonusDatas instead returns every row of a camp.
    /// </summary>
    public FameBonusData FindFameBonusData(int uid)
    {
        foreach (var data in _fameBonusDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Weekly reward by uid, returning the first match or null.
    /// </summary>
    public FM_WeeklyRewardData FindFmWrData(int uid)
    {
        foreach (var data in _fmWeeklyRewardDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Wispie item by uid, returning the first match or null.
    /// </summary>
    public FM_WispieItemsData FindFmWispieData(int uid)
    {
        foreach (var data in _fmWispieItemsDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find StageInit ]
    /// <summary>
    /// Week init by uName, returning the first match.
    /// </summary>
    public WeekInitData FindWeekInitData(string uName)
    {
        foreach (var data in _weekInitData)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// useStageNumber picks which field refValue is compared against. For example,
    /// FindWeekInitData(5) returns the first row with stageNumber 5, while FindWeekInitData(5,
    /// false) returns the first row with uid 5. Only one of the two tests can apply on a given
    /// call.
    /// </summary>
    public WeekInitData FindWeekInitData(int refValue, bool useStageNumber = true)
    {
        foreach (var data in _weekInitData)
        {
            if(useStageNumber && data.stageNumber == refValue)
            {
                return data;
            }

            if(!useStageNumber && data.uid == refValue)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// When true, returns the row with stageNumber 101 through the lookup above. When false, picks
    /// one row at random from those with stageNumber 102 to 111.
    /// </summary>
    public WeekInitData FindWeekInitDataForFM(bool isBeginningFM)
    {
        // 치우거리 튜토리얼 FM 여부
        if (isBeginningFM)
        {
            return FindWeekInitData(101, true);
        }
        else
        {
            // Both bounds are inclusive, and FindAll keeps table order in the new list.
            var filteredDatas = _weekInitData.FindAll(x => x.stageNumber >= 102 && x.stageNumber <= 111);

            // Returns null before indexing, because the pick below needs at least one candidate.
            if (filteredDatas.Count == 0) return null;

            // The integer overload of Random.Range excludes its upper bound. With 4 candidates it
            // yields an index from 0 to 3, each equally likely.
            return filteredDatas[UnityEngine.Random.Range(0, filteredDatas.Count)];
        }
    }

    /// <summary>
    /// Behaves like FindWeekInitData(uid, false): the first row whose uid matches.
    /// </summary>
    public WeekInitData FindWeekInitDataForFM(int uid)
    {
        foreach (var data in _weekInitData)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find ThemeInfo ]
    /// <summary>
    /// Theme lookup by uid. GetStrKey_Chapter searches the same list by themeNo instead.
    /// </summary>
    public ThemeInfoData FindThemeInfoData(int uid)
    {
        foreach (var data in _themeInfoDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// FM theme by uid.
    /// </summary>
    public FM_ThemeInfoData FindFMThemeInfoData(int uid)
    {
        foreach (var data in _fmThemeInfoDatas)
        {
            if (data.uid == uid)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// FM theme by uName.
    /// </summary>
    public FM_ThemeInfoData FindFMThemeInfoData(string uName)
    {
        foreach (var data in _fmThemeInfoDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region [ Find InnEvent - 숙소 이벤트 ]
    /// <summary>
    /// Inn event by uName, returning the first match.
    /// </summary>
    public InnEventData FindInnEventData(string uName)
    {
        foreach (var data in _innEventDatas)
        {
            if (data.uName == uName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a new list of the rows for this theme that also have isCollection set. It is empty
    /// when none match.
    /// </summary>
    public List<InnEventData> GetAllInnEventDataForCollection(int themeNum)
    {
        return _innEventDatas.FindAll(x => x.themeNum == themeNum && x.isCollection);
    }
    #endregion

    #region [ Find Stage ]
    /// <summary>
    /// Returns null when the table is missing or empty. Otherwise it returns a new list, possibly
    /// empty, of every row for the stage code, so callers must handle both cases.
    /// </summary>
    public List<StageInitPosData> FindStageInitPosDatas(string stageCode)
    {
        if(_stageInitPosDatas != null && _stageInitPosDatas.Count > 0)
        {
            return _stageInitPosDatas.FindAll(x => x.stageCode == stageCode);
        }

        return null;
    }

    /// <summary>
    /// Same contract as the position query above, over the stage event rows.
    /// </summary>
    public List<StageSpecEventData> FindStageSpecEventDatas(string stageCode)
    {
        if (_stageSpecEventDatas != null && _stageSpecEventDatas.Count > 0)
        {
            return _stageSpecEventDatas.FindAll(x => x.stageCode == stageCode);
        }

        return null;
    }
    #endregion

    #region [ Find NormalPool ]
    /// <summary>
    /// A row qualifies only if its title pool is NOTUSE, so a row that sets both pool types never
    /// matches here. Returns that row's stringPool, or null if none qualifies.
    /// </summary>
    public string FindNormalNamePool(NamePoolType namePool)
    {
        foreach (var data in _normalPooDatas)
        {
            if(data.namePool == namePool && data.titlePool == TitlePoolType.NOTUSE)
            {
                return data.stringPool;
            }
        }

        return null;
    }

    /// <summary>
    /// Mirror of the name pool lookup: the row's name pool must be NOTUSE and its title pool must
    /// equal the argument.
    /// </summary>
    public string FindNormalTitlePool(TitlePoolType titlePool)
    {
        foreach (var data in _normalPooDatas)
        {
            if (data.titlePool == titlePool && data.namePool == NamePoolType.NOTUSE)
            {
                return data.stringPool;
            }
        }

        return null;
    }
    #endregion

    #region [ Find Facilities HpnString ]
    /// <summary>
    /// A null or empty key returns null before any scan. Otherwise it returns the first row whose
    /// facilHpnKey equals the key.
    /// </summary>
    public FacilityHpns FindFacilityHpn(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }

        foreach (var data in _facilityHpnsDatas)
        {
            if (data.facilHpnKey == key)
            {
                return data;
            }
        }

        return null;
    }

    #endregion

    #region [ Other Datas ]
    /// <summary>
    /// Builds a new list on every read, keeping the move skills whose generatorType is NONE or
    /// Leader, in table order. Rows with any other generator type are left out.
    /// </summary>
    public List<MoveSkillData> AllPlayableMoveSkillDatas
    {
        get
        {
            return _moveSkillDatas.FindAll(x => x.generatorType == SkillGeneratorType.NONE || 
                x.generatorType == SkillGeneratorType.Leader);
        }
    }

    /// <summary>
    /// Same filter over the battle skills, also rebuilt on every read.
    /// </summary>
    public List<BattleSkillData> AllPlayableBattleSkillDatas
    {
        get
        {
            return _battleSkillDatas.FindAll(x => x.generatorType == SkillGeneratorType.NONE || 
                x.generatorType == SkillGeneratorType.Leader);
        }
    }

    /// <summary>
    /// Keeps the mementos of type ADV that are not marked isNotUse, then sorts them by index in
    /// ascending order. OrderBy is stable, so rows with equal index keep their table order, and
    /// every read allocates a new list.
    /// </summary>
    public List<MementoData> GetValidGiftDatas
    {
        get
        {
            return _mementoDatas.FindAll(x => x.isNotUse == false && x.mementoType == MementoType.ADV)
                .OrderBy(y => y.index).ToList();
        }
    }

    /// <summary>
    /// Same filter and sort as the gift list, but for mementos of type CHAP.
    /// </summary>
    public List<MementoData> GetValidTrophyDatas
    {
        get
        {
            return _mementoDatas.FindAll(x => x.isNotUse == false && x.mementoType == MementoType.CHAP)
                .OrderBy(y => y.index).ToList();
        }
    }
    #endregion

    #region [ 치우거리 경영 관련 ]
    /// <summary>
    /// Returns a new list of every fame bonus row for the camp, in table order. It is empty when
    /// none match.
    /// </summary>
    public List<FameBonusData> GetFameBonusDatas(CampType camp)
    {
        return _fameBonusDatas.FindAll(x => x.camp == camp);
    }
    #endregion

    #region [ Get String Key function start ]
    /// <summary>
    /// Finds the first theme whose themeNo equals chapNum. The null-conditional and the coalesce
    /// turn both a missing theme and a null strTitle into an empty string, so this method never
    /// returns null.
    /// </summary>
    public string GetStrKey_Chapter(int chapNum)
    {
        return _themeInfoDatas.Find(x => x.themeNo == chapNum)?.strTitle ?? "";
    }
    #endregion
}

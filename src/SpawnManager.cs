/*
 * Builds, for each camp, a table of which characters arrive on which turn, and later turns each
 * turn's entries into characters placed on tiles. Character table rows are first filtered into six
 * name pools by grade and camp. The timetable builders then draw a shuffled grade order and take
 * names from those pools into a per-turn array of CharacterSpawnData lists. Each spawn data
 * created is appended to one master list, and the list's count at that moment goes into its spawn
 * ID. Rare and unique names are taken out of their shared pools when drawn, while normal names
 * stay, so normals may repeat. Continue and quick-load paths rebuild or trim the tables from saved
 * spawn-ID strings of the form GetSpawnIDsPerTurn writes, and _isFreeMode selects free-mode or
 * story-mode managers throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/// <summary>
/// A Unity component reached through the lazily created Instance. The pools, master list and
/// timetables persist between calls, so the pool builders must run before the timetable builders,
/// which must run before spawning or lookups.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; it is assigned only there, when no live instance exists yet.
    /// </summary>
    static SpawnManager _instance;
    /// <summary>
    /// Pools of uName strings, one per grade (U, R, N) and camp (Mou, Sea), filled by
    /// MakeAllSpawnPools or MakeAllSpawnPoolsForFM. Timetable building and DrawUNameInSpawnPool
    /// remove rare and unique names once drawn, while normal pools are only read or copied.
    /// </summary>
    List<string> _strPoolU_Mou;
    List<string> _strPoolU_Sea;
    List<string> _strPoolR_Mou;
    List<string> _strPoolR_Sea;
    List<string> _strPoolN_Mou;
    List<string> _strPoolN_Sea;
    /// <summary>
    /// Every spawn data created for the run, in creation order. AddCharSpawnDataListAndGetSpawnID
    /// passes the Count right after each add to SetSpawnID, and spawn-ID lookups across the class
    /// search this list.
    /// </summary>
    List<CharacterSpawnData> _allCharSpawnData;
    /// <summary>
    /// Per camp, an array with one slot per turn; index 0 holds the list of spawn data arriving on
    /// turn 1.
    /// </summary>
    List<CharacterSpawnData>[] _spawnTimeTable_Forest;
    List<CharacterSpawnData>[] _spawnTimeTable_Seaside;

    /// <summary>
    /// Read at call time by most methods to choose between FM_StageManager/StageSaveManager and
    /// StageManager/RecordDataManager; it changes only through SetFreeModeFlag.
    /// </summary>
    bool _isFreeMode = false;


    /// <summary>
    /// These properties return the live list and arrays, so callers that modify them change the
    /// manager's own state.
    /// </summary>
    public List<CharacterSpawnData> AllCharSpawnData => _allCharSpawnData;
    public List<CharacterSpawnData>[] SpawnTimeTable_Forest => _spawnTimeTable_Forest;
    public List<CharacterSpawnData>[] SpawnTimeTable_Seaside => _spawnTimeTable_Seaside;

    public static SpawnManager Instance
    {
        get
        {
            // Unity's overloaded equality also reports a destroyed component as null, so a
            // destroyed instance is replaced by a new GameObject carrying a fresh SpawnManager.
            if(_instance == null)
            {
                GameObject go = new GameObject("~SpawnManager");
                _instance = go.AddComponent<SpawnManager>();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Story-mode setup: clears the master list and rebuilds all six pools from MakeBaseSpawnPool,
    /// keeping only the names. Call it before InitSpawnTimeTable, which removes names from these
    /// pools and draws from them.
    /// </summary>
    public void MakeAllSpawnPools()
    {
        _allCharSpawnData = new();
        _strPoolU_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolU_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolR_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.RARE).Select(x => x.uName).ToList();
        _strPoolR_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.RARE).Select(x => x.uName).ToList();
        _strPoolN_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
        _strPoolN_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
    }

    // 자유 모드 용, 유니크, 레어 스폰 마다 만들기
    public void MakeAllSpawnPoolsForFM(bool isAtFirstWeek)
    {
        // Only the first week starts a new master list; later weeks keep the existing spawn data
        // and trim it further down.
        if (isAtFirstWeek)
        {
            _allCharSpawnData = new();
        }

        // Rare and unique pools are rebuilt from the full table every week, so names drawn in
        // earlier weeks become drawable again unless they are removed below.
        _strPoolU_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolU_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolR_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.RARE).Select(x => x.uName).ToList();
        _strPoolR_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.RARE).Select(x => x.uName).ToList();

        // Normal pools are built only on the first week; later weeks reuse them as they stand, and
        // the early return skips the on-field trimming.
        if(isAtFirstWeek)
        {
            _strPoolN_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
            _strPoolN_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
            return;
        }

        {
            // Characters still on the field have their names removed from the rare and unique
            // pools of their camp, so a character present now is not drawn again this week.
            // Normal-grade characters are left alone.
            List<CharacterInStage> advsOnField = CharacterManager.Instance.CurCharactersOnField;
            // The null-conditional and ?? treat a missing list like an empty one for the pool
            // trimming.
            if ((advsOnField?.Count??0) > 0)
            {
                foreach (var adventurer in advsOnField)
                {
                    if (adventurer.Camp == CampType.MOUNTAIN)
                    {
                        if (adventurer.Grade == CharacterGrade.UNIQUE)
                        {
                            _strPoolU_Mou.RemoveAll(x => x == adventurer.UName);
                        }
                        else if (adventurer.Grade == CharacterGrade.RARE)
                        {
                            _strPoolR_Mou.RemoveAll(x => x == adventurer.UName);
                        }
                    }
                    else if (adventurer.Camp == CampType.SEASIDE)
                    {
                        if (adventurer.Grade == CharacterGrade.UNIQUE)
                        {
                            _strPoolU_Sea.RemoveAll(x => x == adventurer.UName);
                        }
                        else if (adventurer.Grade == CharacterGrade.RARE)
                        {
                            _strPoolR_Sea.RemoveAll(x => x == adventurer.UName);
                        }
                    }
                }
            }

            // Keeps only master-list entries whose UName matches some character on the field.
            // Matching is by name rather than by spawn ID, so every entry sharing that name
            // survives when one such character is present.
            _allCharSpawnData.RemoveAll(x => !advsOnField.Exists(y => y.UName == x.UName));
        }
    }
    /// <summary>
    /// Returns null for any grade other than NORMAL, RARE or UNIQUE. Otherwise it takes table rows
    /// of the given grade and camp that pass IsSpawnableOnStory for the current theme number, then
    /// applies the stage-number exclusions below.
    /// </summary>
    List<CharacterData> MakeBaseSpawnPool(CampType camp, CharacterGrade grade)
    {
        if (grade != CharacterGrade.NORMAL && grade != CharacterGrade.RARE && grade != CharacterGrade.UNIQUE)
            return null;

        List<CharacterData> poolList = new();

        // The theme number is cast to sbyte before it is passed to IsSpawnableOnStory.
        poolList = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == grade && x.camp == camp 
                                                                            && x.IsSpawnableOnStory((sbyte)RecordDataManager.Instance.CurThemeNum));
        
        // unitDummy 풀에서 제거
        if(StageManager.Instance.CurWeekInitData.stageNumber >= 1)
        {
            // Dummy-spine rows are dropped for stage number 1 and above; at stage 0 they remain in
            // the pool.
            poolList.RemoveAll(x => x.spineName == "unitDummy");
        }

        // 주차별 특수 제거
        if(StageManager.Instance.CurWeekInitData.stageNumber == 1)
        {
            // Per-stage exclusions apply at stages 1, 2, 11, 12 and 18 to 20, and each drops the
            // listed names. MakeSpawnPoolForAllGrade repeats the same list, so the two must be
            // changed together.
            poolList.RemoveAll(x => x.uName == "turtleR01" || x.uName == "mushroomR01");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 2)
        {
            poolList.RemoveAll(x => x.uName == "dwarfU01" || x.uName == "snakeR01");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 11)
        {
            poolList.RemoveAll(x => x.uName == "turtleN01" || x.uName == "turtleR01" || x.uName == "turtleU01" || x.uName == "backerR02");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 12)
        {
            poolList.RemoveAll(x => x.uName == "cowR02");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber >= 18 && StageManager.Instance.CurWeekInitData.stageNumber <= 20)
        {
            poolList.RemoveAll(x => x.uName == "potatoR01" || x.uName == "humanClericR02");
        }

        return poolList;
    }
    /// <summary>
    /// Free-mode pool: table rows of this grade and camp that are not flagged isNotInPool, are not
    /// the dummy spine, and have spawnChap at or below the finished chapter. No per-stage
    /// exclusions apply.
    /// </summary>
    List<CharacterData> MakeBaseSpawnPool_FM(CampType camp, CharacterGrade grade)
    {
        List<CharacterData> poolList = new();

        poolList = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == grade && x.camp == camp && !x.isNotInPool 
                                                                            && x.spineName != "unitDummy" && x.spawnChap <= (int)DIConstants.CurDoneChap);

        return poolList;
    }


    /// <summary>
    /// Pool of every grade for a camp, used by spec-event spawns whose grade and speed filters are
    /// applied by the caller. Only isNotInPool is checked here, not the theme check of
    /// MakeBaseSpawnPool.
    /// </summary>
    List<CharacterData> MakeSpawnPoolForAllGrade(CampType camp)
    {
        List<CharacterData> poolList = new();

        poolList = TableDataManager.Instance.CharacterDatas.FindAll(x => x.camp == camp && !x.isNotInPool);
        
        // 자유 모드의 경우에는 스폰 특수 처리 X
        if (_isFreeMode == true)
            return poolList;
        
        // unitDummy
        if(StageManager.Instance.CurWeekInitData.stageNumber >= 1)
        {
            // Same dummy and stage exclusions as MakeBaseSpawnPool, applied only in story mode
            // because free mode returned above.
            poolList.RemoveAll(x => x.spineName == "unitDummy");
        }

        // 주차별 특수 제거
        if(StageManager.Instance.CurWeekInitData.stageNumber == 1)
        {
            poolList.RemoveAll(x => x.uName == "turtleR01" || x.uName == "mushroomR01");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 2)
        {
            poolList.RemoveAll(x => x.uName == "dwarfU01" || x.uName == "snakeR01");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 11)
        {
            poolList.RemoveAll(x => x.uName == "turtleN01" || x.uName == "turtleR01" || x.uName == "turtleU01" || x.uName == "backerR02");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber == 12)
        {
            poolList.RemoveAll(x => x.uName == "cowR02");
        }
        if(StageManager.Instance.CurWeekInitData.stageNumber >= 18 && StageManager.Instance.CurWeekInitData.stageNumber <= 20)
        {
            poolList.RemoveAll(x => x.uName == "potatoR01" || x.uName == "humanClericR02");
        }

        return poolList;
    }


    /// <summary>
    /// Story-mode entry point; MakeAllSpawnPools must have run first so the pools exist.
    /// </summary>
    public void InitSpawnTimeTable()
    {
        MakeBasicSpawnTimeTable();
    }
    
    /// <summary>
    /// For weeks after the first, the pools are rebuilt and trimmed against the field before
    /// drawing. On the first week the pools are used as they stand, so MakeAllSpawnPoolsForFM(true)
    /// has to have run already.
    /// </summary>
    public void InitSpawnTimeTableEveryWeek_FM(bool isAtFirstWeek)
    {
        if (isAtFirstWeek == false)
            MakeAllSpawnPoolsForFM(false);
            
        MakeSpawnTimeTableOnWeek_FM();
    }

    /// <summary>
    /// Restores state on continue. The master list is rebuilt from saved spawn data in saved order,
    /// and saved rare and unique names leave the pools, which must already exist. The timetables
    /// are then refilled from the day-0 saved ID strings.
    /// </summary>
    public void InitSpawnTiemTableAndSpawnDataListOnContinue(SaveInfo_SpawnData[] allSpawnDatas)
    {
        _allCharSpawnData = new();
        foreach (var saveInfo in allSpawnDatas)
        {
            // The saved baseUID is resolved to table data; the flag is passed so the spawn data is
            // built for the current mode.
            CharacterSpawnData charSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(saveInfo.baseUID), _isFreeMode);
            // InitForContinue applies the saved fields, including the spawn ID, which the ID
            // lookups further down depend on.
            charSpawnData.InitForContinue(saveInfo);
            _allCharSpawnData.Add(charSpawnData);

            // Any camp other than MOUNTAIN is treated as seaside when removing names; normal
            // grades leave the pools untouched.
            switch (charSpawnData.Grade)
            {
                case CharacterGrade.RARE:
                    if (charSpawnData.Camp == CampType.MOUNTAIN)
                        _strPoolR_Mou.Remove(charSpawnData.UName);
                    else
                        _strPoolR_Sea.Remove(charSpawnData.UName);
                    break;
                case CharacterGrade.UNIQUE:
                    if (charSpawnData.Camp == CampType.MOUNTAIN)
                        _strPoolU_Mou.Remove(charSpawnData.UName);
                    else
                        _strPoolU_Sea.Remove(charSpawnData.UName);
                    break;
                default:
                    break;
            }
        }


        int turnLenOnWeek;
        // 저장데이터 토대로 타임테이블 완성하기
        SaveInfo_SpawnIdsPerTurn saveInfoForest = _isFreeMode ? 
                                                        StageSaveManager.Instance.QuickLoadStageData_spawnIds(0, CampType.MOUNTAIN) : 
                                                        RecordDataManager.Instance.QuickLoadStageData_spawnIds(0, CampType.MOUNTAIN);
        SaveInfo_SpawnIdsPerTurn saveInfoSeaside = _isFreeMode ? 
                                                        StageSaveManager.Instance.QuickLoadStageData_spawnIds(0, CampType.SEASIDE) : 
                                                        RecordDataManager.Instance.QuickLoadStageData_spawnIds(0, CampType.SEASIDE);
        // Free mode sizes the tables to one week and story mode to the whole stage. The saved
        // spawnIds arrays are indexed up to this length, so they need at least this many entries.
        if (_isFreeMode)
        {
            turnLenOnWeek = FM_StageManager.Instance.TurnLenOnWeek;
            _spawnTimeTable_Forest = new List<CharacterSpawnData>[turnLenOnWeek];
            _spawnTimeTable_Seaside = new List<CharacterSpawnData>[turnLenOnWeek];
        }
        else
        {
            turnLenOnWeek = StageManager.Instance.WholeTurnLength;
            _spawnTimeTable_Forest = new List<CharacterSpawnData>[turnLenOnWeek];
            _spawnTimeTable_Seaside = new List<CharacterSpawnData>[turnLenOnWeek];
        }
        // Each turn's saved string is split on SeparatorChar and each ID is looked up in the
        // master list. Null or empty strings give an empty list, so every slot is non-null
        // afterwards. IDs with no match are logged and dropped, so a saved entry with two IDs of
        // which one is unknown yields a one-item slot.
        for (int i = 0; i < _spawnTimeTable_Forest.Length; i++)
        {
            List<CharacterSpawnData> spawnDataListOnThisTurn = new();
            if(string.IsNullOrEmpty(saveInfoForest.spawnIds[i]) == false)
            {
                string[] savedSpawnIdsOnThisTurn = saveInfoForest.spawnIds[i].Split(DIConstants.SeparatorChar);

                for (int j = 0; j < savedSpawnIdsOnThisTurn.Length; j++)
                {
                    // A linear search of the master list is run for each saved ID.
                    CharacterSpawnData saved_spawnData = _allCharSpawnData.Find(x => x.SpawnID == savedSpawnIdsOnThisTurn[j]);
                    if (saved_spawnData == null)
                        Debug.Log("Target SpawnData Not Exists.");
                    else
                        spawnDataListOnThisTurn.Add(saved_spawnData);
                }
            }
            _spawnTimeTable_Forest[i] = spawnDataListOnThisTurn;
        }
        // Same rebuild as the forest loop, using the seaside save.
        for (int i = 0; i < _spawnTimeTable_Seaside.Length; i++)
        {
            List<CharacterSpawnData> spawnDataListOnThisTurn = new();
            if(string.IsNullOrEmpty(saveInfoSeaside.spawnIds[i]) == false)
            {
                string[] savedSpawnIdsOnThisTurn = saveInfoSeaside.spawnIds[i].Split(DIConstants.SeparatorChar);

                for (int j = 0; j < savedSpawnIdsOnThisTurn.Length; j++)
                {
                    CharacterSpawnData saved_spawnData = _allCharSpawnData.Find(x => x.SpawnID == savedSpawnIdsOnThisTurn[j]);
                    if (saved_spawnData == null)
                        Debug.Log("Target SpawnData Not Exists.");
                    else
                        spawnDataListOnThisTurn.Add(saved_spawnData);
                }
            }
            _spawnTimeTable_Seaside[i] = spawnDataListOnThisTurn;
        }
    }

    /// <summary>
    /// Pairs entries by position and relies on the master list being in the same order as
    /// allSpawnDatas, as the continue rebuild leaves it. A position whose IDs differ is skipped,
    /// and allSpawnDatas must be at least as long as the master list.
    /// </summary>
    public void InitCharSpawnData_AddQuestMarkingForContinue(SaveInfo_SpawnData[] allSpawnDatas)
    {
        for(int i = 0; i < _allCharSpawnData.Count; i++)
        {
            if (_allCharSpawnData[i].SpawnID == allSpawnDatas[i].spawnID)
            {
                _allCharSpawnData[i].InitQuestMarksForContinue(allSpawnDatas[i]);
            }
        }
    }


    /// <summary>
    /// Trims each camp's timetable to the entries whose spawn IDs appear in the saved string for
    /// the same turn on dayIndex. Removed entries stay in the master list; only the timetable loses
    /// them.
    /// </summary>
    public void InitSpawnTimeTableOnQuickLoad(int dayIndex)
    {
        // 기존 saveInfo 의 스폰 유닛 중 게임에서 스폰되지 않은 유닛을 제거

        SaveInfo_SpawnIdsPerTurn saveInfoForest = _isFreeMode ? 
                                                        StageSaveManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.MOUNTAIN) : 
                                                        RecordDataManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.MOUNTAIN);
        SaveInfo_SpawnIdsPerTurn saveInfoSeaside = _isFreeMode ? 
                                                        StageSaveManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.SEASIDE) : 
                                                        RecordDataManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.SEASIDE);


        // 숲(산)
        for (int i = 0; i < _spawnTimeTable_Forest.Length; i++)
        {
            // Empty or null slots are skipped, so the saved string for that turn is not split at
            // all.
            if ((_spawnTimeTable_Forest[i]?.Count??0) == 0)
            {
                continue;
            }

            // Splitting an empty string gives one empty element, not an empty array. That element
            // matches no spawn ID, so an empty saved turn removes every entry of its slot through
            // the Array.Exists branch.
            string[] savedSpawnIds_Forest = saveInfoForest.spawnIds[i].Split(DIConstants.SeparatorChar);
            
            // Runs backwards so that RemoveAt does not shift entries that are still to be visited.
            for(int j = _spawnTimeTable_Forest[i].Count - 1; j >= 0; j--)
            {
                if (savedSpawnIds_Forest == null || savedSpawnIds_Forest.Length == 0)
                    _spawnTimeTable_Forest[i].RemoveAt(j);
                else
                {
                    // 스폰되지 않은 경우는 제외한다.
                    if (Array.Exists(savedSpawnIds_Forest, x => x == _spawnTimeTable_Forest[i][j].SpawnID) == false)
                    {
                        _spawnTimeTable_Forest[i].RemoveAt(j);
                        continue;
                    }
                }
            }
        }

        // 해안(바다)
        for (int i = 0; i < _spawnTimeTable_Seaside.Length; i++)
        {
            if ((_spawnTimeTable_Seaside[i]?.Count??0) == 0)
            {
                continue;
            }

            // Same trimming as the forest loop, against the seaside save for this day.
            string[] savedSpawnIds_Seaside = saveInfoSeaside.spawnIds[i].Split(DIConstants.SeparatorChar);

            for(int j = _spawnTimeTable_Seaside[i].Count - 1; j >= 0; j--)
            {
                if (savedSpawnIds_Seaside == null || savedSpawnIds_Seaside.Length == 0)
                    _spawnTimeTable_Seaside[i].RemoveAt(j);
                else
                {
                    // 스폰되지 않은 경우는 제외한다.
                    if (Array.Exists(savedSpawnIds_Seaside, x => x == _spawnTimeTable_Seaside[i][j].SpawnID) == false)
                    {
                        _spawnTimeTable_Seaside[i].RemoveAt(j);
                        continue;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Names already in the master list, such as preplaced characters, are removed from the rare
    /// and unique pools before either camp is drawn. Without this, such characters could be drawn a
    /// second time.
    /// </summary>
    void MakeBasicSpawnTimeTable()
    {
        // When the list is null, Count is a lifted null and the comparison is false, so the loop
        // does not run.
        for (int sdIndex = 0; sdIndex < _allCharSpawnData?.Count; ++sdIndex)
        {
            switch (_allCharSpawnData[sdIndex].Grade)
            {
                case CharacterGrade.RARE:
                    if (_allCharSpawnData[sdIndex].Camp == CampType.MOUNTAIN)
                        _strPoolR_Mou.Remove(_allCharSpawnData[sdIndex].UName);
                    else
                        _strPoolR_Sea.Remove(_allCharSpawnData[sdIndex].UName);
                    break;
                case CharacterGrade.UNIQUE:
                    if (_allCharSpawnData[sdIndex].Camp == CampType.MOUNTAIN)
                        _strPoolU_Mou.Remove(_allCharSpawnData[sdIndex].UName);
                    else
                        _strPoolU_Sea.Remove(_allCharSpawnData[sdIndex].UName);
                    break;
                default:
                    break;
            }
        }


        // The mountain table is built first; both builds append to the master list, so this order
        // decides which spawn IDs each camp receives.
        _spawnTimeTable_Forest = MakeCharSpawnDataList(CampType.MOUNTAIN);
        _spawnTimeTable_Seaside = MakeCharSpawnDataList(CampType.SEASIDE);
    }

    /// <summary>
    /// Free-mode weekly build. No pool removal is needed here because MakeAllSpawnPoolsForFM has
    /// already removed on-field names.
    /// </summary>
    void MakeSpawnTimeTableOnWeek_FM()
    {
        _spawnTimeTable_Forest = MakeCharSpawnDataList(CampType.MOUNTAIN);
        _spawnTimeTable_Seaside = MakeCharSpawnDataList(CampType.SEASIDE);
    }


    /// <summary>
    /// Builds one camp's timetable. It fixes the week's spawn count, spreads it over turns, and
    /// computes a shuffled grade order. Each turn is then filled either from that turn's spec-event
    /// entry or by drawing the next grades from the pools. A fame bonus pass over the normally
    /// drawn arrivals runs last.
    /// </summary>
    List<CharacterSpawnData>[] MakeCharSpawnDataList(CampType camp)
    {
        // Only arrivals from the normal draw are collected here; spec-event arrivals never take
        // part in the fame bonus pass.
        List<CharacterSpawnData> allSObjAdvs = new List<CharacterSpawnData>();      // 일반 드로우된 모험가 목록 (명성 보너스 필참 처리용)
        int curBeginDay, spawnNumPerWeek;
        // Keyed by 1-based turn; each value holds the unit tokens, an optional attribute min/max
        // string and an optional effect list.
        Dictionary<int, (string[] unitList, string minMax, string mse)> specSpawnInfo = new();
        int[] numOfUnitsPerTurn;
        SpawnUnitRatio ratio;
        List<CharacterGrade> gradeOrderToBeDrawn;

        WeekInitData stageData = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        // The day of the week's first turn goes into spawn IDs as i + curBeginDay. In free mode,
        // week 3 with 7-turn weeks gives (3-1)*7+1 = 15, so turn index 0 maps to day 15. Story
        // mode always starts at day 1.
        curBeginDay = _isFreeMode ? (FM_StageManager.Instance.CurWeek-1) * FM_StageManager.Instance.TurnLenOnWeek + 1 : 1;
        // Integer Random.Range excludes its upper bound, hence the +1: a minimum of 4 and maximum
        // of 6 yields 4, 5 or 6 arrivals.
        spawnNumPerWeek = _isFreeMode ? FM_StageManager.Instance.GetSpawnNumOnWeek(camp) : 
                                        UnityEngine.Random.Range(stageData.SpawnMinNum(camp), stageData.SpawnMaxNum(camp) + 1);

        specSpawnInfo = GetSpecSpawnInfo(camp);
        // The result has one entry per turn of the whole table; story-mode turns past the spawn
        // window stay at zero.
        numOfUnitsPerTurn = SetNumOfUnitsPerTurn(stageData.SpawnType(camp), spawnNumPerWeek);
        // Free mode always uses the DEFAULT ratio, while story mode takes the stage's ratio for
        // this camp.
        ratio = _isFreeMode ? SpawnUnitRatio.DEFAULT : (camp == CampType.MOUNTAIN ? stageData.spawnUnitRatioMou : stageData.spawnUnitRatioSea);
        // The grade order is computed from the pool sizes as they are before any draw in this
        // table, and it holds spawnNumPerWeek grades.
        gradeOrderToBeDrawn = SetGradeOrderToBeDrawn(camp, ratio, spawnNumPerWeek);


        // The normal pool is copied. The RARE and UNIQUE pools are the shared pools, so names
        // drawn for this table are taken out of them and are not drawn again later.
        List<string> strPoolR = camp == CampType.MOUNTAIN ? _strPoolR_Mou : _strPoolR_Sea;
        List<string> strPoolU = camp == CampType.MOUNTAIN ? _strPoolU_Mou : _strPoolU_Sea;
        List<string> strPoolN = camp == CampType.MOUNTAIN ? new List<string>(_strPoolN_Mou) : new List<string>(_strPoolN_Sea);

        // One list per turn, matching the per-turn counts array in length.
        List<CharacterSpawnData>[] spawnTimeTable = new List<CharacterSpawnData>[numOfUnitsPerTurn.Length];

        for (int i = 0; i < numOfUnitsPerTurn.Length; i++)
        {
            List<CharacterSpawnData> charSpawnDataList = new();

            // 그날의 스펙 세팅이 있는 경우 -> 세팅된 데이터 기반으로 만들어 준다.
            if ((specSpawnInfo?.Count??0) > 0 && specSpawnInfo.TryGetValue(i + 1, out (string[] unitList, string minMax, string mse) specValue))
            {
                // A turn with a spec entry takes its arrivals from the entry's tokens only;
                // numOfUnitsPerTurn for that turn is not used. Each token is overwritten in this
                // array with the resolved name, or null when nothing fits.
                string[] targetUName_arr = specValue.unitList;

                for(int j = 0; j < targetUName_arr.Length; j++)
                {
                    // Tokens already null are passed over.
                    if (targetUName_arr[j] == null)
                        continue;
                    // The no-spawn tag ends this turn's list, and tokens after it are not read.
                    if (targetUName_arr[j] == DIConstants.NoSpawnTag)
                        break;

                    // A token may carry several filters joined by SeparatorForSpawnID; a single
                    // part marked with "(u)" names one exact character instead.
                    string[] splitUName = targetUName_arr[j].Split(DIConstants.SeparatorForSpawnID);
                    if (splitUName.Length == 1
                        && splitUName[0].Contains("(u)"))
                    {
                        // Remove(0, 3) strips the first three characters, so "(u)" must lead the
                        // token, as in "(u)dwarfU01" becoming "dwarfU01". A name that is not in
                        // the table becomes null and nothing spawns for it.
                        targetUName_arr[j] = splitUName[0].Remove(0, 3);
                        if (TableDataManager.Instance.FindCharacterData(targetUName_arr[j]) == null)
                        {
                            targetUName_arr[j] = null;
                        }
                    }
                    else
                    {
                        // 조건에 맞는 풀 만들기
                        List<CharacterData> charaterPool = MakeSpawnPoolForAllGrade(camp);
                        // Each part narrows the pool. Its first character picks the kind (g for
                        // grade, s for speed), the second the operator, and the text from index 2
                        // is the number. Parts starting with any other letter filter nothing, so
                        // an unmarked single name draws from the whole camp pool.
                        for(int s = 0; s < splitUName.Length; s++)
                        {
                            // 등급 간편화
                            if(splitUName[s][0] == 'g')
                            {
                                // int.Parse throws when the text after the operator is not a whole
                                // number.
                                CharacterGrade targetGrade = (CharacterGrade)(int.Parse(splitUName[s].Remove(0, 2)));

                                switch(splitUName[s][1])
                                {
                                    case '+':
                                        // '+' keeps grades from the target up to UNIQUE, '-' keeps
                                        // NORMAL up to the target, '=' keeps the target alone, and
                                        // any other operator keeps NORMAL through UNIQUE.
                                        charaterPool = charaterPool.FindAll(x => x.grade >= targetGrade && x.grade <= CharacterGrade.UNIQUE);
                                        break;
                                    case '-':
                                        charaterPool = charaterPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= targetGrade);
                                        break;
                                    case '=':
                                        charaterPool = charaterPool.FindAll(x => x.grade == targetGrade);
                                        break;
                                    default:
                                        charaterPool = charaterPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= CharacterGrade.UNIQUE);
                                        break;                                
                                }
                            }

                            // 속도 간편화
                            if (splitUName[s][0] == 's')
                            {
                                // Speeds are bounded to 2 through 4 here; for example "s-3" keeps
                                // speeds 2 and 3, and "s+3" keeps 3 and 4.
                                int targetSpeed = int.Parse(splitUName[s].Remove(0, 2));

                                switch(splitUName[s][1])
                                {
                                    case '+':
                                        charaterPool = charaterPool.FindAll(x => x.speed >= targetSpeed && x.speed <= 4);
                                        break;
                                    case '-':
                                        charaterPool = charaterPool.FindAll(x => x.speed >= 2 && x.speed <= targetSpeed);
                                        break;
                                    case '=':
                                        charaterPool = charaterPool.FindAll(x => x.speed == targetSpeed);                    
                                        break;
                                    default:
                                        charaterPool = charaterPool.FindAll(x => x.speed >= 2 && x.speed <= 4);                    
                                        break;                                
                                }
                            }
                        }

                        // 이미 뽑힌 레어, 유니크 등급은 풀에서 제외
                        charaterPool.RemoveAll(x => x.grade == CharacterGrade.RARE && strPoolR.Contains(x.uName) == false);
                        // Rare and unique rows whose names have left the shared pools, drawn
                        // either earlier in this table or by another build, are removed; normal
                        // rows are always kept.
                        charaterPool.RemoveAll(x => x.grade == CharacterGrade.UNIQUE && strPoolU.Contains(x.uName) == false);

                        // When no candidate survives the filters, the token becomes null and this
                        // slot produces no arrival.
                        if(charaterPool == null || charaterPool.Count == 0)
                        {
                            targetUName_arr[j] = null;
                        }
                        else
                        {
                            // One candidate is picked uniformly from what the filters left.
                            int randNum = UnityEngine.Random.Range(0, charaterPool.Count);
                            targetUName_arr[j] = charaterPool[randNum].uName;
                        }
                    }

                    if (targetUName_arr[j] != null)
                    {
                        // The spawn data is registered in the master list with day i +
                        // curBeginDay, the same day the normal draw below would use for this turn.
                        CharacterSpawnData spawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(targetUName_arr[j]), _isFreeMode);
                        AddCharSpawnDataListAndGetSpawnID(spawnData, i + curBeginDay);

                        // Defaults of 0 and 99 apply when no range is given. TryParse leaves 0 in
                        // a value it cannot read, so an unreadable max turns into 0.
                        int min = 0;
                        int max = 99;
                        if (string.IsNullOrEmpty(specValue.minMax) == false)
                        {
                            string[] minMax = specValue.minMax.Split(DIConstants.SeparatorChar);
                            int.TryParse(minMax[0], out min);
                            int.TryParse(minMax[1], out max);
                        }
                        // Integer Random.Range excludes max, so a range of 30 and 70 gives a score
                        // from 30 to 69, and the defaults give 0 to 98.
                        int totalPoint = UnityEngine.Random.Range(min, max);
                        spawnData.SetAttrScore(totalPoint);
                        
                        // Each listed move-skill-effect name that exists in the table is reserved
                        // on the spawn data; unknown names are skipped silently.
                        if (string.IsNullOrEmpty(specValue.mse) == false)
                        {
                            string[] mses = specValue.mse.Split(DIConstants.SeparatorChar);
                            foreach(string mseStr in mses)
                            {
                                var findMoveSkillEffectData = TableDataManager.Instance.FindMoveSkillEffectData(mseStr);
                                if (findMoveSkillEffectData != null)
                                {
                                    spawnData.ReserveMSEDataWhenSpawn(findMoveSkillEffectData);
                                }
                            }
                        }
                        charSpawnDataList.Add(spawnData);
                        
                        // Drawn rare and unique names leave the shared pools, so neither later
                        // tokens nor the normal draw can pick them again.
                        if (spawnData.Grade == CharacterGrade.RARE)
                        {
                            strPoolR.Remove(targetUName_arr[j]);
                        }
                        else if (spawnData.Grade == CharacterGrade.UNIQUE)
                        {
                            strPoolU.Remove(targetUName_arr[j]);
                        }
                        // One slot of the drawn grade is traded for a NORMAL so the order keeps
                        // its length. [RARE, NORMAL, NORMAL] becomes [NORMAL, NORMAL, NORMAL]
                        // after a spec rare. When the grade is absent, Remove does nothing and the
                        // list grows by one.
                        gradeOrderToBeDrawn.Remove(spawnData.Grade);
                        gradeOrderToBeDrawn.Add(CharacterGrade.NORMAL);
                    }

                    // Logs every token, including those that resolved to null.
                    Debug.Log($"specSpawnInfo {camp} : {i+1}T {targetUName_arr[j]}");
                }
            }
            // 일반 드로우 구조
            else
            {
                // Normal draw: each arrival takes the grade at the front of the shuffled order and
                // then removes it, so the order is consumed across turns in sequence.
                for (int j = 0; j < numOfUnitsPerTurn[i]; j++)
                {
                    // spawnnum 숫자만큼 메서드 호출하여 만들기
                    CharacterGrade targetGrade = gradeOrderToBeDrawn[0];

                    string targetUName;
                    int nums;
                    // Unique and rare names are removed from their shared pools as they are drawn.
                    // A normal name is only read from the week's copy, so one normal character can
                    // arrive several times.
                    switch (targetGrade)
                    {
                        case CharacterGrade.UNIQUE:
                            nums = UnityEngine.Random.Range(0, strPoolU.Count);
                            targetUName = strPoolU[nums];
                            strPoolU.RemoveAt(nums);
                            break;
                        case CharacterGrade.RARE:
                            nums = UnityEngine.Random.Range(0, strPoolR.Count);
                            targetUName = strPoolR[nums];
                            strPoolR.RemoveAt(nums);
                            break;
                        case CharacterGrade.NORMAL:     // 노멀의 경우는 다수 등장에 문제가 없도록 처리
                        default:
                            nums = UnityEngine.Random.Range(0, strPoolN.Count);
                            targetUName = strPoolN[nums];
                            break;
                    }
                    gradeOrderToBeDrawn.RemoveAt(0);

                    CharacterSpawnData spawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(targetUName), _isFreeMode);
                    AddCharSpawnDataListAndGetSpawnID(spawnData, i + curBeginDay);
                    charSpawnDataList.Add(spawnData);

                    // Every normal-draw arrival starts with the non-visit attribute score; the
                    // fame bonus pass can switch chosen ones to the visit score.
                    spawnData.SetAttrScore_VisitOrNot(false);

                    allSObjAdvs.Add(spawnData);
                }
            }
            spawnTimeTable[i] = charSpawnDataList;
        }

        // Runs once after all turns, over the normal-draw arrivals only and with the whole week's
        // spawn count.
        ApplyMustEnterOnNormalDrawAdvsByFameBonus(allSObjAdvs, spawnNumPerWeek);

        return spawnTimeTable;
    }
    /// <summary>
    /// Marks some normally drawn arrivals as must-visit. The count is the camp's fame percentage of
    /// the week's spawn count plus a difficulty bonus. Arrivals above the fame grade limit are
    /// excluded, one arrival of the top allowed grade is marked first, and the rest are picked at
    /// random.
    /// </summary>
    void ApplyMustEnterOnNormalDrawAdvsByFameBonus(List<CharacterSpawnData> objAdvs, int totalSpawnNum)
    {
        // An empty list returns at once; there is nothing to mark.
        if (objAdvs?.Count == 0)
            return;
        
        // The camp comes from the first arrival, since every entry of one call comes from a single
        // camp's table.
        CampType camp = objAdvs[0].Camp;
        int mustEnterCount = 0;

        (sbyte baseRatio, sbyte grade) = camp == CampType.MOUNTAIN ? InnManagerOnStage.Instance.CampStat_Mou.FameInfos.GetBaseDataForSpawnVisitor : 
                                                                        InnManagerOnStage.Instance.CampStat_Sea.FameInfos.GetBaseDataForSpawnVisitor;
        // A zero base ratio disables the bonus completely, including the difficulty addition.
        if (baseRatio == 0)
            return;
        // The float product is truncated toward zero. For example, 10 arrivals at a base ratio of
        // 15 give 10 * 15 * 0.01 = 1.5, so one must-visit arrival.
        mustEnterCount = (int)((float)totalSpawnNum * (float)baseRatio * 0.01f);

        CharacterGrade limitGrade = (CharacterGrade)grade;

        // NORMAL adds 0 to 2 and HARD adds 1 to 3, since integer Random.Range excludes its upper
        // bound; other difficulties add nothing.
        DifficultyType dif = _isFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
        if (dif == DifficultyType.NORMAL)
        {
            mustEnterCount += UnityEngine.Random.Range(0, 3);
        }
        else if (dif == DifficultyType.HARD)
        {
            mustEnterCount += UnityEngine.Random.Range(1, 4);
        }

        // Reached when the percentage truncates to 0 and the difficulty roll also added 0.
        if (mustEnterCount == 0)
            return;

        // 1 remove high grade than limit
        objAdvs.RemoveAll(x => x.Grade > limitGrade);

        // 2 setup top grade unit first (ex - if limit is rare, set specific rare unit first)
        if (limitGrade == CharacterGrade.UNIQUE)
        { 
            // With a UNIQUE limit, a unique arrival is preferred and a rare one is used only when
            // no unique was drawn.
            var uObjAdvs = objAdvs.FindAll(x => x.Grade == CharacterGrade.UNIQUE);
            if (uObjAdvs.Count == 0) { uObjAdvs = objAdvs.FindAll(x => x.Grade == CharacterGrade.RARE); }
            if (uObjAdvs.Count > 0)
            {
                int nums = UnityEngine.Random.Range(0, uObjAdvs.Count);

                // The chosen arrival leaves the candidate list so the random step below cannot
                // mark it a second time.
                uObjAdvs[nums].SetAttrScore_VisitOrNot(true);

                objAdvs.Remove(uObjAdvs[nums]);
                
                --mustEnterCount;
            }
        }
        else if (limitGrade == CharacterGrade.RARE)
        {
            // With a RARE limit, one rare arrival is marked first when any exists; other limits
            // skip straight to the random step.
            var rObjAdvs = objAdvs.FindAll(x => x.Grade == limitGrade);
            if (rObjAdvs.Count > 0)
            {
                int nums = UnityEngine.Random.Range(0, rObjAdvs.Count);
                rObjAdvs[nums].SetAttrScore_VisitOrNot(true);
                objAdvs.Remove(rObjAdvs[nums]);
                
                --mustEnterCount;
            }
        }

        // Stops when the top-grade pick used up the last candidate.
        if (objAdvs?.Count == 0)
            return;

        // 3 setup random unit after setup top grade unit
        if (mustEnterCount <= 0)
            return;
        
        // Random distinct indices, so no arrival is marked twice. When mustEnterCount is larger
        // than the number of candidates, the loop stops at the list length.
        int[] ranNums = CommonMethods.MakeRandomNumberList(objAdvs.Count, 0);
        for (int i = 0; i < mustEnterCount; ++i)
        {
            if (i >= ranNums.Length)
            {
                Debug.Log("*** [Spawn] Not Enough Adventurers");
                break;
            }

            objAdvs[ranNums[i]].SetAttrScore_VisitOrNot(true);
        }

        return;
    }

    // 캐릭터 등급 순서 정하기
    List<CharacterGrade> SetGradeOrderToBeDrawn(CampType camp, SpawnUnitRatio ratioType, int totalSpawnNum)
    {
        // Builds the grade sequence for one camp's week, totalSpawnNum entries long. Rare and
        // unique counts are capped by what is left in the pools, and the sequence is reordered
        // before it is returned.
        int[] ratio = new int[3] { 0, 0, 0 };
        bool random = false;
        // These counts are local copies of the pool sizes; the pools themselves are not changed
        // here.
        int remainRarePoolNum = (camp == CampType.MOUNTAIN ? _strPoolR_Mou.Count : _strPoolR_Sea.Count);
        int remainUniquePoolNum = (camp == CampType.MOUNTAIN ? _strPoolU_Mou.Count : _strPoolU_Sea.Count);

        CharacterGrade[] gradeOrder = new CharacterGrade[totalSpawnNum];
        List<CharacterGrade> gradeList = new();

        switch(ratioType)
        {
            case SpawnUnitRatio.DEFAULT:                // 8 : 4 : 1
                ratio = new int[3] { 8, 4, 1 };
                random = false;
                break;
            case SpawnUnitRatio.WEEK01:                  // 노멀만 나옴
                ratio = new int[3] { 1, 0, 0 };
                random = false;
                break;
            // 5 : 2 : 0, so this ratio never produces UNIQUE.
            case SpawnUnitRatio.WEEK02:
                ratio = new int[3] { 5, 2, 0 };
                random = false;
                break;
            case SpawnUnitRatio.ALLRANDOM:
            default:
                ratio = new int[3] { 1, 1, 1 };
                random = true;
                break;
        }

        // Free mode never uses this override. In story mode, Item1 is read for SEASIDE and Item2
        // for any other camp.
        bool isNeedSpawnAllUniqueAdvDev;

        if (_isFreeMode)
            isNeedSpawnAllUniqueAdvDev = false;
        else
            isNeedSpawnAllUniqueAdvDev = (camp == CampType.SEASIDE) ? RecordDataManager.Instance.NeedSpawnAllUniqueAdv_Dev.Item1 : RecordDataManager.Instance.NeedSpawnAllUniqueAdv_Dev.Item2;
        
        // Random mode rolls 0 to 2 for each slot and compares the roll to the enum values. A rare
        // roll falls to NORMAL when rares are exhausted, and a unique roll falls to RARE, then to
        // NORMAL.
        if (random == true)
        {
            int tempNums = 0;

            for (int i = 0; i < totalSpawnNum; i++)
            {
                tempNums = UnityEngine.Random.Range(0, 3);
                if (tempNums == (int)CharacterGrade.NORMAL)
                {
                    gradeOrder[i] = CharacterGrade.NORMAL;
                }
                else if (tempNums == (int)CharacterGrade.RARE)
                {
                    if (remainRarePoolNum > 0)
                    {
                        gradeOrder[i] = CharacterGrade.RARE;
                        remainRarePoolNum--;
                    }
                    else
                        gradeOrder[i] = CharacterGrade.NORMAL;
                }
                else if (tempNums == (int)CharacterGrade.UNIQUE)
                {
                    if (remainUniquePoolNum > 0)
                    {
                        gradeOrder[i] = CharacterGrade.UNIQUE;
                        remainUniquePoolNum--;
                    }
                    else if (remainRarePoolNum > 0)
                    {
                        gradeOrder[i] = CharacterGrade.RARE;
                        remainRarePoolNum--;
                    }
                    else
                        gradeOrder[i] = CharacterGrade.NORMAL;
                }
            }
        }
        else
        {
            // Ratio mode works in whole ratio blocks. With 8 : 4 : 1 and 27 arrivals, 27 / 13 = 2
            // blocks give 2 unique and 8 rare. With 1 unique and 5 rares left in the pools, the
            // surplus unique moves to rare (9), which is then capped to 5, leaving 21 normals.
            // Fewer than 13 arrivals gives all normals.
            int totalRatio = ratio.Sum();

            int injungNum = (totalSpawnNum / totalRatio) * ratio[2];
            int specNum = (totalSpawnNum / totalRatio) * ratio[1];

            if (isNeedSpawnAllUniqueAdvDev == false)
            {
                if (injungNum > remainUniquePoolNum)
                {
                    specNum = specNum + (injungNum - remainUniquePoolNum);
                    injungNum = remainUniquePoolNum;
                }
                specNum = specNum > remainRarePoolNum ? remainRarePoolNum : specNum;
            }
            else
            {
                // The dev override takes every remaining unique and caps rare by the pool size.
                injungNum = remainUniquePoolNum;
                specNum = specNum > remainRarePoolNum ? remainRarePoolNum : specNum;
                // This caps rare at totalSpawnNum minus itself: with 10 arrivals and 8 rares, 10 -
                // 8 = 2 is smaller, so rare becomes 2.
                specNum = (totalSpawnNum - specNum) < specNum ? (totalSpawnNum - specNum) : specNum;

                Debug.Log($"### Spawn All Spawnable Unique Adv({camp})  : U[{injungNum:D2}] R[{specNum:D2}] N[{(totalSpawnNum - injungNum - specNum):D2}] (ALL {totalSpawnNum:D2}) ###");
            }

            // Slots are filled as uniques, then rares, then normals, and the reorder below
            // scatters them.
            for (int i = 0; i < injungNum; i++)
                gradeOrder[i] = CharacterGrade.UNIQUE;
            for (int i = injungNum; i < injungNum + specNum; i++)
                gradeOrder[i] = CharacterGrade.RARE;
            for (int i = injungNum + specNum; i < totalSpawnNum; i++)
                gradeOrder[i] = CharacterGrade.NORMAL;
        }

        // The grades are copied in the order given by the index list from MakeRandomNumberList.
        int[] randNumsForGrade = CommonMethods.MakeRandomNumberList(totalSpawnNum);
        for (int i = 0; i < totalSpawnNum; i++)
        {
            gradeList.Add(gradeOrder[randNumsForGrade[i]]);
        }
        return gradeList;
    }

    // 턴 별 유닛 숫자 설정
    int[] SetNumOfUnitsPerTurn(SpawnType spawnType, int totalSpawnNum)
    {
        // Spreads the total round-robin over the spawn window, starting each pass at turn 0. 7
        // arrivals over 3 turns gives [3, 2, 2] before shuffling. The counts are then shuffled and
        // copied into an array as long as the whole table, with zeros beyond the spawn window.
        int maxRangeForTimeTable = _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength;
        // Free mode spawns across the whole week, while story mode is limited to SpawnTurnLength
        // turns.
        int maxSpawnRange = _isFreeMode ? maxRangeForTimeTable : StageManager.Instance.SpawnTurnLength;
        int[] spawnTimeTable = new int[maxRangeForTimeTable];
        int[] numOfUnitsPerTurn = new int[maxSpawnRange];

        while (totalSpawnNum > 0)
        {
            for (int i = 0; i < maxSpawnRange; i ++)
            {
                numOfUnitsPerTurn[i]++;
                totalSpawnNum--;
                if (totalSpawnNum == 0)
                    break;
            }
        }

        // Shuffles in place; the returned array is the same object, so the result is not needed.
        ShuffleArray<int>(numOfUnitsPerTurn);

        for (int i = 0; i < spawnTimeTable.Length; i++)
        {
            if (i < numOfUnitsPerTurn.Length)
                spawnTimeTable[i] = numOfUnitsPerTurn[i];
            else
                spawnTimeTable[i] = 0;
        }

        return spawnTimeTable;
    }

    // camp 별 특수 스폰 정보 가져오기
    Dictionary<int, (string[] unitList, string minMax, string mse)> GetSpecSpawnInfo(CampType camp)
    {
        // Returns null when the stage does not use spec events, or when it has no SPAWN rows for
        // this camp. Otherwise it maps each TargetTurn to its names, value1 and value2. When
        // several rows share a turn, the first is kept and the rest are logged.
        WeekInitData stageData = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        if (stageData.useSpecEvent == true)
        {
            var curStageSpecData = TableDataManager.Instance.FindStageSpecEventDatas(stageData.uName);
            if (curStageSpecData == null)
                return null;

            var curStageSpecSpawnData = curStageSpecData.FindAll(x => x.eventType == StageEventType.SPAWN && x.campType == camp);  // 세팅 정보가 있는지 검토하기
            if (curStageSpecSpawnData == null || curStageSpecSpawnData.Count == 0)
                return null;
            
            Dictionary<int, (string[] unitList, string minMax, string mse)> result = new();
            for (int i = 0; i < curStageSpecSpawnData.Count; i++)
            {
                if (result.Keys.Contains(curStageSpecSpawnData[i].TargetTurn))
                    Debug.Log($"Already Inculde SpawnData...");
                else
                    result.Add(curStageSpecSpawnData[i].TargetTurn, (curStageSpecSpawnData[i].TargetObjNames, curStageSpecSpawnData[i].value1, curStageSpecSpawnData[i].value2));
            }

            return result;
        }
        
        return null;
    }

    // 강제 입장자 세팅하기
    // 초기화 라인에서 지정하지 않고 스토리 진행에서 해당 캐릭터가 당일 스폰되지 않은 경우 강제 입장자로 설정하도록 MSE 등록하여 사용
    public void SetCharacterBeMustVisit(string[] spawnIDsToSpawn, int targetTurn, string mseUName = "mse_noSkill_wantsToEnter_00")
    {
        // Reserves the given move-skill effect on each listed spawn data, found by spawn ID in the
        // master list. The first unknown ID ends the call, and reservations already made for
        // earlier IDs stay in place.
        if (spawnIDsToSpawn == null)
        {
            Debug.Log("Error - Invaild Data");
            return;
        }

        for(int i = 0; i < spawnIDsToSpawn.Length; i++)
        {
            // The master list is searched, so spawn data trimmed out of the timetables by quick
            // load can still be found here.
            CharacterSpawnData targetSpwanData = _allCharSpawnData.Find(x => x.SpawnID == spawnIDsToSpawn[i]);
            if (targetSpwanData == null)
            { 
                Debug.Log("Error - Invaild Data");
                return;
            }

            var mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);

            targetSpwanData.ReserveMSEDataWhenSpawn(mseData);
        }
    }

    // 강제 퀘스트 유닛 세팅하기
    public string[] AddCharactersToSpawnTimeTableByQuest(int targetTurn, string lowDataUnit, CampType campInfoToSpawn)
    {
        // Splits the token string, decodes each token into a uName (drawing keyword grades from
        // the pools, removing named rare and unique characters), and places each in the timetable
        // from targetTurn onward. Returns null on the first unknown name, while earlier tokens
        // stay added. A slot left null in the result means no turn had a free lane.
        string[] spawnCharacterIDs = new string[0];

        if (lowDataUnit == null)
        {
            Debug.Log("Error - Invalid UnitInfo");
            return null;
        }
        if (campInfoToSpawn == CampType.NONE || campInfoToSpawn == CampType.INN)
        {
            Debug.Log("Error - Invalid CampInfo");
            return null;
        }


        spawnCharacterIDs = lowDataUnit.Split(DIConstants.SeparatorForSpawnID);
        for(int i = 0; i < spawnCharacterIDs.Length; i++)
        {
            // Decoding runs for every token before any is placed, so pool removals for all tokens
            // take effect even when a later token turns out invalid.
            string convertedUName = DecodeSpawnTargetStringToUName(spawnCharacterIDs[i], campInfoToSpawn);
            spawnCharacterIDs[i] = convertedUName;
        }

        string[] result = new string[spawnCharacterIDs.Length];
        for(int i = 0; i < spawnCharacterIDs.Length; i++)
        {
            // 캐릭터 기본 데이터를 넘겨준다.
            CharacterData baseData = TableDataManager.Instance.FindCharacterData(spawnCharacterIDs[i]);
            if (baseData == null)
            {
                Debug.Log("Error - Invalid uName");
                return null;
            }

            // AddCharacterToSpawnTimeTable returns "" when no turn up to the last had room, and
            // that result slot then stays null.
            string spawnID = AddCharacterToSpawnTimeTable(targetTurn, baseData);
            if (spawnID != "")
                result[i] = spawnID;
        }
              
        return result;
    }

    // 캐릭터 스폰 타임 테이블에 추가하기
    public string[] AddCharactersToSpawnTimeTable(int targetTurn, string lowDataUnit, CampType campInfoToSpawn)
    {
        // Same steps as AddCharactersToSpawnTimeTableByQuest; the two bodies match and should
        // change together.
        string[] spawnCharacterIDs = new string[0];

        if (lowDataUnit == null)
        {
            Debug.Log("Error - Invalid UnitInfo");
            return null;
        }
        if (campInfoToSpawn == CampType.NONE || campInfoToSpawn == CampType.INN)
        {
            Debug.Log("Error - Invalid CampInfo");
            return null;
        }


        spawnCharacterIDs = lowDataUnit.Split(DIConstants.SeparatorForSpawnID);
        for(int i = 0; i < spawnCharacterIDs.Length; i++)
        {
            string convertedUName = DecodeSpawnTargetStringToUName(spawnCharacterIDs[i], campInfoToSpawn);
            spawnCharacterIDs[i] = convertedUName;
        }

        string[] result = new string[spawnCharacterIDs.Length];
        for(int i = 0; i < spawnCharacterIDs.Length; i++)
        {
            // 캐릭터 기본 데이터를 넘겨준다.
            CharacterData baseData = TableDataManager.Instance.FindCharacterData(spawnCharacterIDs[i]);
            if (baseData == null)
            {
                Debug.Log("Error - Invalid uName");
                return null;
            }

            string spawnID = AddCharacterToSpawnTimeTable(targetTurn, baseData);
            if (spawnID != "")
                result[i] = spawnID;
        }
              
        return result;
    }
    /// <summary>
    /// Places one new arrival on the first turn from targetTurnCount (1-based) with fewer entries
    /// than lanes per row. Returns its spawn ID, or "" when every turn to the end is full.
    /// </summary>
    string AddCharacterToSpawnTimeTable(int targetTurnCount, CharacterData baseData)
    {
        CharacterSpawnData tempSpawnData;
        string spawnID = "";
        int curExceedingCount = 0;
        bool isSearching = true;
        int maxSpawnLane = -1, maxTurn = 0, curBeginDay;

        // Lanes per row on the first row set how many arrivals one turn can hold.
        maxSpawnLane = StageTileConfig.Instance.numOfTilesPerRow[0];

        if (_isFreeMode)
        {
            maxTurn = FM_StageManager.Instance.TurnLenOnWeek;
            // The free-mode ID day is (week - 1) * weekLength + turn. For week 2, 7-turn weeks and
            // turn 4, that gives 7 + 4 = 11, the same day MakeCharSpawnDataList assigns to that
            // turn.
            curBeginDay = (FM_StageManager.Instance.CurWeek-1) * FM_StageManager.Instance.TurnLenOnWeek;
        }
        else
        {
            maxTurn = StageManager.Instance.WholeTurnLength;
            curBeginDay = 0;
        }
        
        
        var timetable = (baseData.camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside);
        int closedTurn = 0;
        while (isSearching)
        {
            // closedTurn is 1-based, so the slot index is closedTurn - 1.
            closedTurn = targetTurnCount + curExceedingCount;          // 입력을 1턴부터 하기에 소비턴에서 -1 해줌

            if (closedTurn > maxTurn) break;

            // A full turn moves the search one turn later, while a null slot counts as empty. With
            // 5 lanes, a target of 3 where turn 3 holds 5 entries and turn 4 holds 2 lands on turn
            // 4.
            if ((timetable[closedTurn - 1]?.Count??0) >= maxSpawnLane)
            {
                curExceedingCount++;
                continue;
            }
            
            curBeginDay += closedTurn;

            tempSpawnData = new CharacterSpawnData(baseData, _isFreeMode);
            spawnID = AddCharSpawnDataListAndGetSpawnID(tempSpawnData, curBeginDay);
            timetable[closedTurn-1].Add(tempSpawnData);
            
            isSearching = false;
        }
        return spawnID;
    }
    /// <summary>
    /// Draws a name for a grade and camp. Normal, legendary and random all read the normal pool
    /// without removing anything. Rare removes its pick, and falls back to normal when the pool is
    /// empty. Unique removes its pick and falls back to rare, then normal. Returns "" when the
    /// normal pool is empty or the camp is neither mountain nor seaside.
    /// </summary>
    string DrawUNameInSpawnPool(CharacterGrade grade, CampType campType)
    {
        // 등급에 따라 다 다른 풀에서 꺼내 충원시킴
        string targetUName = "";

        if (grade == CharacterGrade.NORMAL || grade == CharacterGrade.LEGENDARY || grade == CharacterGrade.RANDOM_OnlyForSpawn)
        {
            if (campType == CampType.MOUNTAIN)
                targetUName = (_strPoolN_Mou?.Count??0) == 0 ? "" : _strPoolN_Mou[UnityEngine.Random.Range(0, _strPoolN_Mou.Count)];
            else if (campType == CampType.SEASIDE)
                targetUName = (_strPoolN_Sea?.Count??0) == 0 ? "" : _strPoolN_Sea[UnityEngine.Random.Range(0, _strPoolN_Sea.Count)];
        }
        else if (grade == CharacterGrade.RARE)
        {
            if (campType == CampType.MOUNTAIN)
            {
                if (_strPoolR_Mou.Count == 0)
                {
                    return DrawUNameInSpawnPool(CharacterGrade.NORMAL, campType);
                }
                else
                {
                    // Remove by value takes out the first equal string, which is the drawn name.
                    targetUName = (_strPoolR_Mou?.Count??0) == 0 ? "" : _strPoolR_Mou[UnityEngine.Random.Range(0, (_strPoolR_Mou?.Count??0))];
                    _strPoolR_Mou.Remove(targetUName);
                }
            }
            else if (campType == CampType.SEASIDE)
            {
                if (_strPoolR_Sea.Count == 0)
                {
                    return DrawUNameInSpawnPool(CharacterGrade.NORMAL, campType);
                }
                else
                {
                    targetUName = (_strPoolR_Sea?.Count??0) == 0 ? "" : _strPoolR_Sea[UnityEngine.Random.Range(0, (_strPoolR_Sea?.Count??0))];
                    _strPoolR_Sea.Remove(targetUName);
                }
            }
        }
        else if (grade == CharacterGrade.UNIQUE)
        {
            if (campType == CampType.MOUNTAIN)
            {
                if (_strPoolU_Mou.Count == 0)
                {
                    return DrawUNameInSpawnPool(CharacterGrade.RARE, campType);
                }
                else
                {
                    targetUName = (_strPoolU_Mou?.Count??0) == 0 ? "" : _strPoolU_Mou[UnityEngine.Random.Range(0, (_strPoolU_Mou?.Count??0))];
                    _strPoolU_Mou.Remove(targetUName);
                }
            }
            else if (campType == CampType.SEASIDE)
            {
                if (_strPoolU_Sea.Count == 0)
                {
                    return DrawUNameInSpawnPool(CharacterGrade.RARE, campType);
                }
                else
                {
                    targetUName = (_strPoolU_Sea?.Count??0) == 0 ? "" : _strPoolU_Sea[UnityEngine.Random.Range(0, (_strPoolU_Sea?.Count??0))];
                    _strPoolU_Sea.Remove(targetUName);
                }
            }
        }

        return targetUName;
    }
    /// <summary>
    /// Appends first and then numbers, so the first spawn data gets count 1, the second count 2,
    /// and so on.
    /// </summary>
    string AddCharSpawnDataListAndGetSpawnID(CharacterSpawnData charSpawnData, int turnCountForID)
    {
        _allCharSpawnData.Add(charSpawnData);
        return charSpawnData.SetSpawnID(turnCountForID, _allCharSpawnData.Count);
    }

    // 등급 키워드면 풀에서 뽑고, 캐릭터 이름이면 해당 캐릭터를 풀에서 제외한다.
    string DecodeSpawnTargetStringToUName(string lowData, CampType campInfoToSpawn)
    {
        // Grade keywords are matched without regard to case and draw from the pools. Anything else
        // is treated as a uName: if the table lists it as rare or unique, it leaves that camp's
        // pool. The name is returned in its original casing, and unknown names are returned
        // unchanged.
        string result = "";
        switch(lowData.ToLower())
        {
            case "normal":
                result = DrawUNameInSpawnPool(CharacterGrade.NORMAL, campInfoToSpawn);
                break;
            case "rare":
                result = DrawUNameInSpawnPool(CharacterGrade.RARE, campInfoToSpawn);
                break;
            case "unique":
                result = DrawUNameInSpawnPool(CharacterGrade.UNIQUE, campInfoToSpawn);
                break;
            case "legendary":
                result = DrawUNameInSpawnPool(CharacterGrade.LEGENDARY, campInfoToSpawn);
                break;
            case "random":
                result = DrawUNameInSpawnPool(CharacterGrade.RANDOM_OnlyForSpawn, campInfoToSpawn);
                break;
            default:
                switch(TableDataManager.Instance.FindCharacterData(lowData)?.grade)
                {
                    case CharacterGrade.RARE:
                        if (campInfoToSpawn == CampType.MOUNTAIN)
                        {
                            _strPoolR_Mou.Remove(lowData);
                        }
                        else if (campInfoToSpawn == CampType.SEASIDE)
                        {
                            _strPoolR_Sea.Remove(lowData);
                        }
                        break;
                    case CharacterGrade.UNIQUE:
                        if (campInfoToSpawn == CampType.MOUNTAIN)
                        {
                            _strPoolU_Mou.Remove(lowData);
                        }
                        else if (campInfoToSpawn == CampType.SEASIDE)
                        {
                            _strPoolU_Sea.Remove(lowData);
                        }
                        break;
                }
                result = lowData;
                break;
        }

        return result;
    }

    /// <summary>
    /// Recreates the characters saved for dayIndex. Each saved unit stat is matched to master-list
    /// spawn data by spawn ID and rebuilt on its saved row and lane tile. A missing save list does
    /// nothing, and unmatched IDs are logged and skipped.
    /// </summary>
    public void CreateCharactersWhenQuickLoad(int dayIndex)
    {
        SaveInfo_UnitStat[] loadedUnitList = _isFreeMode ? 
                                                StageSaveManager.Instance.QuickLoadUnitStats(dayIndex) : 
                                                RecordDataManager.Instance.QuickLoadUnitStats(dayIndex);
        if (loadedUnitList == null)
        {
            return;
        }

        for (int i = 0; i < loadedUnitList.Length; i++)
        {
            CharacterSpawnData findedSpawnData = _allCharSpawnData.Find(x => x.SpawnID == loadedUnitList[i].spawnID);
            
            if (findedSpawnData == null)
            {
                Debug.Log("Failed to find " + loadedUnitList[i].spawnID);
                continue;
            }
            

            Tile curTile = _isFreeMode ? FM_StageManager.Instance.fmTileMap.GetTile(findedSpawnData.Camp, loadedUnitList[i].curTilePosRow, loadedUnitList[i].curTilePosLane)
                                        : StageManager.Instance.tileMap.GetTile(findedSpawnData.Camp, loadedUnitList[i].curTilePosRow, loadedUnitList[i].curTilePosLane);

            CharacterInStage instantAdv = CharacterCreator.CreateCharacterWhenQuickLoad(new CharacterInitialInfo 
                                                                                        { spawnData = findedSpawnData, 
                                                                                        tile = curTile, 
                                                                                        scale = Vector3.one * 0.3f }, 
                                                                                        loadedUnitList[i]);
            
            // The character is recorded on its tile as if it had just stopped moving there.
            curTile.RecordCharacterWhenStopMoving(instantAdv);
        }
    }

    /// <summary>
    /// The flag is read at call time and nothing is rebuilt when it changes, so set it before
    /// building pools or timetables.
    /// </summary>
    public void SetFreeModeFlag(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
    }
    /// <summary>
    /// Places one preplaced unit from stage init data, ignoring other object types and a null tile.
    /// objName is decoded like spawn tokens, so a grade keyword draws from the pools and a rare or
    /// unique name leaves them. value1 gives an optional attribute range and value2 optional
    /// move-skill effects.
    /// </summary>
    public void PlaceInitialCharacterOnTile(StageInitPosData baseInitData, Tile targetTile)
    {
        if (baseInitData.objectType != StageObjType.UNIT || targetTile == null)
            return;

        if (_allCharSpawnData == null)
            _allCharSpawnData = new();

        CharacterData baseData = new CharacterData();
        CharacterSpawnData tempSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(DecodeSpawnTargetStringToUName(baseInitData.objName, 
                                                                                                            baseInitData.campType)), _isFreeMode);
        string[] range;

        int[] totalPointRangeInt = new int[2] { 0, 0 };

        // Marks this spawn data so no spawn path is computed for it.
        tempSpawnData.SetToDoNotCalcuateSpawnPath();
        // It joins the master list with 0 as its turn value, but it is placed in neither
        // timetable.
        AddCharSpawnDataListAndGetSpawnID(tempSpawnData, 0);


        // 어트리뷰트 스코어 세팅
        if (baseInitData.value1 != "" && baseInitData.value1 != null)
        {
            range = baseInitData.value1.Split(DIConstants.SeparatorChar);
            totalPointRangeInt[0] = int.Parse(range[0]);
            totalPointRangeInt[1] = int.Parse(range[1]);

            // The range is inclusive at both ends and order-independent: values 70 and 30 give
            // Random.Range(30, 71), so 30 to 70. int.Parse throws on a non-numeric bound.
            tempSpawnData.SetAttrScore(UnityEngine.Random.Range(Math.Min(totalPointRangeInt[0], totalPointRangeInt[1]), 
                                                                Math.Max(totalPointRangeInt[0], totalPointRangeInt[1]) + 1));
        }

        // 세팅된 관계의 mse 추가설정
        if (!string.IsNullOrEmpty(baseInitData.value2))
        {
            string[] mses = baseInitData.value2.Split(DIConstants.SeparatorChar);
            for(int i = 0; i < mses.Length; i ++)
            {
                var findMoveSkillEffectData = TableDataManager.Instance.FindMoveSkillEffectData(mses[i]);
                if (findMoveSkillEffectData != null)
                    tempSpawnData.ReserveMSEDataWhenSpawn(findMoveSkillEffectData);
            }
        }
        
        CharacterInStage instantAdv = CharacterCreator.CreateCharacter(new CharacterInitialInfo 
                                                                        { spawnData = tempSpawnData, 
                                                                        tile = targetTile, 
                                                                        scale = Vector3.one * 0.3f });
        targetTile.RecordCharacterWhenStopMoving(instantAdv);
    }

    
    /// <summary>
    /// Free-mode preplacement: a normal name drawn for the tile's camp, no spawn path, and an
    /// attribute score from 30 to 70 inclusive.
    /// </summary>
    public void PlaceInitialCharacterOnTile_FM(Tile targetTile)
    {
        if (_allCharSpawnData == null)
            _allCharSpawnData = new();

        CharacterData baseData = new CharacterData();
        CharacterSpawnData tempSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(DecodeSpawnTargetStringToUName("normal", 
                                                                                                            targetTile.camp)), _isFreeMode);
        tempSpawnData.SetToDoNotCalcuateSpawnPath();
        AddCharSpawnDataListAndGetSpawnID(tempSpawnData, 0);
        tempSpawnData.SetAttrScore(UnityEngine.Random.Range(30, 71));

        CharacterInStage instantAdv = CharacterCreator.CreateCharacter(new CharacterInitialInfo 
                                                                        { spawnData = tempSpawnData, 
                                                                        tile = targetTile, 
                                                                        scale = Vector3.one * 0.3f });
        targetTile.RecordCharacterWhenStopMoving(instantAdv);
    }

    // 캐릭터 이름과 스폰 시도 시작, 끝값을 주면 해당시간 내에 가장 가까이 등장할 캐릭터 1명을 SpawnData 형식으로 준다.
    public CharacterSpawnData FindCharSpawnData(CharacterData charData, int startTurnCount, int endTurnCount, bool isSpecificNormal = false)
    {
        // Searches 1-based turns startTurnCount through endTurnCount inclusive, and rejects ranges
        // outside 1 up to the spawn window. A rare, unique or specific normal returns the earliest
        // match. A generic normal returns a random choice among the turns where it appears.
        int maxRangeForTimeTable = _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.SpawnTurnLength;
        if (charData == null || startTurnCount < 1 || startTurnCount > endTurnCount || endTurnCount > maxRangeForTimeTable)
        {
            Debug.Log("Error - Invaild Data");
            return null;
        }

        CharacterSpawnData result = null;
        List<CharacterSpawnData> saveList_forNormal = new();

        var timeTable = (charData.camp == CampType.MOUNTAIN) ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;
        for (int i = startTurnCount -1; i < endTurnCount; i ++)
        {
            
            // 인수로 넘겨준 캐릭터를 스폰 정보에서 찾는다.
            result = timeTable[i].Find(x => x.UName == charData.uName);

            // Find returns only the first matching entry of a turn, so each turn adds at most one
            // candidate to the normal list.
            if (result != null)
            {
                if (charData.grade == CharacterGrade.NORMAL && isSpecificNormal == false)
                {
                    saveList_forNormal.Add(result);
                }
                else
                    return result;
            }
        }

        // Without this step, result would hold whatever the last scanned turn produced, which is
        // null when the final turn has no match.
        if (saveList_forNormal.Count > 0)
        {
            int ranIndex = UnityEngine.Random.Range(0, saveList_forNormal.Count);
            result = saveList_forNormal[ranIndex];
        }
        
        return result;
    }
    // 캐릭터 등록번호로 스폰 인포 찾기
    public CharacterSpawnData FindCharSpawnDataWithSpawnID(string spawnID)
    {
        // Only the timetables are searched, forest before seaside, so spawn data trimmed by quick
        // load or preplaced units are not found here.
        CharacterSpawnData result;
        for(int i = 0; i < _spawnTimeTable_Forest.Length; i++)
        {
            result = _spawnTimeTable_Forest[i].Find(x => x.SpawnID == spawnID);
            if (result != null)
                return result;
        }

        for(int i = 0; i < _spawnTimeTable_Seaside.Length; i++)
        {
            result = _spawnTimeTable_Seaside[i].Find(x => x.SpawnID == spawnID);
            if (result != null)
                return result;
        }

        return null;
    }

    // 현재 턴에 나타나는 캐릭터들을 실제 생성하여 맵 tile 에 배치시킨다.
    public void SpawnCharactersOnThisTurn()
    {
        // The current turn is 1-based, so slot closeDay - 1 holds this turn's arrivals. Each
        // camp's arrivals get distinct lanes. If any arrival has a reserved effect whose support
        // type cancels spawning, the camera tilts after all characters are created.
        int closeDay;
        if (_isFreeMode)
        {
            closeDay = FM_StageManager.Instance.TurnCountOnWeek;
        }
        else
        {
            closeDay = StageManager.Instance.TurnCount;
        }

        bool flag_cancelSpawn = false;

        // 산
        if (_spawnTimeTable_Forest[closeDay - 1].Count > 0)
        {
            // starts[i] is the lane for the i-th arrival. The slot may not hold more entries than
            // there are lanes, since the lanes are drawn without repeats.
            int[] starts = DrawSpawnLanes(_spawnTimeTable_Forest[closeDay - 1].Count, StageTileConfig.Instance.numOfTilesPerRow[0]);            
            
            for(int i = 0; i < _spawnTimeTable_Forest[closeDay - 1].Count; i ++)
            {
                Tile spawnTile = _isFreeMode ? FM_StageManager.Instance.fmTileMap.GetSpawnTile(CampType.MOUNTAIN, starts[i])
                                             : StageManager.Instance.tileMap.GetSpawnTile(CampType.MOUNTAIN, starts[i]);
                
                CharacterInitialInfo initData = new CharacterInitialInfo
                {
                    spawnData = _spawnTimeTable_Forest[closeDay - 1][i],
                    tile = spawnTile,
                    scale = Vector3.one * 0.3f
                };

                // The check scans the whole slot but runs only until the flag is set; it never
                // stops creation, it only triggers the camera tilt at the end.
                if (flag_cancelSpawn == false)
                {
                    foreach(var asd in _spawnTimeTable_Forest[closeDay - 1])
                    {
                        foreach(var msedata in asd.BeAddMSEbaseDataList)
                        {
                            var findSupFxData = TableDataManager.Instance.FindSupportEffectData(msedata.supFxName);
                            if (findSupFxData != null && findSupFxData.supportType == SupportType.U_CANCEL_SPAWN)
                            {
                                flag_cancelSpawn = true;
                                break;
                            }
                        }
                        if (flag_cancelSpawn == true)
                            break;
                    }
                }

                CharacterCreator.CreateCharacter(initData);
            }
        }

        // 바다
        if (_spawnTimeTable_Seaside[closeDay - 1].Count > 0)
        {
            // A cancel effect already found among the forest arrivals also skips this scan,
            // because the flag is shared.
            int[] starts = DrawSpawnLanes(_spawnTimeTable_Seaside[closeDay - 1].Count, StageTileConfig.Instance.numOfTilesPerRow[0]);
            
            for(int i = 0; i < _spawnTimeTable_Seaside[closeDay - 1].Count; i ++)
            {
                Tile spawnTile = _isFreeMode ? FM_StageManager.Instance.fmTileMap.GetSpawnTile(CampType.SEASIDE, starts[i])
                                             : StageManager.Instance.tileMap.GetSpawnTile(CampType.SEASIDE, starts[i]);

                CharacterInitialInfo initData = new CharacterInitialInfo
                {
                    spawnData = _spawnTimeTable_Seaside[closeDay - 1][i],
                    tile = spawnTile,
                    scale = Vector3.one * 0.3f
                };
                
                if (flag_cancelSpawn == false)
                {
                    foreach(var asd in _spawnTimeTable_Seaside[closeDay - 1])
                    {
                        foreach(var msedata in asd.BeAddMSEbaseDataList)
                        {
                            var findSupFxData = TableDataManager.Instance.FindSupportEffectData(msedata.supFxName);
                            if (findSupFxData != null && findSupFxData.supportType == SupportType.U_CANCEL_SPAWN)
                            {
                                flag_cancelSpawn = true;
                                break;
                            }
                        }
                        if (flag_cancelSpawn == true)
                            break;
                    }
                }

                CharacterCreator.CreateCharacter(initData);
            }
        }

        if (flag_cancelSpawn)
            CommonMethods.TiltCameraToRow(1);
    }

    /// <summary>
    /// Picks count distinct lanes from 0 to maxLane - 1. Each pick takes the last live entry into
    /// its place and shrinks the range. With maxLane 4, picking index 1 returns lane 1 and leaves
    /// [0, 3, 2] for the next pick.
    /// </summary>
    int[] DrawSpawnLanes(int count, int maxLane)
    {
        int[] result = new int[count];
        int[] arr = Enumerable.Range(0, maxLane).ToArray();

        int pickedIdx;
        int convertedLen = maxLane;

        for (int i = 0; i < count; i ++)            
        {
            pickedIdx = UnityEngine.Random.Range(0, convertedLen);
            result[i] = arr[pickedIdx];
            arr[pickedIdx] = arr[--convertedLen];
        }

        return result;
    }

    /// <summary>
    /// Makes array.Length random pair swaps in place and returns the same array.
    /// </summary>
    T[] ShuffleArray<T>(T[] array)
    {
        int randomIndex1;
        int randomIndex2;
        T temp;

        for (int i = 0; i < array.Length; i++)
        {
            randomIndex1 = UnityEngine.Random.Range(0, array.Length);
            randomIndex2 = UnityEngine.Random.Range(0, array.Length);
            temp = array[randomIndex1];
            array[randomIndex1] = array[randomIndex2];
            array[randomIndex2] = temp;
        }

        return array;
    }


    /// <summary>
    /// Writes one string per turn with the slot's spawn IDs joined by SeparatorChar, and "" for an
    /// empty or null slot. This is the format the continue and quick-load paths split.
    /// </summary>
    public string[] GetSpawnIDsPerTurn(CampType camp)
    {
        var table = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;
        string[] result = new string[table.Length];

        for(int i = 0; i < table.Length; i ++)
        {
            var curSpawnData = table[i];
            string tempStr = "";

            if (curSpawnData != null && curSpawnData.Count > 0)
            {
                for (int j = 0; j < curSpawnData.Count; j++)
                {
                    if (j != 0)
                        tempStr += DIConstants.SeparatorChar;
                    tempStr += curSpawnData[j].SpawnID;
                }
            }

            result[i] = tempStr;
        }

        return result;
    }


    // 여관의 지원 효과에 따라 현재 턴의 스폰 타임 테이블에 강제 입장자를 추가한다.
    public void AddCharactersToSpawnTimeTableBySupEffectOnInn()
    {
        // Adds arrivals on the current turn, or the next turn with a free lane, for inn support
        // effects marked as spawn-related. Each Param must split into exactly three parts: count,
        // grade keyword and move-skill-effect name; any other shape is ignored.
        var tempSupFxs = InnManagerOnStage.Instance.SupFXsOnInn.FindAll(x => x.IsRelatedSpawn == true);
        if (tempSupFxs == null || tempSupFxs.Count == 0)
            return;
        int closeDay;

        if (_isFreeMode)
        {
            closeDay = FM_StageManager.Instance.TurnCountOnWeek;
        }
        else
        {
            closeDay = StageManager.Instance.TurnCount;
        }
        
        foreach(var supfx in tempSupFxs)
        {
            var splitParams = supfx.Param.Split(DIConstants.SeparatorChar);
            if (splitParams.Length == 3)
            {
                int count = CommonMethods.ConvertScopeStrParamToInt(splitParams[0]);
                // 등급키워드 처리
                CharacterGrade grade;
                // The keyword is upper-cased because Enum.IsDefined compares case-sensitively.
                // "rare" becomes "RARE" and matches, but "RANDOM_OnlyForSpawn" becomes
                // "RANDOM_ONLYFORSPAWN", which matches no member and falls back to NORMAL.
                if (Enum.IsDefined(typeof(CharacterGrade), splitParams[1].ToUpper()))
                    grade = (CharacterGrade)Enum.Parse(typeof(CharacterGrade), splitParams[1].ToUpper());
                else
                    grade = CharacterGrade.NORMAL;
                

                var camp = supfx.RelatedCamp;

                if (camp == CampType.MOUNTAIN || camp == CampType.SEASIDE)
                {
                    for(int i = 0; i < count; i ++)
                    {
                        // 기본 데이터 뽑아 캐릭터 스폰 정보로 만들기
                        string targetUName = DrawUNameInSpawnPool(grade, camp);
                        var curCharData = TableDataManager.Instance.FindCharacterData(targetUName);

                        // When no turn has room, the ID is "" and the lookup below finds nothing.
                        // The drawn rare or unique name still stays out of its pool.
                        string spawnID = AddCharacterToSpawnTimeTable(closeDay, curCharData);

                        CharacterSpawnData curSpawnData = _allCharSpawnData.Find(x => x.SpawnID == spawnID);
                        if (curSpawnData == null)
                        {
                            Debug.Log("Error - Invalid character spawnData");
                            continue;
                        }

                        // spawnData 의 MSE 세팅
                        var curMseData = TableDataManager.Instance.FindMoveSkillEffectData(splitParams[2]);
                        if (curMseData != null)
                        {
                            curSpawnData.ReserveMSEDataWhenSpawn(curMseData);
                        }
                        else
                            Debug.Log("Error - Invalid MoveSkillEffect uName");

                        // This one effect name also reserves a quest mark on the arrival, for the
                        // quest found by its fixed uName.
                        if (curMseData != null && curMseData.uName == "mse_pioneerFest_wantsToEnter_01")
                        {
                            var curQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
                            curSpawnData.ReserveQuestMarkWhenSpawn(curQuest);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Counts rare and unique entries across all turns of the camp's timetable. INN sums both
    /// camps, and NONE or any other camp gives 0.
    /// </summary>
    public int GetTotalUnitCount_RarePlus(CampType camp)
    {
        switch(camp)
        {
            case CampType.MOUNTAIN:
                return GetTotalUnitCount(CharacterGrade.RARE, camp) + GetTotalUnitCount(CharacterGrade.UNIQUE, camp);
                
            case CampType.SEASIDE:
                return GetTotalUnitCount(CharacterGrade.RARE, camp) + GetTotalUnitCount(CharacterGrade.UNIQUE, camp);
                
            case CampType.INN:
                return GetTotalUnitCount(CharacterGrade.RARE, CampType.MOUNTAIN) + GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.MOUNTAIN) +
                            GetTotalUnitCount(CharacterGrade.RARE, CampType.SEASIDE) + GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.SEASIDE);

            case CampType.NONE:
            default:
                return 0;
                
        }

    }

    /// <summary>
    /// Counts normal entries the same way, with INN again summing both camps.
    /// </summary>
    public int GetTotalUnitCount_Normal(CampType camp)
    {
        switch(camp)
        {
            case CampType.MOUNTAIN:
                return GetTotalUnitCount(CharacterGrade.NORMAL, camp);
                
            case CampType.SEASIDE:
                return GetTotalUnitCount(CharacterGrade.NORMAL, camp);
                
            case CampType.INN:
                return GetTotalUnitCount(CharacterGrade.NORMAL, CampType.MOUNTAIN) + 
                        GetTotalUnitCount(CharacterGrade.NORMAL, CampType.SEASIDE);

            case CampType.NONE:
            default:
                return 0;
        }
    }

    /// <summary>
    /// Counts the entries of one grade across every turn slot of the camp's timetable. Entries
    /// removed by quick-load trimming are not counted.
    /// </summary>
    int GetTotalUnitCount(CharacterGrade grade, CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
            return 0;

        int result = 0;

        var timeTables = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;
        foreach(var timeTable in timeTables)
        {
            result += timeTable.FindAll(x => x.Grade == grade).Count();
        }
        return result;
    }
}

/*
 * Keeps an in-memory autosave slot for each stage day and fills a day's slot by copying the
 * current state out of the stage, skill, inn, character, spawn, happening, quest and monthly-goal
 * managers. The main stage gets five slots and free mode gets two. InitStageRecordData or
 * InitStageSaveDataWhenContinue must run first to allocate the slots. After that, SaveStageData
 * takes a snapshot of one day, and the QuickLoad getters return that day's stored pieces to the
 * loading code. Some SetSaveInfo methods write element by element into fixed-size arrays that the
 * Init helpers preallocate, while others replace their array on every save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// A plain class rather than a Unity component, reached only through the lazily created Instance.
/// The slot array is the only state it keeps between calls.
/// </summary>
public class StageSaveManager
{
    /// <summary>
    /// The single shared instance; it stays null until Instance is first read.
    /// </summary>
    private static StageSaveManager _instance;
    public static StageSaveManager Instance
    {
        get
        {
            // Creates the object on the first read, and every later read returns that same object,
            // so the slot array outlives individual callers until ClearStageRecordData nulls it.
            if (_instance == null)
            {
                _instance = new StageSaveManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Slot array indexed by day minus one. It is null before either Init method runs and after
    /// ClearStageRecordData, so every save and load call requires one of the Init methods to have
    /// run first.
    /// </summary>
    StageDailyRecordData[] _autosaveData; // 일차별 자동저장 데이터 저장랜드
    /// <summary>
    /// Hands out the array reference itself, so callers reading it can also change the slot
    /// contents that later saves and loads see.
    /// </summary>
    public StageDailyRecordData[] AutosaveData => _autosaveData;



    // ===================================================================

    // 팁 정보 초기화 (명시적 정보 저장 목록과 요구되는 데이터 리셋 목록 별도로 초기화)
    public void InitStageRecordData(bool isFreeMode)
    {
        // 메인 스테이지의 경우 5일까지, FM은 2일까지만 저장
        if (isFreeMode == true)
            _autosaveData = new StageDailyRecordData[2];
        else
            _autosaveData = new StageDailyRecordData[5];
        // Builds fresh, unsaved slots. Every slot gets isSaved false and its own newly allocated
        // worker, skill, stat, unit and draw-ID containers. Skill tiles, locked skills, DB
        // reference stats, inn event flags, happening cases and items, quests and monthly goals
        // are left unset here. They get values only when SaveStageData runs for that day.
        Debug.Log($"InitStageRecordData - FreeMode[{isFreeMode}] - {_autosaveData.Length}");

        // The loop count follows the mode's slot count, so two slots are built in free mode and
        // five in the main stage.
        for (int cI = 0; cI < _autosaveData.Length; cI++)
        {
            // Each Init helper call allocates a new object. This means the mountain and seaside
            // camp stats, and the forest and seaside spawn lists, are separate instances instead
            // of one shared object.
            _autosaveData[cI] = new StageDailyRecordData()
            {
                // 1일차 저장 체크  
                isSaved = false,
                // 저장 정보
                workerInfos = InitSaveInfo_Wisps(),

                mSkillInfos = InitSaveInfo_mSkills(),
                bSkillInfos = InitSaveInfo_bSkills(),

                innStatInfo = InitSaveInfo_InnStat(),
                campStatInfo_Mou = InitSaveInfo_CampStat(),
                campStatInfo_Sea = InitSaveInfo_CampStat(),

                curUnitStatsOnField = InitSaveInfo_UnitStats(), // 현재 유닛 일자별 스탯 (필드 위)

                spawnIds_forest = InitSaveInfo_SpawnIds(), // 산악도시 - (char, est, stage, stageHard)
                spawnIds_seaside = InitSaveInfo_SpawnIds(), // 항구도시 - (char, est, stage, stageHard)
                hpnDrawIds = InitSaveInfo_HpnIds(), // 해프닝 발생된 Case 출력 목록
                specEventDrawIds = InitSaveInfo_SpecEventIds(), // 스페셜 이벤트 발생된 Case 출력 목록
                questDrawIds = InitSaveInfo_QuestIds(), // 의뢰 출력 목록

            }; 
        }
    }

    // [현재] 세이브파일을 통해 이어하기를 진행할 때, 자동 저장 데이터 새로 초기화 후 대입
    public void InitStageSaveDataWhenContinue (StageDailyRecordData[] savedDataOnFile, bool isFreeMode)
    {
        // 메인 스테이지의 경우 5일까지, FM은 2일까지만 저장
        if (isFreeMode == true)
            _autosaveData = new StageDailyRecordData[2];
        else
            _autosaveData = new StageDailyRecordData[5];
        // Rebuilds the slots from file data by copying each field from savedDataOnFile at the same
        // index. The file array must have at least as many entries as the mode's slot count (2 or
        // 5). Array fields end up pointing at the same arrays the file data holds; they are not
        // duplicated.
        Debug.Log($"InitStageSaveDataWhenContinue - FreeMode[{isFreeMode}] - {_autosaveData.Length}");

        for (int cI = 0; cI < _autosaveData.Length; cI++)
        {
            // Unlike InitStageRecordData, this path also restores skill tiles, locked skills, DB
            // reference stats, inn event flags, happening cases and items, quests, save time and
            // monthly goals, so a continued slot is complete without another save.
            _autosaveData[cI] = new StageDailyRecordData()
            {
                // 1일차 저장 체크  
                isSaved = savedDataOnFile[cI].isSaved,
                // 저장 정보
                workerInfos = savedDataOnFile[cI].workerInfos,

                mSkillInfos = savedDataOnFile[cI].mSkillInfos,
                skillTileInfos = savedDataOnFile[cI].skillTileInfos, // 슬롯에 배치한 스킬 정보, [0]: 성장(mSkill1, mSkill3), [1]: 파일럿(mSkill2, mSkill4, mSkill5)
                bSkillInfos = savedDataOnFile[cI].bSkillInfos,
                lockedSkillUNames = savedDataOnFile[cI].lockedSkillUNames,

                innStatInfo = savedDataOnFile[cI].innStatInfo,
                campStatInfo_Mou = savedDataOnFile[cI].campStatInfo_Mou,
                campStatInfo_Sea = savedDataOnFile[cI].campStatInfo_Sea,

                refInfoDB_UnitStats = savedDataOnFile[cI].refInfoDB_UnitStats, // DB에서 참조한 기반 스탯
                curUnitStatsOnField = savedDataOnFile[cI].curUnitStatsOnField, // 현재 유닛 일자별 스탯 (필드 위)

                spawnIds_forest = savedDataOnFile[cI].spawnIds_forest, // 산악도시 - (char, est, stage, stageHard)
                spawnIds_seaside = savedDataOnFile[cI].spawnIds_seaside, // 항구도시 - (char, est, stage, stageHard)
                innEventFlags = savedDataOnFile[cI].innEventFlags, // 숙소 이벤트 중 판정을 이미 했는지 알기 위한 Flag

                specEventDrawIds = savedDataOnFile[cI].specEventDrawIds, // 스페셜 이벤트 이미 맥락 이벤트 출현 여부 (ID별)
                drawnReactHpnIds = savedDataOnFile[cI].drawnReactHpnIds, // 해프닝 발생 가능성 판정 중 Trigger는 이미 맥락 해프닝 한 묶음이 나왔는지에 대한 여부 (ID별)
                hpnDrawIds = savedDataOnFile[cI].hpnDrawIds, // 이미 맥락 해프닝 뭉치 중 아무개 해프닝이 나왔는지에 대한 여부 (ID별)
                hpnCaseInfos = savedDataOnFile[cI].hpnCaseInfos, // 해프닝 Case (현재 상태)
                hpnItemInfos = savedDataOnFile[cI].hpnItemInfos, // 해프닝 Item(현재 상태, Noti, A, B)

                questDrawIds = savedDataOnFile[cI].questDrawIds, // 이미 의뢰 뭉치 중 아무개 의뢰가 나왔는지에 대한 여부 (ID별)
                questInfos = savedDataOnFile[cI].questInfos, // 의뢰 Case (현재 상태)
                savedTime = savedDataOnFile[cI].savedTime,

                // FM Mode (플레이어블 팁 캐릭터 - 월간 목표 정보)
                mgInfos = savedDataOnFile[cI].mgInfos

            };
        }
    }

    public void ClearStageRecordData()
    {
        // After this, every save, load and IsSavedIndex call needs one of the Init methods to
        // allocate the slots again.
        _autosaveData = null;
    }


    // ==================================================================

    // 완료 시간 추가는 이 생성자에서 진행함
    public void SaveStageData(int dayCount, bool isFreeMode)
    {
        // dayCount is 1-based. In free mode, any day above 1 is folded into the second slot: day 4
        // becomes 2 and writes index 1, while day 1 stays 1 and writes index 0. Each later
        // free-mode day therefore overwrites the second slot.
        if (isFreeMode == true)
        {
            if (dayCount > 1)
                dayCount = 2;
        }
        else
        {
            // In the main stage with 5 slots, day 0 or day 6 stops here before anything is
            // written, so an out-of-range day leaves every slot untouched.
            if (dayCount < 1 || dayCount > _autosaveData.Length)
            {
                Debug.Log($"Invalid {dayCount}: 1 ~ 5");
                return;
            }
        }
            

        // 저장 플래그 ON
        _autosaveData[dayCount - 1].isSaved = true;
        // Stores local wall-clock time from DateTime.Now as the moment this slot was written.
        _autosaveData[dayCount - 1].savedTime = DateTime.Now; // 저장 시각

        // 이제 기록할 정보를 모두 대입함
        SetSaveInfo_Wisps(dayCount);
        
        // Each step below overwrites one part of the same slot. Each receives the 1-based dayCount
        // and subtracts one itself.
        SetSaveInfo_MSkills(dayCount);
        // Skill tiles, locked skills, inn event flags, special event draws and monthly goals pick
        // the free-mode or main-stage source from isFreeMode. The other steps always read the
        // shared managers.
        SetSaveInfo_SkillTiles(dayCount, isFreeMode);
        SetSaveInfo_BSkills(dayCount);
        SetSaveInfo_LockedSkills(dayCount, isFreeMode);

        SetSaveInfo_InnStat(dayCount, isFreeMode);
        // Mountain and seaside stats are written by separate calls into separate fields of the
        // slot.
        SetSaveInfo_CampStat(dayCount, CampType.MOUNTAIN);
        SetSaveInfo_CampStat(dayCount, CampType.SEASIDE);

        SetSaveInfo_UnitStats(dayCount);

        // Spawn IDs go into the 20-entry arrays created at initialization. This step therefore
        // depends on the slot having been built by an Init method.
        SetSaveInfo_SpawnInfos(dayCount, CampType.MOUNTAIN);
        SetSaveInfo_SpawnInfos(dayCount, CampType.SEASIDE);
        SetSaveInfo_InnEventFlags(dayCount, isFreeMode);

        SetSaveInfo_DrawnReactHpnIds(dayCount);
        // Happening draw names are written into the slot's preallocated 20-entry array. The
        // reaction IDs above and the case/item step below replace their arrays instead.
        SetSaveInfo_HpnDrawInfos(dayCount);
        SetSaveInfo_SpecEventDrawInfos(dayCount, isFreeMode);
        SetSaveInfo_HpnCaseAndItemInfos(dayCount);
        SetSaveInfo_QuestDrawInfos(dayCount);
        SetSaveInfo_QuestInfos(dayCount);
        SetSaveInfo_MgInfos(dayCount, isFreeMode);

        // DB 참조 스탯은 FM Mode에서 저장하지 않음
        if (isFreeMode == false)
            SetSaveInfo_DBUnitStats(dayCount);
    }

    public bool IsSavedIndex (int dayCount)
    {
        // Takes the 1-based day, unlike the QuickLoad getters, which take the 0-based index. For
        // example, day 3 reads slot index 2.
        return (_autosaveData[dayCount - 1]).isSaved;
    }

    // Use값 0~4. (1~5일차) dayCount - 1 넣어주면 끝.
    // 직접 스토리지에 접근하지 않음.
    // 캔버스 배치를 위한 Initializer가 아님
    // 플레이어 선택과 호감도 선택 시 초기화~
    public SaveInfo_Worker[] QuickLoadStageData_Workers (int dayIndex)
    {
        // Takes the 0-based index (day minus one). It returns the stored array itself, so changes
        // made by the caller alter the slot.
        return _autosaveData[dayIndex].workerInfos;
    }

    // 스킬 할당이 중복으로 진행되기에, 분류 로드와 분류 할당을 구분하는 게 좋을 것 같다.
    // 이건 로드
    // 인덱스 0~4 ~5는 테스트. [0] = 이동스킬 1, [1] = 이동스킬 2, [2] = 이동스킬 3, [3] = 이동스킬 4, [4] = 이동스킬 5
    public SaveInfo_mSkill[] QuickLoadStageData_mSkill(int dayIndex)
    {
        // After a save, the length equals the skill manager's live move skill count. Before any
        // save, it is the table count used at initialization.
        return _autosaveData[dayIndex].mSkillInfos;
    }

    public SaveInfo_bSkill[] QuickLoadStageData_bSkill (int dayIndex)
    {
        // The length is the table's playable battle skill count set at initialization; saves write
        // into it without resizing.
        return _autosaveData[dayIndex].bSkillInfos;
    }

    
    public SaveInfo_InnStat QuickLoadStageData_innStat (int dayIndex)
    {
        return _autosaveData[dayIndex].innStatInfo;
    }


    public SaveInfo_CampStat QuickLoadStageData_campStat(int dayIndex, CampType camp)
    {
        // Any camp value other than MOUNTAIN falls through to the seaside data.
        if (camp == CampType.MOUNTAIN)
            return _autosaveData[dayIndex].campStatInfo_Mou;
        else
            return _autosaveData[dayIndex].campStatInfo_Sea;
    }


    public SaveInfo_UnitStat[] QuickLoadUnitStats (int dayIndex)
    {
        // After a save, the length matches the live character count. On a slot that was only
        // initialized, it holds the ten default entries.
        return _autosaveData[dayIndex].curUnitStatsOnField;
    }


    public SaveInfo_SpawnIdsPerTurn QuickLoadStageData_spawnIds(int dayIndex, CampType camp)
    {
        // MOUNTAIN maps to the forest array; every other camp value returns the seaside array.
        if (camp == CampType.MOUNTAIN)
            return _autosaveData[dayIndex].spawnIds_forest;
        else
            return _autosaveData[dayIndex].spawnIds_seaside;
    }


    public SaveInfo_HpnIdsPerTurn QuickLoadStageData_hpnDrawIds (int dayIndex)
    {
        return _autosaveData[dayIndex].hpnDrawIds;
    }

    public SaveInfo_QuestIdsPerTurn QuickLoadStageData_questDrawIds(int dayIndex)
    {
        return _autosaveData[dayIndex].questDrawIds;
    }

    public SaveInfo_InnEvents[] QuickLoadStageData_innEventFlags(int dayIndex)
    {
        return _autosaveData[dayIndex].innEventFlags;
    }

    /// <summary>
    /// Stays unset for slots built by InitStageRecordData and then saved only in free mode, because
    /// SaveStageData writes DB stats only outside free mode.
    /// </summary>
    public RefInfoDB_UnitStat[] QuickLoadStageData_refInfoDBs(int dayIndex)
    {
        return _autosaveData[dayIndex].refInfoDB_UnitStats;
    }

    public SaveInfo_SkillTile[] QuickLoadStageData_skillTiles(int dayIndex)
    {
        // Holds only the tiles that had a skill, adventurer tiles first and then pilgrim tiles, in
        // the order SetSaveInfo_SkillTiles wrote them.
        return _autosaveData[dayIndex].skillTileInfos;
    }

    public string[] QuickLoadStageData_lockedSkillUNames(int dayIndex)
    {
        // Move skill names come first, followed by battle skill names. In free mode, the array
        // saved here is empty.
        return _autosaveData[dayIndex].lockedSkillUNames;
    }

    public short[] QuickLoadStageData_drawnReactHpnIds(int dayIndex)
    {
        // A copy of the happening manager's array as of the save, not a live view of it.
        return _autosaveData[dayIndex].drawnReactHpnIds;
    }

    public SaveInfo_HpnCase[] QuickLoadStageData_hpnCases(int dayIndex)
    {
        return _autosaveData[dayIndex].hpnCaseInfos;
    }

    public SaveInfo_HpnItem[] QuickLoadStageData_hpnItems(int dayIndex)
    {
        return _autosaveData[dayIndex].hpnItemInfos;
    }

    public SaveInfo_SpecEventIdsPerTurn QuickLoadStageData_specEventDrawIds(int dayIndex)
    {
        return _autosaveData[dayIndex].specEventDrawIds;
    }

    public SaveInfo_Quest[] QuickLoadStageData_Quests(int dayIndex)
    {
        return _autosaveData[dayIndex].questInfos;
    }

    // FreeMode Exclusive
    public SaveInfo_MonthlyGoal[] QuickLoadStageData_MonGoals(int dayIndex)
    {
        // Written on every save in both modes, from the free-mode theme or from the record
        // manager's theme.
        return _autosaveData[dayIndex].mgInfos;
    }

    // ==================================================================
    // 일자별 월간 정보를 담는 StorageClass 및 그 초기화 함수. 1일차에서 최대 크기(5일차의 스토리지 정보)를 통해 초기화 함.

    // SaveInfo_SpawnIdsPerTurn
    SaveInfo_SpawnIdsPerTurn InitSaveInfo_SpawnIds()
    {
        // Fixed at 20 entries per camp. SetSaveInfo_SpawnInfos copies into it by index, so the
        // spawn manager's per-turn list must not be longer than this. Entries that are never
        // written stay null.
        int spawnIdArrSize = 20;
        return
            new SaveInfo_SpawnIdsPerTurn()
            {
                spawnIds = new string[spawnIdArrSize] // 캐릭터, 이벤트, 일반 스테이지, 히든 스테이지 구분
            };
    }

    SaveInfo_QuestIdsPerTurn InitSaveInfo_QuestIds()
    {
        // Twenty quest draw names, written by index in SetSaveInfo_QuestDrawInfos. The quest
        // manager's per-turn list must fit within this size.
        int drawIdArrSize = 20;
        return
            new SaveInfo_QuestIdsPerTurn()
            {
                questUNames = new string[drawIdArrSize]
            };
    }

    SaveInfo_HpnIdsPerTurn InitSaveInfo_HpnIds()
    {
        // Twenty happening case names, written by index in SetSaveInfo_HpnDrawInfos with the same
        // size limit on the source list.
        int caseIdArrSize = 20;
        return
            new SaveInfo_HpnIdsPerTurn()
            {
                hpnCaseUNames = new string[caseIdArrSize]
            };
    }

    SaveInfo_SpecEventIdsPerTurn InitSaveInfo_SpecEventIds()
    {
        // Twenty special event names, filled by index from the stage manager of the active mode in
        // SetSaveInfo_SpecEventDrawInfos.
        int caseIdArrSize = 20;
        return
            new SaveInfo_SpecEventIdsPerTurn()
            {
                specEventsUName = new string[caseIdArrSize]
            };
    }

    // SaveInfo_Worker
    SaveInfo_Worker[] InitSaveInfo_Wisps()
    {
        // Eight worker entries. SetSaveInfo_Wisps writes into them by index without resizing, so
        // the worker manager's list must not hold more than eight.
        int wispCount = 8;
        
        SaveInfo_Worker[] wispInfoArr = new SaveInfo_Worker[wispCount];
        
        for(int cI=0; cI<wispCount; cI++)
        {
            wispInfoArr[cI] = new SaveInfo_Worker();
        }

        return wispInfoArr;
    }

    // SaveInfo_mSkill
    SaveInfo_mSkill[] InitSaveInfo_mSkills ()
    {
        // Sized from every playable move skill in the table. SetSaveInfo_MSkills later replaces
        // the array when the live skill count differs.
        int mSkillCountInMax = TableDataManager.Instance.AllPlayableMoveSkillDatas.Count;

        SaveInfo_mSkill[] mSkillInfoArr = new SaveInfo_mSkill[mSkillCountInMax];

        for(int cI=0; cI<mSkillCountInMax; cI++)
        {
            // 할당을 했어도... 초기화 함수에 들어가서 초기화가 해당 객체에 대해 진행됨.
            mSkillInfoArr[cI] = new SaveInfo_mSkill();
        }

        return mSkillInfoArr;
    }

    // SaveInfo_bSkill
    SaveInfo_bSkill[] InitSaveInfo_bSkills ()
    {
        // Sized from every playable battle skill in the table. SetSaveInfo_BSkills writes by index
        // without resizing, so the live battle skill list must not be longer.
        int bSkillCountInMax = TableDataManager.Instance.AllPlayableBattleSkillDatas.Count;

        SaveInfo_bSkill[] bSkillInfoArr = new SaveInfo_bSkill[bSkillCountInMax];

        for (int cI = 0; cI < bSkillCountInMax; cI++)
        {
            // 할당을 했어도... 초기화 함수에 들어가서 초기화가 해당 객체에 대해 진행됨.
            bSkillInfoArr [cI] = new SaveInfo_bSkill();
        }

        return bSkillInfoArr;
    }

    SaveInfo_InnStat InitSaveInfo_InnStat ()
    {
        // Returns a new default object on each call, so each slot gets its own inn stat.
        SaveInfo_InnStat innStatInfo = new SaveInfo_InnStat();

        return innStatInfo;
    }
    
    SaveInfo_CampStat InitSaveInfo_CampStat ()
    {
        // Called twice per slot, once for each camp, so the mountain and seaside stats never share
        // an instance.
        SaveInfo_CampStat campStatInfo = new SaveInfo_CampStat();

        return campStatInfo;
    }

    SaveInfo_UnitStat[] InitSaveInfo_UnitStats ()
    {
        // Ten unit entries as a starting size. SetSaveInfo_UnitStats replaces the array whenever
        // the live character count differs.
        int unitCountInMax = 10;

        SaveInfo_UnitStat[] unitInfoArr = new SaveInfo_UnitStat[unitCountInMax];

        for (int cI = 0; cI < unitCountInMax; cI++)
        {
            // 할당을 했어도... 초기화 함수에 들어가서 초기화가 해당 객체에 대해 진행됨.
            unitInfoArr[cI] = new SaveInfo_UnitStat();
        }

        return unitInfoArr;
    }



    // ==================================================================
    // 일자별 월간 정보를 담는 Store 공장

    void SetSaveInfo_LockedSkills (int dayCount, bool isFreeMode)
    {
        // 리스트로만 넘겨주네~
        List<string> lockedMoveSkillUNames = isFreeMode == true ? null : (StageManager.Instance.LockedMoveSkillUNames);
        // Both lists are null in free mode, which gives an empty array. Otherwise, the array is
        // sized to both counts combined and filled through one running index. Example: 2 move
        // names and 3 battle names occupy indices 0–1 and 2–4.
        List<string> lockedBattleSkillUNames = isFreeMode == true ? null : (StageManager.Instance.LockedBattleSkillUNames);

        // The null-conditional counts treat a missing list as zero entries, so the array length is
        // never negative and is 0 when both lists are absent.
        int lockedSkillsCount = (lockedMoveSkillUNames?.Count ?? 0) + (lockedBattleSkillUNames?.Count ?? 0);
        int skillIndex = 0;
        _autosaveData[dayCount - 1].lockedSkillUNames = new string[lockedSkillsCount];

        if (lockedMoveSkillUNames != null)
        {
            for (int cI = 0; cI < lockedMoveSkillUNames?.Count; cI++)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[skillIndex] = lockedMoveSkillUNames[cI];
                skillIndex++;
            }
        }
        
        if (lockedBattleSkillUNames != null)
        {
            for (int cI = 0; cI < lockedBattleSkillUNames?.Count; cI++)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[skillIndex] = lockedBattleSkillUNames[cI];
                skillIndex++;
            }
        }

    }

    void SetSaveInfo_SkillTiles (int dayCount, bool isFreeMode)
    {
        // [0] : "성장", [1] : "파일럿"
        // 널값 체크로 무효 칸을 걸러낸다. (장착해있던 기술이 없으면 Save라도 배열에 보관하지 않음, Load에서 건너뜀)
        List<SkillTile> tilesForAdventurer = isFreeMode == true ? FM_StageManager.Instance.fmSkillTileMap.AdvSkillTiles : StageManager.Instance.skillTileMap.AdvSkillTiles;
        // Both tile lists come from the free-mode tile map or from the stage tile map, according
        // to isFreeMode.
        List<SkillTile> tilesForPilgrim = isFreeMode == true ? FM_StageManager.Instance.fmSkillTileMap.PilSkillTiles : StageManager.Instance.skillTileMap.PilSkillTiles;

        // Counts only occupied tiles, so the new array has exactly one entry per stored skill.
        // Example: 3 filled adventurer tiles and 2 filled pilgrim tiles give 5 entries, with
        // adventurer tiles at 0–2 and pilgrim tiles at 3–4.
        int savedSkillTilesCount = (tilesForAdventurer.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0) + (tilesForPilgrim.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0);
        int tileIndex = 0;
        _autosaveData[dayCount - 1].skillTileInfos = new SaveInfo_SkillTile[savedSkillTilesCount];

        for (int cI=0; cI<tilesForAdventurer.Count; cI++)
        {
            if (tilesForAdventurer[cI].RefSkillOnTile != null)
            {
                // Each entry keeps the tile's camp as an int, the tile index, the skill UName, and
                // a converted list of the support effects on that tile. These are the values a
                // load needs to put the skill back on the same tile.
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].campType = (int)tilesForAdventurer[cI].Camp;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].index = tilesForAdventurer[cI].Index;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].mSkillUName = tilesForAdventurer[cI].RefSkillOnTile.UName;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].supFXsOnTile = SaveInfo_SupEffects(tilesForAdventurer[cI].SupFXsOnTile);
                
                tileIndex++;
            }
        }
        for (int cI = 0; cI < tilesForPilgrim.Count; cI++)
        {
            if (tilesForPilgrim[cI].RefSkillOnTile != null)
            {
                // Pilgrim tiles continue from the tileIndex where the adventurer loop stopped, so
                // the two groups never overwrite each other.
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].campType = (int)tilesForPilgrim[cI].Camp;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].index = tilesForPilgrim[cI].Index;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].mSkillUName = tilesForPilgrim[cI].RefSkillOnTile.UName;
                _autosaveData[dayCount - 1].skillTileInfos[tileIndex].supFXsOnTile = SaveInfo_SupEffects(tilesForPilgrim[cI].SupFXsOnTile);
                tileIndex++;
            }
        }
    }

    void SetSaveInfo_InnEventFlags(int dayCount, bool isFreeMode)
    {
        // Reads the flag dictionary of the active mode's stage manager. A null dictionary produces
        // an empty array.
        Dictionary<string, bool> flagsOnStage = isFreeMode == true ? FM_StageManager.Instance.InnEventFlagsOnStage : StageManager.Instance.InnEventFlagsOnStage;
        int innEventFlagsArrSize = flagsOnStage?.Count ?? 0;
        _autosaveData[dayCount - 1].innEventFlags = 
            new SaveInfo_InnEvents[innEventFlagsArrSize];

        for (int cI = 0; cI < innEventFlagsArrSize; cI++)
        {
            // The key and value at the same position are paired through ElementAt on Keys and
            // Values. For an unchanged Dictionary these enumerate in matching order, so each event
            // name keeps its own result.
            _autosaveData[dayCount - 1].innEventFlags[cI] = 
                new SaveInfo_InnEvents()
                {
                    innEventUName = flagsOnStage.Keys.ElementAt(cI),
                    eventResult = flagsOnStage.Values.ElementAt(cI)
                };
        }
    }

    void SetSaveInfo_QuestInfos (int dayCount)
    {
        // Replaces the quest array with one entry per quest held by the quest manager. Enum values
        // are stored as ints, and the check condition is reduced to its parameter string.
        List<Quest> questList = QuestManager.Instance.AllQuestItems;
        _autosaveData[dayCount - 1].questInfos = 
            new SaveInfo_Quest[questList.Count];

        for (int cI = 0; cI < questList.Count; cI++)
        {
            _autosaveData[dayCount - 1].questInfos[cI].uName = questList[cI].UName;
            _autosaveData[dayCount - 1].questInfos[cI].questState = (int)questList[cI].State;
            _autosaveData[dayCount - 1].questInfos[cI].questDoneType = (int)questList[cI].QDoneType;
            _autosaveData[dayCount - 1].questInfos[cI].deadline = questList[cI].Deadline;
            _autosaveData[dayCount - 1].questInfos[cI].curRemainedTurn = questList[cI].RemainedTurn;
            _autosaveData[dayCount - 1].questInfos[cI].qCondition = SetSaveInfo_QuestCondition(questList[cI].CheckAction);
            _autosaveData[dayCount - 1].questInfos[cI].noticeEventName = questList[cI].NoticeEventName;
            _autosaveData[dayCount - 1].questInfos[cI].successEventName = questList[cI].SuccessEventName;
            _autosaveData[dayCount - 1].questInfos[cI].failedEventName = questList[cI].FailedEventName;
        }
    }

    SaveInfo_QuestCondition SetSaveInfo_QuestCondition (QuestCondition refQCondition)
    {
        // A null condition is stored as an empty parameter string rather than null.
        SaveInfo_QuestCondition condInfo = new SaveInfo_QuestCondition()
        {
            paramForCheck = refQCondition?.ParamForCheck ?? ""
        };

        return condInfo;
    }

    void SetSaveInfo_MgInfos(int dayCount, bool isFreeMode)
    {
        // In free mode, goals come from the free-mode theme; otherwise they come from the record
        // manager's current theme. The array is replaced on each save, with both state enums
        // narrowed to byte and the stage check value kept for the condition.
        List<MonthlyGoal> monGoals = 
            isFreeMode == true ? FM_StageManager.Instance.CurFmThemeInfo.CurMonGoals : RecordDataManager.Instance.CurThemeInfo.CurMonGoals;

        _autosaveData[dayCount - 1].mgInfos =
            new SaveInfo_MonthlyGoal[monGoals.Count];

        for (int cI=0; cI < monGoals.Count; cI++)
        {
            _autosaveData[dayCount - 1].mgInfos[cI].uid = monGoals[cI].UID;
            _autosaveData[dayCount - 1].mgInfos[cI].mgState = (byte)monGoals[cI].State;
            _autosaveData[dayCount - 1].mgInfos[cI].mgCondState = (byte)monGoals[cI].MgCondState;
            _autosaveData[dayCount - 1].mgInfos[cI].isHidden = monGoals[cI].IsHidden;

            _autosaveData[dayCount - 1].mgInfos[cI].mgCond_curValue = monGoals[cI].CurValueForCheck_Stage;

        }
    }


    // 해프닝 케이스 + 아이템 정보
    void SetSaveInfo_HpnCaseAndItemInfos(int dayCount)
    {
        // Writes one case entry per case in the time table at the same index. All items from all
        // cases are packed into one flat item array through the running itemCountOnStage.
        List<HappeningCase> allCases = HappeningCaseManager.Instance.AllHpnCasesOnTimeTable;

        _autosaveData[dayCount - 1].hpnCaseInfos = // 개수
            new SaveInfo_HpnCase[allCases.Count];

        // The item array length comes from the happening manager's count, not from this loop. That
        // count must be at least the number of non-null items walked here; entries past the last
        // written item stay default.
        _autosaveData[dayCount - 1].hpnItemInfos = // 개수
            new SaveInfo_HpnItem[HappeningCaseManager.Instance.TotalHpnItemCountForAutoSave]; // 3(Noti, A, B) * HPNCASE (MAX)

        

        // For each case, the order is notice item, then coped items, then expiration item.
        // Example: if case 0 has a notice and two coped items, it fills item indices 0–2, and case
        // 1's first item lands at index 3.
        int itemCountOnStage = 0;
        for (int cI = 0; cI < allCases.Count; cI++)
        {
            // Item 1 - Noti
            if (allCases[cI].HpnWhenDrawed != null)
            {
                _autosaveData[dayCount - 1].hpnItemInfos[itemCountOnStage] = new SaveInfo_HpnItem()
                {
                    uName = allCases[cI].HpnWhenDrawed.UName,
                    hpnItemState = (int)allCases[cI].HpnWhenDrawed.State,
                    duration = allCases[cI].HpnWhenDrawed.Duration,
                    remainedTurn = allCases[cI].HpnWhenDrawed.RemainTurn,
                    parentCaseUName = allCases[cI].HpnWhenDrawed.ParentHpnCase.UName,
                    isResultB = allCases[cI].HpnWhenDrawed.IsResultB
                };
                itemCountOnStage++;
            }


            // Item 2 - A/B (Comma separated values)
            string copedItems = "";
            // copedItems starts empty and stays empty when the case has no coped items. The case
            // entry then stores an empty string.
            if (allCases[cI].HpnWhenCoped != null)
            {
                for (int cJ = 0; cJ < allCases[cI].HpnWhenCoped.Length; cJ++)
                {
                    // The separator is placed only between names, so items A and B become A,
                    // separator, B, with nothing after the last name.
                    if (cJ > 0)
                        copedItems += $"{DIConstants.SeparatorChar}";
                    copedItems += allCases[cI].HpnWhenCoped[cJ].UName;
                    
                    _autosaveData[dayCount - 1].hpnItemInfos[itemCountOnStage] = new SaveInfo_HpnItem()
                    {
                        uName = allCases[cI].HpnWhenCoped[cJ].UName,
                        hpnItemState = (int)allCases[cI].HpnWhenCoped[cJ].State,
                        duration = allCases[cI].HpnWhenCoped[cJ].Duration,
                        remainedTurn = allCases[cI].HpnWhenCoped[cJ].RemainTurn,
                        parentCaseUName = allCases[cI].HpnWhenCoped[cJ].ParentHpnCase.UName,
                        isResultB = allCases[cI].HpnWhenCoped[cJ].IsResultB
                    };
                    itemCountOnStage++;
                }
            }


            // Item 3 - Expiration
            if (allCases[cI].HpnAtExpiration != null)
            {
                _autosaveData[dayCount - 1].hpnItemInfos[itemCountOnStage] = new SaveInfo_HpnItem()
                {
                    uName = allCases[cI].HpnAtExpiration.UName,
                    hpnItemState = (int)allCases[cI].HpnAtExpiration.State,
                    duration = allCases[cI].HpnAtExpiration.Duration,
                    remainedTurn = allCases[cI].HpnAtExpiration.RemainTurn,
                    parentCaseUName = allCases[cI].HpnAtExpiration.ParentHpnCase.UName,
                    isResultB = allCases[cI].HpnAtExpiration.IsResultB
                };
                itemCountOnStage++;
            }


            // Case
            _autosaveData[dayCount - 1].hpnCaseInfos[cI] = new SaveInfo_HpnCase()
            {
                uName = allCases[cI].UName,
                hpnCaseState = (int)allCases[cI].State,
                deadline = allCases[cI].Deadline,
                remainedTurn = allCases[cI].RemainedTurn,
                isHidden = allCases[cI].IsHidden,
                copedItems = copedItems, // Comma separated values,
                unitSpawnID = allCases[cI].UnitSpawnID,
                noticeEventName = allCases[cI].NoticeEventName,
                isUnitHpn = allCases[cI].IsUnitHpn,
                facilIDForUnitHpn = allCases[cI].FacilIDForUnitHpn
            };
        }

        
    }

    void SetSaveInfo_SpawnInfos(int dayCount, CampType camp)
    {
        // Copies the spawn manager's per-turn IDs for the camp into that camp's existing 20-entry
        // array by index. Entries past the returned length keep whatever an earlier save of the
        // same slot put there.
        SpawnManager spawnManger = SpawnManager.Instance;

        string[] spawnIds = spawnManger.GetSpawnIDsPerTurn(camp);

        for (int cI = 0; cI < spawnIds.Length; cI++)
        {
            // MOUNTAIN writes the forest array; every other camp writes the seaside array.
            if (camp == CampType.MOUNTAIN)
                _autosaveData[dayCount - 1].spawnIds_forest.spawnIds[cI] = spawnIds[cI];
            else
                _autosaveData[dayCount - 1].spawnIds_seaside.spawnIds[cI] = spawnIds[cI];
        }
    }

    void SetSaveInfo_DrawnReactHpnIds(int dayCount)
    {
        // Copied into a new short array of the same length, so later changes to the manager's
        // array do not reach the saved slot.
        short[] drawIds = HappeningCaseManager.Instance.DrawnReactHpnIDs;

        _autosaveData[dayCount - 1].drawnReactHpnIds =
            new short[drawIds.Length];

        for (int cI = 0; cI < drawIds.Length; cI++)
        {
            _autosaveData[dayCount - 1].drawnReactHpnIds[cI] = drawIds[cI];
        }
    }

    void SetSaveInfo_HpnDrawInfos(int dayCount)
    {
        HappeningCaseManager caseManager = HappeningCaseManager.Instance;

        // Written by index into the preallocated 20-entry array. As with spawn IDs, entries past
        // the returned length are not cleared.
        string[] drawCaseInfos = caseManager.GetHpnDrawIDsPerTurn();

        for (int cI = 0; cI < drawCaseInfos.Length; cI++)
        {
            _autosaveData[dayCount - 1].hpnDrawIds.hpnCaseUNames[cI] = drawCaseInfos[cI];
        }
    }

    void SetSaveInfo_SpecEventDrawInfos(int dayCount, bool isFreeMode)
    {
        // The source stage manager follows isFreeMode; the names land by index in the slot's
        // 20-entry special event array.
        string[] specEventUNames = isFreeMode == true ? FM_StageManager.Instance.GetSpecEventDrawIDsPerTurn() : StageManager.Instance.GetSpecEventDrawIDsPerTurn();

        for (int cI = 0; cI < specEventUNames.Length; cI++)
        {
            _autosaveData[dayCount - 1].specEventDrawIds.specEventsUName[cI] = specEventUNames[cI];
        }
    }

    void SetSaveInfo_QuestDrawInfos(int dayCount)
    {
        // Quest draw names are copied by index into the preallocated 20-entry array without
        // clearing the entries past the returned length.
        string[] drawCaseInfos = QuestManager.Instance.GetQuestDrawIDsPerTurn();

        for (int cI = 0; cI < drawCaseInfos.Length; cI++)
        {
            _autosaveData[dayCount - 1].questDrawIds.questUNames[cI] = drawCaseInfos[cI];
        }
    }

    // 파트너(일꾼)
    void SetSaveInfo_Wisps (int dayCount)
    {
        
        // Copies each worker's type and state (as ints), return turns, referenced object name and
        // type, and current AP into the preallocated entries at the same index.
        List<Worker> workerList = WorkerManager.Instance.Workers;

        for (int cI = 0; cI < workerList.Count; cI++)
        {
            _autosaveData[dayCount - 1].workerInfos[cI].workerType = (int)workerList[cI].WorkerType;
            _autosaveData[dayCount - 1].workerInfos[cI].workerState = (int)workerList[cI].WorkerState;
            _autosaveData[dayCount - 1].workerInfos[cI].remainedTurnToReturn = workerList[cI].RemainedTurnToReturn;
            _autosaveData[dayCount - 1].workerInfos[cI].refObjUName = workerList[cI].RefObjUName;
            _autosaveData[dayCount - 1].workerInfos[cI].refObjType = workerList[cI].RefObjType;

            _autosaveData[dayCount - 1].workerInfos[cI].workerCurAP = workerList[cI].CurAP;
        }
    }

    // 스킬(이동)
    void SetSaveInfo_MSkills (int dayCount)
    {
        List<MoveSkill> mSkillList = SkillManager.Instance.MoveSkills;

        // Replaces the array only when its length differs from the live move skill count.
        // Otherwise, the existing entries are overwritten field by field.
        if(_autosaveData[dayCount - 1].mSkillInfos.Length != mSkillList.Count)
        {
            _autosaveData[dayCount - 1].mSkillInfos = new SaveInfo_mSkill[mSkillList.Count];
        }

        for (int cI = 0; cI < mSkillList.Count; cI++)
        {
            _autosaveData[dayCount - 1].mSkillInfos[cI].uName = mSkillList[cI].UName;
            _autosaveData[dayCount - 1].mSkillInfos[cI].skillState = (int)mSkillList[cI].State;
            _autosaveData[dayCount - 1].mSkillInfos[cI].curRemainedTurnForCooldown = mSkillList[cI].RemainedTurnForCooldown;
            _autosaveData[dayCount - 1].mSkillInfos[cI].curRemainedTurnForArea = mSkillList[cI].RemainedTurnForArea;
            _autosaveData[dayCount - 1].mSkillInfos[cI].curRemainedNumOfUse = mSkillList[cI].RemainedNumOfUse;
            _autosaveData[dayCount - 1].mSkillInfos[cI].uTag = mSkillList[cI].UTag;
        }
    }

    // 스킬(전투)
    void SetSaveInfo_BSkills (int dayCount)
    {
        // Writes into the table-sized array by index. The battle skill's RemainedTurnForCost is
        // stored in curRemainedTurnForUsing.
        List<BattleSkill> bSkillList = SkillManager.Instance.BattleSkills;

        for (int cI = 0; cI < bSkillList.Count; cI++)
        {
            _autosaveData[dayCount - 1].bSkillInfos[cI].uName = bSkillList[cI].UName;
            _autosaveData[dayCount - 1].bSkillInfos[cI].skillState = (int)bSkillList[cI].State;
            _autosaveData[dayCount - 1].bSkillInfos[cI].curRemainedTurnForCooldown = bSkillList[cI].RemainedTurnForCooldown;
            _autosaveData[dayCount - 1].bSkillInfos[cI].curRemainedTurnForUsing = bSkillList[cI].RemainedTurnForCost;
            _autosaveData[dayCount - 1].bSkillInfos[cI].curRemainedNumOfUse = bSkillList[cI].RemainedNumOfUse;
        }
    }


    void SetSaveInfo_InnStat (int dayCount, bool isFreeMode)
    {

        // Clears isError, then copies the inn manager's gold, ability experience sums, tokens,
        // support effects and event controller counters into the slot. The main-stage and
        // free-mode fields are both written on every save, whichever mode is active.
        _autosaveData[dayCount - 1].innStatInfo.isError = false;

        _autosaveData[dayCount - 1].innStatInfo.curGold = InnManagerOnStage.Instance.CurGold;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityOperExps = InnManagerOnStage.Instance.CurAbilityOperExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityServExps = InnManagerOnStage.Instance.CurAbilityServExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityFoodExps = InnManagerOnStage.Instance.CurAbilityFoodExpSum;

        _autosaveData[dayCount - 1].innStatInfo.curTokenAll = InnManagerOnStage.Instance.CurTokenAll;
        _autosaveData[dayCount - 1].innStatInfo.curTokenMou = InnManagerOnStage.Instance.CurTokenMou;
        _autosaveData[dayCount - 1].innStatInfo.curTokenSea = InnManagerOnStage.Instance.CurTokenSea;
        _autosaveData[dayCount - 1].innStatInfo.supFxInfosOnInn = SaveInfo_SupEffects(InnManagerOnStage.Instance.SupFXsOnInn);

        // 명시적 작성
        _autosaveData[dayCount - 1].innStatInfo.curSeTickCount = InnManagerOnStage.Instance.SimpleEventCon.CurTickCount;
        _autosaveData[dayCount - 1].innStatInfo.curDeTickCount = InnManagerOnStage.Instance.BlackMarketEventCon.CurTickCount;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountM = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Mou;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountS = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Sea;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountM = InnManagerOnStage.Instance.RumorEventCon.BtCount_MOU;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountS = InnManagerOnStage.Instance.RumorEventCon.BtCount_SEA;
        _autosaveData[dayCount - 1].innStatInfo.curLeInitCount = InnManagerOnStage.Instance.LocalEventCon.RefCountForInit;
        _autosaveData[dayCount - 1].innStatInfo.curLeCurCount = InnManagerOnStage.Instance.LocalEventCon.CurUseWeekCount;

        // Free Mode Data
        _autosaveData[dayCount - 1].innStatInfo.curGold_FM = InnManagerOnStage.Instance.FM_curGold;
        _autosaveData[dayCount - 1].innStatInfo.curGoldSum_FM = InnManagerOnStage.Instance.FM_curGoldSum;
        _autosaveData[dayCount - 1].innStatInfo.curToken_FM = InnManagerOnStage.Instance.FM_curToken;
        _autosaveData[dayCount - 1].innStatInfo.curBattleNumSum_FM = InnManagerOnStage.Instance.FM_curBattleSum;

        _autosaveData[dayCount - 1].innStatInfo.didVolunteer = InnManagerOnStage.Instance.DidVolunteer;


    }

    void SetSaveInfo_CampStat (int dayCount, CampType camp)
    {
        // The mountain and seaside branches copy the same fields, each from its own
        // CampStatOnStage into its own slot field. The fame tier is narrowed to sbyte.
        if (camp == CampType.MOUNTAIN)
        {
            CampStatOnStage campStat = InnManagerOnStage.Instance.CampStat_Mou;

            _autosaveData[dayCount - 1].campStatInfo_Mou.isError = false;

            _autosaveData[dayCount - 1].campStatInfo_Mou.curDoubt = campStat.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFame = campStat.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFameTier = (sbyte)campStat.CurFameTier;

            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisit = campStat.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalDeath = campStat.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalBreakAway = campStat.TotalBreakAway;

            _autosaveData[dayCount - 1].campStatInfo_Mou.sumIncomeOnDay = campStat.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Mou.sumDirectIncome = campStat.SumDirectIncome;

            // The grade visit counts get a new array on each save, sized to the live array, so the
            // slot does not share that array with the camp stat.
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade = new int[campStat.TotalVisitOfEachGrade.Length];
            for (int gI=0; gI < campStat.TotalVisitOfEachGrade.Length; gI++)
            {
                _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade[gI] = campStat.TotalVisitOfEachGrade[gI];
            }

        }
        else
        {
            CampStatOnStage campStat = InnManagerOnStage.Instance.CampStat_Sea;

            _autosaveData[dayCount - 1].campStatInfo_Sea.isError = false;

            _autosaveData[dayCount - 1].campStatInfo_Sea.curDoubt = campStat.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFame = campStat.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFameTier = (sbyte)campStat.CurFameTier;

            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisit = campStat.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalDeath = campStat.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalBreakAway = campStat.TotalBreakAway;

            _autosaveData[dayCount - 1].campStatInfo_Sea.sumIncomeOnDay = campStat.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Sea.sumDirectIncome = campStat.SumDirectIncome;

            // Same fresh copy for the seaside grade counts. The array lengths follow the live
            // stat, not a fixed size.
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade = new int[campStat.TotalVisitOfEachGrade.Length];
            for (int gI = 0; gI < campStat.TotalVisitOfEachGrade.Length; gI++)
            {
                _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade[gI] = campStat.TotalVisitOfEachGrade[gI];
            }
        }
    }

    List<SaveInfo_SupEffect> SaveInfo_SupEffects (List<SupportEffect> refSupEffects)
    {
        // Always returns a list, empty when refSupEffects is null. Every support effect field
        // saved through it is therefore a list rather than null.
        List<SaveInfo_SupEffect> saveInfo = new List<SaveInfo_SupEffect>();

        if(refSupEffects != null)
        {
            for (int cI = 0; cI < refSupEffects.Count; cI++)
            {
                SaveInfo_SupEffect supFxSaveInfo = new SaveInfo_SupEffect()
                {
                    uName = refSupEffects[cI].UName,
                    supEffectState = (int)refSupEffects[cI].State,
                    curRemainedTurn = refSupEffects[cI].RemainedTurn,
                    duration = refSupEffects[cI].Duration,
                    genID = refSupEffects[cI].GenID,
                    param = refSupEffects[cI].Param,
                    strSupComments = refSupEffects[cI].StrSupComments
                };

                saveInfo.Add(supFxSaveInfo);
            }
        }

        return saveInfo;
    }

    void SetSaveInfo_DBUnitStats (int dayCount)
    {
        // Builds a new array sized to the character manager's DB list on each save and fills it
        // field by field. SaveStageData calls this only outside free mode.
        List<RefInfoDB_UnitStat> dbStatList = CharacterManager.Instance.RefInfoDB_UnitStats;

        _autosaveData[dayCount - 1].refInfoDB_UnitStats = new RefInfoDB_UnitStat[dbStatList.Count];

        for (int cI = 0; cI < dbStatList.Count; cI++)
        {
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].spawnID = dbStatList[cI].spawnID;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].uName = dbStatList[cI].uName;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].stateForDB = dbStatList[cI].stateForDB;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].curDoubt = dbStatList[cI].curDoubt;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].state = dbStatList[cI].state;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].favorScore = dbStatList[cI].favorScore;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].clearedUnitHpnStep = dbStatList[cI].clearedUnitHpnStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].varUnitHpnType1 = dbStatList[cI].varUnitHpnType1;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].varUnitHpnType2 = dbStatList[cI].varUnitHpnType2;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].varUnitHpnType3 = dbStatList[cI].varUnitHpnType3;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].hasBattle = dbStatList[cI].hasBattle;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].spentGoldAtDay = dbStatList[cI].spentGoldAtDay;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].unlockPsStep = dbStatList[cI].unlockPsStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[cI].intDeathType = dbStatList[cI].intDeathType;
        }
    }

    void SetSaveInfo_UnitStats (int dayCount)
    {
        // A null array counts as length 0, so the array is replaced whenever it is missing or its
        // length differs from the live character count. For example, the initial ten entries
        // become seven when seven characters are on the field.
        List<CharacterInStage> unitList = CharacterManager.Instance.Characters;

        if((_autosaveData[dayCount - 1].curUnitStatsOnField?.Length ?? 0) != unitList.Count)
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField = new SaveInfo_UnitStat[unitList.Count];
        }

        for (int cI = 0; cI < unitList.Count; cI++) // 처리방침. Character.cs 로 가서 후술.
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].spawnID = unitList[cI].SpawnID;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].uName = unitList[cI].UName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].skinName = unitList[cI].SkinName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].strName = unitList[cI].StrName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].strTitle = unitList[cI].StrTitle;
            // The tile position is split into separate row and lane values for storage.
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].curTilePosRow = unitList[cI].TilePosition.row;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].curTilePosLane = unitList[cI].TilePosition.lane;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].curState = (int)unitList[cI].State;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].curDoubtInstant = unitList[cI].CurDoubt;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].attrScore = unitList[cI].AttrScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].favorScore = unitList[cI].FavorScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].facilityIDToWant = unitList[cI].FacilityIDToWant; // 선호불일치 방지
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].supFxInfosOnMe = SaveInfo_SupEffects(unitList[cI].ActionController.SupFXsOnUnit);
            // The marked quest names are assigned directly from the action controller, not copied
            // element by element.
            _autosaveData[dayCount - 1].curUnitStatsOnField[cI].markedQuestsUNameOnMe = unitList[cI].ActionController.MarkedQuestsUNames;
        }
    }

    // ===================================================================
    // TEST CODE

    void PrintTestLog (int curDay)
    {
        // Walks days 1 up to curDay, capped at 5, and logs only the monthly goals of each. For
        // example, curDay 3 logs the slots for days 1, 2 and 3.
        for (int cI = 1; cI <= 5; cI++)
        {
            if (cI > curDay)
                break;

            PrintTestLog_MonthlyGoal(curDay, cI);

        }
    }

    void PrintTestLog_InnStat (int curDay, int refDay)
    {
        // Builds a single log line from the given day's slot: workers, move skills, gold, tick
        // counts, and both camps' stats.
        StageDailyRecordData refData = _autosaveData[refDay - 1];
        string text = $"%%% [AutoSave][InnStat] ({curDay}일-{refDay}) |";

        for (int cI = 0; cI < refData.workerInfos.Length; cI++)
        {
            text += $" Worker{refData.workerInfos[cI].workerType}: {(WorkerState)refData.workerInfos[cI].workerState} {refData.workerInfos[cI].remainedTurnToReturn}T |";
        }
       
        for (int cI = 0; cI < refData.mSkillInfos.Length; cI++)
        {
            text += $" Worker{refData.mSkillInfos[cI].uName}: {(SkillState)refData.mSkillInfos[cI].skillState} {refData.mSkillInfos[cI].curRemainedTurnForCooldown}T |";
        }

        text += $" Gold {refData.innStatInfo.curGold}";

        text += $" SE TickCount {refData.innStatInfo.curSeTickCount}";
        text += $" DE TickCount {refData.innStatInfo.curDeTickCount}";

        
        // :D3 and :D2 pad integers with leading zeros, so a doubt of 7 prints as 007 and a visit
        // count of 4 prints as 04.
        text += $" 산악도시 의심[{refData.campStatInfo_Mou.curDoubt:D3}] ";
        text += $"명성[{refData.campStatInfo_Mou.curFame:D3}/{(FameTier)refData.campStatInfo_Mou.curFameTier}] ";
        text += $"누적 방문/사망/이탈[{refData.campStatInfo_Mou.totalVisit:D2}";
        text += $"/{refData.campStatInfo_Mou.totalDeath:D2}";
        text += $"/{refData.campStatInfo_Mou.totalBreakAway:D2}] ";
        text += $"누적 숙소/숙소외 수입[{refData.campStatInfo_Mou.sumIncomeOnDay:D4}";
        text += $"/{refData.campStatInfo_Mou.sumDirectIncome:D4}]";

        text += $" 항구도시 의심[{refData.campStatInfo_Sea.curDoubt:D3}] ";
        text += $"명성[{refData.campStatInfo_Sea.curFame:D3}/{(FameTier)refData.campStatInfo_Sea.curFameTier}] ";
        text += $"누적 방문/사망/이탈[{refData.campStatInfo_Sea.totalVisit:D2}";
        text += $"/{refData.campStatInfo_Sea.totalDeath:D2}";
        text += $"/{refData.campStatInfo_Sea.totalBreakAway:D2}] ";
        text += $"누적 숙소/숙소외 수입[{refData.campStatInfo_Sea.sumIncomeOnDay:D4}";
        text += $"/{refData.campStatInfo_Sea.sumDirectIncome:D4}]";

        Debug.Log(text);
    }

    void PrintTestLog_UnitStat (int curDay, int refDay)
    {
        // Prints one line per stored unit, with its two-digit position in the array, its name, and
        // its row and lane.
        SaveInfo_UnitStat[] statInfos = _autosaveData[refDay - 1].curUnitStatsOnField;
        
        for (int cI = 0; cI < statInfos.Length; cI++)
        {
            Debug.Log($"%%% [AutoSave][UnitStat] ({curDay}일-{refDay}) | Unit{cI:D2} | {statInfos[cI].strName} ({statInfos[cI].curTilePosRow}, {statInfos[cI].curTilePosLane})");
        }
    }

    void PrintTestLog_SpawnInfo (int curDay, int refDay, CampType camp)
    {
        StageDailyRecordData refData = _autosaveData[refDay - 1];
        string[] spawnIds = camp == CampType.MOUNTAIN ? refData.spawnIds_forest.spawnIds : refData.spawnIds_seaside.spawnIds;

        string text = $"%%% [AutoSave][SpwanInfo] ({curDay}일-{refDay}) | {camp} |";
        for (int cI = 0; cI < spawnIds.Length; cI++)
        {
            // Entries equal to the empty string are skipped. The turn label is the index plus one,
            // so index 0 prints as 01T.
            if (spawnIds[cI] != "")
            {
                text += $" [{cI + 1:D2}T] {spawnIds[cI]}";
            }
        }
        Debug.Log(text);
    }

    void PrintTestLog_MonthlyGoal (int curDay, int refDay)
    {
        // Builds one line per day, with each goal shown as uid, current value, a state label and a
        // condition letter.
        SaveInfo_MonthlyGoal[] mgInfos = _autosaveData[refDay - 1].mgInfos;
        string text = $"%%% [AutoSave][MonthlyGoals] ({curDay}일-{refDay}) | ";

        for (int cI = 0; cI < mgInfos.Length; cI++)
        {
            string state;
            // The byte state is cast back to MgState. Values outside the three listed cases get an
            // empty label.
            switch ((MgState)mgInfos[cI].mgState)
            {
                case MgState.IN_PROGRESS: state = "미정"; break;
                case MgState.RESULT: state = "예정"; break;
                case MgState.DONE: state = "확정"; break;
                default: state = ""; break;
            }

            string condState;
            // The condition byte maps to F for failed, S for success, and ? for anything else.
            switch (((MgCondState)mgInfos[cI].mgCondState))
            {
                case MgCondState.FAILED: condState = "F"; break;
                case MgCondState.SUCCESS: condState = "S"; break;
                default: condState = "?"; break;
            }

            text += $" {mgInfos[cI].uid}_{mgInfos[cI].mgCond_curValue}({state}{condState}) /";
        }

        Debug.Log(text);
    }
}

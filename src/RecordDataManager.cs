/*
 * Keeps the game's lasting progress record and a five-slot per-day autosave for the current stage.
 * A lazily created singleton holds one RecordData: InitNewGame builds it fresh, InitLoadGame takes
 * it from a loaded manager, and lobby and stage-clear methods copy live values into it from lobby
 * status or the stage singletons. Inn event and collection flags are dictionaries where only the
 * first write of a key counts. InitStageRecordData or InitStageRecordDataWhenContinue must create
 * the autosave array before SaveStageData fills slot dayCount - 1 from the stage managers, and the
 * QuickLoad methods read it back by zero-based index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// A plain class rather than a MonoBehaviour, so its lifetime is governed only by Instance creating
/// it and ClearRecordData dropping it.
/// </summary>
public class RecordDataManager
{
    private static RecordDataManager _instance;
    public static RecordDataManager Instance
    {
        get
        {
            // Created on first access. After ClearRecordData nulls _instance, the next access
            // builds a new manager whose _recordData is null until InitNewGame or InitLoadGame
            // runs, so the RecordData-backed properties throw a NullReferenceException before
            // then.
            if (_instance == null)
            {
                _instance = new RecordDataManager();
            }

            return _instance;
        }
    }


    private RecordData _recordData;                         //게임 기본 진행 데이터
    /// <summary>
    /// Returns the live RecordData object itself, so anything a caller changes on it is part of the
    /// progress that gets saved.
    /// </summary>
    public RecordData RecordData
    {
        get { return _recordData; }
    }


    /// <summary>
    /// Set by InitNewGame from its argument and passed on to RecordData there; nothing else in this
    /// class reads it.
    /// </summary>
    private int _testStageNum;      //TestStage 번호


    #region Calc RecordData on Lobby

    /// <summary>
    /// Style: DEV
    /// 중복되는 비경 등장하는 지, 체크
    /// </summary>
    private (bool, bool) _needSpawnAllUniqueAdv_Dev = (false, false);

    public int TestWeek
    {
        get { return _recordData.testWeekNum; }
    }
    /// <summary>
    /// Like the other theme properties here, this reads through curThemeInfo without a null check.
    /// Only L10N_ThemeTitle falls back to an empty string when curThemeInfo is null.
    /// </summary>
    public int CurThemeNum
    {
        get { return _recordData.curThemeInfo.ThemeNum; }
    }

    public int CurWeekNum
    {
        get { return _recordData.curThemeInfo.WeeklyNum; }
    }

    public int CurStageNum
    {
        get { return _recordData.CurStageNum; }
    }

    public ThemeInfo CurThemeInfo
    {
        get { return _recordData.curThemeInfo; }
    }
    public string CurWeekCode
    {
        get { return _recordData.CurWeekCode; }
    }

    public string L10N_ThemeTitle
    {
        get { return _recordData.curThemeInfo?.L10N_ThemeTitle ?? ""; }
    }

    /// <summary>
    /// Returns the stored gold. Both UpdateRecordDataOnLobby and RecordInnStatusWhenClearStage
    /// overwrite it, so it shows whichever of the two ran last.
    /// </summary>
    public int BeginnigGoldOnThisWeek
    {
        get { return _recordData.gold; }
    }

    /// <summary>
    /// Returns the record's own dictionary. Its entries are written through RecordData's
    /// purchase-recording methods, which RecordPurchasedInnTileInfos and the stage-clear step call.
    /// </summary>
    public Dictionary<string, (sbyte, sbyte)> PurchaseInfoOnSpaces
    {
        get { return _recordData.purchaseInfoOnSpaces; }
    }

    /// <summary>
    /// This and the skill-name list properties below hand out the record's lists by reference, so
    /// adding or removing items through them changes the saved record directly.
    /// </summary>
    public List<CharacterRecordData> Characters
    {
        get { return _recordData.characters; }
    }

    public List<string> LockedMoveSkillUNames
    {
        get { return _recordData.lockedMoveSkillUNames; }
    }

    public List<string> LockedBattleSkillUNames
    {
        get { return _recordData.lockedBattleSkillUNames; }
    }

    public List<string> EquippedMoveSkillUNames
    {
        get { return _recordData.equippedMoveSkillUNames; }
    }
    public List<string> EquippedBattleSkillUNames
    {
        get { return _recordData.equippedBattleSkillUNames; }
    }

    /// <summary>
    /// Set to true by InitNewGame; afterwards only SetFlagAboutNewInitForLobby changes it.
    /// </summary>
    public bool IsNewInitForLobby
    {
        get { return _recordData.isNewWeekInitForLobby; }
    }

    #endregion


    /// <summary>
    /// Style: Init on Create / Clear
    /// 새 게임 정보 초기화
    /// </summary>
    public void InitNewGame(int testStageNum = 1, DifficultyType difficulty = DifficultyType.EASY)
    {
        // Steps run in order: the record is created and initialised, then the character, inn event
        // and collection containers are filled in on top of it. InitOnCharRecordData appends to
        // _recordData.characters, so it relies on RecordData having created that list.
        _testStageNum = testStageNum;

        _recordData = new RecordData();
        _recordData.InitRecordDataForNewGame(testStageNum, difficulty);
        SetFlagAboutNewInitForLobby(true);

        InitOnCharRecordData();
        // Unconditionally replaces innEventFlags with an empty dictionary, which discards any
        // flags InitRecordDataForNewGame may have set. The collection dictionaries on the next
        // line are created only where they are still null.
        InitInnEventListOnRecordData();
        InitCollectionListOnRecordData();
    }

    /// <summary>
    /// Style: Init on Continue
    /// </summary>
    public void InitLoadGame(RecordDataManager SaveData)
    {
        // The previous record is cleared before the reference is replaced. On the first load of a
        // session _recordData is null and this step is skipped.
        if (_recordData != null)
        {
            _recordData.ClearRecordData();
        }

        // Takes the loaded manager's RecordData by reference, so both managers point at the same
        // object. ReInitOnLoad must run before MigrationRecordDataForLoadGame, as written. The
        // autosave slots and _testStageNum are not touched here.
        _recordData = SaveData.RecordData;
        _recordData.ReInitOnLoad();
        _recordData.MigrationRecordDataForLoadGame();
    }

    /// <summary>
    /// Style: Init Column at New Game or Init at New Loody
    /// </summary>
    public void SetFlagAboutNewInitForLobby(bool value)
    {
        // Needs _recordData to exist, so it can only be called after InitNewGame or InitLoadGame.
        _recordData.isNewWeekInitForLobby = value;
    }

    private void InitOnCharRecordData()
    {
        foreach (var each in TableDataManager.Instance.CharacterDatas)
        {
            // The grade != NONE test is already covered by the UNIQUE-or-RARE test, so the filter
            // keeps mountain or seaside characters whose grade is UNIQUE or RARE. Records are
            // appended without checking for an existing entry with the same UName.
            // InitNewCharRecordData is the variant that skips existing ones.
            if ((each.camp == CampType.MOUNTAIN || each.camp == CampType.SEASIDE) &&
                each.grade != CharacterGrade.NONE &&
                (each.grade == CharacterGrade.UNIQUE || each.grade == CharacterGrade.RARE))
            {
                CharacterRecordData temp = new CharacterRecordData(each);
                _recordData.characters.Add(temp);
            }
        }
    }

    private void InitInnEventListOnRecordData()
    {
        _recordData.innEventFlags = new Dictionary<string, bool>();
    }

    private void InitCollectionListOnRecordData()
    {
        // Each dictionary is created only when null, so calling this again, as the collection flag
        // setters do, never wipes flags that are already unlocked.
        if (_recordData.colGalleryFlags == null)
        {
            _recordData.colGalleryFlags = new Dictionary<int, bool>();
        }

        if (_recordData.colMementoFlags == null)
        {
            _recordData.colMementoFlags = new Dictionary<int, bool>();
        }
    }


    /// <summary>
    /// Checks only whether the key is present, so an event recorded with a false result still
    /// counts as occurred.
    /// </summary>
    public bool IsOccuredEvent(string innEventUName)
    {
        return _recordData.innEventFlags.ContainsKey(innEventUName);
    }

    /// <summary>
    /// Does nothing unless the scene name is exactly "Title", compared case-sensitively. On Title
    /// the record is cleared and the singleton dropped, so the stage autosave array disappears with
    /// the old instance.
    /// </summary>
    public void ClearRecordData(string sceneName)
    {
        if (sceneName != "Title")
        {
            return;
        }

        if (_recordData != null)
        {
            _recordData.ClearRecordData();
            _recordData = null;
        }

        _instance = null;
    }


    /// <summary>
    /// The first result stored for a name wins. For example, TurnOnInnEventFlag("A", false) returns
    /// true and stores false; a later TurnOnInnEventFlag("A", true) returns false and the value
    /// stays false. To replace the result, call ResetEventFlagOnLobby first.
    /// </summary>
    public bool TurnOnInnEventFlag(string eventUName, bool eventResult)
    {
        if (_recordData.innEventFlags.ContainsKey(eventUName))
        {
            return false;
        }

        _recordData.innEventFlags.Add(eventUName, eventResult);
        return true;
    }

    public bool ResetEventFlagOnLobby(string innEventUName)
    {
        // 1. 해당 이벤트 기록이 없으면 실패.
        if (!_recordData.innEventFlags.ContainsKey(innEventUName)) { return false; }

        // 2. 해당 internalEventSO의 기록. (innEventSO안의 (Key, Value))에서 Key만 .Remove(key)
        _recordData.innEventFlags.Remove(innEventUName);
        // Returns true only when an entry was actually removed, so a later TurnOnInnEventFlag with
        // the same name can record it again.
        return true;
    }

    /// <summary>
    /// The table check comes first, so an id unknown to TableDataManager is rejected even if the
    /// dictionary is missing. Valid ids are stored with the value true, which makes the dictionary
    /// act as a set: a second unlock of the same id returns false.
    /// </summary>
    public bool TurnOnColGalleryFlag(int galleryUid)
    {
        // 1. 우선, 보기 목록에 유효한 데이터 인지부터 여부 체크
        if (!TableDataManager.Instance.IsValidData_Col_Gallery(galleryUid))
        {
            UnityEngine.Debug.Log($"Not Valid Gallery Data");
            return false;
        }

        // Creates any missing collection dictionary without clearing the other one, so memento
        // flags survive a gallery call made while colGalleryFlags is null.
        if (_recordData.colGalleryFlags == null) { InitCollectionListOnRecordData(); }

        if (_recordData.colGalleryFlags.ContainsKey(galleryUid)) { return false; }

        _recordData.colGalleryFlags.Add(galleryUid, true);
        return true;
    }

    public bool HasUnlockedGallery(int galleryUid)
    {
        // A null dictionary counts as nothing unlocked and returns false instead of throwing.
        return _recordData.colGalleryFlags?.ContainsKey(galleryUid) ?? false;
    }

    /// <summary>
    /// Same flow as TurnOnColGalleryFlag, applied to memento ids and colMementoFlags: validate
    /// against the table, create dictionaries if missing, reject duplicates, store true.
    /// </summary>
    public bool TurnOnColMementoFlag(int mementoUid)
    {
        // 1. 우선, 보기 목록에 유효한 데이터 인지부터 여부 체크
        if (!TableDataManager.Instance.IsValidData_Col_Memento(mementoUid))
        {
            UnityEngine.Debug.Log($"Not Valid Gallery Data");
            return false;
        }

        if (_recordData.colMementoFlags == null) { InitCollectionListOnRecordData(); }

        if (_recordData.colMementoFlags.ContainsKey(mementoUid)) { return false; }

        _recordData.colMementoFlags.Add(mementoUid, true);
        return true;
    }

    public bool HasUnlockedMemento(int mementoUid)
    {
        return _recordData.colMementoFlags?.ContainsKey(mementoUid) ?? false;
    }
    /// <summary>
    /// Passes the tile list to RecordData unchanged. How purchases become entries in
    /// purchaseInfoOnSpaces is decided there.
    /// </summary>
    public void RecordPurchasedInnTileInfos(List<TileSpace> refTileSpaces)
    {
        _recordData.RecordPurchaseInnTileInfos(refTileSpaces);
    }

    #region 로비 컬
    /// <summary>
    /// 로비 씬 시작 시, 그 동안 게임 시작으로, 진행할 당시 로비의 진행 사항을 기록 한다.
    /// (LobbyScene->GameScene, GameScene->LobbyScene의 경우에만 호출한다.)
    /// </summary>
    public void UpdateRecordDataOnLobby(InnStatusInLobby innStatus)
    {
        // 숙소 - 전역 
        _recordData.wispNum = innStatus.CurWispNum;

        // Unlike the stage-clear path, this lobby copy also writes wispNum and goldForSara. It
        // does not touch the max-doubt values or the countEventValues counters.
        _recordData.gold = innStatus.CurGold;

        _recordData.goldForSara = innStatus.CurGoldForSara;

        _recordData.abilityOperSum = innStatus.CurAbilityOperExpSum;
        _recordData.abilityServSum = innStatus.CurAbilityServExpSum;
        _recordData.abilityFoodSum = innStatus.CurAbilityFoodExpSum;

        _recordData.token_MOU = innStatus.CurTokenMou;
        _recordData.token_SEA = innStatus.CurTokenSea;
        _recordData.token_ALL = innStatus.CurTokenAll;

        // 숙소 - 산악도시
        _recordData.fame_MOU = innStatus.CampStatInLobby_Mou.CurFameValue;
        // The fame tier enum is stored as its integer value narrowed to sbyte. Readers cast it
        // back to FameTier, as PrintTestLog_InnStat does.
        _recordData.intFameTier_MOU = (sbyte)innStatus.CampStatInLobby_Mou.CurFameTier;
        _recordData.doubt_MOU = innStatus.CampStatInLobby_Mou.CurDoubt;

        // 숙소 - 항구도시
        _recordData.fame_SEA = innStatus.CampStatInLobby_Sea.CurFameValue;
        _recordData.intFameTier_SEA = (sbyte)innStatus.CampStatInLobby_Sea.CurFameTier;
        _recordData.doubt_SEA = innStatus.CampStatInLobby_Sea.CurDoubt;

        UnityEngine.Debug.Log($"[TEST] 로비 저장 At RecordData - 토큰 개수: 산{innStatus.CurTokenMou}/바{innStatus.CurTokenSea}/통{innStatus.CurTokenAll}");
    }
    #endregion

    #region  스테이지 컬

    /// <summary>
    /// Runs the six stage-clear steps in a fixed order. They read InnManagerOnStage, StageManager
    /// and CharacterManager, so this must be called while those still hold the finished stage's
    /// values. Inn events are merged before character and skill data, and the theme info is
    /// advanced before tile purchase info.
    /// </summary>
    public void UpdateInnStatusToRecordDataWhenClearStage()
    {
        RecordInnStatusWhenClearStage();
        RecordStageInnEventWhenClearStage();
        RecordCharDataWhenClearStage();
        RecordUnlockSkillInfoWhenClearStage();
        UpdateCurThemeInfoWhenClearStage();
        UpdatePurchaseInnTileInfosWhenClearStage();
    }

    private void RecordInnStatusWhenClearStage()
    {
        InnManagerOnStage innManagerOnStage = InnManagerOnStage.Instance;

        // These field copies mirror UpdateRecordDataOnLobby, but read from the stage's
        // InnManagerOnStage and its camp stats instead of the lobby status object.
        _recordData.gold = innManagerOnStage.CurGold;

        _recordData.abilityOperSum = innManagerOnStage.CurAbilityOperExpSum;
        _recordData.abilityServSum = innManagerOnStage.CurAbilityServExpSum;
        _recordData.abilityFoodSum = innManagerOnStage.CurAbilityFoodExpSum;

        _recordData.token_MOU = innManagerOnStage.CurTokenMou;
        _recordData.token_SEA = innManagerOnStage.CurTokenSea;
        _recordData.token_ALL = innManagerOnStage.CurTokenAll;

        _recordData.fame_MOU = innManagerOnStage.CampStat_Mou.FameInfos.CurFameValue;
        _recordData.intFameTier_MOU = (sbyte)innManagerOnStage.CampStat_Mou.FameInfos.CurFameTier;
        _recordData.doubt_MOU = innManagerOnStage.CampStat_Mou.CurDoubt;

        _recordData.fame_SEA = innManagerOnStage.CampStat_Sea.FameInfos.CurFameValue;
        _recordData.intFameTier_SEA = (sbyte)innManagerOnStage.CampStat_Sea.FameInfos.CurFameTier;
        _recordData.doubt_SEA = innManagerOnStage.CampStat_Sea.CurDoubt;

        // 최대 의심 [][]
        _recordData.SetCurMaxDoubtValue_OnlyClearStage(innManagerOnStage.CampStat_Mou.MaxDoubt, innManagerOnStage.CampStat_Sea.MaxDoubt);

        // The black market, rumor and local event counters are written into countEventValues only
        // here. SetSaveInfo_InnStat snapshots the same controller values into the daily autosave.
        _recordData.countEventValues.regCount_BlackMarket_M = innManagerOnStage.BlackMarketEventCon.DeadAdvsCount_Mou;
        _recordData.countEventValues.regCount_BlackMarket_S = innManagerOnStage.BlackMarketEventCon.DeadAdvsCount_Sea;

        _recordData.countEventValues.regCount_Rumor_M = innManagerOnStage.RumorEventCon.BtCount_MOU;
        _recordData.countEventValues.regCount_Rumor_S = innManagerOnStage.RumorEventCon.BtCount_SEA;

        _recordData.countEventValues.regCount_Local_Use = innManagerOnStage.LocalEventCon.CurUseWeekCount;

    }

    /// <summary>
    /// 스테이지 중 & 제한 스테이지 종료 시, 발생한 Inn Event의 성공 여부를 Record한다.
    /// RecordData에 RecordStageEventFlag
    /// </summary>
    private void RecordStageInnEventWhenClearStage()
    {
        var innEventFlagsOnStage = StageManager.Instance.InnEventFlagsOnStage;

        // Merges the stage flags into the record without overwriting earlier results. For example,
        // a record of {A:true} merged with stage flags {A:false, B:true} becomes {A:true, B:true}.
        foreach (var eachEvent in innEventFlagsOnStage)
        {
            if (!IsOccuredEvent(eachEvent.Key))
            {
                _recordData.innEventFlags.Add(eachEvent.Key, eachEvent.Value);
            }
        }
    }

    /// <summary>
    /// 스테이지 중 &  종료 시, 등장했던 Character들의 정보를 Record한다.
    /// </summary>
    private void RecordCharDataWhenClearStage()
    {
        var refInfoDB_UnitStats = CharacterManager.Instance.RefInfoDB_UnitStats;

        foreach (var info in refInfoDB_UnitStats)
        {
            // Matching is by UName, with a linear search for each unit stat entry. A stage unit
            // with no CharacterRecordData is logged and skipped, so its stats are not recorded.
            var charData = Characters.Find((x) => x.UName == info.uName);
            if (charData == null)
            {
                Debug.Log($"Can not Find CharRecordData");
                continue;
            }

            charData.RecordWhenStageClear(info);
        }
    }

    public void RegisterCharacterSkillForNewWeek()
    {
        // Delegates to RecordData; the week's skill registration logic lives there.
        _recordData.RegisterCharacterSkillForNewWeek();
    }

    /// <summary>
    /// 스테이지 클리어 시, 해금시에는 사라지는 Skill 데이터들 반영하기 
    /// </summary>
    private void RecordUnlockSkillInfoWhenClearStage()
    {
        List<string> lockedMoveSkillUNames = StageManager.Instance.LockedMoveSkillUNames;
        List<string> lockedBattleSkillUNames = StageManager.Instance.LockedBattleSkillUNames;

        // Only removes names: any name in the record's locked list that the stage no longer
        // reports as locked is dropped, and nothing is added. The loop walks from the end so
        // removals do not shift entries it has not yet visited. For example, record [a,b,c] with
        // stage [b] checks c (removed), then b (kept), then a (removed), leaving [b].
        int indexBound = _recordData.lockedMoveSkillUNames.Count;
        while (indexBound > 0)
        {
            var oldLockUName = _recordData.lockedMoveSkillUNames[--indexBound];
            if (!lockedMoveSkillUNames.Contains(oldLockUName))
            {
                _recordData.lockedMoveSkillUNames.Remove(oldLockUName);
            }
        }

        // Same backward pruning, applied to the battle skill lock list.
        indexBound = _recordData.lockedBattleSkillUNames.Count;
        while (indexBound > 0)
        {
            var oldLockUName = _recordData.lockedBattleSkillUNames[--indexBound];
            if (!lockedBattleSkillUNames.Contains(oldLockUName))
            {
                _recordData.lockedBattleSkillUNames.Remove(oldLockUName);
            }
        }
    }
    private void UpdateCurThemeInfoWhenClearStage()
    {
        _recordData.UpdateRelatedThemeInfoWhenClearStage();
    }

    private void UpdatePurchaseInnTileInfosWhenClearStage()
    {
        _recordData.UpdatePurchaseInnTileInfosWhenClearStage();
    }

    /// <summary>
    ///  lobbyManger의 monthlyReview에서 씀. 다음 Theme 정보(CurThemeInfo)를 설정해서 다음으로 넘어감
    /// </summary>
    public void SetNextThemeInfoAtMonthlyReview()
    {
        // Advances to the next theme inside RecordData; afterwards CurThemeInfo and the theme and
        // week properties reflect the new theme.
        _recordData.MoveNextTheme();
    }

    #endregion


    public DifficultyType SetDifficultyInLobby(DifficultyType toBe)
    {
        // Returns whatever RecordData.SetCurDifficultyInLobby returns, which callers can use as
        // the difficulty actually applied.
        return _recordData.SetCurDifficultyInLobby(toBe);
    }
    /// <summary>
    /// Despite the Get prefix this is a read-only property, not a method.
    /// </summary>
    public DifficultyType GetCurDifficulty { get { return _recordData.curDifficulty; } }

    /// <summary>
    /// True only when the current theme's CurWeekProgress equals WeekProgress.DONE. A null
    /// curThemeInfo throws instead of returning false.
    /// </summary>
    public bool IsCurThemeDone 
    { 
        get 
        {
            // Weekly 테마는 오늘이 1주차일 때, WeekProgress를 따진다. 
            if (_recordData.curThemeInfo.CurWeekProgress != WeekProgress.DONE)
            {
                return false;
            }

            return true;

        }
    }
    public bool HasVisitedInnForCollection(string charUName)
    {
        // A character counts as visited only when a record with that UName exists and its
        // IsSpawned is true. An unknown name returns false.
        return _recordData.characters.Exists((x) => x.UName == charUName && x.IsSpawned);
    }

    /// <summary>
    /// 스테이지 종료. 다음 체크를 true로 바꾼다면? 다음 Theme Jobe
    /// </summary>
    public void TurnOnFlagForMarkingSaveClearData()
    {
        // Sets isSaveClearData on the record; TurnOffFlagForMarkingSaveClearData_MustNewChapter is
        // the only other writer in this class.
        _recordData.isSaveClearData = true;
    }

    public void TurnOffFlagForMarkingSaveClearData_MustNewChapter()
    {
        _recordData.isSaveClearData = false;
    }

    public void InitNewCharRecordData()
    {
        // Keeps any mountain or seaside character whose grade compares above NONE by enum value.
        // This can take in more grades than the UNIQUE/RARE filter in InitOnCharRecordData.
        var characters = TableDataManager.Instance.CharacterDatas.FindAll(
            (x) => 
            (x.camp == CampType.MOUNTAIN || x.camp == CampType.SEASIDE) && 
            x.grade > CharacterGrade.NONE);

        foreach (var charData in characters)
        {
            // Characters that already have a record are skipped, so calling this on a loaded save
            // adds only table characters that are new and creates no duplicates.
            if (_recordData.characters.Exists((x) => x.UName == charData.uName))
            {
                continue;
            }

            CharacterRecordData newData = new(charData);
            _recordData.characters.Add(newData);
        }
    }

    /// <summary>
    /// Style: DEV
    /// 중복 비경 등장 체크
    /// </summary>
    public (bool, bool) NeedSpawnAllUniqueAdv_Dev
    {
        get
        {
            bool needSpawnAllSea = false;
            bool needSpawnAllMou = false;

            //자유 행동 페이즈에서 모두 등장하지는 않음
            return (needSpawnAllSea, needSpawnAllMou);
        }
    }

    /// <summary>
    /// Item1 holds the sea value and Item2 the mountain value, matching the parameter order.
    /// </summary>
    public void SetValue_NeedSpawnUniqueAdv_Dev(bool bSea, bool bMou)
    {
        _needSpawnAllUniqueAdv_Dev.Item1 = bSea;
        _needSpawnAllUniqueAdv_Dev.Item2 = bMou;
    }



    /// <summary>
    /// 스테이지 wisp info
    /// 제한 스테이지 저장 파일
    /// Style: Data On Stage
    /// </summary>
    private StageDailyRecordData[] _autosaveData;               //자동 저장, 일차별(5개)
    /// <summary>
    /// Returns the slot array itself. It is null before InitStageRecordData or
    /// InitStageRecordDataWhenContinue and after ClearStageRecordData.
    /// </summary>
    public StageDailyRecordData[] AutosaveData
    {
        get { return _autosaveData; }
    }

    /// <summary>
    /// Init for New Stage
    /// </summary>
    public void InitStageRecordData()
    {
        // Five slots, where slot i holds the save for day i + 1. Each slot gets fresh containers:
        // 20-entry string arrays for the per-turn id lists, 8 worker entries, skill arrays sized
        // from the table's playable skill counts, and 10 unit stat entries. Fields not listed here
        // are left unset and are assigned by SaveStageData.
        _autosaveData = new StageDailyRecordData[5];
        for (int i = 0; i < _autosaveData.Length; i++)
        {
            _autosaveData[i] = new()
            {
                isSaved = false,
                workerInfos = InitSaveInfo_Wisps(),
                mSkillInfos = InitSaveInfo_mSkills(),
                bSkillInfos = InitSaveInfo_bSkills(),
                innStatInfo = InitSaveInfo_InnStat(),
                campStatInfo_Mou = InitSaveInfo_CampStat(),
                campStatInfo_Sea = InitSaveInfo_CampStat(),
                curUnitStatsOnField = InitSaveInfo_UnitStats(),
                spawnIds_forest = InitSaveInfo_SpawnIds(),
                spawnIds_seaside = InitSaveInfo_SpawnIds(),
                hpnDrawIds = InitSaveInfo_HpnIds(),
                specEventDrawIds = InitSaveInfo_SpecEventIds(),
                questDrawIds = InitSaveInfo_QuestIds(),
            };
        }
    }


    public void InitStageRecordDataWhenContinue(StageDailyRecordData[] savedDataOnFile)
    {
        // Rebuilds the five slots from the file data and reads savedDataOnFile[0] to [4], so a
        // shorter or null array throws. Array fields are assigned by reference, so each slot
        // shares its arrays with the loaded data.
        _autosaveData = new StageDailyRecordData[5];
        for (int i = 0; i < _autosaveData.Length; i++)
        {
            _autosaveData[i] = new()
            {
                isSaved = savedDataOnFile[i].isSaved,
                workerInfos = savedDataOnFile[i].workerInfos,
                mSkillInfos = savedDataOnFile[i].mSkillInfos,
                skillTileInfos = savedDataOnFile[i].skillTileInfos,
                bSkillInfos = savedDataOnFile[i].bSkillInfos,
                lockedSkillUNames = savedDataOnFile[i].lockedSkillUNames,
                innStatInfo = savedDataOnFile[i].innStatInfo,
                campStatInfo_Mou = savedDataOnFile[i].campStatInfo_Mou,
                campStatInfo_Sea = savedDataOnFile[i].campStatInfo_Sea,
                refInfoDB_UnitStats = savedDataOnFile[i].refInfoDB_UnitStats,
                curUnitStatsOnField = savedDataOnFile[i].curUnitStatsOnField,
                spawnIds_forest = savedDataOnFile[i].spawnIds_forest,
                spawnIds_seaside = savedDataOnFile[i].spawnIds_seaside,
                innEventFlags = savedDataOnFile[i].innEventFlags,
                specEventDrawIds = savedDataOnFile[i].specEventDrawIds,
                drawnReactHpnIds = savedDataOnFile[i].drawnReactHpnIds,
                hpnDrawIds = savedDataOnFile[i].hpnDrawIds,
                hpnCaseInfos = savedDataOnFile[i].hpnCaseInfos,
                hpnItemInfos = savedDataOnFile[i].hpnItemInfos,
                questDrawIds = savedDataOnFile[i].questDrawIds,
                questInfos = savedDataOnFile[i].questInfos,
                savedTime = savedDataOnFile[i].savedTime,

                mgInfos = savedDataOnFile[i].mgInfos,
            };
        }
    }

    public void ClearStageRecordData()
    {
        // After this, any SaveStageData, IsSavedIndex or QuickLoad call throws until one of the
        // init methods runs again.
        _autosaveData = null;
    }

    /// <summary>
    /// Style: Save
    /// dayCount index
    /// 0: 저장공간1 일차 OOOO - 0일차
    /// 1: 저장공간2 일차 OOOO - 1일차
    /// 2: 저장공간3 일차 OOOO - 2일차
    /// 3: 저장공간4 일차 OOOO - 3일차
    /// </summary>
    public void SaveStageData(int dayCount)
    {
        // dayCount is one-based, from 1 to 5, and selects slot dayCount - 1. isSaved is set before
        // the collectors run, so if one of them throws, the slot still reads as saved with a
        // partial snapshot. savedTime is stamped last, using local time.
        _autosaveData[dayCount - 1].isSaved = true;

        // Each collector overwrites its own part of the slot. Some write into containers
        // preallocated by InitStageRecordData, such as workers and per-turn ids, while others
        // allocate a new array sized to the current source.
        SetSaveInfo_Wisps(dayCount);                        //워커들
        SetSaveInfo_MSkills(dayCount);                      //이동 스킬
        SetSaveInfo_SkillTiles(dayCount);                   //스킬 타일(위 스킬과 중복 데이터)
        SetSaveInfo_BSkills(dayCount);                      //전투 스킬
        SetSaveInfo_LockedSkills(dayCount);                 //해금 되어야 얻을수 있는 스킬
        SetSaveInfo_InnStat(dayCount);                      //숙소 상태
        SetSaveInfo_CampStat(dayCount, CampType.MOUNTAIN);  //산악도시 상태
        SetSaveInfo_CampStat(dayCount, CampType.SEASIDE);   //항구도시 상태
        SetSaveInfo_DBUnitStats(dayCount);                  //캐릭터 상태 DB
        SetSaveInfo_UnitStats(dayCount);                    //캐릭터 상태
        SetSaveInfo_SpawnInfos(dayCount, CampType.MOUNTAIN);//산악도시 스폰 정보
        SetSaveInfo_SpawnInfos(dayCount, CampType.SEASIDE); //항구도시 스폰 정보
        SetSaveInfo_InnEventFlags(dayCount);                //숙소 이벤트 진행 여부
        SetSaveInfo_DrawnReactHpnIds(dayCount);             // Reaction Item 체크
        SetSaveInfo_HpnDrawInfos(dayCount);                 //돌발 사건 정보들
        SetSaveInfo_SpecEventDrawInfos(dayCount);           //특수 이벤트 정보들
        SetSaveInfo_HpnCaseAndItemInfos(dayCount);          // 돌발 사건, 항목들 정보
        SetSaveInfo_QuestDrawInfos(dayCount);               // Quest 정보들
        SetSaveInfo_QuestInfos(dayCount);
        SetSaveInfo_MgInfos(dayCount);                      // MG 정보들
        _autosaveData[dayCount - 1].savedTime = System.DateTime.Now;
    }

    /// <summary>
    ///  isSaved의 경우, 스테이지 2까지 다녀와서, 스테이지1을 클리어했다고 가정할 때,
    ///  기존 스테이지1의 slot(PlayingDay) 시간, 스토리 준비 상태, 요일, Theme등이 바뀌어 있으므로
    ///  UI상으로는 제한 스테이지 1에 이상한 값이 배치될 수 있으므로. 
    ///  일반 스테이지 1을 다시 플레이할 때, 제한 스테이지 1의 카운트 다운에 -가 뜨는 등 문제 발생할 수 있으니 조심! 
    /// </summary>
    public bool IsSavedIndex(int dayCount)
    {
        // Takes a one-based dayCount like SaveStageData, while the QuickLoad methods take a
        // zero-based index. For day 3, the calls are IsSavedIndex(3) and QuickLoadStageData_*(2).
        return _autosaveData[dayCount - 1].isSaved;
    }

    public SaveInfo_Worker[] QuickLoadStageData_Workers(int dayIndex)
    {
        // Like the other QuickLoad methods, this returns the slot's stored data directly. An array
        // handed back is the slot's own array, so changing it changes the autosave.
        return _autosaveData[dayIndex].workerInfos;
    }

    public SaveInfo_mSkill[] QuickLoadStageData_mSkill(int dayIndex)
    {
        return _autosaveData[dayIndex].mSkillInfos;
    }

    public SaveInfo_bSkill[] QuickLoadStageData_bSkill(int dayIndex)
    {
        return _autosaveData[dayIndex].bSkillInfos;
    }

    public SaveInfo_InnStat QuickLoadStageData_innStat(int dayIndex)
    {
        return _autosaveData[dayIndex].innStatInfo;
    }

    public SaveInfo_CampStat QuickLoadStageData_campStat(int dayIndex, CampType camp)
    {
        // Any camp other than MOUNTAIN gets the sea entry.
        if (camp == CampType.MOUNTAIN)
        {
            return _autosaveData[dayIndex].campStatInfo_Mou;
        }
        else
        {
            return _autosaveData[dayIndex].campStatInfo_Sea;
        }
    }

    /// <summary>
    /// limit stage 선택시 unitStat을 불러옴, 스킨 적용필요
    /// </summary>
    public SaveInfo_UnitStat[] QuickLoadUnitStats(int dayIndex)
    {
        return _autosaveData[dayIndex].curUnitStatsOnField;
    }

    public SaveInfo_SpawnIdsPerTurn QuickLoadStageData_spawnIds(int dayIndex, CampType camp)
    {
        // MOUNTAIN maps to the spawnIds_forest field. Any other camp reads spawnIds_seaside.
        if (camp == CampType.MOUNTAIN)
        {
            return _autosaveData[dayIndex].spawnIds_forest;
        }
        else
        {
            return _autosaveData[dayIndex].spawnIds_seaside;
        }
    }

    public SaveInfo_HpnIdsPerTurn QuickLoadStageData_hpnDrawIds(int dayIndex)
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

    public RefInfoDB_UnitStat[] QuickLoadStageData_refInfoDBs(int dayIndex)
    {

        return _autosaveData[dayIndex].refInfoDB_UnitStats;
    }

    public SaveInfo_SkillTile[] QuickLoadStageData_skillTiles(int dayIndex)
    {

        return _autosaveData[dayIndex].skillTileInfos;
    }

    public string[] QuickLoadStageData_lockedSkillUNames(int dayIndex)
    {

        // The array holds move skill names first, followed by battle skill names, as built by
        // SetSaveInfo_LockedSkills.
        return _autosaveData[dayIndex].lockedSkillUNames;
    }

    public short[] QuickLoadStageData_drawnReactHpnIds(int dayIndex)
    {

        // Returns the copied short array made at save time, not the HappeningCaseManager array.
        return _autosaveData[dayIndex].drawnReactHpnIds;
    }


    public SaveInfo_HpnCase[] QuickLoadStageData_hpnCases(int dayIndex)
    {
        // One entry per case on the time table when the slot was saved. The related items are in
        // QuickLoadStageData_hpnItems and are linked back through parentCaseUName and each case's
        // copedItems string.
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

    public SaveInfo_MonthlyGoal[] QuickLoadStageData_MonGoals(int dayIndex)
    {
        return _autosaveData[dayIndex].mgInfos;
    }
    #region 세이브 정보 초기화

    private SaveInfo_QuestIdsPerTurn InitSaveInfo_QuestIds()
    {
        // Each per-turn id container is a fixed array of 20 strings whose entries start as null.
        // The Set methods copy into it by index, so a source longer than 20 throws
        // IndexOutOfRangeException.
        var qLocal = 20;

        return new()
        {
            questUNames = new string[qLocal],
        };
    }


    private SaveInfo_HpnIdsPerTurn InitSaveInfo_HpnIds()
    {
        var hLocal = 20;

        return new()
        {
            hpnCaseUNames = new string[hLocal],
        };
    }

    private SaveInfo_SpawnIdsPerTurn InitSaveInfo_SpawnIds()
    {
        var spLocal = 20;

        return new()
        {
            spawnIds = new string[spLocal],
        };
    }

    private SaveInfo_SpecEventIdsPerTurn InitSaveInfo_SpecEventIds()
    {
        var specEventLocal = 20;

        return new()
        {
            specEventsUName = new string[specEventLocal],
        };
    }

    private SaveInfo_Worker[] InitSaveInfo_Wisps()
    {
        // Eight worker entries. SetSaveInfo_Wisps writes into these without resizing, so more than
        // eight workers would overflow the array.
        var wLocal = 8;
        SaveInfo_Worker[] result = new SaveInfo_Worker[wLocal];
        for (int i = 0; i < wLocal; i++)
        {
            result[i] = new()
            {

            };
        }

        return result;
    }

    private SaveInfo_mSkill[] InitSaveInfo_mSkills()
    {
        // Sized from the table's playable move skill count. SetSaveInfo_MSkills replaces the array
        // when SkillManager's list has a different count.
        var size = TableDataManager.Instance.AllPlayableMoveSkillDatas.Count;
        var result = new SaveInfo_mSkill[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = new()
            {

            };
        }

        return result;
    }

    private SaveInfo_bSkill[] InitSaveInfo_bSkills()
    {
        // Sized from the table's playable battle skill count. SetSaveInfo_BSkills writes into it
        // without resizing, so it depends on SkillManager.BattleSkills having no more entries than
        // this.
        var size = TableDataManager.Instance.AllPlayableBattleSkillDatas.Count;
        var result = new SaveInfo_bSkill[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = new()
            {

            };
        }

        return result;
    }

    private SaveInfo_InnStat InitSaveInfo_InnStat()
    {
        return new()
        {

        };
    }

    private SaveInfo_CampStat InitSaveInfo_CampStat()
    {
        return new()
        {

        };
    }

    private SaveInfo_UnitStat[] InitSaveInfo_UnitStats()
    {
        // Starts with ten entries. SetSaveInfo_UnitStats replaces the array whenever the number of
        // characters on the field differs.
        var size = 10;
        var result = new SaveInfo_UnitStat[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = new()
            {

            };
        }

        return result;
    }

    #endregion 세이브 정보 초기화

    #region 세이브 정보 담기

    private void SetSaveInfo_LockedSkills(int dayCount)
    {
        List<string> lockedMoveSkillUNames = StageManager.Instance.LockedMoveSkillUNames;
        List<string> lockedBattleSkillUNames = StageManager.Instance.LockedBattleSkillUNames;

        // A null list counts as zero. The result is one array with move names first, then battle
        // names, and index keeps running across both loops. For example, move [m1,m2] and battle
        // [b1] give [m1,m2,b1].
        int addedLocalSize = (lockedMoveSkillUNames?.Count ?? 0) + (lockedBattleSkillUNames?.Count ?? 0);
        int index = 0;

        _autosaveData[dayCount - 1].lockedSkillUNames = new string[addedLocalSize];

        if (lockedMoveSkillUNames != null)
        {
            for (int i = 0; i < lockedMoveSkillUNames.Count; i++)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[index] = lockedMoveSkillUNames[i];
                index += 1;
            }
        }

        if (lockedBattleSkillUNames != null)
        {
            for (int i = 0; i < lockedBattleSkillUNames.Count; i++)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[index] = lockedBattleSkillUNames[i];
                index += 1;
            }
        }
    }

    private void SetSaveInfo_SkillTiles(int dayCount)
    {
        List<SkillTile> AdvSkillTiles = StageManager.Instance.skillTileMap.AdvSkillTiles;
        List<SkillTile> PilSkillTiles = StageManager.Instance.skillTileMap.PilSkillTiles;

        // Only tiles that hold a skill are saved, and the array is sized to exactly that count.
        // For example, 2 of 5 adventurer tiles and 1 of 3 pilgrim tiles holding skills give 3
        // entries: the adventurer tiles at 0-1 and the pilgrim tile at 2.
        int addedAdvCount = AdvSkillTiles.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0;
        int addedPilCount = PilSkillTiles.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0;
        int addedLocalSize = addedAdvCount + addedPilCount;
        int index = 0;

        _autosaveData[dayCount - 1].skillTileInfos = new SaveInfo_SkillTile[addedLocalSize];

        for (int i = 0; i < AdvSkillTiles.Count; i++)
        {
            if (AdvSkillTiles[i].RefSkillOnTile != null)
            {
                // The camp is stored as its int value next to the tile index, so a tile is
                // identified by camp plus index. Its support effects go through
                // SaveInfo_SupEffects, which copies them into a new list.
                _autosaveData[dayCount - 1].skillTileInfos[index].campType = (int)AdvSkillTiles[i].Camp;
                _autosaveData[dayCount - 1].skillTileInfos[index].index = AdvSkillTiles[i].Index;
                _autosaveData[dayCount - 1].skillTileInfos[index].mSkillUName = AdvSkillTiles[i].RefSkillOnTile.UName;
                _autosaveData[dayCount - 1].skillTileInfos[index].supFXsOnTile = SaveInfo_SupEffects(AdvSkillTiles[i].SupFXsOnTile);
                index++;
            }
        }

        for (int i = 0; i < PilSkillTiles.Count; i++)
        {
            if (PilSkillTiles[i].RefSkillOnTile != null)
            {
                _autosaveData[dayCount - 1].skillTileInfos[index].campType = (int)PilSkillTiles[i].Camp;
                _autosaveData[dayCount - 1].skillTileInfos[index].index = PilSkillTiles[i].Index;
                _autosaveData[dayCount - 1].skillTileInfos[index].mSkillUName = PilSkillTiles[i].RefSkillOnTile.UName;
                _autosaveData[dayCount - 1].skillTileInfos[index].supFXsOnTile = SaveInfo_SupEffects(PilSkillTiles[i].SupFXsOnTile);
                index++;
            }
        }
    }

    private void SetSaveInfo_InnEventFlags(int dayCount)
    {
        /// innEventFlags 업데이트. 기존 상위 타입은 <c>SerializableDictionary</c>로 유니티 직렬화 문제때문.
        Dictionary<string, bool> innEventFlagsOnStage = StageManager.Instance.InnEventFlagsOnStage;
        // A null stage dictionary yields an empty array. Keys and Values of one Dictionary
        // enumerate in matching order, so ElementAt(i) on both gives the same pair. Each ElementAt
        // call enumerates from the start, so the cost grows with the square of the entry count.
        var addedLocalSize = innEventFlagsOnStage?.Count ?? 0;
        _autosaveData[dayCount - 1].innEventFlags = new SaveInfo_InnEvents[addedLocalSize];
        for (int i = 0; i < addedLocalSize; i++)
        {
            _autosaveData[dayCount - 1].innEventFlags[i] = new()
            {
                innEventUName = innEventFlagsOnStage.Keys.ElementAt(i),
                eventResult = innEventFlagsOnStage.Values.ElementAt(i),
            };
        }
    }

    private void SetSaveInfo_QuestInfos(int dayCount)
    {
        // Writes one entry per quest in AllQuestItems, in that list's order. State and done type
        // are stored as ints, and the check action is reduced by SetSaveInfo_QuestCondition.
        var qItems = QuestManager.Instance.AllQuestItems;
        _autosaveData[dayCount - 1].questInfos = new SaveInfo_Quest[qItems.Count];
        for (int i = 0; i < qItems.Count; i++)
        {
            _autosaveData[dayCount - 1].questInfos[i].uName = qItems[i].UName;
            _autosaveData[dayCount - 1].questInfos[i].questState = (int)qItems[i].State;
            _autosaveData[dayCount - 1].questInfos[i].questDoneType = (int)qItems[i].QDoneType;
            _autosaveData[dayCount - 1].questInfos[i].deadline = qItems[i].Deadline;
            _autosaveData[dayCount - 1].questInfos[i].curRemainedTurn = qItems[i].RemainedTurn;
            _autosaveData[dayCount - 1].questInfos[i].qCondition = SetSaveInfo_QuestCondition(qItems[i].CheckAction);
            _autosaveData[dayCount - 1].questInfos[i].noticeEventName = qItems[i].NoticeEventName;
            _autosaveData[dayCount - 1].questInfos[i].successEventName = qItems[i].SuccessEventName;
            _autosaveData[dayCount - 1].questInfos[i].failedEventName = qItems[i].FailedEventName;
        }
    }

    private SaveInfo_QuestCondition SetSaveInfo_QuestCondition(QuestCondition refQCondition)
    {
        SaveInfo_QuestCondition result;

        // Only the check parameter is kept. A null condition or a null parameter is saved as an
        // empty string.
        result = new()
        {
            paramForCheck = refQCondition?.ParamForCheck ?? "",
        };

        return result;
    }

    private void SetSaveInfo_MgInfos(int dayCount)
    {
        // Saves the current theme's monthly goals. Both states are narrowed to byte, and
        // PrintTestLog_MonthlyGoal casts them back to MgState and MgCondState.
        var mgDefines = CurThemeInfo.CurMonGoals;
        _autosaveData[dayCount - 1].mgInfos = new SaveInfo_MonthlyGoal[mgDefines.Count];
        for (int i = 0; i < mgDefines.Count; i++)
        {
            _autosaveData[dayCount - 1].mgInfos[i].uid = mgDefines[i].UID;
            _autosaveData[dayCount - 1].mgInfos[i].mgState = (byte)mgDefines[i].State;
            _autosaveData[dayCount - 1].mgInfos[i].mgCondState = (byte)mgDefines[i].MgCondState;
            _autosaveData[dayCount - 1].mgInfos[i].isHidden = mgDefines[i].IsHidden;
            _autosaveData[dayCount - 1].mgInfos[i].mgCond_curValue = mgDefines[i].CurValueForCheck_Stage;
        }
    }

    private void SetSaveInfo_HpnCaseAndItemInfos(int dayCount)
    {
        var HpnCases_DB = HappeningCaseManager.Instance.AllHpnCasesOnTimeTable;

        _autosaveData[dayCount - 1].hpnCaseInfos = new SaveInfo_HpnCase[HpnCases_DB.Count];
        // The item array is preallocated to HappeningCaseManager's TotalHpnItemCountForAutoSave.
        // itemCount runs across all cases, so that total must cover every drawn, coped and
        // expiration item, or the writes overflow.
        _autosaveData[dayCount - 1].hpnItemInfos = new SaveInfo_HpnItem[HappeningCaseManager.Instance.TotalHpnItemCountForAutoSave];

        int itemCount = 0;
        for (int i = 0; i < HpnCases_DB.Count; i++)
        {
            // 아이템 정보 정리
            // 1. 케이스 자체에 결과가 있을 때
            if (HpnCases_DB[i].HpnWhenDrawed != null)
            {
                // Each saved item carries its parent case's UName, which ties it back to a case
                // entry in the case array.
                _autosaveData[dayCount - 1].hpnItemInfos[itemCount] = new()
                {
                    uName = HpnCases_DB[i].HpnWhenDrawed.UName,
                    hpnItemState = (int)HpnCases_DB[i].HpnWhenDrawed.State,
                    duration = HpnCases_DB[i].HpnWhenDrawed.Duration,
                    remainedTurn = HpnCases_DB[i].HpnWhenDrawed.RemainTurn,
                    parentCaseUName = HpnCases_DB[i].HpnWhenDrawed.ParentHpnCase.UName,
                    isResultB = HpnCases_DB[i].HpnWhenDrawed.IsResultB,
                };
                itemCount += 1;
            }

            // 2. 대응 아이템으로 등장한 결과가 있을 때. string + 배열로 잡아둠. 배열은 처리할 때, 같은 uName으로 복제해서 사용.
            string copedHpnItemUNames = "";
            // Coped item names are joined into one string with DIConstants.SeparatorChar placed
            // only between names. For example, items x and y give "x", then the separator, then
            // "y". A case with none saves an empty string.
            if (HpnCases_DB[i].HpnWhenCoped != null)
            {
                for (int copedCount = 0; copedCount < HpnCases_DB[i].HpnWhenCoped.Length; copedCount++)
                {
                    if (copedCount > 0)
                    {
                        copedHpnItemUNames += DIConstants.SeparatorChar;
                    }

                    copedHpnItemUNames += HpnCases_DB[i].HpnWhenCoped[copedCount].UName;

                    // 아이템 정보 정리
                    _autosaveData[dayCount - 1].hpnItemInfos[itemCount] = new()
                    {
                        uName = HpnCases_DB[i].HpnWhenCoped[copedCount].UName,
                        hpnItemState = (int)HpnCases_DB[i].HpnWhenCoped[copedCount].State,
                        duration = HpnCases_DB[i].HpnWhenCoped[copedCount].Duration,
                        remainedTurn = HpnCases_DB[i].HpnWhenCoped[copedCount].RemainTurn,
                        parentCaseUName = HpnCases_DB[i].HpnWhenCoped[copedCount].ParentHpnCase.UName,
                        isResultB = HpnCases_DB[i].HpnWhenCoped[copedCount].IsResultB,
                    };
                    itemCount += 1;
                }
            }

            // 3. 대응 아이템으로 등장한 결과가 있을 때. 
            if (HpnCases_DB[i].HpnAtExpiration != null)
            {
                // 아이템 정보 정리
                _autosaveData[dayCount - 1].hpnItemInfos[itemCount] = new()
                {
                    uName = HpnCases_DB[i].HpnAtExpiration.UName,
                    hpnItemState = (int)HpnCases_DB[i].HpnAtExpiration.State,
                    duration = HpnCases_DB[i].HpnAtExpiration.Duration,
                    remainedTurn = HpnCases_DB[i].HpnAtExpiration.RemainTurn,
                    parentCaseUName = HpnCases_DB[i].HpnAtExpiration.ParentHpnCase.UName,
                    isResultB = HpnCases_DB[i].HpnAtExpiration.IsResultB,
                };
                // Per case, items are appended in this order: the drawn result, then each coped
                // result, then the expiration result. The case entry is written last, at the same
                // index i as in the source list.
                itemCount += 1;
            }

            // 4. 케이스 정보 정리
            _autosaveData[dayCount - 1].hpnCaseInfos[i] = new()
            {
                uName = HpnCases_DB[i].UName,
                hpnCaseState = (int)HpnCases_DB[i].State,
                deadline = HpnCases_DB[i].Deadline,
                remainedTurn = HpnCases_DB[i].RemainedTurn,
                isHidden = HpnCases_DB[i].IsHidden,
                copedItems = copedHpnItemUNames,
                unitSpawnID = HpnCases_DB[i].UnitSpawnID,
                noticeEventName = HpnCases_DB[i].NoticeEventName,
                isUnitHpn = HpnCases_DB[i].IsUnitHpn,
                facilIDForUnitHpn = HpnCases_DB[i].FacilIDForUnitHpn,
            };
        }
    }

    private void SetSaveInfo_SpawnInfos(int dayCount, CampType camp)
    {
        var spawnManager = SpawnManager.Instance;
        // Copies the manager's per-turn spawn ids into the slot's fixed 20-entry array. MOUNTAIN
        // writes spawnIds_forest and any other camp writes spawnIds_seaside. Entries past the
        // source length keep whatever the slot held before.
        string[] spawnIds = spawnManager.GetSpawnIDsPerTurn(camp);

        for (int i = 0; i < spawnIds.Length; i++)
        {
            if (camp == CampType.MOUNTAIN)
            {
                _autosaveData[dayCount - 1].spawnIds_forest.spawnIds[i] = spawnIds[i];
            }
            else
            {
                _autosaveData[dayCount - 1].spawnIds_seaside.spawnIds[i] = spawnIds[i];
            }
        }
    }

    private void SetSaveInfo_DrawnReactHpnIds(int dayCount)
    {
        var drawnReactHpnIDs = HappeningCaseManager.Instance.DrawnReactHpnIDs;

        // Allocates a new short array and copies its values, so later changes to the manager's
        // array do not reach the saved slot.
        _autosaveData[dayCount - 1].drawnReactHpnIds = new short[drawnReactHpnIDs.Length];

        for (int i = 0; i < drawnReactHpnIDs.Length; i++)
        {
            _autosaveData[dayCount - 1].drawnReactHpnIds[i] = drawnReactHpnIDs[i];
        }
    }

    private void SetSaveInfo_HpnDrawInfos(int dayCount)
    {
        // Copies into the slot's fixed 20-entry hpn array. As with spawn ids, entries beyond the
        // source length are left unchanged.
        string[] drawnHpnIDsPerTurn = HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn();

        for (int i = 0; i < drawnHpnIDsPerTurn.Length; i++)
        {
            _autosaveData[dayCount - 1].hpnDrawIds.hpnCaseUNames[i] = drawnHpnIDsPerTurn[i];
        }
    }

    private void SetSaveInfo_SpecEventDrawInfos(int dayCount)
    {
        // Copies into the slot's fixed 20-entry special event array, with the same length limit as
        // the other per-turn id lists.
        string[] drawnSpecEventDrawIDsPerTurn = StageManager.Instance.GetSpecEventDrawIDsPerTurn();

        for (int i = 0; i < drawnSpecEventDrawIDsPerTurn.Length; i++)
        {
            _autosaveData[dayCount - 1].specEventDrawIds.specEventsUName[i] = drawnSpecEventDrawIDsPerTurn[i];
        }
    }

    private void SetSaveInfo_QuestDrawInfos(int dayCount)
    {
        // Copies into the slot's fixed 20-entry quest id array, with the same length limit as the
        // other per-turn id lists.
        string[] drawnQuestDrawIDsPerTurn = QuestManager.Instance.GetQuestDrawIDsPerTurn();

        for (int i = 0; i < drawnQuestDrawIDsPerTurn.Length; i++)
        {
            _autosaveData[dayCount - 1].questDrawIds.questUNames[i] = drawnQuestDrawIDsPerTurn[i];
        }
    }

    private void SetSaveInfo_Wisps(int dayCount)
    {
        List<Worker> workers = WorkerManager.Instance.Workers;

        // Writes worker i into preallocated entry i. With fewer than eight workers, the trailing
        // entries keep their earlier contents. Worker type and state are stored as ints.
        for (int i = 0; i < workers.Count; i++)
        {
            _autosaveData[dayCount - 1].workerInfos[i].workerType = (int)workers[i].WorkerType;
            _autosaveData[dayCount - 1].workerInfos[i].workerState = (int)workers[i].WorkerState;
            _autosaveData[dayCount - 1].workerInfos[i].remainedTurnToReturn = workers[i].RemainedTurnToReturn;
            _autosaveData[dayCount - 1].workerInfos[i].refObjUName = workers[i].RefObjUName;
            _autosaveData[dayCount - 1].workerInfos[i].refObjType = workers[i].RefObjType;
            _autosaveData[dayCount - 1].workerInfos[i].workerCurAP = workers[i].CurAP;
        }
    }

    private void SetSaveInfo_MSkills(int dayCount)
    {
        List<MoveSkill> moveSkills = SkillManager.Instance.MoveSkills;
        // Replaces the array only when its length differs from the current move skill count, so
        // after the first resize, later saves reuse it.
        if (_autosaveData[dayCount - 1].mSkillInfos.Length != moveSkills.Count)
        {
            _autosaveData[dayCount - 1].mSkillInfos = new SaveInfo_mSkill[moveSkills.Count];
        }
        for (int i = 0; i < moveSkills.Count; i++)
        {
            _autosaveData[dayCount - 1].mSkillInfos[i].uName = moveSkills[i].UName;
            _autosaveData[dayCount - 1].mSkillInfos[i].skillState = (int)moveSkills[i].State;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedTurnForCooldown = moveSkills[i].RemainedTurnForCooldown;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedTurnForArea = moveSkills[i].RemainedTurnForArea;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedNumOfUse = moveSkills[i].RemainedNumOfUse;
            _autosaveData[dayCount - 1].mSkillInfos[i].uTag = moveSkills[i].UTag;
        }
    }

    private void SetSaveInfo_BSkills(int dayCount)
    {
        List<BattleSkill> battleSkills = SkillManager.Instance.BattleSkills;
        for (int i = 0; i < battleSkills.Count; i++)
        {
            _autosaveData[dayCount - 1].bSkillInfos[i].uName = battleSkills[i].UName;
            _autosaveData[dayCount - 1].bSkillInfos[i].skillState = (int)battleSkills[i].State;
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedTurnForCooldown = battleSkills[i].RemainedTurnForCooldown;
            // The battle skill's RemainedTurnForCost is stored in the curRemainedTurnForUsing
            // field.
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedTurnForUsing = battleSkills[i].RemainedTurnForCost;
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedNumOfUse = battleSkills[i].RemainedNumOfUse;
        }
    }

    private void SetSaveInfo_InnStat(int dayCount)
    {
        // isError is cleared to false on every save, before the gold, ability experience and token
        // values are copied.
        _autosaveData[dayCount - 1].innStatInfo.isError = false;

        _autosaveData[dayCount - 1].innStatInfo.curGold = InnManagerOnStage.Instance.CurGold;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityOperExps = InnManagerOnStage.Instance.CurAbilityOperExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityServExps = InnManagerOnStage.Instance.CurAbilityServExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityFoodExps = InnManagerOnStage.Instance.CurAbilityFoodExpSum;

        _autosaveData[dayCount - 1].innStatInfo.curTokenAll = InnManagerOnStage.Instance.CurTokenAll;
        _autosaveData[dayCount - 1].innStatInfo.curTokenMou = InnManagerOnStage.Instance.CurTokenMou;
        _autosaveData[dayCount - 1].innStatInfo.curTokenSea = InnManagerOnStage.Instance.CurTokenSea;

        _autosaveData[dayCount - 1].innStatInfo.supFxInfosOnInn = SaveInfo_SupEffects(InnManagerOnStage.Instance.SupFXsOnInn);

        // Count 받아오기
        _autosaveData[dayCount - 1].innStatInfo.curSeTickCount = InnManagerOnStage.Instance.SimpleEventCon.CurTickCount;

        // These black market and rumor counters are the same controller values that
        // RecordInnStatusWhenClearStage copies into countEventValues when the stage is cleared.
        _autosaveData[dayCount - 1].innStatInfo.curDeTickCount = InnManagerOnStage.Instance.BlackMarketEventCon.CurTickCount;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountM = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Mou;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountS = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Sea;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountM = InnManagerOnStage.Instance.RumorEventCon.BtCount_MOU;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountS = InnManagerOnStage.Instance.RumorEventCon.BtCount_SEA;

        _autosaveData[dayCount - 1].innStatInfo.curLeInitCount = InnManagerOnStage.Instance.LocalEventCon.RefCountForInit;
        _autosaveData[dayCount - 1].innStatInfo.curLeCurCount = InnManagerOnStage.Instance.LocalEventCon.CurUseWeekCount;
    }

    private void SetSaveInfo_CampStat(int dayCount, CampType camp)
    {
        // MOUNTAIN fills campStatInfo_Mou and any other camp fills campStatInfo_Sea. SaveStageData
        // calls it once for each. Fame tier is narrowed to sbyte, as in the record.
        if (camp == CampType.MOUNTAIN)
        {
            var CampStat_Mou = InnManagerOnStage.Instance.CampStat_Mou;

            _autosaveData[dayCount - 1].campStatInfo_Mou.isError = false;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curDoubt = CampStat_Mou.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFame = CampStat_Mou.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFameTier = (sbyte)CampStat_Mou.CurFameTier;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisit = CampStat_Mou.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalDeath = CampStat_Mou.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalBreakAway = CampStat_Mou.TotalBreakAway;
            _autosaveData[dayCount - 1].campStatInfo_Mou.sumIncomeOnDay = CampStat_Mou.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Mou.sumDirectIncome = CampStat_Mou.SumDirectIncome;

            // A new array of the same length is filled element by element, so the saved per-grade
            // visit counts are separate from the live array.
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade = new int[CampStat_Mou.TotalVisitOfEachGrade.Length];
            // 변수 초기화
            for (int i = 0; i < CampStat_Mou.TotalVisitOfEachGrade.Length; i++)
            {
                _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade[i] = CampStat_Mou.TotalVisitOfEachGrade[i];
            }
        }
        else
        {
            var CampStat_Sea = InnManagerOnStage.Instance.CampStat_Sea;
            _autosaveData[dayCount - 1].campStatInfo_Sea.isError = false;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curDoubt = CampStat_Sea.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFame = CampStat_Sea.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFameTier = (sbyte)CampStat_Sea.CurFameTier;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisit = CampStat_Sea.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalDeath = CampStat_Sea.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalBreakAway = CampStat_Sea.TotalBreakAway;
            _autosaveData[dayCount - 1].campStatInfo_Sea.sumIncomeOnDay = CampStat_Sea.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Sea.sumDirectIncome = CampStat_Sea.SumDirectIncome;

            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade = new int[CampStat_Sea.TotalVisitOfEachGrade.Length];

            // 변수 초기화
            for (int i = 0; i < CampStat_Sea.TotalVisitOfEachGrade.Length; i++)
            {
                _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade[i] = CampStat_Sea.TotalVisitOfEachGrade[i];
            }
        }
    }

    private List<SaveInfo_SupEffect> SaveInfo_SupEffects(List<SupportEffect> refSupEffects)
    {
        // Always returns a new list, empty when the input is null, so callers never receive null.
        // Each effect's state is stored as an int.
        List<SaveInfo_SupEffect> result = new List<SaveInfo_SupEffect>();

        if (refSupEffects != null)
        {
            for (int i = 0; i < refSupEffects.Count; i++)
            {
                SaveInfo_SupEffect temp = new()
                {
                    uName = refSupEffects[i].UName,
                    supEffectState = (int)refSupEffects[i].State,
                    curRemainedTurn = refSupEffects[i].RemainedTurn,
                    duration = refSupEffects[i].Duration,
                    genID = refSupEffects[i].GenID,
                    param = refSupEffects[i].Param,
                    strSupComments = refSupEffects[i].StrSupComments
                };

                result.Add(temp);
            }
        }

        return result;
    }

    private void SetSaveInfo_DBUnitStats(int dayCount)
    {
        List<RefInfoDB_UnitStat> refInfoDBs = CharacterManager.Instance.RefInfoDB_UnitStats;

        // A new array sized to the current unit stat list, filled field by field from the
        // CharacterManager entries.
        _autosaveData[dayCount - 1].refInfoDB_UnitStats = new RefInfoDB_UnitStat[refInfoDBs.Count];
        for (int i = 0; i < refInfoDBs.Count; i++)
        {
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].spawnID = refInfoDBs[i].spawnID;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].uName = refInfoDBs[i].uName;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].stateForDB = refInfoDBs[i].stateForDB;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].curDoubt = refInfoDBs[i].curDoubt;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].state = refInfoDBs[i].state;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].favorScore = refInfoDBs[i].favorScore;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].clearedUnitHpnStep = refInfoDBs[i].clearedUnitHpnStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType1 = refInfoDBs[i].varUnitHpnType1;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType2 = refInfoDBs[i].varUnitHpnType2;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType3 = refInfoDBs[i].varUnitHpnType3;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].hasBattle = refInfoDBs[i].hasBattle;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].spentGoldAtDay = refInfoDBs[i].spentGoldAtDay;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].unlockPsStep = refInfoDBs[i].unlockPsStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].intDeathType = refInfoDBs[i].intDeathType;
        }
    }

    private void SetSaveInfo_UnitStats(int dayCount)
    {
        List<CharacterInStage> characters = CharacterManager.Instance.Characters;

        // A null array counts as length 0, so it is reallocated whenever its length does not match
        // the characters now on the field.
        if ((_autosaveData[dayCount - 1].curUnitStatsOnField?.Length ?? 0) != characters.Count)
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField = new SaveInfo_UnitStat[characters.Count];
        }

        for (int i = 0; i < characters.Count; i++)
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].spawnID = characters[i].SpawnID;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].uName = characters[i].UName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].skinName = characters[i].SkinName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].strName = characters[i].StrName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].strTitle = characters[i].StrTitle;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curTilePosRow = characters[i].TilePosition.row;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curTilePosLane = characters[i].TilePosition.lane;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curState = (int)characters[i].State;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curDoubtInstant = characters[i].CurDoubt;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].attrScore = characters[i].AttrScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].favorScore = characters[i].FavorScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].facilityIDToWant = characters[i].FacilityIDToWant;

            _autosaveData[dayCount - 1].curUnitStatsOnField[i].supFxInfosOnMe = SaveInfo_SupEffects(characters[i].ActionController.SupFXsOnUnit);
            // The marked quest names are assigned as the controller provides them, not copied
            // element by element.
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].markedQuestsUNameOnMe = characters[i].ActionController.MarkedQuestsUNames;
        }
    }
    #endregion 세이브 정보 담기


    /// <summary>
    /// 주차별 저장 시스템. 테스트를 위한 공간
    /// </summary>
    private void PrintTestLog(int curDay)
    {
        // Walks the saved days from 1 up to curDay, never past 5, and logs each day's monthly
        // goals.
        for (int refDay = 1; refDay <= 5; refDay++)
        {
            if (refDay > curDay)
                break;
            PrintTestLog_MonthlyGoal(curDay, refDay);
        }
    }

    private void PrintTestLog_InnStat(int curDay, int refDay)
    {
        var stageData = _autosaveData[refDay - 1];
        // Builds a single log line for one saved day. Numeric formats pad with zeros: D3 turns a
        // doubt of 7 into 007, and D4 turns an income of 45 into 0045.
        string strLog = $"%%% [AutoSave][InnStat] ({curDay}일-{refDay}) |";

        for (int i = 0; i < stageData.workerInfos.Length; i++)
        {
            strLog += $" Worker{stageData.workerInfos[i].workerType}: " +
                $"{(WorkerState)stageData.workerInfos[i].workerState} " +
                $"{stageData.workerInfos[i].remainedTurnToReturn}T |";
        }

        for (int i = 0; i < stageData.mSkillInfos.Length; i++)
        {
            strLog += $" Worker{stageData.mSkillInfos[i].uName}: " +
                $"{(SkillState)stageData.mSkillInfos[i].skillState} " +
                $"{stageData.mSkillInfos[i].curRemainedTurnForCooldown}T |";
        }

        strLog += $" Gold {stageData.innStatInfo.curGold}";
        strLog += $" SE TickCount {stageData.innStatInfo.curSeTickCount}";
        strLog += $" DE TickCount {stageData.innStatInfo.curDeTickCount}";

        strLog += $" 산악도시 의심[{stageData.campStatInfo_Mou.curDoubt:D3}] ";
        strLog += $"명성[{stageData.campStatInfo_Mou.curFame:D3}/{(FameTier)stageData.campStatInfo_Mou.curFameTier}] ";
        strLog += $"누적 방문/사망/이탈[{stageData.campStatInfo_Mou.totalVisit:D2}";
        strLog += $"/{stageData.campStatInfo_Mou.totalDeath:D2}";
        strLog += $"/{stageData.campStatInfo_Mou.totalBreakAway:D2}] ";
        strLog += $"누적 숙소/숙소외 수입[{stageData.campStatInfo_Mou.sumIncomeOnDay:D4}";
        strLog += $"/{stageData.campStatInfo_Mou.sumDirectIncome:D4}]";

        strLog += $" 항구도시 의심[{stageData.campStatInfo_Sea.curDoubt:D3}] ";
        strLog += $"명성[{stageData.campStatInfo_Sea.curFame:D3}/{(FameTier)stageData.campStatInfo_Sea.curFameTier}] ";
        strLog += $"누적 방문/사망/이탈[{stageData.campStatInfo_Sea.totalVisit:D2}";
        strLog += $"/{stageData.campStatInfo_Sea.totalDeath:D2}";
        strLog += $"/{stageData.campStatInfo_Sea.totalBreakAway:D2}] ";
        strLog += $"누적 숙소/숙소외 수입[{stageData.campStatInfo_Sea.sumIncomeOnDay:D4}";
        strLog += $"/{stageData.campStatInfo_Sea.sumDirectIncome:D4}]";

        Debug.Log(strLog);
    }

    private void PrintTestLog_UnitStat(int curDay, int refDay)
    {
        SaveInfo_UnitStat[] characters = _autosaveData[refDay - 1].curUnitStatsOnField;

        for (int i = 0; i < characters.Length; i++)
        {
            Debug.Log($"%%% [AutoSave][UnitStat] ({curDay}일-{refDay}) | Unit{i:D2} | {characters[i].strName} ({characters[i].curTilePosRow}, {characters[i].curTilePosLane})");
        }
    }

    private void PrintTestLog_SpawnInfo(int curDay, int refDay, CampType camp)
    {
        var stageData = _autosaveData[refDay - 1];
        // MOUNTAIN reads the forest array and any other camp reads the seaside array. Entries
        // equal to the empty string are left out, and each printed entry is labelled with turn i +
        // 1, so index 0 prints as [01T].
        string[] spawnIds = camp == CampType.MOUNTAIN ? stageData.spawnIds_forest.spawnIds : stageData.spawnIds_seaside.spawnIds;

        string strLog = $"%%% [AutoSave][SpwanInfo] ({curDay}일-{refDay}) | {camp} |";
        for (int i = 0; i < spawnIds.Length; i++)
        {
            if (spawnIds[i] != "")
            {
                strLog += $" [{(i + 1):D2}T] {spawnIds[i]}";
            }
        }
        Debug.Log(strLog);
    }

    private void PrintTestLog_MonthlyGoal(int curDay, int refDay)
    {
        var mgItems = _autosaveData[refDay - 1].mgInfos;
        string strLog = $"%%% [AutoSave][MonthlyGoals] ({curDay}일-{refDay}) | ";

        for (int i = 0; i < mgItems.Length; i++)
        {
            // Maps each goal's saved state to a short label, with "" for unmapped states and "?"
            // for unmapped condition states. Each goal prints as uid_value(labels), for example "
            // 12_3(확정S) /".
            MgState refMgState = (MgState)mgItems[i].mgState;
            string strState = "";
            switch (refMgState)
            {
                case MgState.IN_PROGRESS:
                    strState = "미정";
                    break;
                case MgState.RESULT:
                    strState = "예정";
                    break;
                case MgState.DONE:
                    strState = "확정";
                    break;
                default:
                    strState = "";
                break;
            }

            MgCondState refCondState = (MgCondState)mgItems[i].mgCondState;
            string strCondState = "";
            switch (refCondState)
            {
                case MgCondState.FAILED:
                    strCondState = "F";
                    break;
                case MgCondState.SUCCESS:
                    strCondState = "S";
                    break;
                default:
                    strCondState = "?";
                    break;
            }
            
            strLog += $" {mgItems[i].uid}_{mgItems[i].mgCond_curValue}" +
                      $"({strState}{strCondState}) /";
        }

        Debug.Log(strLog);
    }
}

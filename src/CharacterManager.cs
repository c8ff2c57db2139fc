/*
 * Keeps the list of stage characters, advances each of them every frame, and answers queries over
 * them: who is ready to enter, who is on a tile or row, and who is staying at the inn and which
 * rooms or facilities they used this period. CheckOccurringBattle sets the battle flag when both
 * camps have a character ready to enter. It then fires tutorial inn events for certain week codes,
 * asks subscribers to recompute paths and, if there is a battle, computes win rates. The class
 * also collects one record per spawn ID for the end-of-stage database update, either from
 * characters as they are destroyed or restored from a quick-load snapshot. Free mode decides which
 * stage manager supplies the current turn and period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    private static CharacterManager _instance;
    /// <summary>
    /// Created lazily: the first access with no instance set builds a GameObject named
    /// "~CharacterManager" and adds this component to it.
    /// </summary>
    public static CharacterManager Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject obj = new GameObject("~CharacterManager");
                _instance = obj.AddComponent<CharacterManager>();
            }
            return _instance;
        }
    }

    private bool _beInBattle;
    public bool BeInBattle => _beInBattle;

    private bool _beInMove;
    private bool _hasBeenCalled;

    private bool _preMoveIsOver;

    /// <summary>
    /// Invoked at the end of every CheckOccurringBattle, whether or not a battle was found.
    /// </summary>
    public System.Action OnCalculateAllPathOfChars;

    private List<CharacterInStage> _characters = new List<CharacterInStage>();
    private List<CharacterInStage> _charactersInPreMove = new List<CharacterInStage>();

    public List<CharacterInStage> Characters => _characters;
    public List<CharacterInStage> CharactersInPreMove => _charactersInPreMove;




    private void Start()
    {
        Init();
    }
    public void Init()
    {
    }
    public void Update()
    {
        // Null entries are skipped; every other character is advanced by this frame's delta time.
        for(int i = 0; i < _characters.Count; i++)
        {
            CharacterInStage character = _characters[i];
            if (character == null) continue;
            character.UpdateByTime(Time.deltaTime);
        }
    }


    #region Character Add/Remove
    public void AddCharacter(CharacterInStage character)
    {
        _characters.Add(character);
    }

    public void RemoveCharacter(CharacterInStage character, bool isNeedUpdateDB=false)
    {
        // The record is taken before removal, while the character still carries its final state.
        if (isNeedUpdateDB) RecordWhenDestroyCharInThisStage(character);
        _characters.Remove(character);
    }

    public void ApplyCheckoutAll()
    {
        // FindAll returns a separate list, so CheckOut calls that change _characters do not
        // disturb this loop. The loop walks it from the last entry down.
        var candidates = _characters.FindAll(x => x.ReadyToCheckOut);
        if (candidates == null || candidates.Count == 0) return;
        int count = candidates.Count;
        while(count > 0)
        {
            var character = candidates[--count];
            if (character == null) continue;
            character.CheckOut(0f);
            candidates.Remove(character);
        }
    }

    public void DestroyAllCharacters()
    {
        // The loop runs backward from the count taken at the start, skips null entries, and
        // destroys each character with zero delay and false.
        int count = _characters.Count;
        while(count > 0)
        {
            var character = _characters[--count];
            if(character == null) continue;
            character.Destroy(0f, false);
        }
    }
    #endregion



    public List<CharacterInStage> GetBattleReadyCharacters
    {
        get
        {
            // A new list is built on every access.
            List<CharacterInStage> result = new();
            foreach(var character in _characters)
            {
                if (character.ReadyToEnter) result.Add(character);
            }
            return result;
        }
    }
    public CharacterInStage GetCharacterOnTile(Tile tile)
    {
        foreach(CharacterInStage character in _characters)
        {
            // A match needs the same row, lane and camp; the first match is returned, or null if
            // there is none.
            if(character.TilePosition.row == tile.tilePos.row &&
               character.TilePosition.lane == tile.tilePos.lane &&
               character.Camp == tile.camp)
            {
                return character;
            }
        }

        return null;
    }
    public List<CharacterInStage> GetCharactersOnRow(SkillTile sTile)
    {
        return _characters.FindAll(c => c.TilePosition.row == sTile.CloseTileRow && c.Camp == sTile.Camp);
    }


    /// <summary>
    /// Returns true only when the requested camp alone has ready characters. Example: if mountain
    /// is ready and seaside is not, MOUNTAIN gives true and SEASIDE gives false. If both are ready
    /// there is a battle, so false; INN or any other camp also gives false.
    /// </summary>
    public bool HasReadyToEnterWithoutBattle(CampType camp)
    {
        bool thereIsCharsInMou = _characters.Exists(x => x.ReadyToEnter && x.Camp == CampType.MOUNTAIN);
        bool thereIsCharsIInSea = _characters.Exists(x => x.ReadyToEnter && x.Camp == CampType.SEASIDE);

        if (thereIsCharsInMou && thereIsCharsIInSea) return false;
        switch (camp)
        {
            case CampType.MOUNTAIN: return thereIsCharsInMou;
            case CampType.SEASIDE: return thereIsCharsIInSea;
            default: return false;
        }
    }


    public void SetBeInBattleExceptionForStoryEvent()
    {
        // Sets the flag without checking the camps; the next CheckOccurringBattle overwrites it.
        _beInBattle = true;
    }
    public bool CheckOccurringBattle(bool isByReserveSkill)
    {
        bool thereIsCharsInMou = _characters.Exists(x => x.ReadyToEnter && x.Camp == CampType.MOUNTAIN);
        bool thereIsCharsIInSea = _characters.Exists(x => x.ReadyToEnter && x.Camp == CampType.SEASIDE);
        _beInBattle = thereIsCharsInMou && thereIsCharsIInSea;
        // Tutorial events run only outside free mode. isByReserveSkill matters only for
        // theme01_stage01 during the Move phase, where it picks t11a over t11b.
        if(NeedsTutorial)
        {
            switch (RecordDataManager.Instance.CurWeekCode)
            {
                case "theme01_stage01":
                    if (_beInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move)
                    {
                        if(isByReserveSkill) InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t11a", null);
                        else InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t11b", null);
                    }
                    break;
                case "theme01_stage02":
                    if (_beInBattle) InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1a", null);
                    break;
                case "theme03_stage01":
                    // Fires only when there is a battle and some character ready to enter is
                    // marked for no battle.
                    if (_beInBattle && _characters.Exists(x => x.ReadyToEnter && x.HasMarkedForNoBattle))
                    {
                        InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_05a1", null);
                    }
                    break;
                case "theme04_stage04":
                    if (_beInBattle && _characters.Exists(x => x.ReadyToEnter && x.HasMarkedForNoBattle))
                    {
                        InnEventManager.Instance.ApplyInnEventsOnStage("w16_stage_03f0", null);
                    }
                    break;
                case "theme05_stage01":
                    if (_beInBattle) InnEventManager.Instance.ShowEventToAlertBattleOnWeek17();
                    break;
                case "theme05_stage02":
                    if (_beInBattle) InnEventManager.Instance.ShowEventToAlertBattleOnWeek18();
                    break;
                case "theme05_stage03":
                    if (_beInBattle) InnEventManager.Instance.ShowEventToAlertBattleOnWeek19();
                    break;
                case "theme05_stage04":
                    if (_beInBattle) InnEventManager.Instance.ShowEventToAlertBattleOnWeek20();
                    break;
            }
        }

        OnCalculateAllPathOfChars?.Invoke();
        // Win rates are computed only when both camps will fight.
        if(_beInBattle) BattleManager.Instance.CalculateWinRateWithoutBattleSkill();
        return _beInBattle;
    }

    public int[] GetEnteringCharacterStat(CampType campType)
    {
        // Only slots 0 and 1 are filled, with the sums of combat power and max HP; slot 2 stays 0.
        // Example: two ready characters with power 5 and 7 and HP 20 and 30 give [12, 50, 0].
        int[] result = new int[3];
        foreach(CharacterInStage character in _characters)
        {
            if(character.ReadyToEnter && character.Camp == campType)
            {
                result[0] += character.CurCombatPower;
                result[1] += character.MaxHp;
            }
        }

        return result;
    }
    public int GetEnteringCharacterCount(CampType campType)
    {
        int result = 0;
        foreach(CharacterInStage character in _characters)
        {
            if(character.ReadyToEnter && character.Camp == campType) result++;
        }

        return result;
    }

    public void PickVisitorsForVacancy(List<CharacterInStage> candidates)
    {
        if (candidates == null || candidates.Count == 0) return;

        // The vacancy is taken from the first candidate's camp, and it applies to every candidate
        // in the list.
        int vacancy = candidates[0].Camp == CampType.MOUNTAIN ?
                      InnManagerOnStage.Instance.CampStat_Mou.CountVacancy :
                      InnManagerOnStage.Instance.CampStat_Sea.CountVacancy;
        // If everyone fits, no one is rejected and the list is left unsorted.
        if (vacancy >= candidates.Count) return;

        // 갈 수 있는 인원보다 도착 인원이 많다면 우선 등급 높은 사람 찾기
        candidates = candidates.OrderByDescending(x => x.Grade + InnEventManager.Instance.GetPriorityForPickVisitorsOnStory(x.UName))
                               .ToList();

        // 배정
        for(int i = vacancy;  i < candidates.Count; i++)
        {
            // Example: with a vacancy of 2 and 5 candidates, the top two by grade plus story
            // priority are kept and the other three are rejected. The sort only rebinds the local
            // list, so the caller's list keeps its order.
            candidates[i].SetRejectedInn(true);
        }
    }

    public void SetupPreMoveCharacterList()
    {
        // Clearing the flag lets PreMovingIsOver run again for this round.
        _preMoveIsOver = false;
        _charactersInPreMove.Clear();
        foreach (CharacterInStage c in _characters)
        {
            bool isNeedPreMove = false;
            if (isNeedPreMove)
            {
                _charactersInPreMove.Add(c);
            }
            c.ActionController.SetPreMoveNecessity(isNeedPreMove);
        }
    }

    public void PreMovingIsOver(PeriodOfDay thisPeriod)
    {
        // The flag makes this run once per setup. Each character not in the pre-move list is then
        // moved for the given period.
        if (!_preMoveIsOver)
        {
            SoundManager.Instance.StopMovingSound();

            _preMoveIsOver = true;
            var candidatesForMove = _characters.Except(_charactersInPreMove);
            foreach (CharacterInStage character in candidatesForMove) character.ActionController.Move(thisPeriod);
        }
    }


    /// <summary>
    /// Rebuilt on every access from characters in the Staying state, excluding those with IsNoStay.
    /// </summary>
    private List<CharacterInStage> _stayingCharacters => _characters.FindAll(x => x.State == CharStateInStage.Staying && !x.IsNoStay);
    public bool HasStayingCharacters => _stayingCharacters.Count > 0;
    public List<CharacterInStage> GetCharactersUsedFacilOnThisPeriod(CampType targetCamp)
    {
        // CurPeriod is cast to int and used as the period index for the tile checks.
        return _stayingCharacters.FindAll(x => x.UsedFacilTile((int)CurPeriod) && x.Camp == targetCamp);
    }
    public List<CharacterInStage> GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType targetCamp)
    {
        return _stayingCharacters.FindAll(x => x.StayedRoomTile((int)CurPeriod) && x.Camp == targetCamp);
    }
    public List<CharacterInStage> GetCharactersStayedRoomOnPrevPeriod(CampType targetCamp, sbyte roomPos)
    {
        // Day has no earlier period, so null is returned. Otherwise the previous period index is
        // CurPeriod minus one, and the result holds characters in the given check-in room that did
        // not use a facility then.
        if (CurPeriod == PeriodOfDay.Day) return null;
        return _stayingCharacters.FindAll(x => !x.UsedFacilTile((int)CurPeriod - 1) 
                                            && x.Camp == targetCamp 
                                            && x.ChkInRoomPos == roomPos);
    }
    public bool HasUsedFacilTileOnCurPeriod(CampType refCamp)
    {
        return _stayingCharacters?.Exists(x => x.Camp == refCamp && x.UsedFacilTile((int)CurPeriod)) ?? false;
    }
    public bool HasUsedFacilTileOnCurPeriod_AnyCamp => HasUsedFacilTileOnCurPeriod(CampType.MOUNTAIN) || HasUsedFacilTileOnCurPeriod(CampType.SEASIDE);
    public bool HasStayedRoomTileOnCurPeriod(CampType refCamp)
    {
        return _stayingCharacters?.Exists(x => x.Camp == refCamp && x.StayedRoomTile((int)CurPeriod)) ?? false;
    }
    public bool HasStayedRoomTileOnCurPeriod_AnyCamp => HasStayedRoomTileOnCurPeriod(CampType.MOUNTAIN) || HasStayedRoomTileOnCurPeriod(CampType.SEASIDE);
    public List<CharacterInStage> FindUsedFacilityOnCurPeriod(CampType refCamp, sbyte pos)
    {
        return _stayingCharacters.FindAll(x => x.Camp == refCamp && x.FindFacilPos((int)CurPeriod) == pos);
    }
    public void RegisterUsingFacilitiesByStayingUnit()
    {
        var stayingUnits = _stayingCharacters;
        // Higher grades register first, which gives them first claim on facilities.
        if (stayingUnits != null) stayingUnits = stayingUnits.OrderByDescending(x => x.Grade).ToList();


        for (int i = 0; i < stayingUnits.Count; i++)
        {
            // 전체 설령의 집 5단계에서는 '아침'에 /시민/과 /공모자/가 있어도 서로에게 들키지 않도록 한다.
            if (!StageView.Instance.IsFreeMode &&
                CurPeriod == PeriodOfDay.Day)
            {
                if (stayingUnits[i].UName == "chestnutU01" || stayingUnits[i].UName == "chestnutR02")
                {
                    // For these two units on stage 19, day 3, a re-check-in replaces facility
                    // registration, and continue skips the registration below.
                    if(StageManager.Instance.CurWeekInitData.stageNumber == 19 &&
                       StageManager.Instance.DayCount == 3)
                    {
                        InnManagerOnStage.Instance.ReCheckInForMultipleStay(stayingUnits[i]);
                        stayingUnits[i].ActionController.ReCheckInn();
                        continue;
                    }
                }
            }
            

            // 새로 여인숙에 입장한 인원은 필터링하지 않아도 별도 처리를 하므로 연박하는 인원만 고려합니다.
            if (!stayingUnits[i].IsNoStay) InnManagerOnStage.Instance.RegisterUsingFacilityWhenStaying(stayingUnits[i]);
        }
    }
    public CharacterInStage FindVisitorInStaying(string spawnID)
    {
        // Returns the first staying character with this spawn ID, or null.
        return _stayingCharacters.Find(x => x.SpawnID == spawnID);
    }
    public List<CharacterInStage> FindVisitorsInStayingCurPeriod()
    {
        return _stayingCharacters.FindAll(x => x.CheckInPeriod == CurPeriod);
    }



    public void RemoveMarkedQuestFromRelatedCharacters(Quest refQuest)
    {
        // Each character whose marked-quest list contains this quest has it removed.
        var characters = _characters.FindAll(x => x.ActionController.MarkedQuestsOnUnit.Exists(y => y == refQuest));
        if (characters == null || characters.Count == 0) return;

        for(int i = 0; i < characters.Count; i++)
        {
            characters[i].ActionController.RemoveMakredQuest(refQuest);
        }
    }

    /// <summary>
    /// A new list of characters in the Alive state is built on every access.
    /// </summary>
    public List<CharacterInStage> CurCharactersOnField => _characters.FindAll(x => x.State == CharStateInStage.Alive);
    public List<CharacterInStage> CharactersInRow(CampType camp, int tileRow)
    {
        return _characters.FindAll(x => x.Camp == camp && x.TilePosition.row == tileRow);
    }


    private bool NeedsTutorial => !StageView.Instance.IsFreeMode && StageManager.Instance.NeedsTutorial;
    private int CurTurnOnWeek => StageView.Instance.IsFreeMode ?
                                 FM_StageManager.Instance.TurnCountOnWeek :
                                 StageManager.Instance.TurnCount;
    /// <summary>
    /// The current period comes from the free-mode manager or the stage manager, following the same
    /// split as CurTurnOnWeek.
    /// </summary>
    private PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode ?
                                     FM_StageManager.Instance.CurPeriod :
                                     StageManager.Instance.CurPeriodOfDay;
    #region DB For StageEnd - Update DB에 넘겨줄 애들!
    /// <summary>
    /// Keyed by spawn ID. Dictionary.Add throws on a repeated key, so each spawn ID can be recorded
    /// once.
    /// </summary>
    private Dictionary<string, RefInfoDB_UnitStat> _dictRefCharInfoForDB = new Dictionary<string, RefInfoDB_UnitStat>();
    public List<RefInfoDB_UnitStat> RefInfoDB_UnitStats => _dictRefCharInfoForDB.Values.ToList();
    
    public void SetCharacterInfosForUpdateDBWhenQuickLoad(int dayIndex)
    {
        // Cleared first so the snapshot replaces any earlier records; if the snapshot is null, the
        // dictionary stays empty. Spawn IDs in the snapshot must be unique because Add throws on a
        // repeat.
        _dictRefCharInfoForDB.Clear();
        RefInfoDB_UnitStat[] refInfoForUpdateDBs = RecordDataManager.Instance.QuickLoadStageData_refInfoDBs(dayIndex);
        if (refInfoForUpdateDBs == null) return;
        for(int i = 0; i < refInfoForUpdateDBs.Length; i++)
        {
            RefInfoDB_UnitStat getInfo = new RefInfoDB_UnitStat
            {
                spawnID = refInfoForUpdateDBs[i].spawnID,
                uName = refInfoForUpdateDBs[i].uName,
                stateForDB = refInfoForUpdateDBs[i].stateForDB,
                curDoubt = refInfoForUpdateDBs[i].curDoubt,
                state = refInfoForUpdateDBs[i].state,      // (CharStateInStage) == curState  
                favorScore = refInfoForUpdateDBs[i].favorScore,
                clearedUnitHpnStep = refInfoForUpdateDBs[i].clearedUnitHpnStep,
                varUnitHpnType1 = refInfoForUpdateDBs[i].varUnitHpnType1,
                varUnitHpnType2 = refInfoForUpdateDBs[i].varUnitHpnType2,
                varUnitHpnType3 = refInfoForUpdateDBs[i].varUnitHpnType3,
                hasBattle = refInfoForUpdateDBs[i].hasBattle,
                spentGoldAtDay = refInfoForUpdateDBs[i].spentGoldAtDay,
                unlockPsStep = refInfoForUpdateDBs[i].unlockPsStep,
                intDeathType = refInfoForUpdateDBs[i].intDeathType
            };
            _dictRefCharInfoForDB.Add(refInfoForUpdateDBs[i].spawnID, getInfo);
        }
    }
    private void AddCharacterInfosForUpdateDB(CharacterInStage character)
    {
        if (character.Grade == CharacterGrade.NONE) return;
        CharStateOnDB stateOnDb = character.State switch
        {
            CharStateInStage.BreakAway => CharStateOnDB.BreakAway,
            CharStateInStage.Dead => CharStateOnDB.Dead,
            _ => CharStateOnDB.Alive
        };
        RefInfoDB_UnitStat refChar = new RefInfoDB_UnitStat
        {
            spawnID = character.SpawnID,
            uName = character.UName,
            curDoubt = 0,
            stateForDB = (int)stateOnDb
        };

        _dictRefCharInfoForDB.Add(character.SpawnID, refChar);
    }
    public void RecordWhenDestroyCharInThisStage(CharacterInStage charInStage)      // 전투 혹은 플레이어(퇴장 || 영입)에 의해 죽은 경우
    {
        // If the ID is already recorded, the first record is kept and the duplicate is only
        // logged.
        if (charInStage.Grade == CharacterGrade.NONE) return; // 방문객인 경우는 건들지 않는다. (Update DB)
        if (_dictRefCharInfoForDB.ContainsKey(charInStage.SpawnID))
        {
            Debug.Log("Duplicated Error on RefCharInfoForDB - " + charInStage.UName);
            return;
        }

        RefInfoDB_UnitStat refChar = new RefInfoDB_UnitStat
        {
            spawnID = charInStage.SpawnID,
            uName = charInStage.UName,
            stateForDB = 0,
            curDoubt = 0,
            state = (int)charInStage.State,
            favorScore = charInStage.FavorScore,
            clearedUnitHpnStep = charInStage.ClearedUnitHpnStep,
            varUnitHpnType1 = charInStage.VarUnitHpnType[0],
            varUnitHpnType2 = charInStage.VarUnitHpnType[1],
            varUnitHpnType3 = charInStage.VarUnitHpnType[2],
            hasBattle = charInStage.CurBattleInfo != BattleInfo.NoBattle,
            spentGoldAtDay = charInStage.SpentGoldAtDay,
            unlockPsStep = (sbyte)charInStage.GetCurUnlockedPsStoryLevel,
            intDeathType = (int)charInStage.CurDeathType
        };

        // Database state codes: Alive and Staying give 1, BreakAway gives 2, Dead gives 3. Any
        // other state is logged and no record is added.
        switch (charInStage.State)
        {
            case CharStateInStage.Alive:
            case CharStateInStage.Staying:
                refChar.stateForDB = 1;
                break;
            case CharStateInStage.BreakAway:
                refChar.stateForDB = 2;
                break;
            case CharStateInStage.Dead:
                refChar.stateForDB = 3;
                break;
            default:
                Debug.Log("Error - Not Valid CharacterState");
                return;
        }

        _dictRefCharInfoForDB.Add(charInStage.SpawnID, refChar);
    }
    #endregion
    #region 타일 소모 카운팅 - 업적에 의해 참조됨
    public int GetTotalUnitCountOnNormalAndCrossroad_Normal(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:  return GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, camp);
            // INN adds the mountain and seaside counts; any other camp gives 0.
            case CampType.INN:
                int totalCountMou = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, CampType.MOUNTAIN);
                int totalCountSea = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, CampType.SEASIDE);
                return totalCountMou + totalCountSea;
        }
        return 0;
    }
    public int GetTotalUnitCountOnNormalAndCrossroad_RarePlus(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
            // Rare-plus counts both RARE and UNIQUE grades.
            case CampType.SEASIDE:  return GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, camp) +
                                           GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, camp);
            case CampType.INN:
                int totalCountMou = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, CampType.MOUNTAIN) +
                                    GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, CampType.MOUNTAIN);
                int totalCountSea = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, CampType.SEASIDE) +
                                    GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, CampType.SEASIDE);
                return totalCountMou + totalCountSea;
        }
        return 0;
    }
    private int GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade grade, CampType camp)
    {
        // Counts only Alive characters of the given grade and camp that are on Normal or Crossroad
        // tiles.
        return CurCharactersOnField.FindAll(x => x.Camp == camp && x.Grade == grade &&
                                                 (x.CurTileType == TileType.Normal || x.CurTileType == TileType.Crossroad)).Count;
    }
    #endregion
}

/*
 * Keeps one character's persistent record across stages. The constructor seeds it from table data:
 * state NoSpawned, counters zero, and three happening-type slots at -1. After each stage,
 * RecordWhenStageClear folds in a unit snapshot. It overwrites the common fields, accumulates
 * battle count and spent gold, and sets the stored state from the stage outcome. Values are
 * exposed only through read-only properties. The one other mutator is the favor-score migration.
 * CharacterSpawnData reads this record when spawning non-Normal characters outside free mode.
 */
using UnityEngine;

public class CharacterRecordData
{
    private int _uid;
    private string _uName;

    private CharStateOnDB _stateInGame;
    private sbyte _timeLeftToResurrection;
    private sbyte _attrScore;
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;
    /// <summary>
    /// Three slots filled from varUnitHpnType1..3 of each snapshot and copied element-wise by
    /// CharacterSpawnData.
    /// </summary>
    private sbyte[] _varUnitHpnType;
    private sbyte _doubtValue;
    private sbyte _unlockPsStep;

    private bool _isSpawned;
    private sbyte _visitCount;
    private sbyte _battleCount;
    private sbyte _death_Battle;
    private sbyte _death_Lightning;
    private int _spentGold;
    /// <summary>
    /// On death this value is copied into _timeLeftToResurrection. Nothing in this class counts
    /// that value down.
    /// </summary>
    private sbyte _resurrectionCoolDown = 2;

    // Read Only
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public CharStateOnDB CurStateInGame { get { return _stateInGame; } }
    public sbyte TimeLeftToResurrection { get { return _timeLeftToResurrection; } }
    public sbyte AttrScore { get { return _attrScore; } }
    public sbyte ClearedUnitHpnStep { get { return _clearedUnitHpnStep; } }
    public sbyte[] VarUnitHpnType { get { return _varUnitHpnType; } }
    public sbyte FavorScore { get { return _favorScore; } }
    public sbyte DoubtValue { get { return _doubtValue; } }
    public sbyte UnlockPsStep { get { return _unlockPsStep; } }
    public bool IsSpawned { get { return _isSpawned; } }
    public sbyte VisitCount { get { return _visitCount; } }
    public sbyte BattleCount { get { return _battleCount; } }
    public sbyte Death_Battle { get { return _death_Battle; } }
    public sbyte Death_Lightning { get { return _death_Lightning; } }
    public int SpendGold { get { return _spentGold; } }

    /// <summary>
    /// Leaves every field at its language default, except the initialized cooldown of 2.
    /// </summary>
    public CharacterRecordData() { }

    public CharacterRecordData(CharacterData baseData)
    {
        Init(baseData);
    }

    private void Init(CharacterData baseData)
    {
        // A null baseData leaves all fields at their defaults.
        if(baseData == null)
        {
            return;
        }

        _uid = baseData.uid;
        _uName = baseData.uName;

        _stateInGame = CharStateOnDB.NoSpawned;
        _timeLeftToResurrection = 0;
        _attrScore = 0;
        _clearedUnitHpnStep = 0;
        _varUnitHpnType = new sbyte[] { -1, -1, -1 };
        _favorScore = 0;
        _doubtValue = 0;
        _visitCount = 0;
        _battleCount = 0;
        _death_Battle = 0;
        _death_Lightning = 0;
        _spentGold = 0;
        _isSpawned = false;
    }

    /// <summary>
    /// _isSpawned is set before the switch, so it becomes true even for an unrecognized state.
    /// Alive and Staying both store Alive, but only Staying adds a visit.
    /// </summary>
    public void RecordWhenStageClear(RefInfoDB_UnitStat referInfo)
    {
        _isSpawned = true;
        switch ((CharStateInStage)referInfo.state)
        {
            case CharStateInStage.Alive:
                UpdateRecordDataWhenGoAway(referInfo);
                break;
            case CharStateInStage.Staying:
                UpdateRecordDataWhenCheckout(referInfo);
                break;
            case CharStateInStage.BreakAway:
                UpdateRecordDataWhenBreakAway(referInfo);
                break;
            case CharStateInStage.Dead:
                UpdateRecordDataWhenDead(referInfo);
                break;
            default:
                Debug.Log("Error - Not Valid CharacterState");
                break;
        }
    }

    private void UpdateRecordDataWhenGoAway(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.Alive;
    }

    private void UpdateRecordDataWhenCheckout(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.Alive;
        _visitCount++;
    }

    private void UpdateRecordDataWhenBreakAway(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.BreakAway;
    }

    /// <summary>
    /// Common data is applied before the death type is checked. DeathType.NONE returns early and
    /// keeps the previous stored state. Any other unlisted type still marks the character Dead
    /// without incrementing a counter.
    /// </summary>
    private void UpdateRecordDataWhenDead(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);

        Debug.Log(string.Format("사망 체크 수정 필요: {0} {1}", referInfo.intDeathType, _death_Battle));

        switch ((DeathType)referInfo.intDeathType)
        {
            case DeathType.BATTLE:
                _death_Battle++;
                break;
            case DeathType.LIGHTNING:
                _death_Lightning++;
                break;
            case DeathType.NONE:
                Debug.Log("Error - Not Dead");
                return;
        }
        _stateInGame = CharStateOnDB.Dead;
        _timeLeftToResurrection = _resurrectionCoolDown;
    }

    /// <summary>
    /// The favor, happening step and types, and unlock step are overwritten with the latest
    /// snapshot. Battle count grows by 1 only when hasBattle is true, and spent gold is summed. Two
    /// stages spending 30 and 45 give 75.
    /// </summary>
    private void UpdateCommonRecordData(RefInfoDB_UnitStat referInfo)
    {
        _favorScore = referInfo.favorScore;

        _clearedUnitHpnStep = referInfo.clearedUnitHpnStep;
        _varUnitHpnType[0] = referInfo.varUnitHpnType1;
        _varUnitHpnType[1] = referInfo.varUnitHpnType2;
        _varUnitHpnType[2] = referInfo.varUnitHpnType3;
        // _battleCount is an sbyte, so its range ends at 127.
        _battleCount += (sbyte)(referInfo.hasBattle ? 1 : 0);
        _spentGold +=referInfo.spentGoldAtDay;
        _unlockPsStep = referInfo.unlockPsStep;
    }

    #region Migration
    /// <summary>
    /// Overwrites favor regardless of its current value, so favor 35 with targetValue 20 becomes
    /// 20. The log records the old value, the new value and the cleared step.
    /// </summary>
    public void MigrationFavorScores_Jun25(sbyte targetValue, VerInfoMigration refVerInfo)
    {
        // Applies only when the reference version is exactly JUN25_C; any other value leaves
        // favor unchanged.
        if(refVerInfo != VerInfoMigration.JUN25_C)
        {
            return;
        }

        Debug.Log(string.Format("[Migration_Jun25] {0} - FavorScore: {1} to {2} (Step{3})", _uName, _favorScore, targetValue, _clearedUnitHpnStep));
        _favorScore = targetValue;
    }

    #endregion
}

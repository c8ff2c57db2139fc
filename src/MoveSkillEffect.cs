/*
 * Abstract base for the effects a MoveSkill owns. Init copies one effect table row and links the
 * parent skill. The parent calls the hooks at reservation, cancellation, path finding, tile entry
 * and firm-up. Subclasses must implement the first three, and the rest default to doing nothing.
 * CalculateDuration and MakeGenID give subclasses durations and IDs tied to the parent's remaining
 * area turns and the current turn.
 */
using UnityEngine;

public abstract class MoveSkillEffect
{
    protected int _uid;
    protected string _uName;
    protected MSkillEffectType _effectType;
    protected MSE_PickUnitType _pickUnitType;
    protected MSE_OccurTileType _occurTileType;     // SkillTile설치, 유닛 진입, 발동 시작 등
    protected string _supFxName;                    // SupportEffect의 UName
    /// <summary>
    /// When set, durations follow the parent skill's remaining area turns instead of
    /// `_supDuration`.
    /// </summary>
    protected bool _isReferAreaRT;
    protected int _supDuration = 0;                 // 0이면, Permanent인 지원효과
    protected int _effParam = 0;                    // SE에서 특별히 사용하는 효과값
    protected string _supParam;                     // SE에서 특별히 사용하는 효과값
    protected string _strSupComments;
    protected MSE_State _state;

    protected MoveSkill _parentMoveSkill;

    public string UName { get { return _uName; } }
    public MoveSkill ParentMoveSkill { get { return _parentMoveSkill; } }
    public MSkillEffectType EffectType { get { return _effectType; } }
    public MSE_PickUnitType PickType { get { return _pickUnitType; } }
    public MSE_OccurTileType OccurTileType { get { return _occurTileType; } }
    public int EffParam { get { return _effParam; } }
    public string SupFxName { get { return _supFxName; } }
    public string SupParam { get { return _supParam; } }
    public int SupDuration { get { return _supDuration; } }
    

    public void Init(MoveSkillEffectData baseData, MoveSkill parentMoveSkill)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _effectType = baseData.effectType;
        _pickUnitType = baseData.pickUnitType;
        _supFxName = baseData.supFxName;
        _isReferAreaRT = baseData.isReferAreaRT;
        _supDuration = baseData.supDuration;
        _supParam = baseData.supParam;
        _effParam = baseData.effParam;
        _strSupComments = baseData.strSupComments;

        // Every effect starts Normal, and keeps the parent given here, which can be null.
        _state = MSE_State.Normal;
        _parentMoveSkill = parentMoveSkill;
    }

    
    public abstract void AttachWhenReserved(SkillTile targetRow);
    public abstract void DetachWhenCanceledReserving(SkillTile targetRow);


    /// <summary>
    /// Required for every subclass. The unit-level detach and the hooks below have empty defaults.
    /// </summary>
    public abstract void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit);
    public virtual void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    { }

    public virtual void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    { }

    public virtual void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    { }

    public virtual void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    { }


    protected int CalculateDuration()
    {
        // With parent-area reference on, an area of 3 turns with 2 remaining gives 2. Without a
        // parent, or with the flag off, the table duration is used, where 0 means permanent.
        if(_isReferAreaRT)
        {
            if (_parentMoveSkill != null)
                return _parentMoveSkill.RemainedTurnForArea;
            else
                return _supDuration;
        }
        else
        {
            return _supDuration;
        }
    }

    protected string MakeGenID(string tileID)
    {
        string uName;
        // Starts from the current turn: the total count in free mode, the stage count otherwise.
        int duration = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;

        // 스킬 이펙트가 다른 스킬로 Support될 때,
        // 발동 스킬이 없는 경우
        if (_parentMoveSkill == null)
        {
            uName = DIConstants.NoSkillTag;
            // Without a parent skill the ID uses the no-skill tag and turn 0, giving "00T".
            duration = 0;
        }
        else
        {
            uName = _parentMoveSkill.UName;
            // Subtracts the area turns already spent to get the turn the area started. For
            // example, turn 10 with area 3 and 1 remaining gives 10 - 2 = 8, written "08T".
            duration -= (_parentMoveSkill.AreaDuration - _parentMoveSkill.RemainedTurnForArea);
        }

        return string.Format("{0}{1}{2:D2}T{3}{4}", uName, DIConstants.SeparatorForSpawnID, duration, DIConstants.SeparatorForSpawnID, tileID);
    }

    protected PeriodOfDay CurPeriod
    {
        get 
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        }
    }

    protected int CurTurnCount
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        }
    }
}

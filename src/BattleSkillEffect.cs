/*
 * Base for one effect of a battle skill. Init copies the effect's table data and links the effect
 * to its parent skill. Each subclass decides what to hook in when the parent is reserved and what
 * to undo when the reservation is canceled. Subclasses pick characters through
 * PickBTCharactersByPickType, which reads the parent's related camp and stores the picks on the
 * parent, and build identifiers with MakeGenID.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public abstract class BattleSkillEffect
{
    protected int _uid;
    protected string _uName;
    protected BSkillEffectType _effectType;
    protected BSE_PickType _pickType;
    protected string _pickStrParam;
    protected int _pickIntParam;
    protected string _supFxName;
    protected string _supEffParam;
    protected BSE_State _state;
    protected BattleSkill _parentBattleSkill;

    public int UID => _uid;
    public string UName => _uName;
    public string PickStrParam => _pickStrParam;
    /// <summary>
    /// Exposes the integer parameter widened to float.
    /// </summary>
    public float PickIntParam => _pickIntParam;
    public BattleSkill ParentBattleSkill => _parentBattleSkill;
    public BSkillEffectType EffectType => _effectType;
    public string SupFxName => _supFxName;
    public string SupEffParam => _supEffParam;
    /// <summary>
    /// Subclasses that spawn NPCs return true, which makes the parent use their
    /// FindNpcInfoForCreate.
    /// </summary>
    public virtual bool NeedsCreateNPC => false;

    public void Init(BattleSkillEffectData baseData, BattleSkill parentBattleSkill)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _effectType = baseData.effectType;
        _pickType = baseData.pickType;
        _pickStrParam = baseData.pickStrParam;
        _pickIntParam = baseData.pickIntParam;
        _supFxName = baseData.supFxName;
        _supEffParam = baseData.supEffParam;

        _state = BSE_State.Normal;
        _parentBattleSkill = parentBattleSkill;
    }

    public virtual (string, int) FindNpcInfoForCreate()
    {
        return (null, 0);
    }

    public abstract void AttachWhenReserved();

    public abstract void DetachWhenCanceldReserving();

    public void ChangeState(BSE_State state)
    {
        _state = state;
    }

    /// <summary>
    /// CAMPALL returns every enabled character of the related camp. CAMPRANDOM draws without
    /// repeats, so a parameter of 3 with 2 enabled characters picks both. OVERRIDE returns the
    /// parent's own target list and adds nothing to it. Any other pick type gives null.
    /// </summary>
    protected List<CharacterForBattle> PickBTCharactersByPickType()
    {
        var targets = new List<CharacterForBattle>();
        switch (_pickType)
        {
            case BSE_PickType.CAMPALL:
                var targetCamp = _parentBattleSkill.RelatedCamp;
                targets = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == targetCamp && x.IsEnabled);
                break;
            case BSE_PickType.CAMPRANDOM:
                targetCamp = _parentBattleSkill.RelatedCamp;
                var campList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == targetCamp && x.IsEnabled);
                var numOfPick = Mathf.Min(_pickIntParam, campList.Count);
                for (var i = 0; i < numOfPick; i++)
                {
                    // Removing the drawn entry keeps the same character from being picked twice.
                    var random = Random.Range(0, campList.Count);
                    targets.Add(campList[random]);
                    campList.RemoveAt(random);
                }
                break;
            case BSE_PickType.OVERRIDE:
                return _parentBattleSkill.Targets;
            default:
                return null;
        }
        // Picks are also added to the parent's targets so CancelReserved can clear them.
        if (targets != null)
        {
            foreach (var target in targets)
            {
                _parentBattleSkill.AddTargets(target);
            }
        }
        return targets;
    }

    /// <summary>
    /// The result joins skill name, effect name, the total turn count padded to two digits followed
    /// by T, and the camp; 7 turns gives 07T. Without a parent skill, the no-skill tag and camp
    /// NONE are used.
    /// </summary>
    protected string MakeGenID()
    {
        string skillName;
        int turnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        // Outside free mode the total is the stage's turn count.
        int turnCountTotal = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        if (_parentBattleSkill == null)
        {
            skillName = DIConstants.NoSkillTag;
            turnCount = 0;
        }
        else
        {
            skillName = _parentBattleSkill.UName;
            turnCount -= _parentBattleSkill.CostDuration - _parentBattleSkill.RemainedTurnForCost;
        }

        CampType camp = _parentBattleSkill?.RelatedCamp ?? CampType.NONE;

        return $"{skillName}{DIConstants.SeperatorForDash}{_uName}{DIConstants.SeparatorForSpawnID}{turnCountTotal:D2}T{DIConstants.SeparatorForSpawnID}{camp}";
    }
}

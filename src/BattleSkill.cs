/*
 * Models one battle skill card as a small state machine and relays each transition to the worker,
 * timeline and battle managers. Init copies table data, builds the effect objects from a separated
 * tag string and picks LOCKED or NORMAL. Select, Reserve and FirmUpUsing then move the skill
 * through SELECTED, RESERVED and ON_USING, and the cancel methods step it back. WrapUpData calls
 * count the cost duration down to RESULT, StartCooldown chooses ON_COOLDOWN or EXHAUSTED, and
 * further WrapUpData calls count the cooldown back to NORMAL. Reserving records the camp the
 * effects act on, and effects add the characters they pick to the shared target list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class BattleSkill
{
    private int _uid;
    private string _uName;
    private string _strName, _strDesc;
    private int _level;
    private int _groupID;
    private SkillGeneratorType _generatorType;
    private BSkillTargetType _targetType;
    private bool _isFriendly;
    private CostType _costType;
    private int _costValue;
    private int _cooldown;
    private int _numOfUse;
    private int _costDuration;
    private BattleSkillEffect[] _bSkillEffects;
    private string _areaFX;
    private string _cardImgIcon;
    private SkillState _state;
    private UIBattleSkillCard _skillCard;
    /// <summary>
    /// Turns left in the current cooldown, reset to _cooldown by Init, by RefreshDataForNormal and
    /// by SetUnlockedAndReady.
    /// </summary>
    private int _remainedTurnForCooldown;
    private int _remainedTurnForCost;
    /// <summary>
    /// Uses left, counted only while _numOfUse is non-zero; a _numOfUse of 0 means the uses are not
    /// limited.
    /// </summary>
    private int _remainedNumOfUse;
    /// <summary>
    /// Camp whose characters the effects pick from; set to NONE by Init, CancelReserved and
    /// RefreshDataForNormal.
    /// </summary>
    private CampType _relatedCamp;
    private List<CharacterForBattle> _targets;

    // get private values
    public string UName => _uName;
    public int UID => _uid;
    public string L10N_Name => Localization.Get(_strName, true);
    public string L10N_Desc => Localization.Get(_strDesc, true);
    public int Level => _level;
    public int GroupID => _groupID;
    public SkillGeneratorType GeneratorType => _generatorType;
    public BSkillTargetType TargetType => _targetType;
    public bool IsFriendly => _isFriendly;
    public int Cooldown => _cooldown;
    public CostType CostType => _costType;
    public int CostValue => _costValue;
    public int CostDuration => _costDuration;
    public string CardImgIcon => _cardImgIcon;
    public UIBattleSkillCard SkillCard => _skillCard;
    public SkillState State => _state;
    public int RemainedTurnForCost => _remainedTurnForCost;
    public int RemainedTurnForCooldown => _remainedTurnForCooldown;
    public int RemainedNumOfUse => _remainedNumOfUse;
    public BattleSkillEffect[] BattleSkillEffects => _bSkillEffects;
    public CampType RelatedCamp => _relatedCamp;
    public List<CharacterForBattle> Targets => _targets;

    public void Init(BattleSkillData baseData, UIBattleSkillCard skillCard)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _level = baseData.level;
        _groupID = baseData.groupID;
        _generatorType = baseData.generatorType;
        _targetType = baseData.targetType;
        _isFriendly = baseData.isFriendly;
        _costType = baseData.costType;
        _costValue = baseData.costValue;
        _cooldown = baseData.cooldown;
        _numOfUse = baseData.numOfUse;
        _costDuration = baseData.costDuration;
        // Null when the effects string is empty; Reserve, CancelReserved and
        // FindNPCInfoForCreateBTCharacter then only log a warning.
        _bSkillEffects = FindBattleSkillEffectFromString(baseData.effects);
        _areaFX = baseData.areaFX;
        _cardImgIcon = baseData.cardImgIcon;
        _skillCard = skillCard;

        _remainedTurnForCost = _costDuration;
        _remainedTurnForCooldown = _cooldown;
        _remainedNumOfUse = _numOfUse;
        ResetRelatedCampType();

        _targets = new List<CharacterForBattle>();

        // In free mode the skill is never locked. _numOfUse is cleared after _remainedNumOfUse was
        // copied from it, so FirmUpUsing never spends a use and IsSelectable treats the uses as
        // unlimited.
        if (StageView.Instance.IsFreeMode)
        {
            ChangeSkillState(SkillState.NORMAL);
            _numOfUse = 0;
        }
        else if (StageManager.Instance.LockedBattleSkillUNames.Contains(_uName))
        {
            ChangeSkillState(SkillState.LOCKED);
        }
        else
        {
            ChangeSkillState(SkillState.NORMAL);
        }
    }

    BattleSkillEffect[] FindBattleSkillEffectFromString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        // Example: three tags joined by the separator give three effects in the same order, each
        // looked up by its tag and bound to this skill.
        var tags = value.Split(DIConstants.SeparatorChar);
        var numOfEffect = tags.Length;
        var effects = new BattleSkillEffect[numOfEffect];
        for (var i = 0; i < numOfEffect; i++)
        {
            var tag = tags[i];

            var effectData = TableDataManager.Instance.FindBattleSkillEffectData(tag);
            effects[i] = SkillCreator.CreateBSEffect<BattleSkillEffect>(effectData, this);
        }
        return effects;
    }

    public void Select()
    {
        ChangeSkillState(SkillState.SELECTED);

        // The worker type is derived from the cost type, so the kind of cost decides which worker
        // is held for this selection.
        WorkerManager.Instance.SelectWorker(this, CommonMethods.ConvertCostTypeToWorkerType(_costType), _costValue);
        StageView.Instance.uiTimelineTable.SelectEvents(this);

        BattleManager.Instance.SelectBattleSkill(this);
    }
    public void CancelSelected()
    {
        ChangeSkillState(SkillState.NORMAL);

        WorkerManager.Instance.CancelSelectedWorker(this);
        StageView.Instance.uiTimelineTable.CancelSelectedEvents(this);

        BattleManager.Instance.CancelSelectedBattleSkill(this);
    }

    void ChangeSkillState(SkillState targetState)
    {
        _state = targetState;
    }

    /// <summary>
    /// The camp is recorded before Reserve runs because Reserve makes the effects attach, and
    /// attaching effects such as the polymorph read RelatedCamp to pick characters.
    /// </summary>
    public void Reserve(CampType selectingCamp)
    {
        RecordRelatedCampeType(selectingCamp);
        Reserve();
    }
    void Reserve()
    {
        // When the skill reserved, Effects that need to attach event, will attach them 
        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");
        }
        else
        {
            foreach (var effect in _bSkillEffects)
            {
                effect?.AttachWhenReserved();
            }
        }

        ChangeSkillState(SkillState.RESERVED);

        WorkerManager.Instance.ReserveWorker(this);
        StageView.Instance.uiTimelineTable.ReserveEvents(this);
    }
    public void CancelReserved()
    {
        // Resets camp and state, detaches the effects, then clears the targets picked while
        // reserved, so a later Reserve starts from an empty list.
        ResetRelatedCampType();
        ChangeSkillState(SkillState.NORMAL);

        // When the reservation is canceled, Effects that attached events will detach them
        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");
        }
        else
        {
            foreach (var effect in _bSkillEffects)
            {
                effect?.DetachWhenCanceldReserving();
            }
        }

        InitTargets();

        WorkerManager.Instance.CancelReservedWorker(this);
        StageView.Instance.uiTimelineTable.CancelReservedEvents(this);
    }

    public void FirmUpUsing()
    {
        ChangeSkillState(SkillState.ON_USING);
        // Only skills with limited uses spend one here; the > 0 check keeps the remaining count
        // from going below zero.
        if (_numOfUse != 0 && _remainedNumOfUse > 0)
        {
            _remainedNumOfUse--;
        }
        StageView.Instance.uiTimelineTable.FirmUpEvents(this);

        // Process callback for QuestManager
        QuestManager.Instance.Check_ByFirmUpSkill(this, _uName);

        // The goal check goes to the free-mode theme info in free mode, otherwise to the recorded
        // theme info.
        var roadInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        roadInfo.CheckGoal_FirmUpSkill(this);
    }

    public void WrapUpData()
    {
        // Only ON_USING and ON_COOLDOWN advance; calls in any other state change nothing.
        switch (_state)
        {
            case SkillState.ON_USING:
                WrapUpForCostDuration();
                break;
            case SkillState.ON_COOLDOWN:
                WrapUpForCooldown();
                break;
        }
    }

    private void WrapUpForCostDuration()
    {
        // Example: a cost duration of 2 goes 2→1 on the first call and 1→0 with RESULT on the
        // second; a duration of 0 reaches RESULT on the first call.
        if (_remainedTurnForCost > 0)
        {
            _remainedTurnForCost--;
        }

        if (_remainedTurnForCost == 0)
        {
            ChangeSkillState(SkillState.RESULT);
        }
    }

    public void StartCooldown()
    {
        // EXHAUSTED is kept by RefreshDataForNormal, so a skill with spent uses or a staff without
        // AP does not return to NORMAL.
        if (IsBeExhausted == true)
        {
            ChangeSkillState(SkillState.EXHAUSTED);
        }
        else
        {
            ChangeSkillState(SkillState.ON_COOLDOWN);
        }
    }

    public void RefreshDataForNormal()
    {
        _remainedTurnForCooldown = _cooldown;
        _remainedTurnForCost = _costDuration;
        ResetRelatedCampType();

        if (State != SkillState.EXHAUSTED)
        {
            ChangeSkillState(SkillState.NORMAL);
        }
    }

    private void WrapUpForCooldown()
    {
        // Example: a cooldown of 2 returns to NORMAL on the second call; a cooldown of 0 drops to
        // -1 and returns on the first call.
        _remainedTurnForCooldown--;

        if (_remainedTurnForCooldown < 1)
        {
            RefreshDataForNormal();
        }
    }

    /// <summary>
    /// Returns the info of the first effect that creates NPCs, or (null, 0) when no effect does.
    /// </summary>
    public (string UName, int amount) FindNPCInfoForCreateBTCharacter()
    {
        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");
        }
        else
        {
            foreach (var effect in _bSkillEffects)
            {
                if (effect != null && effect.NeedsCreateNPC)
                {
                    return effect.FindNpcInfoForCreate();
                }
            }
        }
        return (null, 0);
    }

    #region BattleSkill Target
    public void AddTargets(CharacterForBattle target) => _targets.Add(target);
    public void InitTargets() => _targets.Clear();

    #endregion BattleSkill Target

    #region Func For RelatedCamp

    private void RecordRelatedCampeType(CampType camp) => _relatedCamp = camp;
    void ResetRelatedCampType() => _relatedCamp = CampType.NONE;

    #endregion Func For RelatedCamp

    /// <summary>
    /// Restores the turn counters and NORMAL state without touching the remaining uses, then
    /// redraws the card.
    /// </summary>
    public void SetUnlockedAndReady()
    {
        _remainedTurnForCost = _costDuration;
        _remainedTurnForCooldown = _cooldown;
        ChangeSkillState(SkillState.NORMAL);
        _skillCard.UpdateCardUI();
    }

    public void InitWhenQuickLoad(SaveInfo_bSkill refSaveInfo)
    {
        _remainedTurnForCooldown = refSaveInfo.curRemainedTurnForCooldown;
        _remainedTurnForCost = refSaveInfo.curRemainedTurnForUsing;
        _remainedNumOfUse = refSaveInfo.curRemainedNumOfUse;

        ChangeSkillState((SkillState)refSaveInfo.skillState);

        if (_state == SkillState.ON_USING)
        {
            // The offset is the negative number of turns already spent: a duration of 3 with 1
            // turn left gives -2. The same offset goes to both timeline calls.
            StageView.Instance.uiTimelineTable.SelectEvents(this, _remainedTurnForCost - _costDuration);
            StageView.Instance.uiTimelineTable.FirmUpEvents(this, _remainedTurnForCost - _costDuration);
        }
    }

    /// <summary>
    /// This getter has side effects. On that tutorial stage, before the stage event has occurred,
    /// it triggers an inn event for any skill other than the named one. When cost is short, it
    /// shows a toast.
    /// </summary>
    public bool IsSelectable
    {
        get
        {
            if (NeedsTutorial == true && RecordDataManager.Instance.CurWeekCode == "theme03_stage01")
            {
                if (StageManager.Instance.IsOccuredEvent("w09_stage_03") == false && _uName != "bSkill_Butter_Engagement")
                {
                    InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_02a", null);
                    return false;
                }
            }
            if (_state != SkillState.NORMAL)
            {
                return false;
            }
            // A limited skill with no uses left cannot be picked; skills with _numOfUse 0 skip
            // this check.
            if (_numOfUse > 0 && _remainedNumOfUse == 0)
            {
                return false;
            }

            // The currently selected player skill's cost is counted as returned. Example: a cost
            // of 3 while a skill costing 2 is selected needs only 1 more; with nothing selected
            // the full 3 is needed.
            var ret = CommonMethods.HasEnoughCost(_costType, _costValue - (SkillManager.Instance.CurSelectedPlayerBattleSkill?._costValue ?? 0));
            if (ret == false)
            {
                CommonToastMsg.Show(ToastMsgType.Default, CommonMethods.GetToastMSGForWorkerCostError(CommonMethods.ConvertCostTypeToWorkerType(_costType)));
            }

            return ret;
        }
    }

    /// <summary>
    /// Always false in free mode. Otherwise true when limited uses are spent, or for a staff cost
    /// when the staff has no AP left or is not found (the -1 fallback).
    /// </summary>
    public bool IsBeExhausted
    {
        get
        {
            if (StageView.Instance.IsFreeMode == true)
            {
                return false;
            }

            if (_numOfUse != 0 && _remainedNumOfUse <= 0)
            {
                return true;
            }
            if (CommonMethods.IsStaffWorker(_costType))
            {
                var findStaffAP = WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1;
                if (findStaffAP <= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Free-mode counterpart: it ignores use counts and checks only staff AP, and is always false
    /// outside free mode.
    /// </summary>
    public bool IsBeExhaustedOnFM
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
            {
                return false;
            }

            if (CommonMethods.IsStaffWorker(_costType))
            {
                var findStaffAP = WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1;
                if (findStaffAP <= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Tutorial rules apply only outside free mode.
    /// </summary>
    private bool NeedsTutorial => !StageView.Instance.IsFreeMode && StageManager.Instance.NeedsTutorial;
}

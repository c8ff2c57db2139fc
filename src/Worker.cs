/*
 * Tracks one worker's assignment and action points. A worker moves from NORMAL to SELECTED or
 * RESERVED when tied to a move skill, battle skill or happening item, then to USING through
 * FirmUpUsing. BeReturnInNextTurn counts down each turn until the worker drops back to NORMAL.
 * Workers that CommonMethods reports as staff spend one action point per firm-up, unless the inn
 * has the infinite-AP support effect. The save-data Init rebuilds the referenced object from its
 * stored type name and unique name through the skill or happening managers.
 */
using UnityEngine;

//===============================================================
//                         Worker
//===============================================================
#region Worker
public class Worker
{
    private WorkerType _workerType;
    private WorkerState _workerState;
    private System.Object _refObject;
    private string _refObjUName;
    /// <summary>
    /// Turns left in USING before the worker returns to NORMAL; set from the referenced object's
    /// duration or forced directly.
    /// </summary>
    private int _remainedTurnToReturn;
    private int _curAP;
    /// <summary>
    /// -1 for fighter, hero and unlisted types; labor, scout, mechanic and merchant get the default
    /// passed in.
    /// </summary>
    private int _maxAP;

    public WorkerType WorkerType => _workerType;
    public WorkerState WorkerState => _workerState;
    public System.Object RefObject => _refObject;
    public int RemainedTurnToReturn => _remainedTurnToReturn;
    public string RefObjUName => _refObjUName;
    public int CurAP => _curAP;
    public int MaxAP => _maxAP;

    public Worker Init(WorkerType workerType, int defaultAP = 2)
    {
        _workerType = workerType;
        // InitActionPoint reads _workerType, so the type must be assigned before this call.
        InitActionPoint(defaultAP);
        _workerState = WorkerState.NORMAL;
        _remainedTurnToReturn = 0;
        _refObject = null;
        _refObjUName = null;
        return this;
    }

    private void InitActionPoint(int defaultAP = 2)
    {
        switch (_workerType)
        {
            case WorkerType.LABOR:
            case WorkerType.SCOUT:
            case WorkerType.MECHANIC:
            case WorkerType.MERCHANT:
                // Init(LABOR) with no AP argument gives 2 of 2 AP.
                _maxAP = defaultAP; break;
            case WorkerType.FIGHTER:
            case WorkerType.HERO:
            default:
                _maxAP = -1; break;
        }
        _curAP = _maxAP;
    }
    public void RecoverActionPointAll()
    {
        _curAP = _maxAP;
    }
    public void RecoverActionPoint(int value)
    {
        // Clamped only from above: 1 + 3 with a max of 2 gives 2, and a negative value can take AP
        // below zero.
        _curAP += value;
        if (_curAP > _maxAP)
            _curAP = _maxAP;
    }

    public void ChangeMaxActionPoint_FM(int targetAP)
    {
        // The change in max is applied as a recovery. Max 2 to 3 with 1 AP left gives 2 of 3; max
        // 3 to 2 with 3 left gives 2 of 2.
        int changedAmount = targetAP - _maxAP;
        _maxAP = targetAP;
        RecoverActionPoint(changedAmount);
    }

    public void Init(SaveInfo_Worker refSaveInfo)
    {
        _workerType = (WorkerType)refSaveInfo.workerType;
        _remainedTurnToReturn = refSaveInfo.remainedTurnToReturn;

        // An empty type name means no reference was saved, matching the empty string RefObjType
        // gives for a null object.
        if (refSaveInfo.refObjType == "")
        {
            _refObject = null;
        }
        else if (refSaveInfo.refObjType == typeof(MoveSkill).ToString())
        {
            // Looked up by unique name among the manager's current skills. No match leaves
            // _refObject null, but the name, state and AP are still restored.
            _refObject = SkillManager.Instance.MoveSkills.Find(x => x.UName == refSaveInfo.refObjUName);
        }
        else if (refSaveInfo.refObjType == typeof(BattleSkill).ToString())
        {
            _refObject = SkillManager.Instance.BattleSkills.Find(x => x.UName == refSaveInfo.refObjUName);
        }
        else if (refSaveInfo.refObjType == typeof(HappeningItem).ToString())
        {
            _refObject = HappeningCaseManager.Instance.FindInProgressHpnItem(refSaveInfo.refObjUName);
            // An item that is no longer in progress drops the reference and name and restores the
            // state. It returns before the AP lines, so AP keeps whatever values it had before
            // this call.
            if (_refObject == null)
            {
                Debug.Log("Error - WorkerSaveInfo-HpnItem");
                _refObjUName = null;
                ChangeState((WorkerState)refSaveInfo.workerState);
                return;
            }
        }
        else
        {
            // An unknown type name takes the same early return, so AP is not restored from the
            // save.
            Debug.Log("Error - WorkerSaveInfo");
            _refObject = null;
            _refObjUName = null;
            ChangeState((WorkerState)refSaveInfo.workerState);
            return;
        }

        _refObjUName = refSaveInfo.refObjUName;
        ChangeState((WorkerState)refSaveInfo.workerState);
        // Max AP is rebuilt for the loaded type with the default of 2, then the saved current AP
        // replaces the full value.
        InitActionPoint(2);
        _curAP = refSaveInfo.workerCurAP;
    }
    private void SetRefObjAndRemainedTurn(System.Object refObject)
    {
        int extraWeatherDay = 0;
        // A wisp holds its target longer by the inn's cooldown increase.
        if (_workerType == WorkerType.WISP)
            extraWeatherDay = InnManagerOnStage.Instance.GetWispieCoondownIncValue;
        
        // Exact type comparison: a subclass of these types takes the else branch and leaves the
        // reference, name and turns unchanged.
        if (refObject.GetType() == typeof(MoveSkill))
        {
            MoveSkill skill = (MoveSkill)refObject;
            extraWeatherDay += skill.AreaDuration;
            _refObjUName = skill.UName;
        }
        else if (refObject.GetType() == typeof(BattleSkill))
        {
            BattleSkill skill = (BattleSkill)refObject;
            extraWeatherDay += skill.CostDuration;
            _refObjUName = skill.UName;
        }
        else if (refObject.GetType() == typeof(HappeningItem))
        {
            HappeningItem hpnItem = (HappeningItem)refObject;
            // Happening items hold the worker one turn past their remaining turns, so RemainTurn 2
            // gives 3 plus any wisp increase.
            extraWeatherDay += hpnItem.RemainTurn + 1;
            _refObjUName = hpnItem.UName;
        }
        else
        {
            return;
        }

        _refObject = refObject;
        // A wisp with an inn increase of 1 on a move skill with AreaDuration 2 gets 3 turns.
        _remainedTurnToReturn = extraWeatherDay;
    }

    public void Select(System.Object refObject)
    {
        // The state changes even when the object type is unsupported; in that case the earlier
        // reference stays.
        SetRefObjAndRemainedTurn(refObject);
        ChangeState(WorkerState.SELECTED);
    }

    public void Reserve(System.Object refObject)
    {
        SetRefObjAndRemainedTurn(refObject);
        ChangeState(WorkerState.RESERVED);
    }

    public void Cancel()
    {
        _refObject = null;
        _remainedTurnToReturn = 0;
        _refObjUName = null;
        ChangeState(WorkerState.NORMAL);
    }

    public void RefreshForNormal()
    {
        _refObject = null;
        _remainedTurnToReturn = 0;
        _refObjUName = null;
        ChangeState(WorkerState.NORMAL);
    }

    public void FirmUpUsing()
    {

        // Only staff workers pay AP, and the inn's infinite-AP support waives even that.
        if (CommonMethods.IsStaffWorker(_workerType))
        {
            if (!InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_INFINITEAP))
            {
                _curAP -= 1;
            }
        }

        ThemeInfo info = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        // Token use counts toward the current theme goal and quests once per firm-up, for every
        // worker type.
        info.CheckGoal_UseCharToken(_workerType, 1); // 적용할건 일단 적용
        QuestManager.Instance.Check_UseCharToken(_workerType, 1); // 퀘스트 달성 조건도 체크

        // The countdown in BeReturnInNextTurn runs only in the USING state.
        ChangeState(WorkerState.USING);
    }

    /// <summary>
    /// Puts the worker to work for a set number of turns with no referenced object, skipping the AP
    /// cost and the goal checks.
    /// </summary>
    public void InforceSetUsingAtStaff(int duration)
    {
        _refObject = null;
        _refObjUName = null;
        _remainedTurnToReturn = duration;
        ChangeState(WorkerState.USING);
    }

    private void ChangeState(WorkerState targetState)
    {
        _workerState = targetState;
    }

    public bool BeReturnInNextTurn()
    {
        if (_workerState != WorkerState.USING)
            return false;

        // Decrements before testing, so a worker with 3 turns returns on the third call, and one
        // with 1 or fewer returns on the next call.
        _remainedTurnToReturn -= 1;
        if (_remainedTurnToReturn <= 0)
        {
            RefreshForNormal();
            return true;
        }
        return false;
    }

    public string RefObjType
    {
        // The full type name from ToString, the same form the save Init compares against
        // typeof(...).ToString().
        get { return (_refObject == null) ? "" : _refObject.GetType().ToString(); }
    }

    public bool IsCanWork
    {
        get
        {
            if (_workerState != WorkerState.NORMAL)
                return false;

            // Non-staff workers only need the NORMAL state; staff also need at least one AP.
            if (!CommonMethods.IsStaffWorker(_workerType))
                return true;

            else if (_curAP <= 0)
                return false;

            return true;
        }
    }

    public bool IsStaff
    {
        get
        {
            // Lists the same four types that get the default AP in InitActionPoint; FirmUpUsing
            // and IsCanWork ask CommonMethods.IsStaffWorker instead of this property.
            switch (_workerType)
            {
                case WorkerType.LABOR:
                case WorkerType.SCOUT:
                case WorkerType.MECHANIC:
                case WorkerType.MERCHANT:
                    return true;
            }
            return false;
        }
    }
}
#endregion Worker

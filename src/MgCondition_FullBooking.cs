/*
 * Counts how many times a checked stage character belongs to a camp with no vacancy, and succeeds
 * once that count reaches a numeric criterion. The count starts at 0 or is restored from the
 * goal's saved sum on load. Only stage-view checks can raise it. A goal that is still pending at
 * final judgement becomes FAILED.
 */
using UnityEngine;

public class MgCondition_FullBooking : MgCondition
{
    private int _criterion;   //기준값
    private int _curFbCount; //갱신되는 값
    private string _paramStrForCond = "";

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => string.Format("{0}/{1}", _curFbCount, _criterion);
    public override string CurValue_Stage => string.Format("{0}", _curFbCount);

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            // If the saved sum does not parse, the count starts at 0.
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curFbCount);
        }
        else
        {
            _curFbCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curFbCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Checks from other views only re-evaluate the existing count.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            if (CheckCountableOnStage(refObjParam) == true)
            {
                _curFbCount++;
            }
        }

        // For example, with a criterion of 3, counts 0 through 2 are NOT_YET and a count of 3 or
        // more is SUCCESS.
        if (_criterion > _curFbCount)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    private bool CheckCountableOnStage(object refObjParam)
    {
        if(refObjParam == null)
        {
            return false;
        }

        // The exact-type comparison means a subclass of CharacterInStage is not counted.
        if(refObjParam.GetType() != typeof(CharacterInStage))
        {
            return false;
        }

        CharacterInStage tempCis = (CharacterInStage)refObjParam;

        // The event counts only when the character's camp has no vacancy at the moment of the
        // check.
        if (InnManagerOnStage.Instance.IsNoVacancy(tempCis.Camp) == true)
        {
            return true;
        }

        return false;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        if (_criterion > _curFbCount)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            return MgCondState.FAILED;
        }

        return curCondState;
    }
}

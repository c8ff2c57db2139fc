/*
 * Reports a chapter-clear goal by mirroring the state already stored on the goal, except that any
 * check from the monthly result view reports SUCCESS. It has no criterion and an empty parameter
 * string, and FinalJudge always returns SUCCESS whatever state it is given.
 */
using UnityEngine;

public class MgCondition_ClearChap : MgCondition
{
    private string _paramStrForCond = "";

    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => false;

    public override string ParamStrForCond => _paramStrForCond;

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.MonthlyResultView)
        {
            return MgCondState.SUCCESS;
        }

        // Outside the monthly result view, this echoes the goal's own stored state, so this class
        // never changes it here.
        return _refMonGoal.MgCondState;
    }
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        return _refMonGoal.MgCondState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        return MgCondState.SUCCESS;
    }
}

/*
 * Compares a freshly read gold amount with an integer criterion each time it is evaluated. Below
 * the criterion it reports FAILED, and at or above it reports SUCCESS. The gold source depends on
 * the view: the free-mode gold sum, the recorded gold outside the stage, or the stage's current
 * gold.
 */
using UnityEngine;

public class MgCondition_EarnGold : MgCondition
{
    private int _criterion;   //기준값 監視 값.
    private int _curIncome;


    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => string.Format("{0}/{1}", _curIncome, _criterion);

    public int Criterion => _criterion;
    private string _paramStrForCond = "";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        _curIncome = CalculateCurIncome;
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // A non-numeric parameter leaves the criterion at 0, so any non-negative income succeeds.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        _curIncome = CalculateCurIncome; //항상 새로운 금액으로 확인한다.

        if(_curIncome < _criterion)
        {
            return MgCondState.FAILED;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        _curIncome = CalculateCurIncome; //항상 새로운 금액으로 확인한다.

        if (_curIncome < _criterion)
        {
            return MgCondState.FAILED;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            // Pending states are resolved by reading the current gold again.
            return ReloadMonthlyGoalProgressState();
        }

        return curCondState;
    }

    private int CalculateCurIncome
    {
        get
        {
            // Free mode wins first, which covers the free-mode result view as well as a free-mode
            // stage.
            if (IsFreeMode == true)
            {
                return InnManagerOnStage.Instance.FM_curGoldSum;
            }
            else if (IsStageView == false)
            {
                // Outside the stage and outside free mode, the saved record's gold is used.
                return RecordDataManager.Instance.RecordData.gold;
            }

            return InnManagerOnStage.Instance.CurGold;
        }
    }
}

/*
 * Counts battles during a stage and compares the count with a numeric limit, either as an upper
 * bound (BT_LESS) or a lower bound (any other type). The count starts at zero or is restored from
 * the goal's saved sum on load. It only grows on checks made in the stage view while a battle is
 * active. FinalJudge turns a still-pending result into success for an upper bound and into failure
 * for a lower bound.
 */
using UnityEngine;

public class MgCondition_BtCount : MgCondition
{
    private int _criterion;   //기준값
    private int _curBtCount; //갱신되는 값
    private string _paramStrForCond = "";


    private bool _isDirectlySuccess;
    private bool _isDirectlFailed;
    public override bool IsDirectlySuccess => _isDirectlySuccess;
    public override bool IsDirectlyFailed => _isDirectlFailed;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), _curBtCount);
    public override string CurValue_Stage => string.Format("{0}", _curBtCount);

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            // On load, the saved sum restores the count; if TryParse fails, the count becomes 0.
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curBtCount);
        }
        else
        {
            _curBtCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // If the parameter is not an integer, TryParse leaves the criterion at 0.
        int.TryParse(_orgParam_success, out _criterion);
        // The two flags are always opposite: BT_LESS is flagged as directly failed, and every
        // other type is flagged as directly successful.
        _isDirectlySuccess = (refMonGoal.ConditionType == MgCondType.BT_LESS) ? false : true;
        _isDirectlFailed = (refMonGoal.ConditionType == MgCondType.BT_LESS) ? true : false;
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curBtCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Only events arriving in the stage view during battle add to the count; checks from other
        // views just re-evaluate.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && CharacterManager.Instance.BeInBattle == true)
        {
            _curBtCount++;
        }

        MgCondState state;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.BT_LESS:
                // For example, with a criterion of 3, a count of 4 is FAILED and a count of 3 is
                // SUCCESS on a live check.
                state = ((_curBtCount > _criterion) ? MgCondState.FAILED : MgCondState.SUCCESS);
                break;

            case MgCondType.BT_MORE:
                state = ((_curBtCount < _criterion) ? MgCondState.FAILED : MgCondState.SUCCESS);
                break;

            default:
                return MgCondState.NOT_YET;
        }

        return state;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        MgCondState state;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.BT_LESS:
                // Unlike the live check, staying under the limit is reported as NOT_YET, because a
                // later battle could still push the count over.
                state = (_curBtCount > _criterion) ? MgCondState.FAILED : MgCondState.NOT_YET;
                break;

            case MgCondType.BT_MORE:
                // Reaching the minimum is final success; below it, the goal stays pending.
                state = (_curBtCount < _criterion) ? MgCondState.NOT_YET : MgCondState.SUCCESS;
                break;

            default:
                return MgCondState.NOT_YET;
        }

        return state;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // For an upper bound, never exceeding it by the end means success.
        if (_isDirectlFailed && curCondState == MgCondState.NOT_YET)
        {
            return MgCondState.SUCCESS;
        }

        if (_isDirectlySuccess && curCondState == MgCondState.NOT_YET)
        {
            return MgCondState.FAILED;
        }

        return curCondState;
    }
}

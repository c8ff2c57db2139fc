/*
 * Defines the shared base for monthly-goal conditions, each of which turns a table parameter
 * string into a criterion and reports progress as an MgCondState. Init stores the goal, picks the
 * parameter for the current difficulty, then lets the subclass derive its criterion from it.
 * Callers then use CheckMonthlyGoalProgressState for live events, ReloadMonthlyGoalProgressState
 * to re-evaluate without an event, and FinalJudge to settle a leftover state when judging ends.
 * Difficulty and free-mode status are read from whichever view is currently loaded.
 */
using UnityEngine;

public abstract class MgCondition
{
    protected MonthlyGoal _refMonGoal;

    protected string _orgParam_success;

    public virtual string RefStrForProgressInfo => "";
    public virtual string CurValue_Stage => "";
    public virtual string ParamStrForCond => "";
    public virtual bool IsDirectlySuccess => false;
    public virtual bool IsDirectlyFailed => false;

    public virtual void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        // The goal reference is stored first, because the difficulty overload of
        // ReloadByChangeDifficulty and the subclass checks read it later.
        _refMonGoal = refMonGoal;

        SetOrgParam(refMonGoal);
        // This must run after SetOrgParam, because subclasses parse _orgParam_success here.
        SetCriterionInfos(refMonGoal);
    }

    public abstract void ReInitByQuickLoad(string savedValueForQuickLoad);

    public virtual void ReloadByChangeDifficulty(DifficultyType toBe)
    {
        // Uses the explicit new difficulty rather than the view-derived one, then re-derives the
        // criterion from the new parameter.
        SetOrgParam(_refMonGoal, toBe);
        SetCriterionInfos(_refMonGoal);

        // Called for its side effect of refreshing any values a subclass caches; the returned
        // state is discarded here.
        ReloadMonthlyGoalProgressState();
    }
    protected void SetOrgParam(MonthlyGoal refMonGoal, DifficultyType difficulty)
    {
        MonthlyGoalData item = TableDataManager.Instance.FindMonthlyGoalData(refMonGoal.UID);
        switch (difficulty)
        {
            case DifficultyType.NORMAL:
                _orgParam_success = item.checkParamNormal;
                break;
            case DifficultyType.HARD:
                _orgParam_success = item.checkParamHard;
                break;
            case DifficultyType.EASY:
            // Any difficulty other than NORMAL or HARD, including EASY, falls back to the easy
            // parameter.
            default:
                _orgParam_success = item.checkParamEasy;
                break;
        }
    }
    protected void SetOrgParam(MonthlyGoal refMonGoal)
    {
        DifficultyType difficulty;
        switch (ViewLoader.Instance.CurrentViewType)
        {
            case ViewType.StageView:
                // In the stage view, free mode reads its own difficulty from FM_StageManager;
                // otherwise the recorded campaign difficulty is used.
                difficulty = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
                break;
            case ViewType.FM_ResultView:
                difficulty = FM_StageManager.Instance.Difficulty;
                break;
            case ViewType.InnLobbyView:
            case ViewType.MonthlyResultView:
            default:
                difficulty = RecordDataManager.Instance.GetCurDifficulty;
                break;
        }

        SetOrgParam(refMonGoal, difficulty);
    }
    protected bool IsFreeMode
    {
        get
        {
            switch (ViewLoader.Instance.CurrentViewType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    // The free-mode result view always counts as free mode, whatever the stage
                    // view last held.
                    return true;
                case ViewType.InnLobbyView:
                case ViewType.MonthlyResultView:
                default:
                    return false;
            }
        }
    }

    protected bool IsStageView
    {
        get
        {
            return ViewLoader.Instance.CurrentViewType == ViewType.StageView;
        }
    }
    protected abstract void SetCriterionInfos(MonthlyGoal refMonGoal);

    public virtual MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // The default keeps the goal pending; subclasses that track events override this.
        return MgCondState.NOT_YET;
    }
    public abstract MgCondState ReloadMonthlyGoalProgressState();

    public virtual MgCondState FinalJudge(MgCondState curCondState)
    {
        // The default passes the state through unchanged, so a NOT_YET stays NOT_YET at the end.
        return curCondState;
    }
}

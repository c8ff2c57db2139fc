/*
 * Judges a monthly goal tied to one quest. While on the stage view, a finished Quest whose UID
 * matches the configured one settles the goal at once, whichever way it ended. No count is kept,
 * so quick load and reload just return the goal's stored condition state.
 */
using UnityEngine;

public class MgCondition_QuestDone : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.	

	private int _questUID;

	
	public override bool IsDirectlySuccess
	{
		get { return true; }
	}

	public override bool IsDirectlyFailed
	{
		get { return true; }
	}

	public override string ParamStrForCond
	{
		get { return _paramStrForCond; }
	}

	public override string RefStrForProgressInfo
	{
		get	{ return ""; }
	}

	public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
	{
		base.Init(refMonGoal, isForLoad);
	}

	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		// The success parameter is the quest UID. If it is not an integer, _questUID stays 0, but
		// the raw text is still shown in the condition string.
		int.TryParse(_orgParam_success, out _questUID);
		_paramStrForCond = _orgParam_success;
	}

	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
	}
	
	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return _refMonGoal.MgCondState; // 스테이지에 있을때만.
		
		if (refObjParam == null) return _refMonGoal.MgCondState;
		if (refObjParam == null) return _refMonGoal.MgCondState;

		if (refObjParam.GetType() != typeof(Quest) ) return _refMonGoal.MgCondState;

		Quest curQuest = (Quest)refObjParam;
		if (curQuest.UID != _questUID) return _refMonGoal.MgCondState;
		// A quest that has not ended as SUCCESS or FAILED leaves the state unchanged.
		if (curQuest.QDoneType != QuestDoneType.SUCCESS && curQuest.QDoneType != QuestDoneType.FAILED) return _refMonGoal.MgCondState;
		
		// The goal's condition type decides which outcome counts as success: QUEST_SUCCESS wants
		// SUCCESS and QUEST_FAILED wants FAILED. Any other type yields NOT_YET.
		switch (_refMonGoal.ConditionType)
		{
			case MgCondType.QUEST_SUCCESS:
				return curQuest.QDoneType == QuestDoneType.SUCCESS ? MgCondState.SUCCESS : MgCondState.FAILED;
				
			case MgCondType.QUEST_FAILED:
				return curQuest.QDoneType == QuestDoneType.FAILED ? MgCondState.SUCCESS : MgCondState.FAILED;
		}

		return MgCondState.NOT_YET;
	}
	
	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		// Nothing beyond the goal's own state is saved, so that state is the reloaded verdict.
		return _refMonGoal.MgCondState;
	}

	/// <summary>
	/// With no quest event seen this month, the stored state is returned as the verdict; a goal still undecided fails.
	/// </summary>
	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		if (curCondState == MgCondState.NOT_YET)
		{
			MgCondState storedState = ReloadMonthlyGoalProgressState();
			return storedState == MgCondState.NOT_YET ? MgCondState.FAILED : storedState;
		}
		else return curCondState;
	}
}

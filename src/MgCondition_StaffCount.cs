/*
 * Counts staff work for a monthly goal. On the stage view, each WorkerType event adds the count
 * carried in the extra string. The goal succeeds once the running total reaches the criterion. A
 * goal still short of the criterion fails at the final judgement. The running total is restored
 * from the goal's summed value on load, or from the quick-load string.
 */
using UnityEngine;

/// <summary>
/// 체크 : 스태프 투입 수 누적 (일해주신 횟수)
/// 체크 상황 : 무조건
/// 현재값 : 총 투입 횟수
/// 실패조건 : 하루 끝 판정.
/// </summary>
public class MgCondition_StaffCount : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.

	private int _criterion;
	private int _curUsedCount;
	
	public override bool IsDirectlySuccess
	{
		get { return true; }
	}

	public override bool IsDirectlyFailed
	{
		get { return false; }
	}

	public override string ParamStrForCond
	{
		get { return _paramStrForCond; }
	}

	public override string RefStrForProgressInfo
	{
		get	{ return string.Format("{0}/{1}", _curUsedCount, _criterion); }
	}
	
	public override string CurValue_Stage
	{
		get { return string.Format("{0}", _curUsedCount); }
	}
	public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
	{
		base.Init(refMonGoal, isForLoad);

		if (isForLoad)
		{
			// The loaded total comes from the value the goal stored at its last stage clear. A
			// non-numeric value gives 0.
			int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curUsedCount);
		}
		else
		{
			_curUsedCount = 0;
		}
	}
	
	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		_paramStrForCond = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);
	}

	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
		int.TryParse(savedValueForQuickLoad, out _curUsedCount);
	}
	
	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return _refMonGoal.MgCondState; // 스테이지에 있을때만.
		if (refObjParam == null) return _refMonGoal.MgCondState;
		
		// The event object is a boxed WorkerType enum, so an exact type comparison filters out
		// every other kind of event.
		if (refObjParam.GetType() == typeof(WorkerType))
		{
			WorkerType actWorker = (WorkerType)refObjParam;
			
			// extraStrParam carries how many times the worker was used. Non-staff workers and
			// non-numeric counts are ignored.
			bool isVaildTryPrase = int.TryParse(extraStrParam, out int paramCount);
			
			if (CommonMethods.IsStaffWorker(actWorker) == false) return _refMonGoal.MgCondState;
			if(isVaildTryPrase == false) return _refMonGoal.MgCondState;

			_curUsedCount += paramCount;
		}
		else
		{
			return _refMonGoal.MgCondState;
		}

		// For example, with a criterion of 10 and a total of 7, an extra string of "4" raises the
		// total to 11, which gives SUCCESS. If the criterion text is not an integer, the criterion
		// is 0, so any counted event succeeds.
		MgCondState result = _criterion <= _curUsedCount ? MgCondState.SUCCESS : MgCondState.NOT_YET;
		
		Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curUsedCount} / {_criterion} [{result}]");
		return result;
	}
	
	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		MgCondState result = _criterion <= _curUsedCount ? MgCondState.SUCCESS : MgCondState.NOT_YET;
		Debug.Log($"@@ [Mg-Relaod] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curUsedCount} / {_criterion} [{result}]");
		return result;
	}

	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		// The goal can no longer progress, so NOT_YET becomes FAILED.
		if (curCondState != MgCondState.NOT_YET) return curCondState;
		else return MgCondState.FAILED;
	}
}

/*
 * Counts visitors for a monthly goal. On the stage view, each CharacterInStage event raises the
 * total. VISIT counts every visitor, and VISIT_RAREPLUS counts only visitors of RARE grade or
 * better. The goal succeeds once the total reaches the criterion and never fails during play. A
 * total still short of the criterion fails at the final judgement. The total is restored from the
 * goal's summed value on load, or from the quick-load string.
 */
using UnityEngine;

/// <summary>
/// 체크 : 관광객 방문 수 누적
/// 체크 상황 : 관광객이 들어왔을때.
/// 현재값 : 총 방문 관광객.
/// 실패조건 : 없음.
/// </summary>
public class MgCondition_Visit : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.

	private int _criterion;
	private int _curVisitorNum;
	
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
		get	{ return string.Format("{0}/{1}", _curVisitorNum, _criterion); }
	}
	
	
	public override string CurValue_Stage
	{
		get { return string.Format("{0}", _curVisitorNum); }
	}
	
	
	public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
	{
		base.Init(refMonGoal, isForLoad);

		if (isForLoad)
		{
			int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curVisitorNum);
		}
		else
		{
			_curVisitorNum = 0;
		}
		
	}
	
	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		_paramStrForCond = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);
	}
	
	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
		int.TryParse(savedValueForQuickLoad, out _curVisitorNum);
	}

	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return _refMonGoal.MgCondState; // 스테이지에 있을때만.

		if (refObjParam == null) return _refMonGoal.MgCondState;
		
		// Any other object type is logged and answered with NOT_YET instead of the stored state.
		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			Debug.Log("Error - Must Visitor (Monthly Goal)");
			return MgCondState.NOT_YET;
		}
		
		CharacterInStage visitor = (CharacterInStage)refObjParam;

		switch (_refMonGoal.ConditionType)
		{
			case MgCondType.VISIT:
			{
				_curVisitorNum++;
				break;
			}
			// For example, with a criterion of 5 and 4 counted so far, a visitor of RARE grade or
			// higher makes 5, which gives SUCCESS. A visitor of lower grade leaves the total at 4
			// and the result at NOT_YET.
			case MgCondType.VISIT_RAREPLUS:
			{
				if(visitor.Grade >= CharacterGrade.RARE)
				{
					_curVisitorNum++;
				}
				break;
			}
			// A condition type this class does not handle leaves the stored state unchanged.
			default:
				return _refMonGoal.MgCondState;
		}
		
		return _criterion <= _curVisitorNum ? MgCondState.SUCCESS : MgCondState.NOT_YET;
	}
	
	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		return _criterion <= _curVisitorNum ? MgCondState.SUCCESS : MgCondState.NOT_YET;
	}

	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		if (curCondState != MgCondState.NOT_YET) return curCondState;
		else return MgCondState.FAILED;
	}
}

using UnityEngine;

/// <summary>
/// 체크 : 서브 퀘 성공 횟수.
/// 체크 상황 : 용병단 휴식시 체크 - 바로 체크.
/// 현재값 : 서브퀘 성공 횟수
/// 실패조건 : 하루 끝 판정. (해당일 체크 불가.)
/// </summary>
public class MgCondition_SubQueMore : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.

	private int _criterion;
	
	private int _lastClearCount; // 마지막으로 클리어 했던 카운트. (휴식 화면으로 다시 돌아갈때는, 현재 클리어 횟수와 마지막 클리어 횟수 비교해야됨.)
	private int _curClearCount;
	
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
		get	{ return string.Format("{0}/{1}", _curClearCount, _criterion); }
	}

	public override string CurValue_Stage
	{
		get { return string.Format("{0}", _curClearCount); }
	}
	public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
	{
		base.Init(refMonGoal, isForLoad);

		if (isForLoad)
		{
			int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curClearCount);
		}
		else
		{
			_curClearCount = 0;
		}
	}
	
	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		_paramStrForCond = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);
	}
	
	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
		int.TryParse(savedValueForQuickLoad, out _curClearCount);
	}
	
	/// <summary>
	/// Outside the stage nothing is counted, but the state is still worked out from the current
	/// count, unlike the other conditions, which return the stored state.
	/// </summary>
	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType == ViewType.StageView) // 스테이지에 있을때만.
		{
			if (CheckCountableOnStage(refObjParam))
			{
				_curClearCount++;
			}
		}
        	
		return _criterion <= _curClearCount ? MgCondState.SUCCESS : MgCondState.NOT_YET;
	}

	private bool CheckCountableOnStage(object refObjParam)
	{
		if (refObjParam == null) return false;
		
		if (refObjParam.GetType() != typeof(Quest)) return false;
		
		Quest quest = (Quest)refObjParam;
		// Essential quests are left out so that only side quests count.
		if(quest.IsEssential) return false;
			
		if(quest.QDoneType != QuestDoneType.SUCCESS) return false;
			
		return true;
	}
	
	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		return _criterion <= _curClearCount ? MgCondState.SUCCESS : MgCondState.NOT_YET;
	}
	
	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		if (curCondState != MgCondState.NOT_YET) return curCondState;
		else return MgCondState.FAILED;
	}
}

using UnityEngine;

/// <summary>
/// 체크 : 해당 스킬(들) (시작하면 재료 감소 즉시 거의 돌아옴) (일반스킬은 비교하는게 없음)
/// 체크 상황 : 스킬 사용시 체크 - 바로 체크.
/// 현재값 : 스킬사용횟수
/// 실패조건 : 없음.
/// </summary>
public class MgCondition_SkillCount : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.	
	private int _criterion; // 기준
	private int _curUsedCount; // 현재 사용 횟수
	
	private int _checkUID; // -1 이면 UID 체크 하지 않는다.
	private WorkerType _checkWorker; // NONE 이면 워커 체크 하지 않는다.

	private bool _isDirectlySuccess;
	private bool _isDirectlFailed;
	
	public override bool IsDirectlySuccess
	{
		get { return _isDirectlySuccess; }
	}

	public override bool IsDirectlyFailed
	{
		get { return _isDirectlFailed; }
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
			int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curUsedCount);
		}
		else
		{
			_curUsedCount = 0;
		}
	}

	/// <summary>
	/// The success parameter is split into worker type, skill UID and target count, where -1
	/// disables the worker check. For example "-1,1203,5" counts skill 1203 five times.
	/// </summary>
	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		string[] orgParams = _orgParam_success.Split(DIConstants.SeparatorChar);

		int temp = int.Parse(orgParams[0]);
		_checkWorker = temp == -1 ? WorkerType.NONE : (WorkerType)temp;
		_checkUID = int.Parse(orgParams[1]);

		// When neither a worker nor a UID is given, the criterion stays at 0 and both flags stay
		// false.
		if ((int)_checkWorker <= 0 && _checkUID == -1)
		{
			Debug.Log("Error - Not Vaild Parameter for Skill Count");
			return;
		}
		
		_paramStrForCond = orgParams[2];
		int.TryParse(orgParams[2], out _criterion);

		// 전투이고, 스킬 사용 횟수가 지속, 이상(-)인 것은, 많으면 실패. (조건 미리 성공)
		_isDirectlySuccess = refMonGoal.ConditionType == MgCondType.SKILL_LESS ? false : true;
		// 전투이고, 스킬 사용 횟수가 초과, 미만(+)인 것은, 실패. (부정 조건 미리 실패)
		_isDirectlFailed = refMonGoal.ConditionType == MgCondType.SKILL_LESS ? true : false;
	}

	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
		int.TryParse(savedValueForQuickLoad, out _curUsedCount);
	}
	
	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return _refMonGoal.MgCondState; // 스테이지에 있을때만.

		if (refObjParam == null) return _refMonGoal.MgCondState;
		
		if (refObjParam.GetType() == typeof(MoveSkill) )
		{
			MoveSkill actSkill = (MoveSkill)refObjParam;
			// A worker match takes priority; the UID is compared only when no worker is set.
			if((_checkWorker != WorkerType.NONE) && _checkWorker == CommonMethods.ConvertCostTypeToWorkerType(actSkill.CostType) )
			{
				_curUsedCount++;
			}
			else if (_checkWorker == WorkerType.NONE && _checkUID == actSkill.UID )
			{
				_curUsedCount++;							
			}
		}
		else if(refObjParam.GetType() == typeof(BattleSkill) )
		{
			BattleSkill actSkill = (BattleSkill)refObjParam;
			if((_checkWorker != WorkerType.NONE) && _checkWorker == CommonMethods.ConvertCostTypeToWorkerType(actSkill.CostType) )
			{
				_curUsedCount++;
			}	
			else if (_checkWorker == WorkerType.NONE && _checkUID == actSkill.UID )
			{
				_curUsedCount++;							
			}
		}
		else
		{
			return _refMonGoal.MgCondState;
		}
		
		switch (_refMonGoal.ConditionType)
		{
			case MgCondType.SKILL_LESS:
				// Failure means the count went past the criterion: with a criterion of 3, the
				// fourth use fails.
				return _curUsedCount > _criterion ? MgCondState.FAILED : MgCondState.NOT_YET;
				
			case MgCondType.SKILL_MORE:
				return _curUsedCount < _criterion ? MgCondState.NOT_YET : MgCondState.SUCCESS;
		}

		return MgCondState.NOT_YET;
	}
	
	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		switch (_refMonGoal.ConditionType)
		{
			case MgCondType.SKILL_LESS:
				return _curUsedCount > _criterion ? MgCondState.FAILED : MgCondState.NOT_YET;
				
			case MgCondType.SKILL_MORE:
				return _curUsedCount < _criterion ? MgCondState.NOT_YET : MgCondState.SUCCESS;
		}

		return MgCondState.NOT_YET;
	}

	/// <summary>
	/// At month's end a still-open goal is decided against its settling side: SKILL_LESS that never
	/// went over succeeds, and SKILL_MORE that never reached its count fails.
	/// </summary>
	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		// 일단 이제 가능성이 없으니까, _isDirect 가 있는 놈들은 Judge 최종 판정일때는 체크조차 하지 않았다는 것도 실패로 처리해도 된다.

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

/*
 * Tracks the difference between seaside and forest visitors for a monthly goal. Each seaside
 * visitor raises a signed gap and each forest visitor lowers it. The absolute gap is compared with
 * the criterion. Every counted visit yields SUCCESS or FAILED, never NOT_YET. Both direct flags
 * are false, so the verdict can swing back and forth during play. The final judgement recomputes
 * it from the current gap if nothing was recorded. The gap is restored from the goal's summed
 * value on load, or from the quick-load string.
 */
using UnityEngine;

/// <summary>
/// 체크 : 여관 랭킹 격차
/// 체크 상황 : 여관 평판 변경 시 (클리어때!)
/// 현재값 : 여관 랭킹 격차
/// 실패조건 : 하루 끝 판정. (특정 일 이후 클리어하면 바로 체크하긴 함.)
/// </summary>
public class MgCondition_VisitGap : MgCondition
{
	private string _paramStrForCond = ""; // 이건 조건내 숫자를 보여주기 위해 하는 말이니까.

	private int _criterion;
	private int _curGapCount;

	/// <summary>
	/// True for VISIT_GAP_LESS, where the gap must stay at or below the criterion. Otherwise the
	/// gap must reach the criterion.
	/// </summary>
	private bool _isLess;
	
	public override bool IsDirectlySuccess
	{
		get { return false; }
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
		get
		{
			// The sign of the gap picks the layout. For example, a gap of 3 gives "3," followed by
			// the seaside emblem, ">", and the forest emblem. A gap of -3 puts "<3," between the
			// two emblem names.
			string gapStr = string.Format("{0}", Mathf.Abs(_curGapCount));
			string seasideStr = DICommonResourceNames.SpriteName_CampEmblem[1];
			string forestStr = DICommonResourceNames.SpriteName_CampEmblem[0];

			if (_curGapCount > 0) return gapStr + "," + seasideStr + ">" + forestStr;
			if (_curGapCount < 0) return seasideStr + "<" + gapStr + "," + forestStr;
			return "0," + seasideStr + "=" + forestStr;
		}
	}
	
	public override string CurValue_Stage
	{
		get { return string.Format("{0}", _curGapCount); }
	}
	
	public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
	{
		base.Init(refMonGoal, isForLoad);

		if (isForLoad)
		{
			int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curGapCount);
		}
		else
		{
			_curGapCount = 0;
		}
	}
	
	protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
	{
		_paramStrForCond = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);

		// The condition type is read from the goal referenced by the base class, not from the
		// refMonGoal parameter.
		_isLess = _refMonGoal.ConditionType == MgCondType.VISIT_GAP_LESS;
	}
	
	public override void ReInitByQuickLoad(string savedValueForQuickLoad)
	{
		int.TryParse(savedValueForQuickLoad, out _curGapCount);
	}

	public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
	{
		if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return _refMonGoal.MgCondState; // 스테이지에 있을때만.

		if (refObjParam == null) return _refMonGoal.MgCondState;

		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			Debug.Log("Error - Must Visitor (Monthly Goal)");
			return MgCondState.NOT_YET;
		}

		CharacterInStage visitor = (CharacterInStage)refObjParam;
		// Visitors from any other camp leave both the gap and the stored state unchanged.
		if(visitor.Camp == CampType.SEASIDE)
		{
			_curGapCount++;
		}
		else if (visitor.Camp == CampType.FOREST)
		{
			_curGapCount--;
		}
		else
		{
			return _refMonGoal.MgCondState;
		}

		MgCondState result; 
		
		if(_isLess)
		{
			// For example, with a criterion of 2 in "less" mode, three seaside visitors give a gap
			// of 3, so the result is FAILED. One forest visitor after that brings the gap back to
			// 2, so the result is SUCCESS again.
			result = _criterion >= Mathf.Abs(_curGapCount) ? MgCondState.SUCCESS : MgCondState.FAILED;
		}
		else
		{
			result = _criterion <= Mathf.Abs(_curGapCount) ? MgCondState.SUCCESS : MgCondState.FAILED;
		}
		
		Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curGapCount} / {_criterion} [{result}]");
		
		return result;
	}

	public override MgCondState ReloadMonthlyGoalProgressState()
	{
		MgCondState result; 
		
		if(_isLess)
		{
			result = _criterion >= Mathf.Abs(_curGapCount) ? MgCondState.SUCCESS : MgCondState.FAILED;
		}
		else
		{
			result = _criterion <= Mathf.Abs(_curGapCount) ? MgCondState.SUCCESS : MgCondState.FAILED;
		}
		
		Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curGapCount} / {_criterion} [{result}]");
		
		return result;
	}

	public override MgCondState FinalJudge(MgCondState curCondState)
	{
		// With no verdict recorded, the current gap decides. A gap of 0 succeeds in "less" mode
		// and, when the criterion is positive, fails otherwise.
		if (curCondState == MgCondState.NOT_YET) return ReloadMonthlyGoalProgressState();
		else return curCondState;
	}
}

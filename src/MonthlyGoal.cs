using UnityEngine;

public class MonthlyGoal
{
	private int _uid;
	private string _uName;
	private MgCategory _category;
	private int _groupIndex;
	private MgCondType _conditionType;
	private byte _openWeek;
	private byte _rewardNum;
	private string _strDesc;
	private string _strCondition;
	
	private MgState _state;
	private MgCondState _mgCondState;

	/// <summary>
	/// Holds the condition's current value as a string; it is updated only when a stage is cleared
	/// and is read back by Init during a full load.
	/// </summary>
	private string _curValueForCheck_Sum;
	
	private MgCondition _checkAction; // 체크 액션 하나가 고유되어 있고, 조건에 따라 세분화된 부수 설정들을 갖는 형태의 구현. (캡슐화)

	public int UID { get { return _uid; } }
	
	public string UName { get { return _uName; } }
	
	public MgCategory Category { get { return _category; } }
	
	public int GroupIndex { get { return _groupIndex; } }

	public MgCondType ConditionType { get { return _conditionType; } }

	public byte OpenWeek { get { return _openWeek; } }
	public byte RewardNum { get { return _rewardNum; } }

	public string L10N_DescCondition
	{
		// Hidden ETC goals show the opening-week text until the current stage number reaches
		// _openWeek.
		get
		{
			if(_category == MgCategory.ETC && _openWeek > RecordDataManager.Instance.CurStageNum)
			{
				return string.Format(Localization.Get("STRSYS_UI_MONTHLYGOAL_HIDDEN_TITLE", true), _openWeek);
			}
			return string.Format(Localization.Get(_strCondition, true), _checkAction?.ParamStrForCond ?? "");
		}
	}

	public string L10N_Desc
	{
		get
		{
			// The text of an ETC goal is revealed only after it has succeeded and reached RESULT
			// or DONE.
			if (_category == MgCategory.ETC)
			{
				if (_mgCondState == MgCondState.SUCCESS)
				{
					if(_state == MgState.RESULT || _state == MgState.DONE) return Localization.Get(_strDesc, true); 
				}	
				return "???";
			}
			else
			{
				return Localization.Get(_strDesc, true);
			}
		}
	}

	public string StrProgressInfo { get { return _checkAction?.RefStrForProgressInfo ?? ""; } }

	public MgState State { get { return _state; } }

	public MgCondState MgCondState { get { return _mgCondState; } }

	public MgCondition CheckAction { get { return _checkAction; } } // 가독성이 너무 떨어져서 변수명으로 두기로함.

	public bool IsHidden
	{
		get
		{
			return false;
		}
	}
	
	public string CurValueForCheck_Sum
	{
		get { return _curValueForCheck_Sum; }
	}
	
	public string CurValueForCheck_Stage
	{
		get
		{
			if(_checkAction ==null) Debug.Log($"{ConditionType}");
			// A null _checkAction is logged and gives an empty value.
			return _checkAction?.CurValue_Stage ?? "";
		}
	}

	#region Common Method
	
	private void CommonInit(MonthlyGoalData baseData)
	{
		_uid = baseData.uid;
		_uName = baseData.uName;
		_groupIndex = baseData.groupIndex;
		_category = baseData.category;
		
		_conditionType = baseData.conditionType;

		_openWeek = baseData.openWeek;
		_rewardNum = baseData.rewardNum;

		_strDesc = baseData.strDesc;
		_strCondition = baseData.strCondition;
	}
	
	public MonthlyGoal Init(MonthlyGoalData baseData)
	{
		CommonInit(baseData);
		_state = MgState.IN_PROGRESS;
		_mgCondState = MgCondState.NOT_YET;

		_checkAction = MakeMgActCondition(false);

		_curValueForCheck_Sum = ""; 
				
		return this;
	}
	
	/// <summary>
	/// 세이브 파일에서의 빠른 저장.
	/// </summary>
	/// <param name="saveInfoMG"></param>
	public void InitByQuickLoad (SaveInfo_MonthlyGoal saveInfoMG)
	{
		_state = (MgState)saveInfoMG.mgState;
		_mgCondState = (MgCondState)saveInfoMG.mgCondState;
		if (_checkAction == null) return;
		_checkAction.ReInitByQuickLoad(saveInfoMG.mgCond_curValue);

		MgCondState checkState = _checkAction.ReloadMonthlyGoalProgressState();
		if (checkState != _mgCondState)
		{
			Debug.Log($"Not Same ConditionState({UID}) - saveState {_mgCondState} / reload {checkState}");
		}
	}
	
	/// <summary>
	/// 저장파일 기존 불러오기용
	/// 실패 판별 조건도 들어가 있기 때문에 빠른 저장 후에 이걸 쓰면 안된다.
	/// 그래서 퀵 로드에는 체크 항목을 저장해 두기로 했다.
	/// </summary>
	/// <param name="baseData"></param>
	/// <returns></returns>
	public MonthlyGoal InitForLoad(MonthlyGoalData baseData)
	{
		CommonInit(baseData);
		_checkAction = MakeMgActCondition(true); // 기존 행동시행을 기반으로 다시 만든다.
		
		return this;
	}
	#endregion

	#region Stage Task Method
	/// <summary>
	/// 스테이지 클리어 했을때만 바뀌는 값 (월말 보고서, 달성 리스트에 출력하기 위함)
	/// </summary>
	public void UpdateProgressInfosWhenClearStage()
	{
		// Stores the stage value so that a later full load can restore it through
		// CurValueForCheck_Sum.
		if (_checkAction != null) _curValueForCheck_Sum = _checkAction.CurValue_Stage;

		// 클리어 한 동시에 되는 것들.
		if (_state == MgState.RESULT)
		{
			Debug.Log($"@@@@ MonthlyGoal State RESULT -> DONE ({UID}) {L10N_Desc}");
			_state = MgState.DONE;
		}
	}

	/// <summary>
	/// 1주 2일 클리어 했을때 체크해야될 상황인지.
	/// 체크 해야될 상황(최종 실패체크 상황) : 하루가 끝남, 월말이 됨.
	/// IN_PROGRESS 인 상황에서만 처리됨. (RESULT 가 있는 놈만. - MODE_FAIL_SOON / MODE_SUCCESS_SOON 이 있는 모드)
	/// </summary>
	public void JudgeStateAtLastWeek()
	{
		switch (_state)
		{
			case MgState.IN_PROGRESS:
				// 체크 조건 중 IN_PROGRESS 함수 기능이 리턴한 모드 확정, 해당 월간 목표 상태변환.
				MgCondState result = _checkAction != null ? _checkAction.FinalJudge(_mgCondState) : _mgCondState;
				_mgCondState = result;
				_state = MgState.DONE;
				break;
			
			case MgState.RESULT:
				_state = MgState.DONE;
				break;
			case MgState.DONE:
			{
				return;
			}
			case MgState.ERROR:
				Debug.Log($"ERROR - MonthlyGoal State Error - JudgeStateAtLastWeek");
				return;
		}
	}
	#endregion

	#region Play Task Method
	/// <summary>
	/// 목표가 진행중 상태에서만 체크하도록 설정되어 있음. (FAILED 상태에선 무시된다.)
	/// </summary>
	public void CheckCondition(object refObjParam, string extraStrParam)
	{
		// Deprecated and unknown condition types have no check action, so events are ignored for
		// them.
		if(_checkAction == null)
		{
			return; 
		}
		
		MgCondState prevCondMode = _mgCondState; 
		_mgCondState = _checkAction.CheckMonthlyGoalProgressState(refObjParam, extraStrParam);
		
		// Once a goal has left IN_PROGRESS, new events can still change _mgCondState, but its
		// state no longer changes.
		_state = JudgeStateOnPlaying(_mgCondState); // (_state 인 상태에서는) 차원이 다른 판정을 만든다.
		
		ShowLogWhenChangedCondState(_state, prevCondMode, _mgCondState,  _checkAction.IsDirectlySuccess, _checkAction.IsDirectlyFailed);
	}
	
	/// <summary>
	/// Shows a message only on the first change to a decided state. Conditions that settle in both
	/// directions are handled only in the QUEST_SUCCESS branch, because the earlier branches need
	/// exactly one flag to be set.
	/// </summary>
	private void ShowLogWhenChangedCondState(MgState curState, MgCondState prevCond, MgCondState curCond, bool isDirectSuccess, bool isDirectFailed)
	{
		if(curState == MgState.RESULT && isDirectSuccess == true && isDirectFailed == false)
		{
			if (prevCond == MgCondState.NOT_YET && curCond == MgCondState.SUCCESS)
			{
				MGoalLogMsg.Show(MGoalLogMsgType.SUCCESS, L10N_Desc);
				return;
			}	
		}
		else if(curState == MgState.RESULT && isDirectSuccess == false && isDirectFailed == true)
		{
			if (prevCond == MgCondState.NOT_YET && curCond == MgCondState.FAILED)
			{
				MGoalLogMsg.Show(MGoalLogMsgType.FAILED, L10N_Desc);
				return;
			}
		}
		else if(curState == MgState.IN_PROGRESS && isDirectSuccess == false && isDirectFailed == false)
		{
			if(prevCond != MgCondState.NOT_YET && prevCond != curCond)
			{
				if (curCond == MgCondState.SUCCESS)
				{
					MGoalLogMsg.Show(MGoalLogMsgType.SUCCESS_SOON ,L10N_Desc);
					return;
				}
				if (curCond == MgCondState.FAILED)
				{
					MGoalLogMsg.Show(MGoalLogMsgType.FAIL_SOON ,L10N_Desc);
					return;
				}
			}
		}
		else if(curState == MgState.RESULT && isDirectSuccess == true)
		{// 상황별, 공통에서 계산되질 않는 경우에 대한 예외처리.
			if (isDirectFailed == true && _conditionType == MgCondType.QUEST_SUCCESS)
			{
				if (prevCond == MgCondState.NOT_YET && curCond == MgCondState.
					SUCCESS)
				{
					MGoalLogMsg.Show(MGoalLogMsgType.SUCCESS, L10N_Desc);
					return;
				}
				if (prevCond == MgCondState.NOT_YET && curCond == MgCondState.FAILED)
				{
					MGoalLogMsg.Show(MGoalLogMsgType.FAILED, L10N_Desc);
					return;
				}
			}
		}
	}

	/// <summary>
	/// A goal reaches RESULT only when its condition settles the result in that direction;
	/// otherwise SUCCESS and FAILED stay provisional while the goal is IN_PROGRESS.
	/// </summary>
	private MgState JudgeStateOnPlaying(MgCondState mgCondState)
	{
		if (_state != MgState.IN_PROGRESS) return _state;
		
		switch (mgCondState)
		{
			case MgCondState.SUCCESS:
				if(_checkAction.IsDirectlySuccess == false) goto default;
				return MgState.RESULT;
			
			case MgCondState.FAILED:
				if(_checkAction.IsDirectlyFailed == false) goto default;
				return MgState.RESULT;
			
			case MgCondState.NOT_YET:
			default:
				return _state;
		}
	}
	#endregion

	#region Monthly Goal Action

	/// <summary>
	/// Maps each condition type to the class that checks it. Several types share one class, which
	/// then reads ConditionType to tell them apart.
	/// </summary>
	private MgCondition MakeMgActCondition(bool isForLoad)
	{
		MgCondition action; 
		
		switch (_conditionType)
		{
			#region MgCondition_Normal
			
			case MgCondType.CLEAR_CHAP:
				action = new MgCondition_ClearChap();
				break;
			
			case MgCondType.EARN_GOLD:
				action = new MgCondition_EarnGold();
				break;
			
			case MgCondType.BT_LESS:
			case MgCondType.BT_MORE:
				action = new MgCondition_BtCount();
				break;
			
			case MgCondType.DOUBT_KEEP:
				action = new MgCondition_DoubtKeep();
				break;
			
			case MgCondType.INNTILE_OPEN_NUM:
				action = new MgCondition_InnTileLevel();
				break;
			
			case MgCondType.VISIT:
			case MgCondType.VISIT_RAREPLUS:
				action = new MgCondition_Visit();
				break;
			
			case MgCondType.VISIT_GAP_LESS:
				action = new MgCondition_VisitGap();
				break;
			
			case MgCondType.FAME_BOTH:
				action = new MgCondition_FameBoth();
				break;
			case MgCondType.FAME_MORE:
				action = new MgCondition_FameMore();
				break;
			
			case MgCondType.FULLBOOKING:
				action = new MgCondition_FullBooking();
				break;
			
			case MgCondType.SKILL_LESS:
			case MgCondType.SKILL_MORE:
				action = new MgCondition_SkillCount();
				break;
			
			case MgCondType.STAFF_USE:
				action = new MgCondition_StaffCount();
				break;

			case MgCondType.SUB_QUE_MORE:
				action = new MgCondition_SubQueMore();
				break;

			case MgCondType.QUEST_SUCCESS:
				action = new MgCondition_QuestDone();
				break;
			#endregion

			#region MgCondition_Deprecated
			
			// These types get no check action, so the goal never changes during play, and at
			// month's end JudgeStateAtLastWeek keeps its current condition state.
			case MgCondType.QUEST_SUCCESS_OR:
				return null;

			case MgCondType.QUEST_FAILED:
				return null;
			
			#endregion

			default:
				return null;
		}
		
		action.Init(this, isForLoad);
		return action;
	}
	#endregion
	

	#region 출력 데이터
	public UIMgState CurUImGoalState
	{
		get
		{	
			// 이 월간 보고서 or FM_ResultView 의 한주 경과시 출력 상태이냐, 일반일 경우 바로 진행상황인지 판단하기 위함.
			ViewType curViewType = ViewLoader.Instance.CurrentViewType;
			bool isJustPassedWeek = (curViewType == ViewType.MonthlyResultView || curViewType == ViewType.FM_ResultView);
		
			// UI_MonGoalViewLayer 에서 Refresh 한다.
			// 출력할 상황
			if (_category == MgCategory.DEFAULT)
			{
				if (isJustPassedWeek == false)
				{
					return UIMgState.ALWAYS; // 일반 목표.
				}
				else
				{
					return UIMgState.SUCCESSED; // 한 주 진행 중.
				}
			}
			if (_category == MgCategory.ETC && RecordDataManager.Instance.CurStageNum < _openWeek)
			{
				return UIMgState.SECRET; // 숨겨진 목표.
			}

			// Goals of category DEFAULT and ETC goals that are still hidden return above, so only
			// the remaining goals reach this switch.
			switch(MgCondState)
			{
				case MgCondState.SUCCESS:
					if (State == MgState.DONE) return UIMgState.SUCCESSED; // 완수됨.
					if (State == MgState.RESULT) return UIMgState.SUCCESS_SOON; // 판정정지 상태.
					if (State == MgState.IN_PROGRESS) return UIMgState.SUCCESS_ING; // 진행 중.
					return UIMgState.HIDE;
				
				case MgCondState.FAILED:
					if (State == MgState.DONE) return UIMgState.FAILED;
					if (State == MgState.RESULT) return UIMgState.FAIL_SOON;
					if (State == MgState.IN_PROGRESS) return UIMgState.FAIL_ING;
					return UIMgState.HIDE;
				
				// A goal that is still NOT_YET is shown as failing, because it has not succeeded
				// yet.
				case MgCondState.NOT_YET:
					// 진행불능적인 실패일 경우.
					return UIMgState.FAIL_ING;
				
				default:
					return UIMgState.HIDE;
			}
		}
	}
	#endregion
}

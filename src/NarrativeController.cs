using System;
using Spine;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class NarrativeController
{
	//슬롯&캐릭터
	private CharacterInStage _character;

	//캐릭터HPN 정보
	private string			_unitHpnListKey = null;

	//캐릭터 정보
	private string			_strPersonality1;
	private string			_strPersonality2;
	private string			_strPersonality3;

	//캐릭터 단계별 HPN 정보
	private Dictionary<int, string>		_hpnDictByStep;

	//캐릭터 단계별 HPN 정보 새 버전
	private string[,]		_mainHpnInfoByStep;		//TileSubTypeName, CaseName

	//개연성 관련
	private string			_curDrawbleHpnName;
	private string			_curFacilityIDHpn;
	private sbyte			_curHpnStep;    //current
	/// <summary>
	/// Rows are story steps 1 to 3; column 0 is set from favor score, column 1 from cleared steps.
	/// A step is open only when both columns are true.
	/// </summary>
	private bool[,]         _canUnlockStory;

	private sbyte[,] UnlockInfos_FavorScore_Story
	{
		//[0, *] = uniqueChar 호감도 단계 & [1, *] = not unique 호감도 단계
		//각각 1번, 2번, 3번 단계 조건으로 사용됨(0번단계는 묶여있기에 조건검사 필요 X)
		get { return DIConstants.UnlockInfos_FavorScore_Story; }
	}


    /// <summary>
    /// $
    /// 캐릭터의 호감도로 해금가능한 경우의수를 리턴
    /// </summary>
    /// <returns></returns>
    public sbyte LimitedFavorScore(int intRank)
    {
        // 호감도 조건에 따른 심화 리맥에 사용될 배열 범위 조정
        int refRank;

        // Clamps the rank into the table's column range, so -1 reads column 0 and any rank past
        // the end reads the last column.
        if(intRank < 0)
            refRank = 0;
        else if(intRank >= UnlockInfos_FavorScore_Story.GetLength(1))
            refRank = UnlockInfos_FavorScore_Story.GetLength(1) - 1;
        else
            refRank = intRank;

        // Row 0 holds the thresholds for unique characters and row 1 for all other grades.
        if(_character.Grade == CharacterGrade.UNIQUE)
            return UnlockInfos_FavorScore_Story[0, refRank];
        else
            return UnlockInfos_FavorScore_Story[1, refRank];
    }

	/// <summary>
	/// Must run before any other member: every later call reads _character and _canUnlockStory, and
	/// a null character leaves both unset.
	/// </summary>
	public void Init (CharacterInStage character)
	{
		if (character == null) 
		{	
			Debug.LogError( "Narrative Controller Failed initialize - Character is null");
			return;
		}
		_character = character;

		CharacterData baseUnitData = TableDataManager.Instance.FindCharacterData(_character.UName);

		// Unlock flags are set first because InitUnitHpnInfos picks the next case through
		// HasEnoughFavorForUnlockStory.
		InitUnlockStateForStory (baseUnitData);

		InitUnitHpnInfos (baseUnitData);
	}


	private void InitUnlockStateForStory(CharacterData baseUnitData)
	{
		//Init Unlock State
		_canUnlockStory = new bool[3, 2];

		SetUnlockStoryConditionsByFavorScore();

		int result;
		if (ViewLoader.Instance.CurrentViewType == ViewType.StageView) {
			if (StageView.Instance.IsFreeMode) {
				// Free mode passes the row count (3), which marks every step as cleared.
				result = _canUnlockStory.GetLength (0);
			} else {
				// Only unique characters are gated by cleared steps; other grades get every step
				// marked cleared.
				result = _character.Grade == CharacterGrade.UNIQUE ? _character.ClearedUnitHpnStep : _canUnlockStory.GetLength (0);
			}

		}
		else 
		{
			result = _character.Grade == CharacterGrade.UNIQUE ? _character.ClearedUnitHpnStep : _canUnlockStory.GetLength ( 0 );
		}
			
		SetUnlockStoryConditionsByHpn (result);
	}


	/// <summary>$
	/// 호감도에 따른 잠금해제 조건 체킹
	/// </summary>
	private void SetUnlockStoryConditionsByFavorScore()
	{
		// GradeColor에 따른 분기(호감도는 종류마다 조건이 다르기에 그에 따라 구분)
		int refUniqueOrRareIndex = (_character.Grade == CharacterGrade.UNIQUE) ? 0 : 1;

		sbyte refLimitedFavor_1 = UnlockInfos_FavorScore_Story[refUniqueOrRareIndex, 0];
		sbyte refLimitedFavor_2 = UnlockInfos_FavorScore_Story[refUniqueOrRareIndex, 1];
		sbyte refLimitedFavor_3 = UnlockInfos_FavorScore_Story[refUniqueOrRareIndex, 2];

		// Stays 0 if the score is above zero but below the first threshold, so no step opens by
		// favor.
		int checkPoint = 0;

		//Check & Set
		if(_character.FavorScore == 0)
		{
			checkPoint = 0;
		}
		else if(_character.FavorScore >= refLimitedFavor_1 && _character.FavorScore < refLimitedFavor_2)
		{
			checkPoint = 1;
		}
		else if(_character.FavorScore >= refLimitedFavor_2 && _character.FavorScore < refLimitedFavor_3)
		{
			checkPoint = 2;
		}
		else if(_character.FavorScore >= refLimitedFavor_3)
		{
			checkPoint = 3;
		}

		SetUnlockStoryConditions(checkPoint, true);
	}

	/// <summary>⁂$
	/// 심화정보 해금에 따른 잠금해제 조건 체킹
	/// </summary>
	private void SetUnlockStoryConditionsByHpn(int refUnlockLV)
	{
		SetUnlockStoryConditions(refUnlockLV, false);
	}

	private void SetUnlockStoryConditions(int canUnlockLV, bool isByFavorScore)
	{
		int isByFavorScoreIndex = isByFavorScore ? 0 : 1;

		//각 잠금해제
		for(int i = 0; i < _canUnlockStory.GetLength(0); ++i)
		{
			// Step 1 is always open on the cleared column, so it needs favor only. Step i opens
			// when i is below the level, e.g. level 2 opens steps 1 and 2.
			if(!isByFavorScore && i == 0)
				_canUnlockStory[i, isByFavorScoreIndex] = true;
			else
				_canUnlockStory[i, isByFavorScoreIndex] = i < canUnlockLV;
		}
	}

	private void InitUnitHpnInfos(CharacterData baseUnitData)
	{
		string unitHpnListKey = baseUnitData.unitHpnListKey;

		if (string.IsNullOrEmpty (unitHpnListKey))
			return;

		UnitHpnListData listData = TableDataManager.Instance.FindUnitHpnListData (unitHpnListKey);

		if(listData == null)
    		return;

		//Set hpn info by step
		_mainHpnInfoByStep = new string[3,2] { {listData.lv1_tileSubType.ToString(), listData.lv1_hpn}
												,{listData.lv2_tileSubType.ToString(), listData.lv2_hpn}
												,{listData.lv3_tileSubType.ToString(), listData.lv3_hpn} };

		SetCurHpnStepInfos(listData);
	}

	private void SetCurHpnStepInfos(UnitHpnListData refHpnListData)
	{
		_curDrawbleHpnName = null;
		_curFacilityIDHpn = null;

		//기존 정보에 따른 다음단계 추출
		int		refCurStep = _character.ClearedUnitHpnStep;

		bool refCheckState = false;

		// At step 0 or above 2 no favor check is made: step 0 draws the level 1 case and step 3
		// draws the level 3 variant.
		if(refCurStep <= 0)
			refCheckState = true;
		else if(2 < refCurStep)
			refCheckState = true;
		else
			refCheckState = HasEnoughFavorForUnlockStory(refCurStep + 1);
		
		//단계별 설정
		if(refCurStep > 0)
			_ = _character.VarUnitHpnType[refCurStep - 1];
		
		// With enough favor the next step's main case is drawn; without it the variant of the
		// current step is drawn.
		switch(refCurStep)
		{
			case 1:
			if(refCheckState == false)
			{
				_curDrawbleHpnName = refHpnListData.lv1_hpnVarA;
				_curHpnStep = 1;
			}
			else
			{
				_curDrawbleHpnName = refHpnListData.lv2_hpn;
				_curHpnStep = 2;
			}
			break;

			case 2:
			if(refCheckState == false)
			{
				_curDrawbleHpnName = refHpnListData.lv2_hpnVarA;
				_curHpnStep = 2;
			}
			else
			{
				_curDrawbleHpnName = refHpnListData.lv3_hpn;
				_curHpnStep = 3;
			}
			break;

			case 3:
			_curDrawbleHpnName = refHpnListData.lv3_hpnVarA;
			_curHpnStep = 3;
			break;

			default:
			_curDrawbleHpnName = refHpnListData.lv1_hpn;   
			_curHpnStep = 1;
			break;
		}

		// Needs _curHpnStep set by the switch above, since the facility lookup reads that step's
		// row.
		_curFacilityIDHpn = FindPossibleFacilityBuildIDWithHpn;
	}


	public bool HasUnlockedStory(int targetStep)
	{
		//해금조건 & 클리어 조건표시시 팅김방지
		//만약 심화정보를 보여줄 단계가 범위를 넘어섰으면 넘어선정도에 따라 false/true 조건을 범위크기로 고정해야 무리없이 작동 가능.
		return (HasEnoughFavorForUnlockStory(targetStep) && HasClearedHpnForUnlockStory(targetStep));
	}

	public bool HasEnoughFavorForUnlockStory(int targetStep)
	{
		//해금조건 & 클리어 조건표시시 팅김방지
		//만약 심화정보를 보여줄 단계가 범위를 넘어섰으면 넘어선정도에 따라 false/true 조건을 범위크기로 고정해야 무리없이 작동 가능.
		int returnStep = targetStep - 1;
		// Out-of-range steps are clamped to step 1 or 3 and logged instead of failing on the array
		// index.
		if(targetStep < 1)
		{
			Debug.Log(string.Format("Not Valid TargetStep - {0} -> 1", targetStep));
			returnStep = 0;
		}
		else if(targetStep > 3)
		{
			Debug.Log(string.Format("Not Valid TargetStep - {0} -> 3", targetStep));
			returnStep = 2;
		}
		return (_canUnlockStory[returnStep, 0]);
	}

	public bool HasClearedHpnForUnlockStory(int targetStep)
	{
		//해금조건 & 클리어 조건표시시 팅김방지
		//만약 심화정보를 보여줄 단계가 범위를 넘어섰으면 넘어선정도에 따라 false/true 조건을 범위크기로 고정해야 무리없이 작동 가능.
		int returnStep = targetStep - 1;
		if(targetStep < 1)
		{
			Debug.Log(string.Format("Not Valid TargetStep - {0} -> 1", targetStep));
			returnStep = 0;
		}
		else if(targetStep > 3)
		{
			Debug.Log(string.Format("Not Valid TargetStep - {0} -> 3", targetStep));
			returnStep = 2;
		}
		return (_canUnlockStory[returnStep, 1]);
	}


	public bool HasPossibleUnitHpn
	{
		get 
		{
			// True only when a case name is set and the table has that case.
			bool	hasHpnArrayData = (string.IsNullOrEmpty(_curDrawbleHpnName)) ? false : 
															(TableDataManager.Instance.FindHappeningCaseData(_curDrawbleHpnName) == null) ? false : true;

			bool	hasBuildIDValid = (_curFacilityIDHpn == null) ? false : true;

			return hasHpnArrayData && hasBuildIDValid;
		}
	}

	public string FacilityIDToWantWithHpn
	{
		get { return _curFacilityIDHpn; }
	}

	public FacilitySubType FacilTypeToWantWithHpn
	{
		get
		{
    		if(_mainHpnInfoByStep == null)
				return FacilitySubType.NO_ADVHPN;
			
			if(_curHpnStep < 1 || _curHpnStep > 3)
				return FacilitySubType.NO_ADVHPN;
			else
			{
				string curStepString = _mainHpnInfoByStep[_curHpnStep - 1, 0];

				// Throws if the stored text is not a FacilitySubType name.
				return (FacilitySubType) Enum.Parse( typeof(FacilitySubType), curStepString );
			}
		}
	}


	private string FindPossibleFacilityBuildIDWithHpn
	{
		get
		{
			if(_mainHpnInfoByStep == null)
				return null;

			//심화정보 추출
			var			curFacilTileTypeString	= _mainHpnInfoByStep[_curHpnStep - 1, 0];

			//심화정보에 명시된 시설이 현재 건설된 상태인지 체크
			if( CheckValidityRelatedFacilOnInn(curFacilTileTypeString) == false )
				return null;
			else
			{
				//건설된 시설의 정보를 열거형에 매칭
				FacilitySubType	facilIDForAdvInMainInfo	= (FacilitySubType) Enum.Parse( typeof(FacilitySubType), curFacilTileTypeString );   //interested facil
		
				//여관에 건설된 인터랙션 타일 소환
				return (InnTileManager.Instance.GetFacilTileBuildIdOrHigher(facilIDForAdvInMainInfo, _character.Camp));
			}
		}
	}

	private bool CheckValidityRelatedFacilOnInn(int targetStep)
	{
		if(_mainHpnInfoByStep == null)
			return false;

		if(targetStep < 1 || targetStep > 3)
			return false;
		else
			return CheckValidityRelatedFacilOnInn(_mainHpnInfoByStep[targetStep - 1, 0]);
	}

	private bool CheckValidityRelatedFacilOnInn(string refTileSubType)
	{
		if(string.IsNullOrEmpty(refTileSubType))
			return false;

		//열거형에 심화정보에 포함된 항목이 존재하는지 체크
		if(Enum.IsDefined(typeof(FacilitySubType), refTileSubType) == false)
		{
			//NO_ADVHPN 혹은 포함되지 않는 항목이 사용된경우(값을 찾을 수 없음)
			return false;
		}

		FacilitySubType	curFacilIDForAdvInfo = (FacilitySubType) Enum.Parse( typeof(FacilitySubType), refTileSubType );   //interested facil

		//심화정보에 명시된 시설이 현재 건설된 상태인지 체크
		if (InnTileManager.Instance.HasFacilTileOrHigher (curFacilIDForAdvInfo, _character.Camp)) 
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// intPeriod is not read.
	/// </summary>
	public void OccurUnitHpn(int intPeriod) 
	{
		HappeningCaseManager.Instance.RegisterReactHpnOrUnitHpnCase ( _curDrawbleHpnName, _character.SpawnID, true );
	}

	public FavorRank CurFavorRank{
		get{
			switch (_character.Grade){
				case CharacterGrade.RARE:
					// Rare characters have only LOVE or NORMAL, based on favor alone for step 2.
					return HasEnoughFavorForUnlockStory(2) ? FavorRank.LOVE : FavorRank.NORMAL;
				case CharacterGrade.UNIQUE:
					// Unique characters need both favor and cleared flags: step 3 gives LOVE, step
					// 2 gives LIKE.
					return HasEnoughFavorForUnlockStory(3)&&HasClearedHpnForUnlockStory(3) ? FavorRank.LOVE : 
							(HasEnoughFavorForUnlockStory(2)&&HasClearedHpnForUnlockStory(2) ? FavorRank.LIKE : FavorRank.NORMAL);
				case CharacterGrade.NORMAL:
				default:
					return  FavorRank.NORMAL;
			}
		}
	}

	/// <summary>
	/// ・호감도에 따른 심화정보 조건해제 세팅
	/// </summary>
	public void UpdateFavorConditions(bool updateDrawbleHpnStep) 
	{
		SetUnlockStoryConditionsByFavorScore();

		if(updateDrawbleHpnStep)
			UpdateCurDrawbleHpnItemByFavorScore();
	}


	/// <summary> $
	/// 호감도가 올랐으면 그에 따른 심화정보 해금을 조건을 채우고, 맞는 개연성을 불러와  갱신
	/// </summary>
    private void UpdateCurDrawbleHpnItemByFavorScore()
    {
		// Only unique characters move to a later step when favor rises.
		if(_character.Grade != CharacterGrade.UNIQUE)
			return;

		if(_mainHpnInfoByStep == null)
		{
			Debug.Log("Not Have MainHpnInfoByStap - " + _character.UName);

			return;
		}

		if(_character.ClearedUnitHpnStep == 3 || string.IsNullOrEmpty(_curDrawbleHpnName))
			return;

		//일단 현재 그려질 개연성이 현재 클리어한 정보의 다음단계 호감도 조건을 충족하는지 체크
		if(IsMainHpnOnThisStep(_curDrawbleHpnName, _character.ClearedUnitHpnStep) == true)
			return;

		// Maps the rank to the next step, e.g. NORMAL (0) gives step 2 and LIKE (1) gives step 3;
		// this assumes those enum values.
		int		refNextAdvNumber = (int)(this.CurFavorRank) + 2;

		// Moves forward only when favor is enough and the facility for that step is built.
		if( HasEnoughFavorForUnlockStory(refNextAdvNumber) == true && CheckValidityRelatedFacilOnInn(refNextAdvNumber) == true)
		{
			_curHpnStep = (sbyte) refNextAdvNumber;
			_curDrawbleHpnName = _mainHpnInfoByStep[refNextAdvNumber - 1, 1];
			_curFacilityIDHpn = FindPossibleFacilityBuildIDWithHpn;
		}
	}

	public ValueTuple<sbyte, sbyte> RecordClearedUnitHpn(string hpnItemName)
	{
		if(_mainHpnInfoByStep == null)
		{
			Debug.Log("Not Have MainHpnInfoByStap - " + _character.UName);

			return new ValueTuple<sbyte, sbyte>(0, 0);
		}

		// Returned as the number of steps cleared before this one, e.g. clearing step 2 returns 1.
		sbyte 	clearedHpnStep = (sbyte) (_curHpnStep - 1);
		sbyte 	clearedHpnType = -1;

		// Only the main case of the step counts; a variant returns type -1 and leaves the flags
		// unchanged.
		if(_curDrawbleHpnName == _mainHpnInfoByStep[_curHpnStep - 1, 1])
		{
			SetUnlockStoryConditionsByHpn(_curHpnStep);

			// The type comes from the last character of the name: '1' to '3', else 0. An empty
			// name throws here.
			switch(hpnItemName[hpnItemName.Length - 1])
			{
				case '1':
				clearedHpnType = 1;
				break;

				case '2':
				clearedHpnType = 2;
				break;

				case '3':
				clearedHpnType = 3;
				break;

				default:
				clearedHpnType = 0;
				break;
			}
		}
    	else
		{
			clearedHpnType = -1;	//not target
		}
		
		return new ValueTuple<sbyte, sbyte>(clearedHpnStep, clearedHpnType);
	}

	public bool IsMainHpnOnThisStep(string refHpnCaseName, int refClearedHpnStep)
	{
		int returnStep = 0;

		// Clamps to rows 0 to 2, so 0 cleared steps compares with step 1 and 3 or more compares
		// with step 3.
		if(refClearedHpnStep < 1)
			returnStep = 0;
		else if(refClearedHpnStep >= _mainHpnInfoByStep.GetLength(0))
			returnStep = _mainHpnInfoByStep.GetLength(0) - 1;
		else
			returnStep = refClearedHpnStep;

		return (refHpnCaseName == _mainHpnInfoByStep[returnStep, 1]);
	}
}

/*
 * Prepares each turn before units move. On enter it checks fame tier upgrades (free mode only) and
 * fame bonus unlocks for both camps, registers facility use and happening reactions, places
 * skills, queues support spawns, resets per-turn inn values and shows a fame popup per changed
 * camp. The start effect plays the day and turn banners and refreshes turn UI. Execute draws
 * cards, creates weather and spawns units, then runs actions that may need a wait: rumor doubt,
 * expiring death-line tiles and scripted story objects. CheckEndPhase waits on the timeline and,
 * after such actions, on the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Phase_SetupTurn : Phase
{
    #region Variables

    /// <summary>
    /// Exposed as IsRequireUserReady and set in OnEnter when either fame check succeeded. That is
    /// also when a fame popup opens whose callback calls ExecuteAction.
    /// </summary>
    private bool _isRequiresUserReady = false;
	/// <summary>
	/// Set by ExecuteEtcActionThatMustWait; when true, CheckEndPhase also waits for the camera to
	/// stop moving.
	/// </summary>
	private bool _needsForWait = false;
    /// <summary>
    /// Cleared in PlayStartPhaseEffect and set only by the skill tile check when it kills units.
    /// </summary>
    private bool _isOccurUnitDeath = false;
	private bool _chkEndPhase = false;
    private bool _hasUpgradeFameTierOnThisTurn = false;
    private bool _hasUnlockFameBonusOnThisTurn = false;

    // 명성 팝업 표시 여부는 수동으로 처리함.
    private bool _needToShowFamePopup_Sea = false;
    private bool _needToShowFamePopup_Mou = false;

	#endregion

	#region Getter, Setter
	public override PhaseType Type { get => PhaseType.SetupTurn; }
    public override bool IsRequireUserReady => _isRequiresUserReady;
	#endregion
	
	#region Functions

	protected override void OnEnter()  //  초기화
    {
        // Cleared before the two checks because each check only ever sets these flags to true.
        _needToShowFamePopup_Sea  = false;
        _needToShowFamePopup_Mou = false;

        _hasUpgradeFameTierOnThisTurn = CheckToUpgradeFame();
        _hasUnlockFameBonusOnThisTurn = CheckToUnlockFameBonus();
        _isRequiresUserReady = _hasUpgradeFameTierOnThisTurn || _hasUnlockFameBonusOnThisTurn;

        RegisterUsingFacilitiesAndHpns();

        //  <<환경 설치>>
        SkillManager.Instance.SetHpnMoveSkillsOnStage();

        // Free Mode 스킬 업그레이드
        SkillManager.Instance.ReplaceBeUpgradedSkillForFreeMode();

        // SupportEffect_레밍/임시야영장 유닛 스폰 
        SpawnManager.Instance.AddCharactersToSpawnTimeTableBySupEffectOnInn();

        //  특수여관_Mirror: 여관캠프 레퍼런스 숫자 초기화
        InnManagerOnStage.Instance.ResetReferenceValuesOnEachTurn();

        Action callbackExecute = delegate { ExecuteAction(); };
        // The sea popup comes first; its callback opens the mountain popup when needed, or
        // executes directly. With neither flag set, no popup is shown and the phase does not
        // require the user.
        if(_needToShowFamePopup_Sea == true) {
            FameInfoPopup.Instance.ShowFameInfo(CampType.SEASIDE, true, () => {
                if(_needToShowFamePopup_Mou == true) {
                    FameInfoPopup.Instance.ShowFameInfo(CampType.MOUNTAIN, true, callbackExecute);
				} else {
                    ExecuteAction();
				}
			});
		} else if(_needToShowFamePopup_Mou == true) {
            FameInfoPopup.Instance.ShowFameInfo(CampType.MOUNTAIN, true, callbackExecute);
		}
	}

	protected override void OnQuit() { }

    protected override void OnExecute()
    {
        // <<캐릭터 스폰 준비>>
        // Card Execute 
        QuestManager.Instance.DrawQuestItemAndCreateQuestCardOnThisTurn();
        HappeningCaseManager.Instance.DrawHpnCaseAndCreatHpnCardOnThisTurn();

        // Weather Effect
        WeatherManager.Instance.CreateWeatherEffect();

        // 스폰 및 
        SpawnManager.Instance.SpawnCharactersOnThisTurn();

        // ◇ 필수 체크
        ExecuteEtcActionThatMustWait();
    }

    public override void PlayStartPhaseEffect(Action callback)
    {
        // Both wait flags are cleared in each turn's start effect; _isOccurUnitDeath is set again
        // only by the skill tile check.
        _needsForWait = false;
        _isOccurUnitDeath = false;

        // DayTimeline과 이동 순서 바 업데이트
        StageView.Instance.uiTimelineTable.PlayMovingTimeline(CurTurnCount);

        // The NONE period starts a new day: the day banner plays first and its callback plays the
        // turn banner, which then calls callback. Otherwise only the turn banner plays.
        if (CurPeriod == PeriodOfDay.NONE)
        {
            PlayDayInfo(callback);
            StageView.Instance.UIQuestCardList.EmphasizeQuestCards();
        }
        else
        {
            PlayTurnInfo(callback);
        }

        // Move & Battle Skill
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();

        // Case 카드에 표시된 판정 업데이트
        HappeningCaseManager.Instance.UpdateAllHpnCardUI();

        // 서포트 관련 아이콘 노출
        StageView.Instance.UIInnSupEffectIconList.SetSupEffectIcons();

        // AreaSkill의 남아있는 턴 정보 표시 
        RefSkillTileMap.UpdateAreaRemainTurnInfo();

        // -------------------------------

        // 커서를 다시 원래대로 복구
        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        // 반드시 Hpn, Qst 팝업보다 위에 있어야 함 <전 후>
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        else
        {
            StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
    }

    private void PlayDayInfo(Action callback)
	{
		Component dayInfoEffect = UILoader.SpawnByPath("Prefabs/Effects/DayInfoEffect");
        dayInfoEffect.transform.position = Vector3.zero;
        dayInfoEffect.transform.localScale = Vector3.one;

        dayInfoEffect.GetComponent<DayInfoMsg>().Play(CurDayCount, delegate
        {
            PlayTurnInfo(callback);
        });
    }

    private void PlayTurnInfo(Action callback)
	{
		Transform turnInfoEffect = UILoader.SpawnByPath("Prefabs/Effects/TurnInfoEffect");
        if (turnInfoEffect == null)
        {
            return;
        }
        turnInfoEffect.transform.position = Vector3.zero;
        turnInfoEffect.transform.localScale = Vector3.one;
		turnInfoEffect.GetComponent<TurnInfoMsg>().Play(CurTurnCount, callback);
	}

	/// <summary>
	/// Applies every MoveSkill component on the happening skill object to every non-null character,
	/// skipping null skills, so each character receives all of them.
	/// </summary>
	private void CreateGlobalSkill()
    {
        MoveSkill[] skills = StageView.Instance.skillComponentsForHappening.GetComponents<MoveSkill>();
        if (skills == null)
        {
            return;
        }

        foreach (CharacterInStage chr in CharacterManager.Instance.Characters)
        {
            if (chr == null) continue;

            foreach (var skill in skills)
            {
                if (skill == null)
                {
                    continue;
                }

                skill.ApplyGlobalSkillToCharacter(chr);
            }
        }
    }

    /// <summary>
    /// Free mode only. Tries the tier upgrade for both camps, marks a popup for each camp that
    /// upgraded, and returns true if either did. Both calls run before the OR, so one camp's
    /// success does not skip the other camp's upgrade.
    /// </summary>
    private bool CheckToUpgradeFame() {
        if(StageView.Instance.IsFreeMode == false) {
            return false;
        }

        var campStat_Mou = InnManagerOnStage.Instance.CampStat_Mou;
        var campStat_Sea = InnManagerOnStage.Instance.CampStat_Sea;
        var fameInfo_Mou = campStat_Mou.FameInfos;
        var fameInfo_Sea = campStat_Sea.FameInfos;

        bool mouRes = fameInfo_Mou.TryToUpgradeFameTier();
        bool seaRes = fameInfo_Sea.TryToUpgradeFameTier();


        // 명성 상승 시 팝업
		if(seaRes == true) {
            _needToShowFamePopup_Sea = true;
		}
		if(mouRes == true) {
            _needToShowFamePopup_Mou = true;
        }

        return seaRes || mouRes;
    }

    /// <summary>
    /// Unlike the tier upgrade, this runs in both modes. It marks popups the same way, so a camp
    /// that both upgraded and unlocked still gets a single popup.
    /// </summary>
    private bool CheckToUnlockFameBonus()
    {
        var campStat_Mou = InnManagerOnStage.Instance.CampStat_Mou;
        var campStat_Sea = InnManagerOnStage.Instance.CampStat_Sea;
        var fameInfo_Mou = campStat_Mou.FameInfos;
        var fameInfo_Sea = campStat_Sea.FameInfos;

        bool mouRes = fameInfo_Mou.TryToUnlockFameBonus();
        bool seaRes = fameInfo_Sea.TryToUnlockFameBonus();

        if (seaRes == true) {
            _needToShowFamePopup_Sea = true;
        }
        if (mouRes == true) {
            _needToShowFamePopup_Mou = true;
        }

        return seaRes || mouRes;
    }

    private void RegisterUsingFacilitiesAndHpns()
    {
        // 초반 유닛을 배치하기 바로 전에 유닛이 시설을 사용하는지 체크, 증감 및 설치 (for Hpn)
        CharacterManager.Instance.RegisterUsingFacilitiesByStayingUnit();

        // Hpn과 연계된 캐릭터 조건 변경 존재 여부 확인 후 변경(용어 통일 필요)
        HappeningCaseManager.Instance.CalculateReactHpnCase();
    }

    /// <summary>
    /// Each check is a property with side effects, so all three are read into locals before they
    /// are combined; an inline || would stop at the first true one and skip the rest. The skill
    /// tile check runs first because it sets _isOccurUnitDeath, which the combination then reads.
    /// </summary>
    private void ExecuteEtcActionThatMustWait()
    {
        bool hasChecked_SkillTile = ExecuteOccuringSomethingOnSkillTile;      // 스킬 영역에 변수 있는지
        bool hasExecuted_InnCamp = ExecuteInnStatusVariationBySupFx;          // 서포트로 여관 캠프 수치 변동
        bool hachecked_t05Motion = ExecuteT05MotionOnStoryMode;               // 스토리 모드 T05 동작 체크
        _needsForWait = hasChecked_SkillTile || _isOccurUnitDeath || hasExecuted_InnCamp || hachecked_t05Motion;   // 위 사항에 한가지라도 해당되면?
    }

    private bool ExecuteInnStatusVariationBySupFx
    {
        get
        {
            // 노이즈 서포트를 써서 여관 캠프 수치 강제 마이너스
            DifficultyType curDiff = (StageView.Instance.IsFreeMode) ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
            // Only one rumor doubt effect is applied per turn: if both mountain and seaside
            // effects exist, the mountain one is used, and Find takes the first match. The doubt
            // is remaining turns × (difficulty value + 1), then scaled by the rumor level named in
            // UName. With 3 turns left and a difficulty value of 1: Rumor1 adds 6, Rumor2 adds 9,
            // Rumor3 adds 18.
            if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_RUMORDOUBT_M))
            {
                SupportEffect sFx = InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.SupType == SupportType.I_RUMORDOUBT_M);
                int elapse = sFx.RemainedTurn; // 남은 턴수만큼 적용
                // 루머1은 매턴 +1, 무조건 적용
                int newValue = elapse * ((int)curDiff + 1);
                if (sFx.UName.Contains("Rumor1"))
                {
                    newValue = newValue;
                }
                else if (sFx.UName.Contains("Rumor2"))
                {
                    // Mathf.RoundToInt rounds halves to the even integer, so 5 × 1.5 = 7.5 gives 8
                    // and 3 × 1.5 = 4.5 gives 4.
                    newValue = Mathf.RoundToInt(newValue * 1.5f);
                }
                else if (sFx.UName.Contains("Rumor3"))
                {
                    newValue = newValue * 3;
                }
                InnManagerOnStage.Instance.CampStat_Mou.AddDirectlyDoubt(newValue, true);
                return true;
            }
            else if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_RUMORDOUBT_S))
            {
                // Same formula as the mountain branch, applied to the seaside camp's doubt.
                SupportEffect sFx = InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.SupType == SupportType.I_RUMORDOUBT_S);
                int elapse = sFx.RemainedTurn; // 남은 턴수만큼 적용
                // 루머1은 매턴 +1, 무조건 적용
                int newValue = elapse * ((int)curDiff + 1);
                if (sFx.UName.Contains("Rumor1"))
                {
                    newValue = newValue;
                }
                else if (sFx.UName.Contains("Rumor2"))
                {
                    newValue = Mathf.RoundToInt(newValue * 1.5f);
                }
                else if (sFx.UName.Contains("Rumor3"))
                {
                    newValue = newValue * 3;
                }
                InnManagerOnStage.Instance.CampStat_Sea.AddDirectlyDoubt(newValue, true);
                return true;
            }
            return false;
        }
    }

    private bool ExecuteOccuringSomethingOnSkillTile
    {
        get
        {
            // 사라지기 선언한 생사결, 번개(row)가 있는지 확인
            List<SkillTile> sktWillDel = RefSkillTileMap.FindSkillTiles(SupportType.R_BEDEATH)?.FindAll(x => x.RefSkillOnTile.RemainedTurnForArea == 1);
            if (sktWillDel == null || sktWillDel.Count == 0)
            {
                return false;
            }

            bool hasStAction = false;
            for (int i = 0; i < sktWillDel.Count; i++)
            {
                // # step1: 해당 줄 이동 카메라 고정
                CommonMethods.TiltCameraToRow(sktWillDel[i].CloseTileRow);

                // [사람 존재]
                var charsOnSktRow = CharacterManager.Instance.GetCharactersOnRow(sktWillDel[i]);
                // Every character on the tile's row gets DieOnStage(0.2f), the avoid-death quest
                // check runs and a thunderbolt camera effect plays. The continue skips the removal
                // at the bottom, so a lightning skill is not removed twice.
                if (charsOnSktRow?.Count > 0)
                {
                    // 해당 유닛이 사망 상태로 전환, 스킬 및 정보 제거(Like Death()) - 어차피 다 죽을테니 반복 필요 X
                    for (int j = 0; j < charsOnSktRow.Count; j++)
                    {
                        charsOnSktRow[j].DieOnStage(0.2f);
                    }

                    // 퀘스트 체크
                    QuestManager.Instance.Check_AvoidDeath(2);

                    // 카메라 효과 추가
                    CameraControl camCon = Camera.main.GetComponent<CameraControl>();
                    if (camCon != null)
                    {
                        camCon.PlayCameraEffect(CameraEffectType.THUNDERBOLT, 0.2f);
                    }

                    _isOccurUnitDeath = true;
                    hasStAction = true;
                    if (sktWillDel[i].RefSkillOnTile.UName == "mSkill_Wea_LightningRow")
                    {
                        SkillManager.Instance.RemoveSpecificWeatherSkill(sktWillDel[i].RefSkillOnTile);
                    }
                    continue;
                }

                // [라인(번개) 존재] <= (사람에게 효과X : Death 로그 없음)
                else if (sktWillDel[i].RefSkillOnTile.UName == "mSkill_Wea_LightningRow")
                {
                    int row = sktWillDel[i].CloseTileRow;
                    // Random.Range with int bounds excludes the maximum, so the strike lands on
                    // lane 0, 1 or 2 of the tile's row.
                    int lane = UnityEngine.Random.Range(0, 3);
                    Debug.Log("그냥 번개 치는 곳 & lane 개수 조심하기");
                    // step2: 번개 이펙트
                    Transform vfx = EffectLoader.SpawnByPath("Prefabs/Effects/VfxThunderboltOnStage");
                    vfx.transform.position = RefTileMap.GetTile(sktWillDel[i].Camp, row, lane).transform.position;
                    vfx.transform.localScale = Vector3.one;

                    // 카메라 효과 추가
                    var camCon = Camera.main.GetComponent<CameraControl>();
                    if (camCon != null)
                    {
                        camCon.PlayCameraEffect(CameraEffectType.THUNDERBOLT, 0.1f);
                    }
                    hasStAction = true;
                }

                // 타일에서 기후 정보 제거하기.
                if (sktWillDel[i].RefSkillOnTile.UName == "mSkill_Wea_LightningRow")
                {
                    SkillManager.Instance.RemoveSpecificWeatherSkill(sktWillDel[i].RefSkillOnTile);
                }
            }
            // True when any tile killed units or struck lightning; a tile with neither only tilts
            // the camera and does not make the phase wait.
            return hasStAction;
        }
    }

    private bool ExecuteT05MotionOnStoryMode
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
            {
                return false;
            }

            // Stage 18 at turn 6, and stage 19 at turns 6 and 9, select an object code. The camera
            // tilts and the phase waits only when CreateObjectsForEvent reports success.
            int objCode = 0;
            switch (StageManager.Instance.CurWeekInitData.stageNumber)
            {
                case 18:
                    if (StageManager.Instance.TurnCount == 6)
                    {
                        objCode = 18;         // "13_Event" 트리거
                    }
                    break;
                case 19:
                    if (StageManager.Instance.TurnCount == 6)
                    {
                        objCode = 19;     // "13_Event" 트리거
                    }
                    else if (StageManager.Instance.TurnCount == 9)
                    {
                        objCode = 19;         // "13_Event" 트리거
                    }
                    break;
            }

            // 해당 턴에 T05 x 2가 있으면 모션시 카메라 추가 스텝 준비 호출
            if (objCode != 0 && StageManager.Instance.CreateObjectsForEvent(objCode))
            {
                CommonMethods.TiltCameraToRow(11);
                return true;
            }
            return false;
        }
    }

	public override bool CheckEndPhase()
    {
        // 모든 유닛이 동작 수행 완료했는지 체크
        if (StageView.Instance.uiTimelineTable.IsEndAction == false)
        {
            return false;
        }

        // After a waiting action, the phase stays open while the main camera's CameraControl
        // reports movement; if that component is missing, it does not wait on the camera.
        if (_needsForWait == true)
        {
            var CamCon = Camera.main.GetComponent<CameraControl>();
            if(CamCon != null)
            {
                if(CamCon.isCameraMoving == true)
                {
                    return false;
                }
            }
        }

		return true;
    }

    #endregion
}

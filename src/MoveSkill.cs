/*
 * Runtime model of one move skill. Init copies a table row, builds effect objects from a separated
 * list of effect names and sets the starting lock state. Player input drives it through Select,
 * TryToReserveMoveSkill, CancelSelected and CancelReservedMoveSkill, and each one updates the
 * state field, the worker reservation and the timeline UI together. FirmUpUsing spends a use and
 * fires the effects on the reserved skill tile. WrapUpData then counts down area and cooldown
 * turns each tick until RefreshDataForNormal returns the skill to NORMAL. Tile map, turn count and
 * theme info switch between free-mode and stage managers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class MoveSkill
{
    private int _uid;
    private string _uName;
    private string _strName;        // localization Code
    private string _strDesc;        // localization Code
    private int _level;
    private int _groupID;
    private SkillGeneratorType _generatorType;
    private MSkillTargetType _targetType;
    private MSkillInstallType _installType;
    private CostType _costType;
    private int _costValue;
    private int _cooldown;
    /// <summary>
    /// Zero means no use limit. FirmUpUsing only decrements `_remainedNumOfUse` when this is
    /// nonzero, and IsSelectable and IsBeExhausted only check the remainder in that case.
    /// </summary>
    private int _numOfUse;
    private int _rowSize;           // 열의 범위만큼 Area를 설정하는 것에 사용합니다.
                                    // - ex) 3칸의 Area가 필요할 경우, 3을 삽입합니다.
    private int _areaDuration;
    private int _delayTurn;         // 아이템, 이벤트에서 사용되는 Delay 값
    private MoveSkillEffect[] _mSkillEffects;      // Effect 종류가 여러개라서 만든 배열
    private string _areaFX;         // Event 아이콘 프리팹을 Shader Searching 전, 연결된 결과
    private string _cardImgIcon;    // Skill Card 제작에 사용하는 썸네일 데이터
    private string _objAnimation;   // 사용하지 않음
    /// <summary>
    /// Only changed through ChangeSkillState. Every flow below branches on it.
    /// </summary>
    private SkillState _state;
    private UIMoveSkillCard _skillCard;
    /// <summary>
    /// Counts down in WrapUpForCooldown while ON_COOLDOWN, and is reset to `_cooldown` on refresh
    /// or unlock.
    /// </summary>
    private int _remainedTurnForCooldown;
    /// <summary>
    /// Counts down in WrapUpForSkillTile while ON_USING. MoveSkillEffect reads it to derive
    /// durations and generated IDs.
    /// </summary>
    private int _remainedTurnForArea;
    private int _remainedNumOfUse;
    /// <summary>
    /// Only assigned in FirmUpUsingForHpn, from `_areaDuration`.
    /// </summary>
    private int _remainedTurnToTerminate;
    /// <summary>
    /// Empty except for Inn and Weather skills, or when forced through MakeUTagForce.
    /// </summary>
    private string _uTag;

    // 프로퍼티
    public string UName { get { return _uName; } }
    public int UID { get { return _uid; } }
    public string L10N_Name { get { return Localization.Get(_strName); } }
    public string L10N_Desc { get { return Localization.Get(_strDesc); } }
    public int GroupID { get { return _groupID; } }
    public int Level { get { return _level; } }
    public SkillGeneratorType GeneratorType { get { return _generatorType; } }
    public MSkillTargetType TargetType { get { return _targetType; } }
    public MSkillInstallType InstallType { get { return _installType; } }
    public CostType CostType { get { return _costType; } }
    public int CostValue { get { return _costValue; } }
    public int Cooldown { get { return _cooldown; } }
    public int AreaDuration { get { return _areaDuration; } }
    public string CardImgIcon { get { return _cardImgIcon; } }
    public UIMoveSkillCard SkillCard { get { return _skillCard; } }
    public SkillState State { get { return _state; } }
    public int RemainedTurnForCooldown { get { return _remainedTurnForCooldown; } }
    public int RemainedTurnForArea { get { return _remainedTurnForArea; } }
    public int RemainedNumOfUse { get { return _remainedNumOfUse; } }
    public int RemainedTurnToTerminate { get { return _remainedTurnToTerminate; } }
    public string UTag { get { return _uTag; } }
    public MoveSkillEffect[] MoveSkillEffects { get { return _mSkillEffects; } }

    // 스킬 정보 초기화
    public void Init(MoveSkillData baseData, UIMoveSkillCard skillCard)
    {
        // Every remaining counter starts full. Use count, cooldown and area turns are copied
        // before the mode-specific changes below.
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _groupID = baseData.groupID;
        _level = baseData.level;
        _generatorType = baseData.generatorType;
        _targetType = baseData.targetType;
        _installType = baseData.installType;
        _costType = baseData.costType;
        _costValue = baseData.costValue;
        _cooldown = baseData.cooldown;
        _numOfUse = baseData.numOfUse;
        _rowSize = baseData.rowSize;
        _areaDuration = baseData.areaDuration;
        _delayTurn = baseData.delayTurn;
        // Returns null when the row has no effects. Every effect loop below checks for that.
        _mSkillEffects = FindMoveSkillEffectFromString(baseData.effects);
        _areaFX = baseData.areaFX;
        _cardImgIcon = baseData.cardImgIcon;
        _objAnimation = baseData.objAnimation;
        _skillCard = skillCard;
        _remainedNumOfUse = _numOfUse;
        _remainedTurnForCooldown = _cooldown;
        _remainedTurnForArea = _areaDuration;

        // In free mode, Leader skills start LOCKED and all others NORMAL. Outside it, the stage
        // manager's list of locked names decides.
        if (StageView.Instance.IsFreeMode) {
            if (_generatorType == SkillGeneratorType.Leader)
                ChangeSkillState(SkillState.LOCKED);
            else
                ChangeSkillState(SkillState.NORMAL);

            // Zeroed after `_remainedNumOfUse` was copied, so free-mode skills become unlimited.
            // The use counter is then never decremented or checked.
            _numOfUse = 0;
        }
        else {
            if (StageManager.Instance.LockedMoveSkillUNames.Contains(_uName))
                ChangeSkillState(SkillState.LOCKED);
            else
                ChangeSkillState(SkillState.NORMAL);
        }

        // Built last because it reads `_uName` and `_generatorType`, which are set above.
        _uTag = MakeUTag(_generatorType);
    }

    private MoveSkillEffect[] FindMoveSkillEffectFromString(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        // 만약 Effect가 여러개일 경우를 대비해 배열로 불러옵니다.
        string[] arrEffects = value.Split(DIConstants.SeparatorChar);
        int length = arrEffects.Length;
        MoveSkillEffect[] effects = new MoveSkillEffect[length];
        for (int i = 0; i < length; ++i)
        {
            string uName = arrEffects[i];
            MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(uName);
            effects[i] = SkillCreator.CreateMSEffect<MoveSkillEffect>(mseData, this);
        }

        return effects;
    }

    private string MakeUTag(SkillGeneratorType generatorType)
    {
        // Inn and Weather skills get a tag of the form count_Tturn. For example, two skills whose
        // UName contains this one's and turn 7 give "2_T07".
        if (generatorType == SkillGeneratorType.Inn
            || generatorType == SkillGeneratorType.Weather)
        {
            // Uses Contains, not equality, so names that include this UName as a substring are
            // counted too. A null skill list counts as 0.
            int sameUNameCount = SkillManager.Instance.MoveSkills?.Count(x => x.UName.Contains(_uName)) ?? 0;
            return string.Format("{0}_T{1:D2}", sameUNameCount, TurnForGenID);
        }
        else
        {
            return "";
        }
    }

    // 스킬 선택
    public void Select()
    {
        // Tutorial camera moves run before the state change and the worker selection.
        if (NeedsTutorial)
            SelectTutorialEvent();

        ChangeSkillState(SkillState.SELECTED);
        // The worker type comes from the cost type, and the worker manager is told the cost amount
        // to hold.
        WorkerManager.Instance.SelectWorker(this, CommonMethods.ConvertCostTypeToWorkerType(_costType), _costValue);
        StageView.Instance.uiTimelineTable.SelectEvents(this);
    }

    private void SelectTutorialEvent()
    {
        // Only the first stage has cases. On set turns, selecting a specific skill tilts the
        // camera to a fixed row.
        switch (RecordDataManager.Instance.CurWeekCode)
        {
            case "theme01_stage01":
                {
                    switch (StageManager.Instance.TurnCount)
                    {
                        case 1:
                            if (_uName == "mSkill_Inn_Handout")
                                CommonMethods.TiltCameraToRow(11);
                            break;

                        case 3:
                            if (_uName == "mSkill_Inn_FoodStall")
                                CommonMethods.TiltCameraToRow(7);
                            break;

                        case 4:
                            if (_uName == "mSkill_Inn_Handout")
                                CommonMethods.TiltCameraToRow(11);
                            break;

                        case 5:
                            if (_uName == "mSkill_Inn_Caffeine")
                                CommonMethods.TiltCameraToRow(9);
                            break;
                    }
                }
                break;
        }
    }

    // 스킬 선택 상태에서 취소 버튼 클릭 시
    public void CancelSelected()
    {
        // Reverses Select in the same order: state, then worker, then timeline.
        ChangeSkillState(SkillState.NORMAL);
        WorkerManager.Instance.CancelSelectedWorker(this);
        StageView.Instance.uiTimelineTable.CancelSelectedEvents(this);
    }

    // 스킬이 선택된 상태에서 SkillTile을 터치 시
    public bool TryToReserveMoveSkill(SkillTile targetRow)
    {
        // A tile rejected by the install rules returns false with nothing changed.
        if (!CheckInstallType(targetRow))
        {
            return false;
        }

        // On this stage an ambush skill aimed at a row holding a unit with one of two support
        // effects does not reserve. It triggers the matching inn event and returns false instead.
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurWeekCode == "theme05_stage04" 
                && _uName.Contains("mSkill_Butter_Ambush")) {
            List<CharacterInStage> units = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
            if ((units?.Count ?? 0) > 0) {
                // 조사 중인 유닛이 있을 때
                if (units.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_InvestigateAttrUp"))) {
                    InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_c05a");
                    return false;
                } else if (units.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_FanAttrUp"))) {
                    InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_c05b");
                    return false;
                }
            }
        }

        // Effects attach before the state changes to RESERVED. The tile records this skill last.
        AttachSEsWhenSetSkill(targetRow);
        ChangeSkillState(SkillState.RESERVED);
        WorkerManager.Instance.ReserveWorker(this);
        StageView.Instance.uiTimelineTable.ReserveEvents(this);
        targetRow.RecordReservingSkill(this);

        return true;
    }

    private bool CheckInstallType(SkillTile targetRow)
    {
        // Empty and Overlap both reject any tile that already holds a skill. Absolute is rejected
        // only when the existing skill is also Absolute. Every other install type is accepted.
        switch (_installType)
        {
            case MSkillInstallType.Empty:
                {
                    if (targetRow.RefSkillOnTile != null)
                        return false;
                }
                break;

            case MSkillInstallType.Overlap:
                {
                    if (targetRow.RefSkillOnTile != null)
                        return false;
                }
                break;

            case MSkillInstallType.Absolute:
                {
                    if (targetRow.RefSkillOnTile != null)
                        if (targetRow.RefSkillOnTile.InstallType == MSkillInstallType.Absolute)
                            return false;
                }
                break;
        }

        return true;
    }

    // 예약 취소
    public void CancelReservedMoveSkill(SkillTile targetSkillTile)
    {
        // Undoes a reservation: state, reserve-time effects, path-time effects for all units,
        // worker, timeline, and finally the tile's reference.
        ChangeSkillState(SkillState.NORMAL);
        DetachSEsWhenCancelSkill(targetSkillTile);
        DetachSEsWhileFindPathAboutAllUnit(targetSkillTile);
        WorkerManager.Instance.CancelReservedWorker(this);
        StageView.Instance.uiTimelineTable.CancelReservedEvents(this);
        targetSkillTile.ResetRefSkill();
    }

    // 스킬 사용이 시작 시(보통 Player TurnEnd시 발생)
    // => Skilltile에 연결된 SE 들의 이벤트를 발생시킴 (FirmUpByStartType)
    public void FirmUpUsing()
    {
        if (NeedsTutorial)
            FirmUpUsingTutorialEvent();

        // The use is spent here at firm-up, not at reservation. An unlimited skill, or one already
        // at 0, keeps its count.
        ChangeSkillState(SkillState.ON_USING);
        if(_numOfUse != 0 && _remainedNumOfUse > 0)
            _remainedNumOfUse--;

        // Skills paid in the SARA cost type take their own path and skip the steps below.
        if (_costType == CostType.SARA)
        {
            FirmUpUsing_OnlySara();
            return;
        }

        // Finds the tile this skill was reserved on in the current mode's map, then lets the tile
        // and then the effects react.
        SkillTile usingRow = RefSkillTileMap.FindSkillTile(this);
        usingRow.FirmUpUsing(this);
        ExecuteSkillEffectsWhenFirmUp(usingRow);
        StageView.Instance.uiTimelineTable.FirmUpEvents(this);

        // Quest and theme-goal checks run after the effects, using the free-mode or stage theme
        // info.
        QuestManager.Instance.Check_ByFirmUpSkill(this, _uName);

        var themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_FirmUpSkill(this);
    }

    private void FirmUpUsing_OnlySara()
    {
        // Unlike the main path, a missing tile is tolerated here: the tile and effect steps are
        // skipped and the rest still runs.
        Debug.Log("사라 스킬 FirmUp - " + _uName + " " + L10N_Name );

        SkillTile usingRow = RefSkillTileMap.FindSkillTile(this);
        if (usingRow != null)
        {
            usingRow.FirmUpUsing(this);
            ExecuteSkillEffectsWhenFirmUp(usingRow);
        }

        // Timeline firm-up only happens for a nonzero group.
        if(_groupID != 0)
        StageView.Instance.uiTimelineTable.FirmUpEvents(this);

        // Group 5 spawns visitors through AddFirmUp_SaraS1. Group 0 fires the copycat skill
        // through AddFirmUp_SaraS2.
        if (_groupID == 5)
        {
            // 사라 스킬 1번은 손님을 소환합니다.
            AddFirmUp_SaraS1();
        }
        else if (_groupID == 0)
        {
            // 사라의 모방귀신 스킬이 사라 최초 모션형 스킬을 강화시킵니다.
            AddFirmUp_SaraS2();
        }

        QuestManager.Instance.Check_ByFirmUpSkill(this, _uName);

        var themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_FirmUpSkill(this);
    }

    private void AddFirmUp_SaraS2()
    {
        // Matches the first skill whose UName contains the copycat name.
        MoveSkill targetSkill = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_CopyCat"));
        if (targetSkill == null)
        {
            return;
        }

        // 사라의 스킬이 아니면 패스
        if (targetSkill.GeneratorType != SkillGeneratorType.Leader || targetSkill.GroupID == 0)
        {
            return;
        }

        // Runs the full firm-up for that skill: state, use count, tile effects, quests and goals.
        targetSkill.FirmUpUsing();
    }

    private void FirmUpUsingTutorialEvent()
    {
        switch (RecordDataManager.Instance.CurWeekCode)
        {
        }
    }

    public void FirmUpUsingForHpn(bool refreshUI)
    {
        // Sets the terminate counter from the area duration and moves straight to ON_COOLDOWN.
        _remainedTurnToTerminate = _areaDuration;
        ChangeSkillState(SkillState.ON_COOLDOWN);
    }


    // 날씨 스킬을 즉시 발생시키기 위한 함수
    public void ReserveAndFirmUpUsing(SkillTile targetRow)
    {
        // A null row is logged and ignored.
        if (targetRow == null)
        {
            Debug.Log("Error - Target Row is null");
            return;
        }

        bool valid = false;
        switch (_installType)
        {
            case MSkillInstallType.Empty:
                {
                    if (targetRow.RefSkillOnTile != null)
                        valid = true;
                }
                break;

            case MSkillInstallType.Absolute:
                {
                    if (targetRow.RefSkillOnTile != null)
                        if (targetRow.RefSkillOnTile.InstallType == MSkillInstallType.Absolute)
                            valid = true;
                }
                break;

            default:
                valid = true;
                break;
        }

        if (valid)
        {
            Debug.Log("Error - Not Valid SkillTile");
            return;
        }

        // Reserve
        AttachSEsWhenSetSkill(targetRow);

        // FilmUp
        ChangeSkillState(SkillState.ON_USING);
        if (_numOfUse != 0 && _remainedNumOfUse > 0)
            _remainedNumOfUse--;
        // The tile records this skill through its weather-specific call rather than
        // RecordReservingSkill.
        targetRow.RecordWeatherSkill(this);
    }

    // 스킬의 Tick 시간에 따른 데이터 처리
    // 데이터 처리에 따른 UI Update 최종 처리는 Turn Moment에서 UI TurnManager에 의해 일괄 실행되도록 함
    public void WrapUpData()
    {
        // Only ON_USING and ON_COOLDOWN advance. Every other state is left as is.
        switch (_state)
        {
            case SkillState.ON_USING:
                WrapUpForSkillTile();
                break;

            case SkillState.ON_COOLDOWN:
                WrapUpForCooldown();
                break;
        }
    }

    private void WrapUpForSkillTile()
    {
        // Stops at 0. For example, an area duration of 2 reaches 0 on the second tick and then
        // switches to RESULT. A duration of 0 switches on the first tick.
        if (_remainedTurnForArea > 0)
            _remainedTurnForArea--;

        if (_remainedTurnForArea == 0)
        {
            ChangeSkillState(SkillState.RESULT);
        }
    }

    public void ClearAreaAndStartCooldown()
    {
        List<SkillTile> usedSkillTileList = null;
        // Only Tile and Tile_Same skills clear their tiles. Every tile holding this skill is
        // reset, and a null list counts as empty.
        switch (_targetType)
        {
            case MSkillTargetType.Tile:
            case MSkillTargetType.Tile_Same: {
                    usedSkillTileList = RefSkillTileMap.FindAllSkillTiles(this);
                    for (int i = 0, size = usedSkillTileList?.Count ?? 0; i < size; ++i)
                        usedSkillTileList[i].ResetForExpiration();
                }
                break;
        }

        // Whether the skill is exhausted decides between ending for good and entering cooldown.
        if (IsBeExhausted)
        {
            ChangeSkillState(SkillState.EXHAUSTED);
        }
        else
        {
            ChangeSkillState(SkillState.ON_COOLDOWN);
        }
    }

    public void ClearForcedWeatherSkill()
    {
        // Only Weather skills respond. Their tiles lose the forced weather effect, and the skill
        // ends as EXHAUSTED whatever its counters are.
        if (_generatorType != SkillGeneratorType.Weather)
            return;

        // 스킬 이펙트 제거
        {
            List<SkillTile> usedSkillTileList = null;
            switch (_targetType)
            {
                case MSkillTargetType.Tile:
                case MSkillTargetType.Tile_Same:
                    {
                        usedSkillTileList = RefSkillTileMap.FindAllSkillTiles(this);
                        for (int i = 0, size = usedSkillTileList?.Count ?? 0; i < size; ++i)
                            usedSkillTileList[i].RemoveEnforcedWeaterSkillEffect();
                    }
                    break;
            }
        }

        ChangeSkillState(SkillState.EXHAUSTED);
    }

    public void RefreshDataForNormal()
    {
        // Both counters are refilled even for an exhausted skill, but an EXHAUSTED state is kept.
        _remainedTurnForCooldown = _cooldown;
        _remainedTurnForArea = _areaDuration;

        if (State != SkillState.EXHAUSTED)
            ChangeSkillState(SkillState.NORMAL);
    }

    // 완전히 사용한 스킬 효과가 쿨다운으로 넘어가면서 처리됨
    private void WrapUpForCooldown()
    {
        // Decrements before testing. A cooldown of 2 returns to NORMAL on the second tick, and a
        // cooldown of 0 goes to -1 and returns on the first.
        _remainedTurnForCooldown--;
        if (_remainedTurnForCooldown < 1)
        {
            RefreshDataForNormal();
        }
    }


    public void BeToNotUse()
    {
        // Only Weather skills can be moved to NOT_USE. Other generator types ignore the call.
        if (_generatorType != SkillGeneratorType.Weather)
            return;

        ChangeSkillState(SkillState.NOT_USE);
    }

    // 스킬 상태 변경
    private void ChangeSkillState(SkillState targetState)
    {
        _state = targetState;
    }

    public void ApplyGlobalSkillToCharacter(CharacterInStage character)
    {
    }

    private void AttachSEsWhenSetSkill(SkillTile skillTile)
    {
        if (_mSkillEffects == null)
            return;

        // Every effect hook below skips null entries in the effect array.
        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.AttachWhenReserved(skillTile);
        }
    }

    private void DetachSEsWhenCancelSkill(SkillTile skillTile)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.DetachWhenCanceledReserving(skillTile);
        }
    }

    /// <summary>
    /// 경로 탐색 시점에 이 스킬에 대해 부여해야 할 효과들
    /// </summary>
    /// <param name="skillTile"></param>
    /// <param name="targetUnit"></param>
    public void AttachSEsWhileFindPath(SkillTile skillTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.AttachWhileFindPathAtUnit(skillTile, targetUnit);
        }
    }

    public void DetachSEsWhenRevertPathAtUnit(SkillTile skillTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.DetachWhileRevertPathAtUnit(skillTile, targetUnit);
        }
    }

    public void DetachSEsWhileFindPathAboutAllUnit(SkillTile skillTile)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.DetachWhenCalculatePathAboutAllUnit(skillTile);
        }
    }

    public void ExecuteSkillEffectsWhenEnterTile(Tile curTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.OccurWhenEnterTile(curTile, targetUnit);
        }
    }

    private void ExecuteSkillEffectsWhenFirmUp(SkillTile targetRow)
    {
        if (_mSkillEffects == null)
            return;

        foreach (MoveSkillEffect mSE in _mSkillEffects)
        {
            mSE?.OccurOnStartTileForOnlyStartType(targetRow);
        }
    }

    public void SetUnlockedAndReady()
    {
        // Refills both counters and sets NORMAL whatever the current state, then refreshes the
        // card built in Init.
        _remainedTurnForArea = _areaDuration;
        _remainedTurnForCooldown = _cooldown;

        ChangeSkillState(SkillState.NORMAL);

        _skillCard.UpdateCardUI();
    }

    public void InitWhenQuickLoad(SaveInfo_mSkill refSaveInfo)
    {
        // Only the counters and state come from the save. The table-derived fields are left as
        // Init set them.
        _remainedTurnForCooldown = refSaveInfo.curRemainedTurnForCooldown;
        _remainedTurnForArea = refSaveInfo.curRemainedTurnForArea;
        _remainedNumOfUse = refSaveInfo.curRemainedNumOfUse;
        ChangeSkillState((SkillState)refSaveInfo.skillState);

        // A skill saved mid-use is re-selected and then firmed up on the timeline, the same order
        // as the live flow, so its events show as in use.
        if (_state == SkillState.ON_USING)
        {
            StageView.Instance.uiTimelineTable.SelectEvents(this);
            StageView.Instance.uiTimelineTable.FirmUpEvents(this);
        }
    }

    public void MakeUTagForce(string target)
    {
        // Overwrites the tag built by MakeUTag.
        _uTag = target;
    }

    public bool IsSelectable
    {
        // Reading this property can trigger inn events and a cost toast, besides returning the
        // result.
        get 
        { 
            // 튜토리얼 Events
            if (NeedsTutorial)
            {
                // In tutorial stages a disallowed skill plays a guide event and returns false
                // before any state or cost check.
                switch (RecordDataManager.Instance.CurWeekCode)
                {
                    case "theme04_stage03":
                        {
                            switch (StageManager.Instance.TurnCount)
                            {
                                case 1:
                                    {
                                        if (_costType == CostType.SARA || _costType == CostType.BUTTER)
                                        {
                                            // 사라, 버터를 건드리면 TUTO2
                                            InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_01a");
                                            return false;
                                        }
                                        else
                                        {
                                            // 사라도 아니고 버터도 아님
                                            if (!_uName.Contains("mSkill_Inn_Handout"))
                                            {
                                                // 검은 글씨 핸드아웃이 아니면 TUTO1
                                                InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_01b");
                                                return false;
                                            }
                                        }
                                    }
                                    break;

                                case 2:
                                    {
                                        if (!_uName.Contains("mSkill_May_SimplePortal"))
                                        {
                                            InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_02a");
                                            return false;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;

                    case "theme01_stage02":
                        {
                            if (!StageManager.Instance.IsOccuredEvent("w02_stage_t1g"))
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1b");
                                return false;
                            }
                        }
                        break;

                    case "theme02_stage04":
                        {
                            if (StageManager.Instance.TurnCount == 1 && _uName.Contains("mSkill_Sara_Promote"))
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w08_stage_01A");
                                return false;
                            }
                        }
                        break;

                    case "theme05_stage03":
                        {
                            if (StageManager.Instance.TurnCount < 13 && _costType == CostType.SARA)
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_01A");
                                return false;
                            }
                        }
                        break;

                    case "theme05_stage04":
                        {
                            if (StageManager.Instance.TurnCount < 9 && _costType == CostType.SARA)
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_01A");
                                return false;
                            }
                        }
                        break;

                }
            }

            // Only NORMAL skills can be selected, so locked, reserved, in-use, cooldown and
            // exhausted skills are refused.
            if (_state != SkillState.NORMAL)
            {
                return false;
            }

            // 조건 확인
            /// 사용 횟수 조건
            if(_numOfUse > 0 && _remainedNumOfUse == 0)
            {
                return false;
            }

            // 코스트 조건
            int beChangedValue = SkillManager.Instance.CurSelectedPlayerMoveSkill?._costValue ?? 0;
            bool enoughCost = CommonMethods.HasEnoughCost(_costType, _costValue - beChangedValue);
            if (!enoughCost)
            {
                // The toast only appears when the cost check fails.
                CommonToastMsg.Show(ToastMsgType.Default, CommonMethods.GetToastMSGForWorkerCostError(CommonMethods.ConvertCostTypeToWorkerType(_costType)));
            }

            return enoughCost;
        }
    }

    // 스킬 정보 반환
    public bool IsPlayerSkill
    {
        get
        {
            // Only Inn and Leader skills count as player skills.
            switch (_generatorType)
            {
                case SkillGeneratorType.Inn:
                    return true;

                case SkillGeneratorType.Leader:
                    return true;

                default:
                    return false;
            }
        }
    }

    public bool IsBeExhausted
    {
        get
        {
            // Never exhausted in free mode. IsBeExhaustedOnFM covers that mode.
            if (StageView.Instance.IsFreeMode) {
                return false;
            }

            // Limited skills are exhausted once their uses reach 0.
            if(_numOfUse != 0)
            {
                if (_remainedNumOfUse <= 0)
                    return true;
            }

            if (CommonMethods.IsStaffWorker(_costType))
            {
                // A staff cost type with no staff found falls back to -1, so a missing staff
                // counts as exhausted, the same as 0 AP.
                int myCurAP = WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1;
                if (myCurAP <= 0)
                    return true;
            }

            return false;
        }
    }

    public bool IsBeExhaustedOnFM {
        get {
            // Only the staff AP check applies here, since use counts are disabled in free mode by
            // Init.
            if (!StageView.Instance.IsFreeMode) {
                return false;
            }

            if (CommonMethods.IsStaffWorker(_costType)) {
                int myCurAP = WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1;
                if (myCurAP <= 0)
                    return true;
            }

            return false;
        }
    }

    private void AddFirmUp_SaraS1()
    {
        // The camp of this skill's tile picks the mountain or sea visitor effect.
        CampType spawnArea = RefSkillTileMap.FindSkillTile(this).Camp;
        string spawnSup = spawnArea == CampType.MOUNTAIN ? "sup_InnSpawnVisitor_Mou" : "sup_InnSpawnVisitor_Sea";

        SupportEffectData supEffData = TableDataManager.Instance.FindSupportEffectData(spawnSup);
        if (supEffData == null)
        {
            return;
        }

        // The ID joins the UName, the two-digit turn with "T", and the camp, using the slash
        // separator. For example, turn 4 on MOUNTAIN gives UName/04T/MOUNTAIN.
        string supGenID = $"{_uName}{DIConstants.SeperatorForSlash}{TurnForGenID:D2}T{DIConstants.SeperatorForSlash}{spawnArea}";

        // AreaDuration + 1
        // 여기 넘길 때 진행한 턴만큼 차감된 상태라서 AreaDuration + 1을 넘겨줌
        string supParam = $"1{DIConstants.SeparatorChar}random{DIConstants.SeparatorChar}mse_promote_wantsToEnter_00";

        int duration = _areaDuration + 1;

        // If the effect data is missing, nothing is attached and no error is logged.
        InnManagerOnStage.Instance.AttachSupEffect(supEffData,
            supGenID, 
            duration,
            supParam);
    }
    
    private bool NeedsTutorial
    {
        // Never true in free mode. Otherwise the stage manager decides.
        get
        { return StageView.Instance.IsFreeMode == false && StageManager.Instance.NeedsTutorial; }
    }

    private int CurTurnCount
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        }
    }

    private int TurnForGenID
    {
        get
        {
            // Free mode uses the total turn count rather than the week count, so generated tags
            // and IDs use that total.
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        }
    }


    private SkillTileMap RefSkillTileMap
    {
        get
        {
            // Every tile lookup in this class goes through this, so free mode and stages use
            // separate maps.
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmSkillTileMap : StageManager.Instance.skillTileMap;
        }
    }
}

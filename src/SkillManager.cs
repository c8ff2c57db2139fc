/*
 * Keeps the stage's move and battle skills in two lists and drives them through selection,
 * reservation, cancelling, installation and cooldown, handing card UI refreshes and skill-mode
 * transitions to StageView. A lazily created singleton reads the free-mode flag once, and that
 * flag then decides the starting loadout (fixed lists or recorded equipment), the save source for
 * quick loads, and which stage manager's tile maps are used. Card clicks enter or leave skill mode
 * through StageView.OnSkillMode callbacks, and the progress flags stay set until those callbacks
 * run, so other code can poll them. Free-mode upgrades swap a skill within its group only while it
 * is NORMAL; otherwise the UID is parked for a later retry.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Only assigned inside the Instance getter below.
    /// </summary>
    private static SkillManager _instance;
    /// <summary>
    /// Copied from StageView once, when the instance is created, and never reassigned here, so the
    /// mode is fixed for this manager's lifetime.
    /// </summary>
    private bool _isFreeMode;
    public static SkillManager Instance
    {
        get
        {
            // The first access builds a new GameObject with this component on it.
            // StageView.Instance must therefore already exist at that moment, because its
            // free-mode flag is read straight away.
            if(_instance == null)
            {
                var obj = new GameObject("~SkillManager");
                _instance = obj.AddComponent<SkillManager>();

                _instance._isFreeMode = StageView.Instance.IsFreeMode;
            }
            return _instance;
        }
    }
    #endregion
    #region Skill - Battle
    /// <summary>
    /// Holds every battle skill known to the stage. Lookups below take the first match by state or
    /// group, so the list order decides ties.
    /// </summary>
    private List<BattleSkill> _battleSkills = new List<BattleSkill>();
    public List<BattleSkill> BattleSkills { get { return _battleSkills; } }

    /// <summary>
    /// Each name is resolved through the table data, and the matching creator is chosen by
    /// generator type. Names with no table entry are skipped, and other generator types create
    /// nothing.
    /// </summary>
    private void InitBattleSkills(List<string> equippedBSkillUNames)
    {
        for (int i = 0; i < equippedBSkillUNames.Count; ++i)
        {
            var skillData = TableDataManager.Instance.FindBattleSkillData(equippedBSkillUNames[i]);
            if (skillData != null)
            {
                if (skillData.generatorType == SkillGeneratorType.Player)
                {
                    SkillCreator.CreateInnBattleSkill(skillData);
                }
                else if (skillData.generatorType == SkillGeneratorType.Leader)
                {
                    SkillCreator.CreateLeaderBattleSkill(skillData);
                }

                // Runs once for each name that resolves, not once after the loop, so every card
                // present at that point is refreshed and hidden again.
                EnableBattleSkillCards(false);
            }
        }
    }
    /// <summary>
    /// Restores saved state onto the battle skills that already exist, matching them by UName. Free
    /// mode reads from StageSaveManager and story mode from RecordDataManager. A null save leaves
    /// everything as it is.
    /// </summary>
    private void InitBattleSkills(int dayIndex, bool isForCoutinue)
    {
        var saveInfoB = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_bSkill(dayIndex): RecordDataManager.Instance.QuickLoadStageData_bSkill(dayIndex);
        if (saveInfoB == null)
            return;

        for (int i = 0; i < saveInfoB.Length; ++i)
        {
            // When several skills share a UName, the first one in the list receives the saved
            // state.
            var skill = _battleSkills.Find(x => x.UName == saveInfoB[i].uName);

            if (skill == null)
            {
                if(isForCoutinue)
                {
                    skill = AddNonPlayerBattleSkillForContinue(saveInfoB[i].uName);
                }
            }

            if (skill != null)
            {
                skill.InitWhenQuickLoad(saveInfoB[i]);
            }
        }
    }
    private BattleSkill AddNonPlayerBattleSkillForContinue(string uName)
    {
        var skillData = TableDataManager.Instance.FindBattleSkillData(uName);
        if (skillData == null)
        {
            return null;
        }

        var generatorType = skillData.generatorType;
        if (generatorType != SkillGeneratorType.Happening)
        {
            return null;
        }

        return null;
    }
    /// <summary>
    /// Appends with no duplicate check.
    /// </summary>
    public void AddBattleSkill(BattleSkill battleSkill)
    {
        _battleSkills.Add(battleSkill);
    }
    /// <summary>
    /// Returns the first skill in the given state whatever its generator type, or null when none is
    /// in that state.
    /// </summary>
    public BattleSkill GetBattleSkillOnState(SkillState targetState)
    {
        return _battleSkills.Find(x => x.State == targetState);
    }

    /// <summary>
    /// Refreshes each card's UI before changing its visibility, so a card that is being shown never
    /// displays stale state. Skills without a card are skipped. Keyboard and controller navigation
    /// is rebuilt only when the cards are being enabled.
    /// </summary>
    public void EnableBattleSkillCards(bool doEnable)
    {
        foreach (var skill in BattleSkills)
        {
            if (skill.SkillCard != null)
            {
                skill.SkillCard.UpdateCardUI();
                skill.SkillCard.SetActive(doEnable);
            }
        }

        if (doEnable)
            StageView.Instance.skillCardListForMoveAndBattle.SetBatleSkillButtonsKeyNavigation();
    }
    /// <summary>
    /// Acts as a per-state dispatcher for a battle card click. NORMAL (when selectable) selects the
    /// card, SELECTED deselects it, and RESERVED cancels the reservation. The first three set
    /// _isCardInProgress and clear it only inside the OnSkillMode callback. The remaining states
    /// show a toast or do nothing.
    /// </summary>
    public void TryToExcuteBattleSkill(BattleSkill clickedSkill)
    {
        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:
                if (clickedSkill.IsSelectable)
                {
                    _isCardInProgress = true;
                    var isSelect = true;

                    // The description and the selection are applied only after the skill-mode
                    // transition finishes, inside the callback.
                    StageView.Instance.OnSkillMode(isSelect, ()=>
                    {
                        StageView.Instance.SetSkillDesc(clickedSkill);
                        SelectInnBattleSkill(clickedSkill);
                        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                        _isCardInProgress = false;
                    });
                }
                break;
            case SkillState.SELECTED:
                _isCardInProgress = true;
                var notSelect = false;

                // Here the selection is cancelled before skill mode is left, while for RESERVED
                // the cancel runs inside the callback instead.
                CancelSelectedInnBattleSkill(clickedSkill);
                StageView.Instance.OnSkillMode(notSelect, ()=>
                {
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    _isCardInProgress = false;
                });
                break;
            case SkillState.RESERVED:
                _isCardInProgress = true;
                var canceled = false;

                StageView.Instance.OnSkillMode(canceled, ()=>
                {
                    CancelReservedBattleInnskill(clickedSkill);
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    _isCardInProgress = false;
                });
                break;
            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_COOLDOWN", true));
                break;
            case SkillState.ON_USING:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_BATTLE", true));
                break;
            case SkillState.LOCKED:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED", true));
                break;
            case SkillState.NOT_USE:
                break;
        }
    }
    /// <summary>
    /// Cancels any player or leader battle skill that is already selected, so at most one of them
    /// is ever in SELECTED.
    /// </summary>
    private void SelectInnBattleSkill(BattleSkill targetBattleSkill)
    {
        if (CurSelectedPlayerBattleSkill != null)
            CurSelectedPlayerBattleSkill.CancelSelected();
        targetBattleSkill.Select();
    }
    private void CancelSelectedInnBattleSkill(BattleSkill targetBattleSkill)
    {
        targetBattleSkill.CancelSelected();
    }
    /// <summary>
    /// Does nothing unless some battle skill is SELECTED. An existing reserved player or leader
    /// skill is cancelled first, so only one reservation is active at a time, and BattleManager
    /// then records the new one against the chosen camp.
    /// </summary>
    public void ReserveBattleInnSkill(CampType selectingCampType)
    {
        var selectingSkill = GetBattleSkillOnState(SkillState.SELECTED);

        if (selectingSkill == null)
            return;

        if (CurReservedPlayerBattleSkill != null)
            CancelReservedBattleInnskill(CurReservedPlayerBattleSkill);

        BattleManager.Instance.ReserveBattleSkill(selectingSkill, selectingCampType);
    }
    public void CancelReservedBattleInnskill (BattleSkill targetSkill)
    {
        BattleManager.Instance.CancelReservedBattleSkill(targetSkill);

        SoundManager.Instance.PlaySoundByName("sfx_skill_cancel", 0f);
    }
    /// <summary>
    /// Only skills left in RESULT start their cooldown. Skills in every other state stay as they
    /// are.
    /// </summary>
    private void RefreshBattleSkillForCooldownOnResult()
    {
        foreach (var skill in _battleSkills)
        {
            if (skill.State == SkillState.RESULT)
            {
                skill.StartCooldown();
            }
        }
    }
    /// <summary>
    /// Routes the first SELECTED battle skill through TryToExcuteBattleSkill, whose SELECTED branch
    /// cancels it and leaves skill mode. Nothing happens when no skill is selected.
    /// </summary>
    public void DeselectBattleSkill()
    {
        var targetSkill = default(BattleSkill);

        foreach (var skill in _battleSkills)
        {
            if (skill.State == SkillState.SELECTED)
            {
                targetSkill = skill;
                break;
            }
        }

        if (targetSkill != null)
        {
            TryToExcuteBattleSkill(targetSkill);
        }
    }

    /// <summary>
    /// Looks only at skills generated by the player or the leader. Skills from other generators
    /// that are SELECTED are ignored.
    /// </summary>
    public BattleSkill CurSelectedPlayerBattleSkill
    {
        get
        {
            return _battleSkills.Find(x => x.State == SkillState.SELECTED
                                        && (x.GeneratorType == SkillGeneratorType.Player || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }
    public BattleSkill CurReservedPlayerBattleSkill
    {
        get
        {
            return _battleSkills.Find(x => x.State == SkillState.RESERVED
                                        && (x.GeneratorType == SkillGeneratorType.Player || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }
    #endregion - Battle
    #region EndlessMode
    /// <summary>
    /// UID that is waiting to be applied as a free-mode upgrade. A value of 0 means nothing is
    /// pending.
    /// </summary>
    private int _beUpgradeSkillUID_FM;
    /// <summary>
    /// Set while a card click's skill-mode transition is running and cleared in that transition's
    /// callback.
    /// </summary>
    [SerializeField] private bool _isCardInProgress;
    /// <summary>
    /// Set while a tile reservation or cancellation is in progress.
    /// </summary>
    [SerializeField] private bool _isTileInProgress;
    /// <summary>
    /// Stays true from a move card's selection until its reservation completes or the selection is
    /// cancelled.
    /// </summary>
    private bool _isOnSkillProgress;
    /// <summary>
    /// Set when a move selection is cancelled and cleared when cards are re-enabled or a
    /// reservation completes. It is passed to the tile pool when the next selection finishes.
    /// </summary>
    private bool _wasSkillModeCanceled;
    public int BeUpgradeSkillUID_FM { get { return _beUpgradeSkillUID_FM; } }
    /// <summary>
    /// Joins battle skill UNames in ascending UID order with the separator. For example, UIDs 5 "a"
    /// and 2 "b" produce "b", the separator, then "a". InitForContniueFM splits on the same
    /// character.
    /// </summary>
    public string CurEquippedBattleSkill_FM
    {
        get
        {
            var names = "";
            var orderedSkill = _battleSkills.OrderBy(x => x.UID).ToList();
            for (int i = 0; i < orderedSkill.Count; i++)
            {
                if (i == 0)
                    names += orderedSkill[i].UName;
                else
                    names += $"{DIConstants.SeparatorChar}{orderedSkill[i].UName}";
            }

            return names;
        }
    }
    /// <summary>
    /// Replaces the battle skill that shares the new skill's group with a fresh one bound to the
    /// same card. This happens only while the old skill is NORMAL; otherwise the UID is stored for
    /// a later retry and false is returned.
    /// </summary>
    private bool TryToReplaceBattleSkillsForFM(int refUID)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }
        // When refUID is 310002 or 310003 and a group-1 skill at level 2 is already equipped, the
        // UID used is 310004.
        if(refUID == 310002 || refUID == 310003)
        {
            if(_battleSkills.Exists(x => x.GroupID == 1 && x.Level == 2))
            {
                refUID = 310004;
            }
        }
        var newSkillData = TableDataManager.Instance.FindBattleSkillData(refUID);
        var prevSkill = _battleSkills.Find(x => x.GroupID == newSkillData.groupID);
        // The card belonging to the old skill is reused: the new skill is initialised with it and
        // the card is then pointed back at the new skill.
        var prevCard = StageView.Instance.skillCardListForMoveAndBattle.BattleSkillCards.Find(x => x.RefSkill == prevSkill);

        if (prevSkill.State == SkillState.NORMAL)
        {
            _beUpgradeSkillUID_FM = 0;

            var newSkill = new BattleSkill();
            newSkill.Init(newSkillData, prevCard);
            prevCard.Init(newSkill);
            // Taking out the old skill and appending the new one moves the group to the end of the
            // list. The saved name string is unaffected, because it sorts by UID.
            _battleSkills.Remove(prevSkill);

            AddBattleSkill(newSkill);
            Debug.Log($"[스킬업그레이드] 이전 스킬: {prevSkill.L10N_Name} / 새 스킬: {newSkillData.uName}");
        }
        else
        {
            _beUpgradeSkillUID_FM = refUID;
            return false;
        }

        return true;
    }
    #endregion - EndlessMode
    #region Skill - Move
    /// <summary>
    /// Holds every move skill on the stage, including happening and weather skills added during
    /// play.
    /// </summary>
    private List<MoveSkill> _moveSkills = new List<MoveSkill>();
    public List<MoveSkill> MoveSkills { get { return _moveSkills; } }

    /// <summary>
    /// Maps a move skill's UName to its preloaded Spine skeleton. Dictionary.Add throws on a
    /// repeated key, so each name may be registered only once.
    /// </summary>
    private Dictionary<string, SkeletonAnimation> _moveSkillSkels = new Dictionary<string, SkeletonAnimation>();
    /// <summary>진행 중인 Move 스킬 연출 여부를 확인</summary>
    public bool IsTileInProgress { get { return _isTileInProgress; } }
    /// <summary>대사창 오픈 없이도 진행 중인 스킬이 있는지 확인</summary>
    public bool IsOnSkillProgress { get { return _isOnSkillProgress; } }

    private DeptEffect _deptEffectAtSecurity;
    private DeptEffect _deptEffectAtFacility;
    /// <summary>연구소 능력이 보안 팀 기준 발현 상태를 확인</summary>
    public DeptEffect DeptEffectAtSecurity { get { return _deptEffectAtSecurity; } }
    /// <summary>연구소 능력이 시설 팀 기준 발현 상태를 확인</summary>
    public DeptEffect DeptEffectAtFacility { get { return _deptEffectAtFacility; } }
    /// <summary>
    /// Clears both progress flags when the component starts.
    /// </summary>
    private void Start()
    {
        _isTileInProgress = false;
        _isOnSkillProgress = false;
    }
    /// <summary>New Game 시 스킬 초기화</summary>
    public void Init()
    {
        // Drops any pending free-mode upgrade from an earlier run.
        _beUpgradeSkillUID_FM = 0;

        var equippedMSkillUNames = new List<string>();
        var equippedBSkillUNames = new List<string>();
        // Free mode always starts from the fixed loadout written below. Story mode takes the
        // equipped names from RecordDataManager.
        if (_isFreeMode)
        {
            //! 이동
            string[] skillList = { "mSkill_Inn_Handout", "mSkill_Inn_FoodStall", "mSkill_Inn_Caffeine",
                                    "mSkill_Inn_Wheel", "mSkill_Sara_Promote", "mSkill_Bami_WaitMoment",
                                    "mSkill_May_SimplePortal", "mSkill_Butter_Ambush" };

            foreach (var skill in skillList)
            {
                equippedMSkillUNames.Add(skill);
            }

            //! 전투
            string[] battleSkillList = { "bSkill_Inn_Guard" };
            foreach(var skill in battleSkillList)
            {
                equippedBSkillUNames.Add(skill);
            }
        }
        else
        {
            equippedMSkillUNames = RecordDataManager.Instance.EquippedMoveSkillUNames;
            equippedBSkillUNames = RecordDataManager.Instance.EquippedBattleSkillUNames;
        }

        // Move skills are created before battle skills, and the card grids are repositioned only
        // after both lists are filled.
        InitMoveSkills(equippedMSkillUNames);
        InitBattleSkills(equippedBSkillUNames);
        StageView.Instance.skillCardListForMoveAndBattle.RepositionGrids();
    }

    /// <summary>스테이지 이동에 따른 스킬 불러오기</summary>
    public void InitForQuickLoad(int dayIndex, bool isForCoutinue = false)
    {
        // Move skills are restored first. That step also deselects any selected move skill before
        // the saved data is applied.
        InitMoveSkills(dayIndex, isForCoutinue);
        InitBattleSkills(dayIndex, isForCoutinue);
        StageView.Instance.skillCardListForMoveAndBattle.RepositionGrids();
    }

    /// <summary>FM 컨티뉴를 위한 스킬 초기화</summary>
    public void InitForContniueFM(FmWeeklyRecordData saveWeeklyData)
    {
        // Restores the pending upgrade as well, so ReplaceBeUpgradedSkillForFreeMode can retry it
        // later.
        _beUpgradeSkillUID_FM = saveWeeklyData.beUpgradeSkillUID;

        var equippedMSkillUNames = new List<string>();
        // The saved strings use the same separator as the CurEquipped*_FM properties that produce
        // them.
        foreach (var skillName in saveWeeklyData.equipMoveSkillUNames.Split(DIConstants.SeparatorChar))
        {
            equippedMSkillUNames.Add(skillName);
        }

        var equippedBSkillUNames = new List<string>();
        foreach (var skillName in saveWeeklyData.equipBattleSkillUNames.Split(DIConstants.SeparatorChar))
        {
            equippedBSkillUNames.Add(skillName);
        }

        InitMoveSkills(equippedMSkillUNames);
        InitBattleSkills(equippedBSkillUNames);
    }

    /// <summary>특정 스킬을 같은 그룹 중에서 우선하여 장착</summary>
    /// <returns>생성했으면 True, 이전 스킬이 아직 사용 가능 상태이면 False</returns>
    public bool TryToReplaceSkillForFreeMode(int nextSkillUid, bool needShowToastMSG)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }
        bool isReplaced = false;
        // The move table is checked first, so a UID present in both tables is treated as a move
        // skill.
        if (TableDataManager.Instance.AllPlayableMoveSkillDatas.Exists(x => x.uid == nextSkillUid))
        {
            isReplaced = TryToReplaceMoveSkillsForFM(nextSkillUid);
        }
        else if (TableDataManager.Instance.AllPlayableBattleSkillDatas.Exists(x => x.uid == nextSkillUid))
        {
            isReplaced = TryToReplaceBattleSkillsForFM(nextSkillUid);
        }
        else
        {
            Debug.Log($"Not Valid SkillUID: {nextSkillUid}");
            return false;
        }

        // The failure toast shows only when the caller asks for it. The retry path passes false,
        // so it stays silent.
        if (needShowToastMSG && !isReplaced)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_FM_SKILL_UPGRADE_FALSE", true));
        }

        return isReplaced;
    }
    /// <summary>업그레이드 되기 전 스킬을 업그레이드 된 스킬로 변경(원활한 사용까지 잠금 상태)</summary>
    public void ReplaceBeUpgradedSkillForFreeMode()
    {
        if (!_isFreeMode)
            return;

        // Returns when no upgrade is parked. If the retry fails again, the replace method stores
        // the same UID again.
        if (_beUpgradeSkillUID_FM == 0)
            return;

        Debug.Log($"[스킬 업그레이드] {_beUpgradeSkillUID_FM} 업그레이드 시도");
        TryToReplaceSkillForFreeMode(_beUpgradeSkillUID_FM, false);
    }
    /// <summary>InitMS를 할 때, *반드시 스킬 카드 UI*를 해당 이름의 이동 스킬 클래스에 매칭하여 Init</summary>
    private void InitMoveSkills(List<string> equippedMSkillUNames)
    {
        for (int i = 0; i < equippedMSkillUNames.Count; ++i)
        {
            // Names that resolve to player or leader skills get a skill and a hidden preloaded
            // skeleton. Other generator types are logged and skipped, and they get no skeleton.
            var skillData = TableDataManager.Instance.FindMoveSkillData(equippedMSkillUNames[i]);

            if (skillData != null)
            {
                if (skillData.generatorType == SkillGeneratorType.Player)
                {
                    SkillCreator.CreateInnMoveSkill(skillData);
                }
                else if (skillData.generatorType == SkillGeneratorType.Leader)
                {
                    SkillCreator.CreateLeaderMoveSkill(skillData);
                }
                else
                {
                    Debug.Log("InitMoveSkill - (" + skillData.uName + ") / (" + skillData.objAnimation + ")");
                    continue;
                }

                var animObj = CreateMoveSkillSkeleton(skillData.objAnimation);
                _moveSkillSkels.Add(equippedMSkillUNames[i], animObj.GetComponent<SkeletonAnimation>());
            }
        }
        EnableMoveSkillCards(false);
    }
    private void InitMoveSkills(int dayIndex, bool isForCoutinue)
    {
        DeselectMoveSkill();

        // Chooses the save source by mode, in the same way as the battle-skill quick load.
        var loadedStageData_mSkill = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_mSkill(dayIndex) : RecordDataManager.Instance.QuickLoadStageData_mSkill(dayIndex);
        if (loadedStageData_mSkill == null)
        {
            return;
        }
        for (int i = 0; i < loadedStageData_mSkill.Length; ++i)
        {
            var skill = _moveSkills.Find(x => x.UName == loadedStageData_mSkill[i].uName);

            // A saved skill that is missing from the list is recreated only when continuing. Its
            // unique tag is then forced to the saved UName so that later lookups by name find it.
            if (skill == null && isForCoutinue == true)
            {
                skill = AddNonPlayerMoveSkillForContinue(loadedStageData_mSkill[i].uName);
                if (skill != null)
                {
                    skill.InitWhenQuickLoad(loadedStageData_mSkill[i]);
                    skill.MakeUTagForce(loadedStageData_mSkill[i].uName);
                }
                else
                {
                    Debug.Log("Cannot Init MoveSkill " + loadedStageData_mSkill[i].uName + " On QuickLoad.");
                }
            }
            else if (skill != null)
            {
                skill.InitWhenQuickLoad(loadedStageData_mSkill[i]);
            }
            else
            {
                Debug.Log("Cannot Init MoveSkill " + loadedStageData_mSkill[i].uName + " On QuickLoad.");
            }
        }
        EnableMoveSkillCards(false);
    }
    /// <summary>
    /// Only happening and weather skills can be recreated here. Any other generator type yields
    /// null, and the caller logs that result.
    /// </summary>
    private MoveSkill AddNonPlayerMoveSkillForContinue(string uName)
    {
        var skillData = TableDataManager.Instance.FindMoveSkillData(uName);
        var generatorType = skillData.generatorType;
        if (generatorType == SkillGeneratorType.Happening)
        {
            return SkillCreator.CreateHpnMoveSkill(skillData);
        }
        else if(generatorType == SkillGeneratorType.Weather)
        {
            return SkillCreator.CreateWeatherMoveSkill(skillData);
        }
        return null;
    }
    /// <summary>미리 Move 스킬 연출을 위한 스켈레톤을 불러오기</summary>
    private GameObject CreateMoveSkillSkeleton(string spineName)
    {
        var animRes = CharacterResourceLoader.Instance.SpawnByResourceName(spineName);

        if (animRes == null)
            return null;
        animRes.transform.SetParent(null);
        animRes.SetActive(false);

        var anim = animRes.GetComponent<BoxCollider2D>();
        if (anim != null)
            Destroy(anim);

        return animRes;
    }
    /// <summary>해당 스킬 ID에 맞는 애니메이션 스킨을 반환</summary>
    public SkeletonAnimation GetMoveSkillAnim(MoveSkill moveSkill)
    {
        // Looked up by UName, so the skeleton follows the skill's name rather than the skill
        // instance.
        if(_moveSkillSkels.TryGetValue(moveSkill.UName, out var animator))
        {
            return animator;
        }

        return null;
    }
    /// <summary>
    /// Puts a skeleton back into the same detached, inactive state that CreateMoveSkillSkeleton
    /// leaves it in.
    /// </summary>
    public void ReturnMoveSkillAnim(SkeletonAnimation skeleton)
    {
        skeleton.transform.SetParent(null);
        skeleton.gameObject.SetActive(false);
    }

    public void AddMoveSkill(MoveSkill moveSkill)
    {
        _moveSkills.Add(moveSkill);
    }

    public MoveSkill GetMoveSkillOnState(SkillState targetState)
    {
        return _moveSkills.Find(x => x.State == targetState);
    }
    /// <summary>
    /// Walks each list from its last index downward, so removing an item never shifts entries that
    /// have not been visited yet. Preloaded skeletons and registered happening skills are left as
    /// they are.
    /// </summary>
    public void DestroyAllSkills()
    {
        var count = _moveSkills.Count;
        while (count > 0)
        {
            var skill = _moveSkills[--count];
            if (skill != null)
                _moveSkills.Remove(skill);
        }

        count = _battleSkills.Count;
        while (count > 0)
        {
            var skill = _battleSkills[--count];
            if (_battleSkills != null)
                _battleSkills.Remove(skill);
        }
    }
    /// <summary>
    /// Read only when PlaySkillInstall finishes, so a second install request made before then
    /// replaces the callback that gets invoked.
    /// </summary>
    private Action _callbackInstall;
    /// <summary>받아온 정보를 바탕으로 스킬 사전 연출 수행</summary>
    public void InstallSkillsOnExcute(PhaseType phaseType, Action callback)
    {
        if (phaseType == PhaseType.Move)
        {
            _callbackInstall = callback;
            StartCoroutine(PlaySkillInstall());
        }
    }
    /// <summary>이동 단계 돌입 시, 스킬 낙하 및 설치 애니메이션을 진행</summary>
    private IEnumerator PlaySkillInstall()
    {
        bool isPlayingBefore = false;

        foreach (var skill in MoveSkills)
        {
            if (skill.State == SkillState.RESERVED)
            {
                skill.FirmUpUsing();
                skill.SkillCard.UpdateCardUI();
                yield return new WaitForSeconds(0.05f);
                isPlayingBefore = true;
            }
        }

        if (isPlayingBefore)
        {
            yield return new WaitForSeconds(0.15f);
        }

        if(_callbackInstall != null)
        {
            _callbackInstall();
        }
    }

    /// <summary>
    /// Each move and battle skill wraps up its own data first, then the support effects on the
    /// active tile map and at the inn.
    /// </summary>
    public void WrapupSkillsData()
    {
        foreach (var skill in MoveSkills)
        {
            skill.WrapUpData();
        }

        foreach(var skill in BattleSkills)
        {
            skill.WrapUpData();
        }

        RefSkillTileMap.WrapUpDataForSupEffects();
        InnManagerOnStage.Instance.WrapupDataAtInnForSupEffects();
    }
    /// <summary>이동 스킬의 카드 UI를 일괄 갱신 및 활성화</summary>
    public void EnableMoveSkillCards(bool doEnable)
    {
        foreach (var skill in MoveSkills)
        {
            if (skill.SkillCard != null)
            {
                skill.SkillCard.UpdateCardUI();
                skill.SkillCard.SetActive(doEnable);
            }
        }

        // Re-enabling the cards also resets the cancelled-selection flag, so a new move phase
        // starts clean.
        if (doEnable)
        {
            StageView.Instance.skillCardListForMoveAndBattle.SetMoveSkillButtonsKeyNavigation();
            _wasSkillModeCanceled = false;
        }
    }
    /// <summary>Last 페이즈에서 예약하기 위한 각 스킬 카드를 클릭 시 발생하는 이벤트</summary>
    public void TryToExcuteMoveSkill(MoveSkill clickedSkill)
    {
        if (clickedSkill.TargetType == MSkillTargetType.COPYCAT)
        {
            TryToControlCopyCat(clickedSkill);
            return;
        }

        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:
                if (clickedSkill.IsSelectable)
                {
                    // 스킬 카드 버튼 시퀀스에 이벤트 등록
                    _isOnSkillProgress = true;
                    _isCardInProgress = true;
                    var isSelect = true;

                    StageView.Instance.SetSkillDesc(clickedSkill);
                    // Tile selectability is refreshed after the selection is applied, so the tiles
                    // reflect the newly selected skill's target type.
                    StageView.Instance.OnSkillMode(isSelect, ()=>
                    {
                        SelectInnMoveSkill(clickedSkill);
                        RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
                        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();

                        _isCardInProgress = false;
                        UISkillTilePool.Instance.HoverSkillTileButtonWhenDeseleted(_wasSkillModeCanceled);
                    });
                }
                break;
            case SkillState.SELECTED:
                _isCardInProgress = true;
                var notSelect = false;


                // The hovered tile is recorded before the cancel, and the callback then moves
                // hover back to the card that was clicked.
                UISkillTilePool.Instance.RecordHovered();
                CancelSelectedInnMoveSkill(clickedSkill);
                StageView.Instance.OnSkillMode(notSelect, ()=>
                {
                    RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(clickedSkill);
                    _isCardInProgress = false;
                    _isOnSkillProgress = false;
                    _wasSkillModeCanceled = true;
                });
                break;
            case SkillState.RESERVED:
                NotifyReservedMoveSkillTile(clickedSkill);
                break;
            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_PREPARING", true));
                break;
            case SkillState.ON_USING:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_MOVE", true));
                break;
            case SkillState.LOCKED:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED", true));
                break;
            case SkillState.NOT_USE:
                break;
        }
    }

    /// <summary>
    /// For a COPYCAT skill, a NORMAL click toggles the option panel instead of selecting. SELECTED
    /// and RESERVED are ignored here.
    /// </summary>
    private void TryToControlCopyCat(MoveSkill clickedSkill)
    {
        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:
                if (clickedSkill.IsSelectable)
                    StageView.Instance.skillCardListForMoveAndBattle.ToggleSaraSkillOption(transform.localPosition);
                break;
            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_PREPARING", true));
                break;
            case SkillState.ON_USING:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_MOVE", true));
                break;
            case SkillState.LOCKED:
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED", true));
                break;
        }
    }
    /// <summary>
    /// Cancels any player or leader move skill already selected, so only one is in SELECTED at a
    /// time.
    /// </summary>
    private void SelectInnMoveSkill(MoveSkill targetMoveSkill)
    {
        //일단은 최대 2개 이상 선택이 안 되도록
        if (CurSelectedPlayerMoveSkill != null)
            CurSelectedPlayerMoveSkill.CancelSelected();
        targetMoveSkill.Select();

        // A SARA-cost skill in group 0 keeps the option panel open. Any other skill hides it.
        if (targetMoveSkill.CostType == CostType.SARA && targetMoveSkill.GroupID == 0)
        {
            Debug.Log("SelectInnMoveSkill - " + targetMoveSkill.UName);
            return;
        }
        else
        {
            StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
        }
    }
    private void CancelSelectedInnMoveSkill(MoveSkill targetMoveSkill)
    {
        targetMoveSkill.CancelSelected();


        if (targetMoveSkill.CostType == CostType.SARA && targetMoveSkill.GroupID == 0)
        {
            Debug.Log("CancelSelectedInnMoveSkill - " + targetMoveSkill.UName);
            return;
        }
        else
        {
            StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
        }
    }
    /// <summary>유저로부터 타일 선택 입력을 받아 클래스에 기록</summary>
    public void ReserveInnMoveSkill(SkillTile targetSkillTile)
    {
        var selectingMoveSkill = GetMoveSkillOnState(SkillState.SELECTED);

        // True means the reservation is rejected. This also covers the case where no skill is
        // selected, so the code past the check never sees a null skill.
        var skillTileType = false;

        if (selectingMoveSkill == null)
        {
            skillTileType = true;
        }
        else
        {
            switch (selectingMoveSkill.TargetType)
            {
                case MSkillTargetType.CITY:
                    skillTileType = targetSkillTile.SkillTileType == UsableTileType.CITY ? false : true;
                    break;
                case MSkillTargetType.CROSSROAD:
                    skillTileType = targetSkillTile.SkillTileType == UsableTileType.CROSSROAD ? false : true;
                    break;
                default:
                    skillTileType = targetSkillTile.SkillTileType == UsableTileType.NormalTile ? false : true;
                    break;
            }
        }

        if (skillTileType)
        {
            Debug.Log("Error - SkillTile Type or MoveSkill");
            return;
        }

        // The flag is cleared at once if the skill refuses the tile. Otherwise it stays set until
        // the skill-mode callback runs.
        _isTileInProgress = true;
        if (!selectingMoveSkill.TryToReserveMoveSkill(targetSkillTile))
        {
            _isTileInProgress = false;
            return;
        }

        // 예약 취소나 성공 시, 이동 경로 재계산
        // 예약 취소 시, 경로 변경 가능성 존재
        ReCalculatePathForMoveSkill();

        var isSelect = false;

        StageView.Instance.OnSkillMode(isSelect, () =>
        {
            _isTileInProgress = false;
            _isOnSkillProgress = false;
            _wasSkillModeCanceled = false;

            // The tutorial event fires only in story mode, on that week code and for that skill.
            if (NeedsTutorial && RecordDataManager.Instance.CurWeekCode == "theme01_stage01"
                && selectingMoveSkill.UName == "mSkill_Inn_Handout")
            {
                InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t01b", null);
            }

            // 스킬 버튼
            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();

            //칸 선택 가능 유무
            RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();

            // In the callback, hover returns to the card when the controller scheme is active or
            // the current device is a gamepad.
            if (UICamera.currentScheme == UICamera.ControlScheme.Controller || Managers.Instance.IsCurrentDeviceGamepad)
            {
                StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(selectingMoveSkill);
            }
        });

        StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
    }
    /// <summary>유저가 스킬 타일을 우클릭하여 예약을 취소하는 행동에 대한 메서드</summary>
    public void CancelReservedMoveInnSkill(SkillTile targetSkillTile)
    {
        var targetMoveSkill = targetSkillTile.RefSkillOnTile;
        if (targetMoveSkill == null)
            return;
        if (targetMoveSkill.State != SkillState.RESERVED)
            return;
        if (targetMoveSkill.IsPlayerSkill == false)
            return;

        _isTileInProgress = true;
        targetMoveSkill.CancelReservedMoveSkill(targetSkillTile);
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(targetMoveSkill);
        }
        // The tile's UI is refreshed only when another player skill is still selected, so that its
        // selectable highlight stays correct.
        if (CurSelectedPlayerMoveSkill != null)
            targetSkillTile.RefInfoTile.UpdateUIOnSkillTile();

        ReCalculatePathForMoveSkill(targetMoveSkill);

        SoundManager.Instance.PlaySoundByName("sfx_skill_cancel", 0f);

        _isTileInProgress = false;
    }
    /// <summary>
    /// 현재 스킬 예약 정보를 바탕으로, 캐릭터 정보를 갱신합니다.
    /// </summary>
    /// <param name="cancelReservedSkill">예약이 취소될 스킬 정보. 취소되는 스킬이 존재하지 않는다면 null.</param>
    public void ReCalculatePathForMoveSkill(MoveSkill cancelReservedSkill = null)
    {
        SortCharactersforReflectSkill();

        foreach (var character in CharacterManager.Instance.Characters)
        {
            if (character == null || character.IsUseless || character.State == CharStateInStage.Staying)
                continue;

            if (character.ActionController.SupFXsOnUnit.Count > 0)
            {
                //# 되돌리기
                var delSupEffects = new List<SupportEffect>();
                foreach (var supEffect in character.ActionController.SupFXsOnUnit)
                {
                    if (supEffect.State == SupFxState.RESERVED
                        && _moveSkills.Exists(x => x.UName == supEffect.RefSkillUName && x.TargetType == MSkillTargetType.ROW))
                    {
                        character.ShowingBeforeRemovingSupEffect(supEffect);
                        delSupEffects.Add(supEffect);
                    }
                }
                character.ActionController.RemoveSupEffects(delSupEffects);
            }

            character.ActionController.CalculatePath();
        }

        // 전투 확률 업데이트
        CharacterManager.Instance.CheckOccurringBattle(true);

        RefTileMap.ResetCharactersOnTiles();
        // 전투 정보 업데이트
        StageView.Instance.StageRoomInfo.ShowBattleInfo();

    }

    /// <summary>
    /// Returns when the skill has no tile. Otherwise the camera tilts to a point 3 units below the
    /// tile over 0.25 s, and the tile highlights its slot.
    /// </summary>
    private void NotifyReservedMoveSkillTile(MoveSkill selectingSkill)
    {
        var skillTile = RefSkillTileMap.FindSkillTile(selectingSkill);
        if (skillTile == null)
        {
            return;
        }

        UnityEngine.Object.FindObjectOfType<CameraControl>().TiltForcingCamera(skillTile.transform.position + new Vector3(0, -3, 0), 0.25f);
        skillTile.RefInfoTile.NotifyTileSlotPos();
    }

    //! 스킬 타일과 상관없이 연출 중인지 리턴한다
    public bool IsCardInProgress { get { return _isCardInProgress; } }

    /// <summary>
    /// Only move skills left in RESULT clear their area and start cooldown.
    /// </summary>
    private void ClearMoveSkillAreaAndStartCooldown()
    {
        foreach (var skill in _moveSkills)
        {
            if (skill.State == SkillState.RESULT)
            {
                skill.ClearAreaAndStartCooldown();
            }
        }
    }

    //! 스테이지 종료시 이동 or 전투 스킬 쿨타임 갱신 시키기
    public void RefreshExpiredAllSkillCategoriesforResult()
    {
        ClearMoveSkillAreaAndStartCooldown();
        RefSkillTileMap.RefreshExpiredForSupEffects();
        InnManagerOnStage.Instance.ClearExpiredSupEffects();
        RefreshBattleSkillForCooldownOnResult();
    }
    public void RemoveSpecificWeatherSkill(MoveSkill refWeatherSkill)
    {
        // Only weather-generated skills are cleared. Any other skill passed in is ignored.
        if (refWeatherSkill.GeneratorType != SkillGeneratorType.Weather)
            return;

        refWeatherSkill.ClearForcedWeatherSkill();
    }

    //? 브루트 우선 판별을 위해 우선 위치 및 타겟의 대표 캐릭터(단일의 경우는 해당 객체)의 위치를 확인하여 정렬
    public void SortCharactersforReflectSkill()
    {
        // Higher rows come first; within a row, lower lanes come first. For example, (row 3, lane
        // 1) goes before (row 2, lane 0), and (row 2, lane 0) goes before (row 2, lane 1). Equal
        // positions return 0.
        CharacterManager.Instance.Characters.Sort((A, B) =>
        {
            var state = 0;
            
            if (A.TilePosition.row > B.TilePosition.row)
            {
                state = -1;
            }
            else if (A.TilePosition.row < B.TilePosition.row)
            {
                state = 1;
            }
            else
            {
                if (A.TilePosition.lane > B.TilePosition.lane)
                {
                    state = 1;
                }
                else if (A.TilePosition.lane < B.TilePosition.lane)
                {
                    state = -1;
                }

            }

            return state;
        });
    }

    //! 이벤트에 의한 특정 이동 스킬 정보 등록
    public void RegisterMoveSkillForHpn(string uName, List<TargetSkillTilesForHpnEvent> targetSkillTiles)
    {
        var skillData = TableDataManager.Instance.FindMoveSkillData(uName);
        if (skillData == null)
        {
            Debug.Log("Error - Invalid MoveSkill for Hpn");
            return;
        }

        var moveSkill = SkillCreator.CreateHpnMoveSkill(skillData);
        _registedMoveSkillsForHpn.Add(moveSkill, targetSkillTiles);
    }
    private Dictionary<MoveSkill, List<TargetSkillTilesForHpnEvent>> _registedMoveSkillsForHpn = new Dictionary<MoveSkill, List<TargetSkillTilesForHpnEvent>>();
    //! 이벤트에 의한 특정 이동 스킬 세팅 시도 
    public void SetHpnMoveSkillsOnStage()
    {
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.SetupTurn)
            return;
        if (_registedMoveSkillsForHpn.Count == 0)
            return;

        foreach (var skillSet in _registedMoveSkillsForHpn)
        {
            var moveSkill = skillSet.Key;

            // Only instances whose exact type is MoveSkill are applied. Instances of derived types
            // are skipped, yet they are still cleared below.
            if (moveSkill.GetType() != typeof(MoveSkill))
                continue;

            // TARGET skills are left untouched, GLOBAL skills are locked in immediately, and ROW
            // skills are placed on their listed tiles.
            switch (moveSkill.TargetType)
            {
                case MSkillTargetType.TARGET:
                    break;
                case MSkillTargetType.GLOBAL:
                    moveSkill.FirmUpUsingForHpn(true);
                    break;
                case MSkillTargetType.ROW:
                    SetHpnMoveSkillOnSkillTile(moveSkill);
                    break;
            }
        }
        // The queue is emptied after the loop, because the ROW placement reads it by key during
        // the loop.
        _registedMoveSkillsForHpn.Clear();
    }
    private void SetHpnMoveSkillOnSkillTile(MoveSkill moveSkill)
    {
        bool isFind = _registedMoveSkillsForHpn.TryGetValue(moveSkill, out List<TargetSkillTilesForHpnEvent> targetlist);
        if (isFind == false)
            return;

        foreach (var target in targetlist)
        {
            // Row indexes the tile array of the chosen camp, so it must lie within that array's
            // range.
            var laneIndex = target.Row;
            var camp = target.CampType;
            var isForce = target.IsForce;

            SkillTile skillTile = default;
            if (camp == CampType.ADVERSARY)
            {
                skillTile = RefSkillTileMap.AdvSkillTiles[laneIndex];
            }
            else if (camp == CampType.SEASIDE)
            {
                skillTile = RefSkillTileMap.PilSkillTiles[laneIndex];
            }
            else
                return;

            // Force mode resets the tile to normal before the skill is recorded on it, which
            // replaces whatever it held before.
            if (isForce)
                skillTile.RefreshToNormal();

            skillTile.RecordReservingSkill(moveSkill);
            skillTile.FirmUpUsing(moveSkill);
            moveSkill.FirmUpUsingForHpn(false);
        }
    }

    //! 스킬 취소
    public void DeselectMoveSkill()
    {
        var targetSkill = default(MoveSkill);

        foreach (var skill in _moveSkills)
        {
            if (skill.State == SkillState.SELECTED)
            {
                targetSkill = skill;
                break;
            }
        }

        if (targetSkill != null)
        {
            TryToExcuteMoveSkill(targetSkill);
            StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
        }
    }
    //! 기본 스킬 중 프해닝 스킬에 대한 리스트에 추가
    public void RegisterHappeningSkill(MoveSkill moveSkill)
    {
        _moveSkills.Add(moveSkill);
        moveSkill.FirmUpUsingForHpn(true);
    }

    /// <summary>투표로 편입되거나, EquippedSkills에 편입된 스킬이 있을 경우 잠금해제 상태로 갱신</summary>
    public void UnlockSkillAndSetReady(string skillUName)
    {
        // In free mode nothing is locked, so there is nothing to unlock.
        if (_isFreeMode)
        {
            Debug.Log("All skills unlocked already in Free-Mode");
            return;
        }

        // Returns unless the name is in one of the stage's locked lists.
        if (StageManager.Instance.LockedMoveSkillUNames.Contains(skillUName) == false
            && StageManager.Instance.LockedBattleSkillUNames.Contains(skillUName) == false)
            return;

        var records = RecordDataManager.Instance;
        if (records.EquippedMoveSkillUNames.Contains(skillUName) || records.EquippedBattleSkillUNames.Contains(skillUName))
        {
            // An equipped name is looked for among move skills first and, failing that, among
            // battle skills.
            if (_moveSkills.Exists(x => x.UName == skillUName))
            {
                _moveSkills.Find(x => x.UName == skillUName).SetUnlockedAndReady();
            }
            else
            {
                _battleSkills.Find(x => x.UName == skillUName).SetUnlockedAndReady();
            }
        }

        // RecordDataManager에서 장착 여부를 판별하므로 없어도 괜찮지만, 직접적 관계는 최대한 지우기
        StageManager.Instance.RemoveFromLockedSkillUNames(skillUName);
    }

    #endregion

    /// <summary>
    /// Works like the battle-skill replacement, but also swaps the preloaded skeleton under the new
    /// name and shows a success toast. The new skill's skeleton is spawned before the state check.
    /// </summary>
    private bool TryToReplaceMoveSkillsForFM(int refUID)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }

        var newSkillData = TableDataManager.Instance.FindMoveSkillData(refUID);
        var animObj = CreateMoveSkillSkeleton(newSkillData.objAnimation);
        var prevSkill = _moveSkills.Find(x => x.GroupID == newSkillData.groupID);
        var prevCard = StageView.Instance.skillCardListForMoveAndBattle.MoveSkillCards.Find(x => x.RefSkill == prevSkill);

        if (prevSkill.State == SkillState.NORMAL)
        {
            _beUpgradeSkillUID_FM = 0;

            var newSkill = new MoveSkill();
            newSkill.Init(newSkillData, prevCard);
            prevCard.Init(newSkill);
            _moveSkills.Remove(prevSkill);
            // The old skill's skeleton entry is removed before the new name is added, so the
            // skill's group keeps exactly one entry in the dictionary.
            _moveSkillSkels.Remove(prevSkill.UName);

            AddMoveSkill(newSkill);
            _moveSkillSkels.Add(newSkill.UName, animObj.GetComponent<SkeletonAnimation>());
            CommonToastMsg.Show(ToastMsgType.Default, string.Format(Localization.Get("STRSYS_UI_TOASTMSG_FM_SKILL_UPGRADE_TRUE", true), newSkill.L10N_Name));
        }
        else
        {
            _beUpgradeSkillUID_FM = refUID;
            return false;
        }

        return true;
    }
    /// <summary>endless, story 모드에 따른 tilemap 전환</summary>
    private SkillTileMap RefSkillTileMap
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.skillTileMap;
            }
            else
            {
                return FM_StageManager.Instance.fmSkillTileMap;
            }
        }
    }
    private TileMap RefTileMap
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.tileMap;
            }
            else
            {
                return FM_StageManager.Instance.fmTileMap;
            }
        }
    }

    /// <summary>
    /// Always false in free mode. In story mode it defers to StageManager.
    /// </summary>
    private bool NeedsTutorial { get { return !_isFreeMode && StageManager.Instance.NeedsTutorial; } }

    public MoveSkill CurSelectedPlayerMoveSkill
    {
        get
        {
            return _moveSkills.Find(x => x.State == SkillState.SELECTED 
                                        && (x.GeneratorType == SkillGeneratorType.Player || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }
    /// <summary>
    /// Includes only player skills, sorted by UID, so happening and weather skills added during a
    /// run are not saved in the loadout string.
    /// </summary>
    public string CurEquippedMoveSkill_FM
    {
        get
        {
            var names = "";
            var orderedSkill = _moveSkills.OrderBy(x => x.UID).ToList();
            for (int i = 0; i < orderedSkill.Count; i++)
            {
                if(orderedSkill[i].IsPlayerSkill)
                {
                    if (i == 0)
                        names += orderedSkill[i].UName;
                    else
                        names += $"{DIConstants.SeparatorChar}{orderedSkill[i].UName}";
                }
            }

            return names;
        }
    }
}

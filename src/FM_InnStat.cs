/*
 * Tracks free-mode weekly reward state: which rows of TableDataManager's FmWeeklyRewardDatas have
 * been taken, the visitor and battle totals stored from earlier days, and the skill loadout
 * captured at day start. One constructor seeds a fresh state from the table, where rows with
 * drawGroup -1 start as upgraded. The other rebuilds the state from a saved FmWeeklyRecordData,
 * whose upgradedWrUids has the same form that GetUpgradedWrUids produces. CanDrawable decides
 * whether a reward may be offered from the upgrade map and the level chains in the table, and
 * RecordUpgrade marks the chosen one. The running totals add the stored counts to the live counts
 * in InnManagerOnStage, while UpdateCountsForResultWeekly and UpdateEquipSkillInfos copy live
 * values into the stored fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class FM_InnStat
{
    /// <summary>
    /// Keyed by every reward uid in the table at construction time; the value says whether that
    /// reward has already been taken.
    /// </summary>
    private Dictionary<int, bool> _upgradedDict;

    /// <summary>
    /// Stored counts from the last snapshot; the live counts of the current stage are added on top
    /// of these by the getters below.
    /// </summary>
    private int _visitCountTotal_Mou_lastWeek;
    private int _visitCountTotal_Sea_lastWeek;
    private int _numberOfBattlesTotal_lastWeek;

    /// <summary>
    /// Restored from the save record by the second constructor, or refreshed from SkillManager by
    /// UpdateEquipSkillInfos.
    /// </summary>
    private int _beUpgradedUID_everyDayInit;
    private string _equippedMSkillNames_everyDayInit;
    private string _equippedBSkillNames_everyDayInit;



    // Getter
    public Dictionary<int, bool> GetUpgradedDict()
    {
        return _upgradedDict;
    }

    public int VisitCountTotal_Mou_lastWeek => _visitCountTotal_Mou_lastWeek;
    public int VisitCountTotal_Sea_lastWeek => _visitCountTotal_Sea_lastWeek;
    public int NumberOfBattlesTotal_lastWeek => _numberOfBattlesTotal_lastWeek;
    public int BeUpgradedUID_everyDayInit => _beUpgradedUID_everyDayInit;
    public string EquippedMSkillNames_everyDayInit => _equippedMSkillNames_everyDayInit;
    public string EquippedBSkillNames_everyDayInit => _equippedBSkillNames_everyDayInit;



    // 생성자
    public FM_InnStat()
    {
        // Dictionary.Add throws on a duplicate key, so each uid in FmWeeklyRewardDatas must appear
        // only once.
        this._upgradedDict = new Dictionary<int, bool>();
        // 처음 Init할 때 Initial이 true인 Inn객체들의 UID를 추가함
        foreach (var wrData in TableDataManager.Instance.FmWeeklyRewardDatas)
            _upgradedDict.Add(wrData.uid, (wrData.drawGroup == -1));

        this._visitCountTotal_Mou_lastWeek = 0;
        this._visitCountTotal_Sea_lastWeek = 0;
        this._numberOfBattlesTotal_lastWeek = 0;

        this._beUpgradedUID_everyDayInit = 0;
        this._equippedMSkillNames_everyDayInit = "";
        this._equippedBSkillNames_everyDayInit = "";
    }
    public FM_InnStat(FmWeeklyRecordData saveWeeklyData, StageSaveData saveStageData)
    {
        this._upgradedDict = new Dictionary<int, bool>();
        // 처음 Init할 때 Initial이 true인 Inn객체들의 UID를 추가함
        foreach (var fmWrData in TableDataManager.Instance.FmWeeklyRewardDatas)
        {
            // A row counts as upgraded only when its uid is in the saved upgradedWrUids; saved
            // uids with no table row are ignored, and rows missing from the save start as not
            // upgraded.
            bool isUpgrade = Array.Exists(saveWeeklyData.upgradedWrUids, x => x == fmWrData.uid);
            _upgradedDict.Add(fmWrData.uid, isUpgrade);
        }

        this._visitCountTotal_Mou_lastWeek = saveWeeklyData.curTotalVisitorsCount_Mou;
        this._visitCountTotal_Sea_lastWeek = saveWeeklyData.curTotalVisitorsCount_Sea;
        this._numberOfBattlesTotal_lastWeek = saveWeeklyData.curTotalBattleCount;

        this._beUpgradedUID_everyDayInit = saveWeeklyData.beUpgradeSkillUID;
        this._equippedMSkillNames_everyDayInit = saveWeeklyData.equipMoveSkillUNames;
        this._equippedBSkillNames_everyDayInit = saveWeeklyData.equipBattleSkillUNames;
    }

    // 업그레이드 확인용
    public bool HasUpgrade(int uid) // 업그레이드? 
    {
        // The uid must be a key from the reward table, because the dictionary indexer throws
        // KeyNotFoundException for an unknown key.
        return _upgradedDict[uid];
    }

    // 상시 - 주간 카운팅을 이용해서 방문객, 스킬 수치 업그레이드
    public bool CanDrawable(int uid) // 업그레이드마다 개수 다 다름
    {
        // A reward that is already taken can never be drawn again, whatever its type.
        if (HasUpgrade(uid))
            return false;

        var fmWeeklyRewardDatas = TableDataManager.Instance.FmWeeklyRewardDatas;
        var refData = fmWeeklyRewardDatas.Find(x => x.uid == uid);
        if (refData == null)
        {
            Debug.Log("Failed to draw weeklyReward");
            return false;
        }

        switch (refData.wrType)
        {
            case WrCompoType.SKILL:
            {
                return !HasUpgrade(uid);
            }
            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
            {
                if (refData.wrParam2 == 1) // 여기가 Lv.1임. 이건 바로 처음부터 뽑을 수 있음 (ex. 식사 Lv.1 같은 것)
                    return true;

                // Level n is drawable only after the level n-1 row with the same type, camp and
                // wrParam1 is upgraded; for example a row with wrParam2 3 looks up the matching
                // row with wrParam2 2 and returns that row's upgrade state.
                var prevData = fmWeeklyRewardDatas.Find(x => x.wrType == refData.wrType && x.camp == refData.camp && x.wrParam1 == refData.wrParam1 && x.wrParam2 == refData.wrParam2 - 1); // 여기는 팀 계열 타일 대상 Lv.3, Lv.2
                if (prevData == null)
                {
                    Debug.Log("Failed To Draw Previous Tile: No Exist On TableData");
                    return false;
                }
                return HasUpgrade(prevData.uid);
            }
            case WrCompoType.STAFF:
            {
                // This leader-skill check runs before the level-1 shortcut, so a level-4 staff row
                // needs an unlocked move skill even when its level-3 row is taken.
                if (!CheckHasLeaderSkill(refData.wrParam1) && refData.wrParam2 == 4) // Leader Skill이 없는 상태에서는 Lv.4 불가능함.
                    return false;

                if (refData.wrParam2 == 1) // 여기가 Lv.1임. 이건 바로 처음부터 뽑을 수 있음
                    return true;

                // Unlike rooms and facilities, the previous level is matched without the camp, so
                // one staff chain serves both camps.
                var prevData = fmWeeklyRewardDatas.Find(x => x.wrType == refData.wrType && x.wrParam1 == refData.wrParam1 && x.wrParam2 == refData.wrParam2 - 1); // 여기는 조감독 대상 Lv.3, Lv.2
                if (prevData == null)
                {
                    Debug.Log("Failed To Draw IncAP: No Exist On TableData");
                    return false;
                }
                return HasUpgrade(prevData.uid);
            }
            // Any other reward type is never drawable.
            default: return false;
        }
    }

    /// <summary>
    /// Converts the worker type to its cost type and returns true when any move skill of that cost
    /// type is in a state other than LOCKED.
    /// </summary>
    private bool CheckHasLeaderSkill(int workerType)
    {
        CostType costType = CommonMethods.ConverWorkerTypeToCostType((WorkerType)workerType);
        MoveSkill findData = SkillManager.Instance.MoveSkills.Find(x => x.CostType == costType && x.State != SkillState.LOCKED);

        return findData != null;
    }

    public void RecordUpgrade(int uid) // 뽑은 거에 대해서 업글
    {
        // Sets the value through the indexer, so an unknown uid is added as a new upgraded entry
        // rather than rejected.
        _upgradedDict[uid] = true;
    }

    // Before NextWeeekInit
    public void UpdateCountsForResultWeekly()
    {
        // Replaces the stored totals with the live counts; nothing is added to the previous
        // values.
        _visitCountTotal_Mou_lastWeek = InnManagerOnStage.Instance.CampStat_Mou.TotalVisit; // 원래는 30초 동안의 합산치임
        _visitCountTotal_Sea_lastWeek = InnManagerOnStage.Instance.CampStat_Sea.TotalVisit;
        _numberOfBattlesTotal_lastWeek = InnManagerOnStage.Instance.FM_curBattleSum;
    }

    // Before Stage Start
    public void UpdateEquipSkillInfos()
    {
        // Snapshots SkillManager's current free-mode upgrade target and equipped skill names into
        // the fields exposed above.
        _beUpgradedUID_everyDayInit = SkillManager.Instance.BeUpgradeSkillUID_FM;
        _equippedMSkillNames_everyDayInit = SkillManager.Instance.CurEquippedMoveSkill_FM;
        _equippedBSkillNames_everyDayInit = SkillManager.Instance.CurEquippedBattleSkill_FM;
    }


    // 그날의 OnGoing + 어제까지의 기록된 Week Count
    public int GetTotalVisitorsCountOnFreeMode(int intCamp) // 상시모드에서 방문객 카운트
    {
        // Any camp value other than MOUNTAIN and SEASIDE falls through and gives 0.
        switch ((CampType)intCamp)
        {
            case CampType.MOUNTAIN:
            return _visitCountTotal_Mou_lastWeek + InnManagerOnStage.Instance.CampStat_Mou.TotalVisit;
            case CampType.SEASIDE:
            return _visitCountTotal_Sea_lastWeek + InnManagerOnStage.Instance.CampStat_Sea.TotalVisit;
        }

        return 0;
    }
    public int GetTotalBattleNumber() // 상시모드에서 전투 카운트
    {
        // Stored battle total plus the battles counted so far on the current stage.
        return _numberOfBattlesTotal_lastWeek + InnManagerOnStage.Instance.FM_curBattleSum;
    }

    /// <summary>
    /// Builds a new array on each access, listing the uids marked true in dictionary order.
    /// </summary>
    public int[] GetUpgradedWrUids => _upgradedDict
        .Where(pair => pair.Value)
        .Select(pair => pair.Key)
        .ToArray();
}

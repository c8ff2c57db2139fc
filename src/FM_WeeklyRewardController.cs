/*
 * Runs a weekly set of three upgrade offers that are paid for with FM tokens, and applies the ones
 * that are bought to the inn. Init or Init_Continue creates the FM_InnStat and splits the unlocked
 * table rows into inn-tile pools keyed by drawGroup, plus one pool of SKILL and STAFF rows.
 * DrawWeeklyRewardsOnThisWeek fills two tile slots and one skill-or-staff slot from those pools,
 * keeping only rows that FM_InnStat.CanDrawable accepts; ReDrawWeeklyRewards replaces only the
 * unsold slots. Buying a slot applies its effect, charges tokens, records the uid and removes the
 * row from its pool, so later draws skip it. A separate wispie shop offers four move-skill
 * entries, and unlocking one also raises the matching staff.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MoreMountains.Feedbacks;
using System;



public class FM_WeeklyRewardController
{

    /// <summary>
    /// Number of offer slots. GetThisWeeklyRewardInfos sizes its result by this value and
    /// HasEnoughNormalRewards compares against it, while _weeklyRewardsInfos is allocated with a
    /// literal 3, so the two must stay equal.
    /// </summary>
    private readonly byte _wrCompoNum = 3; //주간 특전 일 때 3개 아닐 때 3개 내정된 값

    /// <summary>
    /// Upper bound for _curReRollCount; ReDrawWeeklyRewards refuses once the count reaches this
    /// value, and only DrawWeeklyRewardsOnThisWeek resets the count.
    /// </summary>
    private readonly byte REROLL_MAX = DIConstants.FM_REROLL_MAX;

    /// <summary>
    /// Replaced on each Init call; it records bought uids and answers CanDrawable, which both draw
    /// methods use to filter every candidate row.
    /// </summary>
    FM_InnStat _innStatFM;

    /// <summary>
    /// 지금 주간 특전으로 뽑힌 정보가 저장되어 있는 데이터
    /// </summary>
    private wmSlots[] _weeklyRewardsInfos = new wmSlots[3];

    //특전을 뽑을 풀
    private Dictionary<byte, List<FM_WeeklyRewardData>> _defaultInnTilePools;
    private List<FM_WeeklyRewardData> _defaultSkStPools;
    /// <summary>
    /// Sum of the rows across all tile pools when the pools are built; removing rows later does not
    /// lower it.
    /// </summary>
    private int _curTotalNormalWrNumber;

    /// <summary>
    /// Rerolls used this week; it selects the cost-table column and is compared with REROLL_MAX.
    /// </summary>
    private int _curReRollCount;

    /// <summary>
    /// One offer slot holding a weekly reward table uid. Slots 0 and 1 hold inn-tile offers and
    /// slot 2 holds the skill-or-staff offer, which matches the isForInnTile flag set from the
    /// index.
    /// </summary>
    private struct wmSlots
    {
        public int uid;
        public bool isBought;
        public bool isForInnTile;
    }

    public FM_InnStat InnStatFM => _innStatFM;


    /// <summary>
    /// 특전 컨트롤러 생성 - 주간 특전 풀과 기업 정보 초기화
    /// </summary>
    public void Init()
    {
        // Fresh run: empty stats, and pools built from the full table.
        _innStatFM = new FM_InnStat();
        MakeWeeklyRewardPools();
    }

    public void Init_Continue(FmWeeklyRecordData saveWeeklyData, StageSaveData saveStageData)
    {
        // Restores stats from save data; the pools are still rebuilt from the full table, and tile
        // rows that were already bought are dropped only when ReflectForContinue_ExpandTile runs
        // afterwards.
        _innStatFM = new FM_InnStat(saveWeeklyData, saveStageData);
        MakeWeeklyRewardPools();
    }


    /// <summary>
    /// 주간 특전 3개 뽑기
    /// </summary>
    public void DrawWeeklyRewardsOnThisWeek()
    {
        (int firstTile, int secondTile) = DrawWrCompoInnTiles(2);
        // The skill-or-staff slot is drawn independently of the two tile draws.
        int randValue = DrawWrCompoSkillorStaff();

        // A new week restarts the reroll count, so the first reroll is charged from cost column 0
        // again.
        _curReRollCount = 0;

        if (_weeklyRewardsInfos == null)
        {
            _weeklyRewardsInfos = new wmSlots[3];
        }
        // Slot i gets uids[i]; slots 0 and 1 are flagged as tile slots, and all three start
        // unsold.
        int[] uids = new int[]{firstTile, secondTile, randValue};
        for(int i=0; i< _weeklyRewardsInfos.Length; i++)
        {
            _weeklyRewardsInfos[i].uid = uids[i];
            _weeklyRewardsInfos[i].isBought = false;
            _weeklyRewardsInfos[i].isForInnTile = i < 2;
        }

        string debugStr = "### WeeklyRewards - ";
        for(int i=0; i<_weeklyRewardsInfos.Length; i++)
        {
            debugStr += string.Format("({0}){1} /", i+1, TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[i].uid).wrType);
        }
        Debug.Log(debugStr);

    }
    

    /// <summary>
    ///  특전만 리롤 - 리롤에 따른 토큰 소모
    /// </summary>
    public bool ReDrawWeeklyRewards()
    {
        // Count, unsold slot and tokens are all checked before any slot changes or any tokens are
        // spent.
        if (!IsReRollable) return false;

        int numForDrawTiles = 0;
        bool needsSkStDraw = false;
        // Bought slots keep their offer. The loop counts the unsold tile slots (0 to 2) and notes
        // whether slot 2 is unsold.
        for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
        {
            if (!_weeklyRewardsInfos[i].isBought)
            {
                if (i < 2) numForDrawTiles++;
                else needsSkStDraw = true;
            }
        }

        if (numForDrawTiles > 0)
        {
            (int firstTile, int secondTile) = DrawWrCompoInnTiles(numForDrawTiles);
            // With one unsold tile slot, DrawWrCompoInnTiles(1) returns the same uid twice. For
            // example, if slot 0 is bought and slot 1 is not, uids becomes {u, u} and slot 1
            // receives u.
            int[] uids = new int[] { firstTile, secondTile };

            for (int i = 0; i < 2; i++)
            {
                if (!_weeklyRewardsInfos[i].isBought)
                {
                    _weeklyRewardsInfos[i].uid = uids[i];
                }
            }
        }

        if(needsSkStDraw)
        {
            _weeklyRewardsInfos[2].uid = DrawWrCompoSkillorStaff();
        }

        // The cost is read before the count is incremented, so the first reroll charges
        // FM_ReRollCost[difficulty, 0] and the second charges column 1.
        InnManagerOnStage.Instance.AddDirectlyTokenFmAndUpdateUI(-1 * GetCurRerollCost);

        _curReRollCount++;

        string debugStr = "### WeeklyRewards - Re-Roll: ";
        for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
        {
            debugStr += string.Format("({0}){1} /", i + 1, TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[i].uid).wrType);
        }
        Debug.Log(debugStr);

        return true;
    }


    /// <summary>
    /// The checks run in a fixed order, and only the first failing reason is logged.
    /// </summary>
    public bool IsReRollable
    {
        get
        {
            if (!HasEnoughReRollCount)
            {
                Debug.Log("Cannot ReRoll - Not Enough Count");
                return false;
            }
            if (!HasUnsoldSlot)
            {
                Debug.Log("Cannot Reroll - Bought All Slots");
                return false;
            }
            if (!HasEnoughTokenToReRoll)
            {
                Debug.Log("Cannot Reroll - Not Enough Tokens");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The count only increments after this check passes, so it never exceeds REROLL_MAX.
    /// </summary>
    public bool HasEnoughReRollCount => _curReRollCount < REROLL_MAX;

    /// <summary>
    /// True if at least one of the three slots is still unsold.
    /// </summary>
    public bool HasUnsoldSlot
    {
        get
        {
            foreach(wmSlots slot in _weeklyRewardsInfos)
            {
                if(!slot.isBought)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool HasEnoughTokenToReRoll => InnManagerOnStage.Instance.FM_curToken >= GetCurRerollCost;

    public int GetCurRerollCost
    {
        get
        {
            int curDiffIndex = (int)FM_StageManager.Instance.Difficulty;
            // Clamps the reroll count to the last column. For example, with 3 columns and 5
            // rerolls used, column 2 is charged; the row is the difficulty cast to int.
            int criIndex = _curReRollCount > DIConstants.FM_ReRollCost.GetLength(1) - 1 ? DIConstants.FM_ReRollCost.GetLength(1) - 1 : _curReRollCount;
            return DIConstants.FM_ReRollCost[curDiffIndex, criIndex];
        }
    }

    public int GetRemainedReRollCount
    {
        get
        {
            // Never negative, because _curReRollCount cannot pass REROLL_MAX.
            return (REROLL_MAX - _curReRollCount);
        }
    }


    /// <summary>
    /// Builds display copies of the three slots. The shown tokenCost adds BoughtSlotCount, so each
    /// purchase this week raises the price of every slot by one; for example, a base cost of 4 with
    /// two slots bought shows 6.
    /// </summary>
    public FmWeeeklyRewardInfos[] GetThisWeeklyRewardInfos
    {
        get
        {
            FmWeeeklyRewardInfos[] refData = new FmWeeeklyRewardInfos[_wrCompoNum];
            DifficultyType curDiff = FM_StageManager.Instance.Difficulty;
            for (int i = 0; i< _wrCompoNum; i++)
            {
                FM_WeeklyRewardData curWrData = TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[i].uid);
                if(_weeklyRewardsInfos == null)
                {
                    Debug.Log("Not Init Weekly Reward Infos");
                }

                refData[i].isBought = _weeklyRewardsInfos[i].isBought;
                refData[i].camp = curWrData.camp;
                refData[i].tokenCost = curWrData.Cost((int)curDiff) + BoughtSlotCount;
                refData[i].cardIllust = curWrData.cardIllust;
                refData[i].effectIconName = curWrData.effectIconName;
                refData[i].wrType = curWrData.wrType;
                refData[i].refValue1 = curWrData.wrParam1;
                refData[i].refValue2 = curWrData.wrParam2;
                
            }
            return refData;
        }
    }

    /// <summary>
    /// 주간 특전으로 각각 매치된 업그레이드를 적용하고, 구매 여부 변경
    /// </summary>
    public bool TryToUpgradeByWeeklyReward( int index)
    {
        if (_weeklyRewardsInfos == null)
        {
            Debug.Log("Not Init Weekly Reward Infos");
            return false;
        }

        int uid = _weeklyRewardsInfos[index].uid;
        // Uses the same price formula as the charge below, so a purchase is never charged more
        // than the tokens held.
        if (!HasEnoughTokenOnWeeklyRewards(uid)) return false;

        FM_WeeklyRewardData wrCompoData = TableDataManager.Instance.FindFmWrData(uid);

        bool isReflected;
        switch (wrCompoData.wrType)
        {
            case WrCompoType.SKILL:
                isReflected = Reflect_UpgradeSkill(wrCompoData.uid, wrCompoData.wrParam1);
                break;
            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
                isReflected = Reflect_ExpandTile(wrCompoData.uid, wrCompoData.wrParam1);
                break;
            case WrCompoType.STAFF:
                isReflected = Reflect_IncreaseStaff(wrCompoData.wrParam1, wrCompoData.wrParam2);
                break;
            default:
                // Types with no handler fail before anything is paid.
                return false;
        }

        if (!isReflected)
        {
            return false;
        }


        // The price is difficulty cost plus the slots already bought. isBought is set only
        // afterwards, so the slot being bought does not add to its own price.
        InnManagerOnStage.Instance.AddDirectlyTokenFmAndUpdateUI(-1 * (wrCompoData.Cost((int)FM_StageManager.Instance.Difficulty) + BoughtSlotCount));

        _innStatFM.RecordUpgrade(wrCompoData.uid);

        // Removes the row from the pool for its type, so later draws and rerolls cannot offer it
        // again.
        switch (wrCompoData.wrType)
        {
            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
                RemoveWrCompoFromInnTilePool(wrCompoData);
                break;
            case WrCompoType.SKILL:
            case WrCompoType.STAFF:
                RemoveWrCompoFromSkStPool(wrCompoData);
                break;
        }

        // Set last, so ReDrawWeeklyRewards keeps this slot and BoughtSlotCount includes it in
        // every later price.
        _weeklyRewardsInfos[index].isBought = true;
        return true;
    }

    /// <summary>
    /// Counts bought slots, from 0 to 3; the count is used as a flat surcharge on every weekly
    /// price.
    /// </summary>
    private int BoughtSlotCount
    {
        get
        {
            if (_weeklyRewardsInfos == null) return 0;

            int count = 0;
            for(int i=0; i<_weeklyRewardsInfos.Length; i++)
            {
                if (_weeklyRewardsInfos[i].isBought) count++;
            }
            return count;
        }
    }

    /// <summary>
    /// 여관 특전 - 시설 증축 적용
    /// </summary>
    bool Reflect_ExpandTile(int wrUid, int wrValue)
    {
        if (!GetFmTileSpaceInfo(wrUid).TryToGetInnTile(wrValue))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 여관 특전 - 이동타입 증가
    /// </summary>
    /// <param name="wrParam1">이동타입(int)</param>
    /// <param name="wrParam2">증가량(int)</param>
    bool Reflect_IncreaseStaff(int wrParam1, int wrParam2)
    {
        if (wrParam1 < 1 || wrParam1 > 4)
        {
            Debug.Log("Not Valid Data - wrParam1 for Increase Staff");
            return false;
        }
        WorkerManager.Instance.UpgradeStaffsActionPointOnFM(wrParam1, wrParam2);

        return true;
    }


    bool Reflect_UpgradeSkill(int wrParam1, int wrParam2)
    {
        return true;
    }

    /// <summary>
    /// Replays saved tile expansions after Init_Continue, because it needs the rebuilt pools. Each
    /// uid marked true whose row is ROOM or FACIL is expanded with its wrParam2; a row leaves its
    /// pool only when the replay succeeds, and other rows are logged and skipped.
    /// </summary>
    public void ReflectForContinue_ExpandTile()
    {
        Dictionary<int, bool> usedGet = _innStatFM.GetUpgradedDict();

        foreach (KeyValuePair<int, bool> pair in usedGet)
        {
            if (pair.Value)
            {
                FM_WeeklyRewardData refWrData = TableDataManager.Instance.FindFmWrData(pair.Key);

                if (refWrData == null)
                {
                    Debug.Log("Cannot Find Weekly RewardData");
                    continue;
                }
                if (refWrData.wrType != WrCompoType.ROOM && refWrData.wrType != WrCompoType.FACIL)
                {
                    Debug.Log("Not Valid Data - Only InnTiles");
                    continue;
                }
                if (Reflect_Continue_ExpandTile(refWrData.uid, refWrData.wrParam2))
                {
                    RemoveWrCompoFromInnTilePool(refWrData);
                }
            }
        }
    }

    /// <summary>
    /// After a successful replay, the tile space is also registered with InnTileManager as owned.
    /// </summary>
    bool Reflect_Continue_ExpandTile(int wrUid, int wrValue)
    {
        FM_TileSpace tileSpace = GetFmTileSpaceInfo(wrUid);
        bool hasExpanded = tileSpace.TryToUpgardeInnTile_Continue(wrValue);
        if(hasExpanded)
        {
            InnTileManager.Instance.AddOwnedInnTileLists_ConitnueFM(tileSpace);
        }
        return hasExpanded;
    }

    /// <summary>
    /// The row's drawGroup, cast to byte, must already be a pool key; rows with drawGroup 0 or less
    /// never get a pool in MakeWeeklyRewardPools.
    /// </summary>
    private void RemoveWrCompoFromInnTilePool(FM_WeeklyRewardData rewardData)
    {
        byte drawGroup = (byte)rewardData.drawGroup;
        List<FM_WeeklyRewardData> findList = _defaultInnTilePools[drawGroup];
        findList.Remove(rewardData);
        _defaultInnTilePools[drawGroup] = findList;
    }
    /// <summary>
    /// Rows that are not in the pool are left alone.
    /// </summary>
    private void RemoveWrCompoFromSkStPool(FM_WeeklyRewardData rewardData)
    {
        if (_defaultSkStPools.Contains(rewardData))
        {
            _defaultSkStPools.Remove(rewardData);
        }
    }

    /// <summary>
    /// 9_6 주간 특전 업그레이드 - 기업 의심 감소
    /// </summary>
    private bool Reflect_ReduceDoubt(CampType camp, int value)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                InnManagerOnStage.Instance.CampStat_Mou.AddDirectlyDoubt(-1 * value, true);
                return true;
            case CampType.SEASIDE:
                InnManagerOnStage.Instance.CampStat_Sea.AddDirectlyDoubt(-1 * value, true);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 토큰 비교 - 1~3자리 팀 및 직원 구매
    /// </summary>
    public bool HasEnoughTokenOnWeeklyRewards(int uid)
    {
        FM_WeeklyRewardData refWrData = TableDataManager.Instance.FindFmWrData(uid);
        if(refWrData == null)
        {
            return false;
        }

        return InnManagerOnStage.Instance.FM_curToken >= refWrData.Cost((int)FM_StageManager.Instance.Difficulty) + BoughtSlotCount;
    }

    /// <summary>
    /// The index is used unchecked and must be 0 to 2.
    /// </summary>
    public bool HasEnoughTokenOnWeeklyRewards_Index(int index)
    {
        if (_weeklyRewardsInfos == null)
        {
            Debug.Log("Not Init Weekly Reward Infos");
            return false;
        }

        return HasEnoughTokenOnWeeklyRewards(_weeklyRewardsInfos[index].uid);
    }

    /// <summary>
    /// Returns null for unknown rows or rows that are not ROOM or FACIL; otherwise looks up the
    /// tile space by wrParam1 and camp.
    /// </summary>
    FM_TileSpace GetFmTileSpaceInfo(int wrUID)
    {
        FM_WeeklyRewardData refWrData = TableDataManager.Instance.FindFmWrData(wrUID);
        if (refWrData == null )
        {
            Debug.Log("Not Valid Data - Inn Tiles");
            return null;
        }
        if (refWrData.wrType != WrCompoType.ROOM && refWrData.wrType != WrCompoType.FACIL)
        {
            Debug.Log("Not Valid Data - Inn Tiles");
            return null;
        }

        return InnTileManager.Instance.FindFmTileSpace(refWrData.wrParam1, refWrData.camp);
    }

    (int, int) DrawWrCompoInnTiles(int drawNum = 2)
    {
        // Only one or two draws are supported; any other count returns (0, 0).
        if(drawNum < 1 || drawNum>2)
        {
            Debug.Log("Not Valid Data : DrawNum");
            return (0, 0);
        }

        List<int> resultDrawing = new List<int>();

        List<FM_WeeklyRewardData> curDrawablePool = new List<FM_WeeklyRewardData>();
        List<FM_WeeklyRewardData> tempDrawablePool = new List<FM_WeeklyRewardData>();

        // Target size of the candidate list: 6 for two draws, 3 for one.
        int minimumPoolNum = drawNum * 3; //전체 별 풀을 합쳐서 6개 미만이면 만족할 수 없음.


        // Groups are walked in dictionary enumeration order. Every drawable ROOM or FACIL row of a
        // group is collected before the next group is considered.
        foreach(byte innTileType in _defaultInnTilePools.Keys)
        {
            if((_defaultInnTilePools[innTileType]?.Count ?? 0) == 0)
            {
                continue;
            }

            List<FM_WeeklyRewardData> refPool = _defaultInnTilePools[innTileType];
            for(int i=0; i<refPool.Count; i++)
            {
                if (refPool[i].wrType == WrCompoType.ROOM || refPool[i].wrType == WrCompoType.FACIL)
                {
                    if (_innStatFM.CanDrawable(refPool[i].uid))
                    {
                        tempDrawablePool.Add(refPool[i]);
                    }
                }
            }


            // When this group reaches the target, only fillingNum of its rows are taken, in random
            // order, and the walk stops. For example, with a target of 6, group 1 adds all 4 of
            // its rows; group 2 has 5, and 4 + 5 >= 6, so 2 random rows of group 2 are added,
            // giving 6.
            if(curDrawablePool.Count + tempDrawablePool.Count >= minimumPoolNum)
            {
                int fillingNum = minimumPoolNum - curDrawablePool.Count;
                int[] drawOrder = CommonMethods.MakeRandomNumberList(tempDrawablePool.Count);
                for(int i=0; i<fillingNum; i++)
                {
                    curDrawablePool.Add(tempDrawablePool[drawOrder[i]]);
                }

                break;
            }

            // The group falls short, so all of it joins and the temporary list is cleared for the
            // next group.
            for(int i=0; i< tempDrawablePool.Count; i++)
            {
                curDrawablePool.Add(tempDrawablePool[i]);
            }
            tempDrawablePool.Clear();

        }

        string str = "### WeeklyRewards - CurPool: ";
        foreach (FM_WeeklyRewardData x in curDrawablePool)
        {
            str += string.Format(" [{0}] /", x.uid);
        }
        Debug.Log(str);

        // The results are the first drawNum entries of a random ordering of the candidates.
        int[] drawClassOrder = CommonMethods.MakeRandomNumberList(curDrawablePool.Count, 0);
        for (int i = 0; i < drawNum; i++)
        {
            resultDrawing.Add(curDrawablePool[drawClassOrder[i]].uid);
        }
        
        // A single draw returns its uid in both positions, which ReDrawWeeklyRewards relies on
        // when one tile slot is unsold.
        if(drawNum<2)
        {
            return (resultDrawing[0], resultDrawing[0]);
        }
        else
        {
            return (resultDrawing[0], resultDrawing[1]);
        }
    }

    //스킬 또는 스텟 
    int DrawWrCompoSkillorStaff()
    {
        bool drawSkill;
        // With no drawable SKILL row, STAFF is chosen outright.
        if (_defaultSkStPools.Count(x => (x.wrType == WrCompoType.SKILL && _innStatFM.CanDrawable(x.uid))) == 0)
        {
            drawSkill = false;
        }
        else
        {
            // The integer Range excludes its upper bound, so 0 to 29 are possible; 10 of those 30
            // values are below 10, giving a one-in-three chance of SKILL.
            drawSkill = UnityEngine.Random.Range(0, 30) < 10;
        }

        if (drawSkill)
        {
            List<FM_WeeklyRewardData> curTypePool = _defaultSkStPools.FindAll(x => x.wrType == WrCompoType.SKILL && _innStatFM.CanDrawable(x.uid));
            // This shortcut gives the same result as Range(0, 1).
            if(curTypePool.Count  == 1)
            {
                return curTypePool[0].uid;
            }
            return curTypePool[UnityEngine.Random.Range(0, curTypePool.Count)].uid;
        }
        else
        {
            List<FM_WeeklyRewardData> curTypePool = _defaultSkStPools.FindAll(x => x.wrType == WrCompoType.STAFF && _innStatFM.CanDrawable(x.uid));
            if (curTypePool.Count == 1)
            {
                return curTypePool[0].uid;
            }
            return curTypePool[UnityEngine.Random.Range(0, curTypePool.Count)].uid;
        }
    }

    void MakeWeeklyRewardPools()
    {
        // Rebuilds both pools from the whole table, so removals made before this call are
        // discarded.
        List<FM_WeeklyRewardData> listData = TableDataManager.Instance.FmWeeklyRewardDatas;

        // Locked rows are excluded; SKILL and STAFF rows share one pool.
        List<FM_WeeklyRewardData> skillPool = listData.FindAll(x => !x.isLocked && (x.wrType == WrCompoType.SKILL || x.wrType == WrCompoType.STAFF));
        // Tile rows must be unlocked and have drawGroup above 0, and they are sorted by drawGroup.
        List<FM_WeeklyRewardData> innTilePool = listData.FindAll(x => !x.isLocked && (x.wrType == WrCompoType.ROOM || x.wrType == WrCompoType.FACIL) && x.drawGroup > 0).OrderBy(x => x.drawGroup).ToList();

        _defaultSkStPools = new List<FM_WeeklyRewardData>();
        // Copied into a new list, so removals from the pool leave the table's list intact.
        foreach (FM_WeeklyRewardData refData in skillPool)
        {
            _defaultSkStPools.Add(refData);
        }

        _defaultInnTilePools = new Dictionary<byte, List<FM_WeeklyRewardData>>();
        _curTotalNormalWrNumber = 0;
        List<byte> tileKeys = new List<byte>();

        // Distinct group keys, in ascending order because the rows were sorted.
        foreach (FM_WeeklyRewardData refData in innTilePool)
        {
            if (!tileKeys.Contains((byte)refData.drawGroup))
            {
                tileKeys.Add((byte)refData.drawGroup);
            }
        }

        // Keys are drawGroup cast to byte, so groups that differ by 256 (for example 1 and 257)
        // land in the same list.
        foreach (byte key in tileKeys)
        {
            List<FM_WeeklyRewardData> curWrPools = innTilePool.FindAll(x => key == (byte)x.drawGroup);
            List<FM_WeeklyRewardData> newListData = new List<FM_WeeklyRewardData>();
            foreach (FM_WeeklyRewardData refData in curWrPools)
            {
                newListData.Add(refData);
            }

            _defaultInnTilePools.Add(key, newListData);
 
            int refDataCount = newListData.Count();
            _curTotalNormalWrNumber += refDataCount;

        }
    }


    /// <summary>
    /// Returns the wrParam1 of slot 2 only when that slot is bought and is a SKILL row; otherwise
    /// returns -1.
    /// </summary>
    public int GetNextSkillUidByRecentlyUpgrade()
    {
        if(!_weeklyRewardsInfos[2].isBought)
        {
            return -1;
        }

        FM_WeeklyRewardData wrData = TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[2].uid);
        if(wrData.wrType != WrCompoType.SKILL)
        {
            return -1;
        }

        return wrData.wrParam1;
    }

    /// <summary>
    /// Four shop entries; the Draw...Pool methods write entry itemType - 1, as index 0, 1 or 2.
    /// </summary>
    FmWispieItemInfo[] _wispieItemInfos = new FmWispieItemInfo[4];
    /// <summary>
    /// The move-skill uid shown at each shop position, with 0 meaning that skill is already
    /// unlocked.
    /// </summary>
    int[] _wispieItemInfos_Skill = new int[4];

    public FmWispieItemInfo[] WispieItemInfos => _wispieItemInfos;
    public int[] WispieItemInfos_Skill => _wispieItemInfos_Skill;

    /// <summary>
    /// Refreshes only the move-skill entries.
    /// </summary>
    public void SetWispieShopItem()
    {
        int curDiff = (int)FM_StageManager.Instance.Difficulty;
        DrawWispieItemInCharacterSkill(curDiff);
    }

    private void DrawWispieItemInCharacterSkill(int curDiff)
    {
        
        string[] referPools = new string[]{ "mSkill_Sara_Promote", "mSkill_Bami_WaitMoment", "mSkill_May_SimplePortal", "mSkill_Butter_Ambush"};
        // A random order of the four names, so each position shows a shuffled skill.
        int[] drawOrder = CommonMethods.MakeRandomNumberList(4);
        _wispieItemInfos_Skill = new int[4];

        for (int i=0; i< _wispieItemInfos_Skill.Length; i++)
        {
            // A skill that exists and is not LOCKED is stored as 0; otherwise the table uid of
            // that skill is stored.
            if(SkillManager.Instance.MoveSkills.Exists(x => x.UName == referPools[drawOrder[i]] && x.State != SkillState.LOCKED))
            {                
                _wispieItemInfos_Skill[i] = 0;
                continue;
            }
            _wispieItemInfos_Skill[i] = TableDataManager.Instance.FindMoveSkillData(referPools[drawOrder[i]]).uid;
        }
    }


    /// <summary>
    /// Looks up the move skill by the uid at itemIndex and returns false if none matches. Otherwise
    /// it unlocks the skill and raises the matching staff; no token check or charge happens here.
    /// </summary>
    public bool TryToBuyWispieHelpItem(int itemIndex)
    {
        MoveSkill refMoveSkill = SkillManager.Instance.MoveSkills.Find(x => x.UID == _wispieItemInfos_Skill[itemIndex]);
        if(refMoveSkill == null)
        {
            Debug.Log(string.Format("Cannot Find TargetSkill - UID {0}", _wispieItemInfos_Skill[itemIndex]));
            return false;
        }

        refMoveSkill.SetUnlockedAndReady();

        IncreaseStaffWithNewSkillByWispieHelp(refMoveSkill.CostType);

        return true;
    }

    /// <summary>
    /// Gives the same bookkeeping as buying a staff slot, but with no charge. The first drawable
    /// STAFF row whose wrParam1 equals the worker type is applied, recorded and removed from the
    /// pool; if no row matches, nothing changes.
    /// </summary>
    void IncreaseStaffWithNewSkillByWispieHelp(CostType refSkillCostType)
    {
        WorkerType workerType = CommonMethods.ConvertCostTypeToWorkerType(refSkillCostType);


        FM_WeeklyRewardData refData = _defaultSkStPools.Find(x => x.wrType == WrCompoType.STAFF && _innStatFM.CanDrawable(x.uid) && x.wrParam1 == (int)workerType);
        if(refData == null)
        {
            Debug.Log("Failed To Find WokrerType");
            return;
        }
        if (!Reflect_IncreaseStaff(refData.wrParam1, refData.wrParam2)) { Debug.Log("Failed To Increase Staff"); return; }

        _innStatFM.RecordUpgrade(refData.uid);
        RemoveWrCompoFromSkStPool(refData);
    }



    /// <summary>
    /// Fills entry 0 and hides it when neither camp has any doubt.
    /// </summary>
    private void DrawWispieItemInDoubtPool(int curDiff)
    {
        int itemType = 1;

        int index = itemType - 1;
        List<FM_WispieItemsData> refMouDoubtPool =
            TableDataManager.Instance.FMWispieItemsDatas.FindAll(x => x.itemType == itemType && x.camp == CampType.SEASIDE).OrderBy(x=> x.uid).ToList();

        List<FM_WispieItemsData> refSeaDoubtPool =
            TableDataManager.Instance.FMWispieItemsDatas.FindAll(x => x.itemType == itemType && x.camp == CampType.MOUNTAIN).OrderBy(x=> x.uid).ToList();

        int conditionMonth = 0;
        int seaDoubt = InnManagerOnStage.Instance.CampStat_Sea.CurDoubt;
        int mouDoubt = InnManagerOnStage.Instance.CampStat_Mou.CurDoubt;

        if (seaDoubt == 0 && mouDoubt == 0)
        {
            _wispieItemInfos[index].isHidden = true;
            _wispieItemInfos[index].itemUid = 0;
            return;
        }

        bool isSeaDraw = false;

        // conditionMonth is 0. When sea doubt exceeds mountain doubt the sea side is chosen;
        // otherwise Range(0, 2) flips a coin. For example, sea 5 and mountain 3 gives sea, while
        // sea 3 and mountain 5 gives a coin flip.
        if (seaDoubt - mouDoubt <= conditionMonth)
        {
            isSeaDraw = UnityEngine.Random.Range(0, 2) == 1 ? true : false;
        }
        else
        {
            isSeaDraw = seaDoubt > mouDoubt ? true : false;
        }

        // When isSeaDraw is true, the lowest-uid row of the SEASIDE-filtered list is used;
        // otherwise the lowest-uid row of the MOUNTAIN-filtered list is used.
        FM_WispieItemsData refWispieDoubt = isSeaDraw ? refMouDoubtPool[0] : refSeaDoubtPool[0];
        _wispieItemInfos[index].isHidden = false;
        _wispieItemInfos[index].itemUid = refWispieDoubt.uid;

    }

    private void DrawWispieItemInExchangePool(int curDiff)
    {
        int itemType = 2;
        int index = itemType - 1;

        int howManyToken = 0;
        if(InnManagerOnStage.Instance.FM_curToken > 3)
        {
            howManyToken = UnityEngine.Random.Range(1, 3);
        }
        
        // The integer Range gives 75 to 89, so the lookup takes the first row of this type with
        // refValue below 100.
        int guessPercent = UnityEngine.Random.Range(75, 90);

        int findUid;

        List<FM_WispieItemsData> typePools = TableDataManager.Instance.FMWispieItemsDatas.FindAll(x => x.itemType == itemType).ToList();

        if(guessPercent == 100)
        {
            findUid = typePools.Find(x => x.refValue == 100).uid;
        }
        else if(guessPercent < 100)
        {
            findUid = typePools.Find(x => x.refValue < 100).uid;
        }
        else
        {
            findUid = typePools.Find(x => x.refValue > 100).uid;
        }

        FM_WispieItemsData refWispieExchange = TableDataManager.Instance.FindFmWispieData(findUid);

        _wispieItemInfos[index].isHidden = false;
        _wispieItemInfos[index].itemUid = refWispieExchange.uid;
    }

    /// <summary>
    /// Fills entry 2 by picking a worker type in proportion to its missing AP. For example, SARA
    /// missing 2 and one other type missing 1 gives SARA a 2-in-3 chance; with nothing missing, the
    /// entry is hidden.
    /// </summary>
    private void DrawWispieItemInWorkerPool(int curDiff)
    {
        int itemType = 3;
        int index = itemType - 1;

        List<WorkerType> getTypesToAdd = new List<WorkerType>();
        for (WorkerType i = WorkerType.SARA; i <= WorkerType.VILLAGE; i++)
        {
            Worker refWorker = WorkerManager.Instance.FindStaff(i);
            int getAddPoint = refWorker.MaxAP - refWorker.CurAP;

            if(getAddPoint > 0)
            {
                for (int j = 0; j < getAddPoint; j++)
                {
                    getTypesToAdd.Add(i);
                }
            }   
        }
        if(getTypesToAdd.Count == 0)
        {
            _wispieItemInfos[index].isHidden = true;
            _wispieItemInfos[index].itemUid = 0;
            return;
        }
        
        WorkerType targetWorkerType = getTypesToAdd[UnityEngine.Random.Range(0, getTypesToAdd.Count)];

        List<FM_WispieItemsData> refWispieData = TableDataManager.Instance.FMWispieItemsDatas.FindAll(x => x.itemType == itemType);
        FM_WispieItemsData refSearchData = TableDataManager.Instance.FMWispieItemsDatas.Find(x => x.itemType == itemType && x.refValue == (int)targetWorkerType);
        // With no matching table row, the entry keeps its previous contents.
        if(refSearchData == null)
        {
            Debug.Log("Failed to find wispieItemData");
            return;
        }

        _wispieItemInfos[index].isHidden = false;
        _wispieItemInfos[index].itemUid = refSearchData.uid;
    }

    public bool OldTryToBuyWispieHelpItem(int itemIndex)
    {
        return false;
    }

    bool Reflect_ExchangeTokenToGold(int value)
    {
        // The gold is added under the INN camp.
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(value, CampType.INN, true);
        return true;
    }

    bool Reflect_RecoverStaffAP(int intWorkerType, int value)
    {
        return WorkerManager.Instance.RecoverStaffsActionPoint(intWorkerType, value);
    }

    public bool HasEnoughTokenOnWispieHelpItem(int itemIndex)
    {
        return true;
    }

    /// <summary>
    /// Counts every row left in the tile pools, drawable or not, against the three offer slots.
    /// </summary>
    private bool HasEnoughNormalRewards
    {
        get
        {
            return _defaultInnTilePools.Values.Sum(list => list.Count) >= _wrCompoNum;
        }
    }

    /// <summary>
    /// True when either camp's doubt state is ALERT or later in the DoubtState enum.
    /// </summary>
    private bool NeedsDoubtPool
    {
        get
        {
            return (InnManagerOnStage.Instance.CampStat_Mou.CurDoubtState >= DoubtState.ALERT || InnManagerOnStage.Instance.CampStat_Sea.CurDoubtState >= DoubtState.ALERT);
        }
    }

    private string DecodeWrCompoType(FM_WeeklyRewardData refData)
    {
        return null;
    }

    public void ShowDebugLogTest_DrawWeeklyReward()
    {

    }
}

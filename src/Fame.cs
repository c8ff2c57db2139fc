/*
 * Tracks one camp's fame as a tier plus a progress value within that tier, together with the set
 * of fame bonuses that fame has unlocked. The constructor loads the camp's bonus rows and marks
 * each bonus locked, and Init then sets the tier and value from outside and rebuilds every unlock
 * flag. During a stage, AddFame moves the value, TryToUpgradeFameTier turns a full tier into the
 * next one, and TryToUnlockFameBonus flips flags and fires immediate effects. The getters read the
 * same flag dictionary and bonus list to return the strongest unlocked bonus of each type for
 * spawning, battle, facilities and tips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.Rendering.DebugUI;

public class Fame
{
    private CampType _camp;

    private int _curFameValueSum = 0;  //Tier + Value 합산 값
    /// <summary>
    /// Sums the thresholds of every tier below the current one and adds the in-tier value. For
    /// example, thresholds 100 and 200 with tier 2 and value 50 give 100 + 200 + 50 = 350. The loop
    /// also stops at the table length.
    /// </summary>
    public int CurFameValueSum { get {
            int iSum = 0;
            for(int i = 0; i < DIConstants.MaxFameTable.Length; i++)
            {
                if (i >= (int)_curFameTier)
                    break;

                iSum += DIConstants.MaxFameTable[i];
            }
            return iSum + _curFameValue;
        } }

    private int _curFameValue = 0;
    public int CurFameValue { get { return _curFameValue; } }

    private FameTier _curFameTier;
    public FameTier CurFameTier { get { return _curFameTier; } }

    public Fame(CampType camp) { _camp = camp; MakeFameBonusTableAndUnlockInfos(camp); }


    //명성
    private List<FameBonus>             _allFameBonuses         = null;
    /// <summary>
    /// The list and the dictionary are filled together in the constructor, one entry per table row.
    /// A UID lookup that misses is logged or treated as locked.
    /// </summary>
    private Dictionary<int, bool>       _fameBonusUnlockInfos   = null; //명성 보너스 UID, 해금되었는지(bool)

    private void Init(int curFame, int sumFame, sbyte intFameTier)
    {
        _curFameTier = (FameTier)intFameTier;

        if(curFame == 0 && sumFame != 0)
        {
            Debug.Log("명성 마이그레이션 필요");
            _curFameValue = curFame;
            _curFameValueSum = sumFame;
            return;
        }

        _curFameValue = curFame;
        _curFameValueSum = sumFame;
    }

    /// <summary>
    /// The sbyte is cast straight to FameTier and later used as an index into MaxFameTable. At the
    /// lobby only a single tier upgrade is tried, so a value worth two tiers promotes once per
    /// call. The unlock flags are then rebuilt from tier and value alone, and that rebuild runs no
    /// immediate effects.
    /// </summary>
    public void Init(int curFame, sbyte intFameTier, bool isAtLobby)
    {
        _curFameTier = (FameTier)intFameTier;
        _curFameValue = curFame;

        if (isAtLobby)
        {
            Debug.Log(string.Format("*** [Fame] Init At Lobby - {0} / {1} / {2}", _camp, _curFameTier, _curFameValue));
            TryToUpgradeFameTier();
        }

        InitUnlockInfosAllFameBonus(_curFameTier, _curFameValue);
    }


    public int AddDirectlyFame(int variable)
    {
        return AddFame(variable); //아직은 즉시 반영
    }

    /// <summary>
    /// 명성 추가하고, 해금한 보너스 즉시발동 체크하기위해
    /// 방문객 수 관련 경우, -> 방문객 늘림
    /// </summary>
    /// <returns></returns>
    public int AddFame(int variable)
    {
        // Outside the stage view the fame is left unchanged and the current value is returned.
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            Debug.Log("Only On Stage");
            return _curFameValue;
        }

        int iValue = _curFameValue + variable;
        int min = 0; // 최소값 : 명성의 시작 값
        // The value is clamped to between 0 and 110% of the current tier's threshold, so the
        // overflow can carry into the next tier. For example, a threshold of 100 gives max 110,
        // and 95 + 30 becomes 110, not 125. The tier is not changed here.
        int max = Mathf.RoundToInt(DIConstants.MaxFameTable[(int)_curFameTier]* 1.1f);
        iValue = Math.Min(Math.Max(iValue, min), max);

        _curFameValue = iValue;
        Debug.Log(string.Format("*** [Fame] Add: {0} / {1} ({2})", _camp, _curFameValue, variable));

        return _curFameValue;
    }

    /// <summary>
    /// 추가해둔 명성 값이 충분한 경우, 티어 오르는 처리하기위해
    /// </summary>
    /// <returns></returns>
    public bool TryToUpgradeFameTier()
    {
        // The current tier's threshold is both the condition for upgrading and the amount consumed
        // by it.
        int criticalValue = DIConstants.MaxFameTable[(int)_curFameTier];
        if (_curFameValue < criticalValue)
        {
            Debug.Log(string.Format("*** [Fame] Not Enough Fame Value To Upgrade Tier - {0} / {1}", _camp, _curFameTier));
            return false;
        }

        // At or above the theme's tier limit the value stays at or above the threshold, so
        // IsMoreMaxOnThisTier stays true.
        if (_curFameTier >= CommonMethods.GetTierLimitAtThisTheme)
        {
            Debug.Log(string.Format("*** [Fame] Already On Max Fame Tier - {0} / {1}", _camp, _curFameTier));
            return false;
        }


        Debug.Log(string.Format("*** [Fame] Upgrade Tier - {0} / {1} To {2} / overValue {3}", _camp, _curFameTier, _curFameTier+1, _curFameValue - criticalValue));
        // The leftover carries over: threshold 100 and value 108 become the next tier with value
        // 8. Unlocking runs after both changes, so it checks the new tier's bonuses against the
        // leftover value.
        _curFameTier++;
        _curFameValue -= criticalValue;
        TryToUnlockFameBonus();
        return true;
    }

    public bool IsMoreMaxOnThisTier { get { return _curFameValue >= DIConstants.MaxFameTable[(int)_curFameTier]; } }

    #region FameBonus
    /// <summary>
    /// Each flag starts false and is set later by Init or TryToUnlockFameBonus. A repeated UID in
    /// the rows would make Dictionary.Add throw.
    /// </summary>
    private void MakeFameBonusTableAndUnlockInfos(CampType camp) //명성 보너스 해금 정보 만들기
    {
        _allFameBonuses = new List<FameBonus>();
        _fameBonusUnlockInfos = new Dictionary<int, bool>();

        List<FameBonusData> fBonusDatas = TableDataManager.Instance.GetFameBonusDatas(camp);

        foreach (FameBonusData data in fBonusDatas)
        {
            _allFameBonuses.Add(new FameBonus(data.uid));
            _fameBonusUnlockInfos.Add(data.uid, false);
        }
    }
    /// <summary>
    /// 명성 보너스 해금할 수 있으면 해금시키기 (unlock 정보 Data만 업데이트 하는거라, UI는 따로 또 해줘야함)
    /// </summary>
    public bool TryToUnlockFameBonus()
    {
        bool wasEffective = false;

        // Only bonuses of exactly the current tier are considered here. Bonuses of lower tiers are
        // expected to have been unlocked already by earlier upgrades or by Init.
        List<FameBonus> allConditionMatchedFameBonuses = _allFameBonuses.FindAll(x => x.RefFameTier == _curFameTier && x.FameCritValue <= _curFameValue);
        if (allConditionMatchedFameBonuses == null || allConditionMatchedFameBonuses.Count == 0)
            return wasEffective;

            foreach (FameBonus bonus in allConditionMatchedFameBonuses)
            {
                bool isUnlocked = false; ;
                if (_fameBonusUnlockInfos.TryGetValue(bonus.UID, out isUnlocked))
                {
                    if (!isUnlocked)
                    {
                        // The flag is set before the immediate effect runs, so through this path
                        // each bonus fires at most once, even across repeated calls.
                        _fameBonusUnlockInfos[bonus.UID] = true;
                        bool IsDirectlyBonus = bonus.TryToDirectlyExecuteBonus(); //즉시발동 하는 명성 보너스인지 결과 반환

                        Debug.Log(string.Format("*** [FameBonus] Unlock: {0} / ({1}){2} - {3} (즉시 발동 {4})", _camp, bonus.UID, bonus.L10N_Name, _fameBonusUnlockInfos[bonus.UID], IsDirectlyBonus));
                        wasEffective = true;
                }
            }
                else
                {
                    Debug.Log(string.Format("Cannot Find Unlock Infos Of Fame Bonus - {0}", bonus.UID));
                }
            }

        return wasEffective;
    }

    /// <summary>
    /// 모든 명성 보너스들에 대한 unlock체크를 해준다 (Host가 명성 정보를 보내줘서 세팅할 때 한번씩 이 함수로 unlock 정보 맞춰줘야함)
    /// </summary>
    private void InitUnlockInfosAllFameBonus(FameTier curFameTier, int curFameValue)
    {
        // The keys are copied to a list because assigning into the dictionary while enumerating
        // its key collection would invalidate the enumerator.
        foreach (int dictKey in _fameBonusUnlockInfos.Keys.ToList()) //for문 중에 dictionary 변경해주고 싶어서 key를 List로 하나씩 다 빼서 써주는 것
        {
            FameBonus bonus = _allFameBonuses.Find(x => x.UID == dictKey);

            if (bonus == null)
            {
                Debug.Log(string.Format("Cannot Find Fame Bonus For Init - {0}", dictKey));
                continue;
            }

            // Every flag is overwritten, so bonuses are relocked too when the incoming tier or
            // value is lower.
            _fameBonusUnlockInfos[dictKey] = bonus.HasEnoughFameTierAndValue(curFameTier, curFameValue);
        }
    }

    //스폰 단위
    public (sbyte, sbyte) GetBaseDataForSpawnVisitor //ref credit, ref doubt, 획득한 명성 merit bonus의 Cal 기본값
    {
        get
        {
            sbyte sbyteRefCredit = 0, sbyteRefDoubt = 0;
            // Among unlocked VISITOR bonuses at or below the current tier, the highest UID wins
            // rather than the last one in list order, so unlocked UIDs 3, 4 and 5 yield the params
            // of 5. Because lastUid starts at 0, a UID of 0 or less is never picked. With none
            // unlocked it returns (0, 0), and the third param is dropped.
            int lastUid = 0; //명성보너스 테이블 데이터는 테이블 uid에 따라 수치가 drop되지 않는 구성이기 때문에(3 4 5 , 9 10 11) 확정을 한번 더 두기 위해

            List<FameBonus> visitorTypeFameBonuses = _allFameBonuses.FindAll(x => x.FBonusType == FameBonusType.VISITOR && x.RefFameTier <= _curFameTier);
            foreach (FameBonus bonus in visitorTypeFameBonuses)
            {
                bool isUnlocked = false;
                if (_fameBonusUnlockInfos.TryGetValue(bonus.UID, out isUnlocked))
                {
                    if (isUnlocked)
                    {
                        if (lastUid < bonus.UID)
                        {
                            lastUid = bonus.UID;
                            (sbyte, sbyte, sbyte) tuple = bonus.GetParamsOnVisitorType;
                            sbyteRefCredit = tuple.Item1; sbyteRefDoubt = tuple.Item2;
                        }
                    }
                }
            }
            return (sbyteRefCredit, sbyteRefDoubt);
        }
    }

    /// <summary>
    /// Uses the same highest-UID selection over DOUBT_MAX bonuses, then treats the param as a
    /// percentage of DefaultDoubtMAX. For example, a default of 20 and a param of 50 give
    /// RoundToInt(20 * 50 * 0.01) = 10, and no unlocked bonus gives 0.
    /// </summary>
    public int GetBonusDoubtMaxValue
    {
        get
        {
            sbyte sbyteDoubtMaxParam = 0;
            int lastUid = 0;

            List<FameBonus> doubtMaxTypeFameBonuses = _allFameBonuses.FindAll(x => x.FBonusType == FameBonusType.DOUBT_MAX && x.RefFameTier <= _curFameTier);
            foreach (FameBonus bonus in doubtMaxTypeFameBonuses)
            {
                bool isUnlocked = false;
                if (_fameBonusUnlockInfos.TryGetValue(bonus.UID, out isUnlocked))
                {
                    if (isUnlocked)
                    {
                        if (lastUid < bonus.UID)
                        {
                            lastUid = bonus.UID;
                            sbyteDoubtMaxParam = bonus.GetParamOnDoutbMaxType;
                        }
                    }
                }
            }
            return Mathf.RoundToInt(DIConstants.DefaultDoubtMAX * sbyteDoubtMaxParam * 0.01f);
        }
    }

    //전투 단위
    public sbyte GetBattleSupportBonusLevel
    {
        get
        {
            // The highest-UID unlocked BT_SUP_FX bonus at or below the current tier supplies the
            // level, or 0 if there is none.
            sbyte sbyteBtSupFxParam = 0;
            int lastUid = 0;

            List<FameBonus> btSupFxTypeFameBonus = _allFameBonuses.FindAll(x => x.FBonusType == FameBonusType.BT_SUP_FX && x.RefFameTier <= _curFameTier);
            foreach (FameBonus bonus in btSupFxTypeFameBonus)
            {
                bool isUnlocked = false;
                if (_fameBonusUnlockInfos.TryGetValue(bonus.UID, out isUnlocked))
                {
                    if (isUnlocked)
                    {
                        if(lastUid < bonus.UID)
                        {
                            lastUid = bonus.UID;
                            sbyteBtSupFxParam = bonus.GetParamOnBtSupFxType;
                        }
                    }
                }
            }
            return sbyteBtSupFxParam;
        }
    }

    /// <summary>
    /// Find checks only the first bonus in table order that matches the facility type, not the one
    /// with the highest UID. It returns (false, -1, -1) when there is no match, the match is
    /// locked, or it has no flag; otherwise it returns (true, paramB, paramC).
    /// </summary>
    public (bool, sbyte, sbyte) GetMoreChargeInfosOnFacil(sbyte sbytefacilType)
    {
        //시설 type (분류, 시설이진값)
        FameBonus matchedFBonus = _allFameBonuses.Find(x => x.RefFameTier <= _curFameTier && x.IsFacilBonusTypeAndMatchedFacilType(sbytefacilType));
        if (matchedFBonus == null)
            return (false, -1, -1);

        bool isUnlocked = false;
        if (_fameBonusUnlockInfos.TryGetValue(matchedFBonus.UID, out isUnlocked))
        {
            if (!isUnlocked)
                return (false, -1, -1);
        }
        else
            return (false, -1, -1);

        (sbyte, sbyte) tuple = matchedFBonus.GetParamsOnFacilBonusType;
        return (true, tuple.Item1, tuple.Item2);
    }

    public sbyte GetDoubleTipRatio
    {
        get
        {
            // Uses the same highest-UID rule for DOUBLE_TIP and returns 0 when none is unlocked.
            sbyte sbyteDoubleTipParam = 0;
            int lastUid = 0;

            List<FameBonus> balanceTypeFameBonus = _allFameBonuses.FindAll(x => x.FBonusType == FameBonusType.DOUBLE_TIP && x.RefFameTier <= _curFameTier);
            foreach (FameBonus bonus in balanceTypeFameBonus)
            {
                bool isUnlocked = false;
                if (_fameBonusUnlockInfos.TryGetValue(bonus.UID, out isUnlocked))
                {
                    if (isUnlocked)
                    {
                        if(lastUid < bonus.UID)
                        {
                            lastUid = bonus.UID;
                            sbyteDoubleTipParam = bonus.GetParamOnDoubleTip;
                        }
                    }
                }
            }
            return sbyteDoubleTipParam;
        }
    }

    public bool HasIncTipRatio
    {
        get
        {
            // Only the first INC_TIP_RATIO bonus in list order at or below the current tier is
            // examined, and its flag alone decides the result.
            FameBonus unlockedBonus = _allFameBonuses.Find(x => x.RefFameTier <= _curFameTier && x.FBonusType == FameBonusType.INC_TIP_RATIO);
            if (unlockedBonus == null)
                return false;

            bool isUnlocked = false;
            if (_fameBonusUnlockInfos.TryGetValue(unlockedBonus.UID, out isUnlocked))
            {
                if (!isUnlocked)
                    return false;

                return true;
            }

            return false;
        }
    }

    public sbyte GetDecDoubtBonusValue
    {
        get
        {
            // Uses the same first-match rule for R_DOUBT_BONUS, returning its paramA when unlocked
            // and 0 otherwise.
            FameBonus unlockedBonus = _allFameBonuses.Find(x => x.RefFameTier <= _curFameTier && x.FBonusType == FameBonusType.R_DOUBT_BONUS);
            if (unlockedBonus == null)
                return 0;

            bool isUnlocked = false;
            if (_fameBonusUnlockInfos.TryGetValue(unlockedBonus.UID, out isUnlocked))
            {
                if (!isUnlocked)
                    return 0;
                
                return unlockedBonus.GetParamOnDoubtBonusType;
            }

            return 0;
        }
    }

    #endregion

    public List<FameBonus> GetFameBonusesOnTier(FameTier targetTier)
    {
        // Returns every bonus of that tier whatever its unlock state.
        return _allFameBonuses.FindAll(x => x.RefFameTier == targetTier);
    }

    public List<FameBonus> GetFameBonusesOnTier(sbyte sbyteTargetTier)
    {
        // This overload casts each bonus's tier to sbyte before comparing, matching the sbyte form
        // in which Init receives tiers.
        return _allFameBonuses.FindAll(x => (sbyte)x.RefFameTier == sbyteTargetTier);
    }
}

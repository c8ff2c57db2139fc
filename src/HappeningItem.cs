/*
 * Models one selectable choice inside a happening case, built either from table data or from a
 * save record, and drives it through a state lifecycle. SetReady makes it NORMAL. Reserve parses
 * the duration, deposits up to four costs and marks it RESERVED, and CancelReserved refunds them.
 * FirmUpUsing rolls which effect set applies and moves it to IN_PROGRESS. WrapUp counts down turns
 * until RESULT, and Result runs the chosen effects and ends in DONE. ExecuteHpnItemByForce skips
 * the countdown entirely.
 */
using System;
using UnityEngine;

public class HappeningItem
{
    private protected int _uid;
    private protected string _uName;
    private protected CampType _campType;
    /// <summary>
    /// Four cost slots as type/value pairs, read by index 1 to 4 through SelectCostTypeAndValue; a
    /// GOLD_BYFAME table cost is stored here already converted to GOLD.
    /// </summary>
    CostType _costType1;
    int _costValue1;
    CostType _costType2;
    int _costValue2;
    CostType _costType3;
    int _costValue3;
    CostType _costType4;
    int _costValue4;
    AbilityType _needsAbilType;
    int _abilLvCope;
    int _abilLvBonus;
    bool _needTrip;
    /// <summary>
    /// Threshold for the result roll in FirmUpUsing: a roll of 0–99 below it keeps the primary
    /// result. Any value of 100 or more disables result B altogether (see HasResultB).
    /// </summary>
    sbyte _wtOccurO;
    private protected HappeningEffect[] _hpnEffects;
    /// <summary>
    /// Alternative effect set used instead of _hpnEffects only when result B was rolled; either
    /// array may hold null slots for effect names the table lookup did not find.
    /// </summary>
    HappeningEffect[] _hpnEffectsB;
    HappeningEffect _bonusHpnEffect;
    string _strDuration;
    string _strButtonTitle;
    string _strResultDesc;
    string _resultEventUName;
    string _resultEventUNameB;
    bool _isNoResult;
    /// <summary>
    /// Both stay zero until Reserve; _remainedTurn is then counted down by WrapUp and can be cut
    /// short by ChangeRemainTurnToZero.
    /// </summary>
    int _duration;
    int _remainedTurn;
    protected HappeningCase _parentHpnCase;
    protected HpnItemState _state;
    /// <summary>
    /// Set by the roll in FirmUpUsing or restored from a save; a fresh Init never touches it, so it
    /// keeps its default of false.
    /// </summary>
    bool _isResultB;
    public int UID => _uid;
    public string UName => _uName;
    public CampType CampType => _campType;
    public CostType CostType1 => _costType1;
    public int CostValue1 => _costValue1;
    public CostType CostType2 => _costType2;
    public int CostValue2 => _costValue2;
    public CostType CostType3 => _costType3;
    public int CostValue3 => _costValue3;
    public CostType CostType4 => _costType4;
    public int CostValue4 => _costValue4;
    public AbilityType NeedsAbilType => _needsAbilType;
    public int AbilLvCope => _abilLvCope;
    public int AbilLvBonus => _abilLvBonus;
    public bool NeedTrip => _needTrip;

    /// <summary>
    /// Falls back to the primary set whenever no B result is possible, so a stale _isResultB cannot
    /// select _hpnEffectsB on an item with a threshold of 100 or more.
    /// </summary>
    public HappeningEffect[] HpnEffects =>
        (HasResultB == false || _isResultB == false) ? _hpnEffects : _hpnEffectsB;

    public HappeningEffect BonusHpnEffect => _bonusHpnEffect;
    public string StrDuration => _strDuration;
    public string L10N_ButtonTitle => Localization.Get(_strButtonTitle);

    /// <summary>
    /// When a B result is possible, the key gets a suffix: for key "X", the primary result reads
    /// "X1" and result B reads "X2". Without a B result, the plain key "X" is used.
    /// </summary>
    public string L10N_ResultDesc
    {
        get
        {
            if (HasResultB)
            {
                if (_isResultB == false)
                    return Localization.Get(_strResultDesc + "1");
                else
                    return Localization.Get(_strResultDesc + "2");
            }

            return Localization.Get(_strResultDesc);
        }
    }

    public HappeningCase ParentHpnCase => _parentHpnCase;
    public HpnItemState State => _state;
    public int Duration => _duration;
    public int RemainTurn => _remainedTurn;
    /// <summary>
    /// Same selection rule as HpnEffects, so the event name always matches the effect set that
    /// runs.
    /// </summary>
    public string ResultEventUName => (HasResultB == false || _isResultB == false) ? _resultEventUName : _resultEventUNameB;
    public bool IsNoResult => _isNoResult;
    public bool IsResultB => _isResultB;

    #region Init
    /// <summary>
    /// Fresh setup from table data: the item starts undrawn, with no duration and no turns left
    /// until Reserve fills them in.
    /// </summary>
    public void Init(HappeningCase parentHpnCase, HappeningItemData baseData)
    {
        _parentHpnCase = parentHpnCase;
        CommonInit(baseData);
        _state = HpnItemState.NOT_DRAW;
        _duration = 0;
        _remainedTurn = 0;
    }
    /// <summary>
    /// Looks the table row up again by the saved name, so every static field comes from current
    /// table data and only the runtime state is taken from the save. If the lookup fails, it logs
    /// and returns, leaving every field at its default, including a null parent case.
    /// </summary>
    public void Init(HappeningCase parentHpnCase, SaveInfo_HpnItem saveData)
    {
        //JSON에서 만들어진 SaveData는 enum값을 int형으로 받음,주의.

        HappeningItemData baseData = TableDataManager.Instance.FindHappeningItemData(saveData.uName);

        if (baseData == null)
        {
            Debug.Log("Error: Invalid SaveData - hpnItemInfo");
            return;
        }

        CommonInit(baseData);
        _parentHpnCase = parentHpnCase;
        _state = (HpnItemState)saveData.hpnItemState;
        _duration = saveData.duration;
        _remainedTurn = saveData.remainedTurn;
        _isResultB = saveData.isResultB;
    }
    /// <summary>
    /// Copies static table values and builds all three effect groups; each created effect is given
    /// this item in its Init call.
    /// </summary>
    void CommonInit(HappeningItemData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        InitCostTypeAndValue(baseData);
        _needsAbilType = baseData.needsAbilType;
        _abilLvCope = baseData.abilLvCope;
        _abilLvBonus = baseData.abilLvBonus;
        _needTrip = baseData.needTrip;
        _strDuration = baseData.duration;
        _strButtonTitle = baseData.strChoice;
        _strResultDesc = baseData.strResult;
        _wtOccurO = baseData.wtOccurO;
        _resultEventUName = baseData.resultEvent;
        _resultEventUNameB = baseData.resultEventB;
        _isNoResult = baseData.isNoResult;
        _hpnEffects = FindHpnEffectsFromString(baseData.hpnEffects);
        _hpnEffectsB = FindHpnEffectsFromString(baseData.hpnEffectsB);
        _bonusHpnEffect = FindHpnEffectFromString(baseData.bonusHpnEffect);
    }

    /// <summary>
    /// Each slot is converted on its own. For example, table slots (GOLD_BYFAME, 5) and (FAME, 3)
    /// become (GOLD, fame-derived value) and (FAME, 3).
    /// </summary>
    void InitCostTypeAndValue(HappeningItemData baseData)
    {
        int intCamp = (int)baseData.campType;

        if (baseData.costType1 == CostType.GOLD_BYFAME)
        {
            _costType1 = CostType.GOLD;
            _costValue1 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue1);
        }
        else
        {
            _costType1 = baseData.costType1;
            _costValue1 = baseData.costValue1;
        }

        if (baseData.costType2 == CostType.GOLD_BYFAME)
        {
            _costType2 = CostType.GOLD;
            _costValue2 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue2);
        }
        else
        {
            _costType2 = baseData.costType2;
            _costValue2 = baseData.costValue2;
        }

        if (baseData.costType3 == CostType.GOLD_BYFAME)
        {
            _costType3 = CostType.GOLD;
            _costValue3 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue3);
        }
        else
        {
            _costType3 = baseData.costType3;
            _costValue3 = baseData.costValue3;
        }

        if (baseData.costType4 == CostType.GOLD_BYFAME)
        {
            _costType4 = CostType.GOLD;
            _costValue4 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue4);
        }
        else
        {
            _costType4 = baseData.costType4;
            _costValue4 = baseData.costValue4;
        }
    }

    /// <summary>
    /// The table value is returned only as a fallback when the camp is neither sea nor mountain.
    /// Otherwise the cost ignores refValue and comes from that camp's current fame tier: the tier's
    /// table entry is negated and multiplied by ReferCostPerDoubt. For instance, an entry of -2
    /// with a per-unit cost of 50 yields 100.
    /// </summary>
    int FixGoldCostForVolunteerReg(int intCamp, int refValue)
    {
        FameTier curFameTier;
        if (intCamp == (int)(CampType.SEA))
            curFameTier = (InnManagerOnStage.Instance.CampStat_Sea).CurFameTier;
        else if (intCamp == (int)(CampType.MOUNTAIN))
            curFameTier = (InnManagerOnStage.Instance.CampStat_Mou).CurFameTier;
        else
        {
            Debug.Log("Error - Invalid HpnItemValue(Volunteer-Cost-CAMP)");
            return refValue;
        }
        int decDoubt = DIConstants.DecDoubt_VolunteerRegDoubt[(int)curFameTier];
        return decDoubt * -1 * (DIConstants.ReferCostPerDoubt);
    }

    /// <summary>
    /// Returns null for a null or empty string. Otherwise the array has one slot per
    /// separator-delimited token, and a token with no matching table row leaves its slot null
    /// rather than shrinking the array.
    /// </summary>
    private protected HappeningEffect[] FindHpnEffectsFromString(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        string[] temp = value.Split(DIConstants.SeparatorChar);

        HappeningEffect[] arrResult = new HappeningEffect[temp.Length];

        for (int i = 0; i < temp.Length; i++)
        {
            HappeningEffectData hpnEffectData = TableDataManager.Instance.FindHappeningEffectData(temp[i]);
            if (hpnEffectData != null)
            {
                HappeningEffect hpnEffect = CreateHpnEffect(hpnEffectData.hpnEffectType);
                hpnEffect.Init(this, hpnEffectData);
                arrResult[i] = hpnEffect;
            }
        }
        return arrResult;
    }

    /// <summary>
    /// Single-name variant; yields null both for an empty name and for a name with no table row.
    /// </summary>
    private protected HappeningEffect FindHpnEffectFromString(string dataUName)
    {
        if (string.IsNullOrEmpty(dataUName))
            return null;

        HappeningEffectData hpnEffectData = TableDataManager.Instance.FindHappeningEffectData(dataUName);

        if (hpnEffectData == null)
            return null;

        HappeningEffect hpnEffect = CreateHpnEffect(hpnEffectData.hpnEffectType);
        hpnEffect.Init(this, hpnEffectData);
        return hpnEffect;
    }

    /// <summary>
    /// Several effect types share one implementation class, which tells them apart from its data;
    /// any type not listed gets a plain HappeningEffect.
    /// </summary>
    private protected HappeningEffect CreateHpnEffect(HpnEffectType hpnEffectType)
    {
        switch (hpnEffectType)
        {
            case HpnEffectType.DRAW_HPN:
                return new HpnEffect_DrawHpnCase();
            case HpnEffectType.DOUBT:
            case HpnEffectType.DOUBT_DC_CAMP:
            case HpnEffectType.DOUBT_FT:
                return new HpnEffect_DoubtValue();
            case HpnEffectType.SET_MSE:
                return new HpnEffect_SetMSE();
            case HpnEffectType.GOLD:
            case HpnEffectType.GOLD_DC:
                return new HpnEffect_Gold();
            case HpnEffectType.FAME:
                return new HpnEffect_Fame();
            case HpnEffectType.ABILEXP_OPER:
            case HpnEffectType.ABILEXP_SERV:
            case HpnEffectType.ABILEXP_FOOD:
                return new HpnEffect_AbilExp();
            case HpnEffectType.INC_VISITOR:
                return new HpnEffect_IncVisitor();
            case HpnEffectType.CLOSE_FACILITY:
                return new HpnEffect_CloseFacility();
            case HpnEffectType.OPEN_FACILITY:
                return new HpnEffect_CloseFacility(); //OPEN도 close와 같은 클래스 사
            case HpnEffectType.NOT_USE_FACIL:
                return new HpnEffect_NotUseFacil();
            case HpnEffectType.UNSTABLE_PORTAL:
                return new HpnEffect_UnstablePortal();
            case HpnEffectType.SET_MS:
                return new HpnEffect_SetSkillM();
            case HpnEffectType.SPAWN:
                return new HpnEffect_Spawn();
            case HpnEffectType.CLOSE_INN:
            case HpnEffectType.SUPFX_ADD_INN:
            case HpnEffectType.SUPFX_DEL_INN:
                return new HpnEffect_SupFxOnInn();
            case HpnEffectType.RESET_BTCOUNT:
                return new HpnEffect_ResetBtCount();
            case HpnEffectType.TOKEN_ALL:
            case HpnEffectType.TOKEN_MOU:
            case HpnEffectType.TOKEN_SEA:
                return new HpnEffect_Token();
            case HpnEffectType.ADV_FAVOR:
                return new HpnEffect_AdvFavor();
            case HpnEffectType.ADV_GIFT:
                return new HpnEffect_AdvGift();
            case HpnEffectType.CANCEL_REGHPN:
                return new HpnEffect_CancelRegHpn();
            default:
                return new HappeningEffect();
        }
    }
    #endregion

    #region Force - Execute
    /// <summary>
    /// Deposits costs with DIRECT_FIRMUP and runs the effects at once, in any current state.
    /// RecordUnitHpnDone is not called on this path.
    /// </summary>
    public void ExecuteHpnItemByForce()
    {
        DepositCost(HpnEnforceType.DIRECT_FIRMUP);
        ExecuteHpnEffects(); //즉시확정된 HpnItem은 Result()를 경유하지 아니함
        _state = HpnItemState.DONE; //종료
    }
    #endregion


    /// <summary>
    /// Moves the item into the selectable state; nothing here checks the previous state.
    /// </summary>
    public void SetReady()
    {
        _state = HpnItemState.NORMAL;
    }

    /// <summary>
    /// Checks slots 1 to 4 in order and reports the type of the first slot that cannot be afforded,
    /// or (true, NONE) if all pass. The first sibling in the parent's HpnWhenCoped that is RESERVED
    /// has its cost of the same type subtracted, because switching to this item would release it.
    /// For example, if this item needs 30 gold and the reserved sibling holds 20, only 10 is
    /// checked. If no sibling is reserved, the deduction stays 0.
    /// </summary>
    public (bool, CostType) HasEnoughCostForCheckCostAtHpnCase //checkcost at hpnCase
    {
        get
        {
            int deductInfoValue = 0;

            for (int i = 1; i < 5; i++)
            {
                (CostType costType, int costValue) = SelectCostTypeAndValue(i);

                //이하 - 이 항목(HappeningItem)을 마우스 엔터했을 때 예약중인 다른 항목을 고려하는 Deduct 보정값
                HappeningItem otherResItem = Array.Find(_parentHpnCase.HpnWhenCoped, x => x.State == HpnItemState.RESERVED);
                if (otherResItem != null)
                    deductInfoValue = otherResItem.GetTargetCostValue(costType);

                if (CommonMethods.HasEnoughCost(costType, (costValue - deductInfoValue), _campType) != true)
                    return (false, costType);
            }

            return (true, CostType.NONE);
        }
    }


    /// <summary>
    /// Worker-type costs reserve the worker for slot i and refresh the timeline and skill-card UI.
    /// Gold, fame and doubt are deposited against this item's camp. enforceType only reaches the
    /// worker reservation. The GOLD_BYFAME branch only logs, since InitCostTypeAndValue already
    /// converted such slots to GOLD.
    /// </summary>
    void DepositCost(HpnEnforceType enforceType = HpnEnforceType.NOT_ENFORCE) // 비용차감 - 소환
    {
        for (int i = 1; i < 5; i++)
        {
            (CostType costType, int costValue) = SelectCostTypeAndValue(i);

            CampStatOnStage stageIM;
            if (_campType != CampType.MOUNTAIN)
                stageIM = InnManagerOnStage.Instance.CampStat_Sea;
            else
                stageIM = InnManagerOnStage.Instance.CampStat_Mou;

            switch (costType)
            {
                case CostType.WISPIE:
                case CostType.SARA:
                case CostType.BUTTER:
                case CostType.BAMI:
                case CostType.MAY:
                    WorkerManager.Instance.ReserveWorkerForHpnItem(this, i, enforceType);
                    StageView.Instance.uiTimelineTable.SelectEvents(this);
                    StageView.Instance.uiTimelineTable.ReserveEvents(this);

                    //SlotUI 갱신
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    break;
                case CostType.GOLD:
                    InnManagerOnStage.Instance.DepositHpnCostGold(costValue, _campType);
                    break;
                case CostType.GOLD_BYFAME:
                    //돈음슴
                    Debug.Log("비용 체크");
                    break;
                case CostType.FAME:
                    InnManagerOnStage.Instance.DepositHpnCostFame(costValue, _campType);
                    break;
                case CostType.DOUBT:
                    InnManagerOnStage.Instance.DepositHpnCostDoubt(costValue, _campType);
                    break;
            }
        }
    }
    /// <summary>
    /// Mirrors DepositCost slot by slot. The worker cancel releases every worker reserved for this
    /// item, not just one slot's.
    /// </summary>
    void CancelDepositCost()
    {
        for (int i = 1; i < 5; i++)
        {
            (CostType costType, int costValue) = SelectCostTypeAndValue(i);

            CampStatOnStage stageIM;
            if (_campType != CampType.MOUNTAIN)
                stageIM = InnManagerOnStage.Instance.CampStat_Sea;
            else
                stageIM = InnManagerOnStage.Instance.CampStat_Mou;

            switch (costType)
            {
                case CostType.WISPIE:
                case CostType.SARA:
                case CostType.BUTTER:
                case CostType.BAMI:
                case CostType.MAY:
                    WorkerManager.Instance.CancelReservedWorker(this);
                    StageView.Instance.uiTimelineTable.CancelReservedEvents(this);
                    //SlotUI 갱신
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    break;
                case CostType.GOLD:
                    InnManagerOnStage.Instance.CancelDepositHpnCostGold(costValue, _campType);
                    break;
                case CostType.GOLD_BYFAME:
                    //돈음슴
                    Debug.Log("비용 체크");
                    break;
                case CostType.FAME:
                    InnManagerOnStage.Instance.CancelDepositHpnCostFame(costValue, _campType);
                    break;
                case CostType.DOUBT:
                    InnManagerOnStage.Instance.CancelDepositHpnCostDoubt(costValue, _campType);
                    break;
            }
        }
    }

    /// <summary>
    /// Duration is parsed from its text form each time the item is reserved, and the countdown
    /// restarts from the full value. Move-skill paths are recalculated after the deposit because
    /// workers may now be reserved.
    /// </summary>
    public void Reserve()
    {
        _duration = CommonMethods.ConvertStrTurnInfoToInt(_strDuration); // -1은 무제한이며 현재까지 동일. 일단 무제한도 계산
        _remainedTurn = _duration;
        _state = HpnItemState.RESERVED;

        DepositCost(); //비용차감
        SkillManager.Instance.ReCalculatePathForMoveSkill();
    }

    /// <summary>
    /// Does nothing unless the item is RESERVED, so calling it twice or on an undrawn item refunds
    /// nothing.
    /// </summary>
    public void CancelReserved()
    {
        if (_state != HpnItemState.RESERVED)
            return;

        CancelDepositCost();
        _state = HpnItemState.NORMAL;
        SkillManager.Instance.ReCalculatePathForMoveSkill();
    }

    public void FirmUpUsing()
    {
        //결과B 여부 판단
        if (_wtOccurO < 100)
        {
            // Random.Range with ints excludes 100, so the roll is 0–99. With a threshold of 70,
            // rolls 0–69 keep the primary result and 70–99 give result B, a 30% chance.
            int rand = UnityEngine.Random.Range(0, 100);
            _isResultB = (rand >= _wtOccurO) ? true : false;

            Debug.Log($"[Hpn-ResultB] {L10N_ButtonTitle} {rand}/{_wtOccurO} {_isResultB}");
        }
        else
            _isResultB = false;

        _state = HpnItemState.IN_PROGRESS;
        StageView.Instance.uiTimelineTable.FirmUpEvents(this);
    }

    /// <summary>
    /// Closed items are left out of every other transition, since each of them checks for a
    /// different state.
    /// </summary>
    public void Close()
    {
        _state = HpnItemState.CLOSED;
    }

    //BE_InProgress에서 내용 실행
    public void WrapUp()
    {
        // Called once per turn. RESULT is reached only after the count drops below zero. With
        // duration 2, the calls leave 1, then 0, then -1, so the third call sets RESULT. A
        // duration of -1 becomes -2 on the first call and reaches RESULT at once.
        if (_state != HpnItemState.IN_PROGRESS)
            return;

        _remainedTurn--;

        if (_remainedTurn < 0)
            _state = HpnItemState.RESULT;
    }

    /// <summary>
    /// True on the turn where the count sits at 0, meaning the next WrapUp will move the item to
    /// RESULT.
    /// </summary>
    public bool IsBeResultOnThisTurn => (_state == HpnItemState.IN_PROGRESS && _remainedTurn == 0);

    public virtual void Result() //정보에서 효과생성, Mono는 신에서의 action. 효과를 HpnInfo에 저장하거나 Mono에서 직접 생성하거나
    {
        //목표 효과 발생시킴
        if (_state != HpnItemState.RESULT)
            return; //처리완료
        // Effects run before the unit record and the DONE state, and the RESULT guard above makes
        // a second call a no-op.
        ExecuteHpnEffects();
        RecordUnitHpnDone();
        _state = HpnItemState.DONE; //이벤트(hpnCase) 종료
    }

    /// <summary>
    /// Runs the set chosen by HpnEffects. The bonus effect depends only on the bonus ability
    /// threshold, not on the cope threshold.
    /// </summary>
    protected void ExecuteHpnEffects()
    {
        if ((HpnEffects?.Length ?? 0) > 0)
            for (int i = 0; i < HpnEffects.Length; i++)
                HpnEffects[i].ExecuteHpnEffect();

        if (CommonMethods.HasEnoughAbilityLV(NeedsAbilType, AbilLvBonus))
            if (BonusHpnEffect != null)
                BonusHpnEffect.ExecuteHpnEffect();
    }

    //원활한 작동을 위해 BonusReceivable인지를 먼저 판단, HuPortrait에 전달
    public HappeningEffect ReceptibleBonusEffect
    {
        // Uses the same condition as the bonus step in ExecuteHpnEffects, so callers see exactly
        // the effect that would run.
        get
        {
            if (CommonMethods.HasEnoughAbilityLV(NeedsAbilType, AbilLvBonus) == false
                || BonusHpnEffect == null)
            {
                return null;
            }
            return _bonusHpnEffect;
        }
    }

    /// <summary>
    /// Only unit happenings are recorded, on the character whose spawn ID matches the parent case.
    /// A missing character is logged and skipped.
    /// </summary>
    void RecordUnitHpnDone()
    {
        if (_parentHpnCase.IsUnitHpn == false)
            return;

        CharacterInStage targetCharacter = CharacterManager.Instance.Characters
            .Find(x => x.SpawnID == _parentHpnCase.UnitSpawnID);

        if (targetCharacter == null)
        {
            Debug.Log("Failed to find character - " + _parentHpnCase.UnitSpawnID);
            return;
        }

        targetCharacter.RecordClearedUnitHpn(_uName);
    }

    /// <summary>
    /// Returns an empty string when the item has no parent case.
    /// </summary>
    public string PopupTitle
    {
        get
        {
            HappeningCase parentCase = _parentHpnCase;
            if (parentCase != null)
                return parentCase.L10N_Title;
            return string.Empty;
        }
    }

    /// <summary>
    /// Clears only the primary array's slots; the B set and the bonus effect keep their references.
    /// </summary>
    public void ClearHpnEffect()
    {
        //명시적 HappeningEffect 배열 메모리 해제
        if (_hpnEffects != null)
            for (int i = 0; i < _hpnEffects.Length; i++)
                _hpnEffects[i] = null;
    }

    /// <summary>
    /// Always true when the parent case needs no visitor. Otherwise the parsed duration must fit in
    /// 3 minus the current period's index, plus one more if the parent case is still undrawn. For
    /// example, period index 1 allows 2 turns, or 3 when undrawn. An unlimited duration of -1
    /// always passes.
    /// </summary>
    public bool HasEnoughDurationUntilChkOut
    {
        get
        {
            if (_parentHpnCase.NeedVisitor == false)
                return true;

            PeriodOfDay curPeriod = (StageView.Instance.IsFreeMode) ?
                FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
            int durationValue = CommonMethods.ConvertStrTurnInfoToInt(_strDuration);
            int maxClosableTurn = 3 - (int)curPeriod;
            //턴 효과라면, 이벤트카드가 발동한 첫턴이 발동 직후에 시작되므로 한 턴을 더 취급
            if (_parentHpnCase.State == HpnCaseState.NOT_DRAW)
                maxClosableTurn++;

            if (durationValue > maxClosableTurn)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Cope and bonus checks share one ability type but compare against separate levels.
    /// </summary>
    public bool HasEnoughAbilityLevelForCope => CommonMethods.HasEnoughAbilityLV(_needsAbilType, _abilLvCope);

    public bool HasEnoughAbilityLevelForBonus => CommonMethods.HasEnoughAbilityLV(_needsAbilType, _abilLvBonus);

    /// <summary>
    /// Looks at both effect sets regardless of the roll, and matches only GOLD, not GOLD_DC.
    /// </summary>
    public bool HasHpnEffect_GoldType =>
        (_hpnEffects != null) && Array.Exists(_hpnEffects, x => x.Type == HpnEffectType.GOLD) ||
        (_hpnEffectsB != null) && Array.Exists(_hpnEffectsB, x => x.Type == HpnEffectType.GOLD);

    public bool HasHpnEffect_FameType =>
        (_hpnEffects != null) && Array.Exists(_hpnEffects, x => x.Type == HpnEffectType.FAME) ||
        (_hpnEffectsB != null) && Array.Exists(_hpnEffectsB, x => x.Type == HpnEffectType.FAME);

    /// <summary>
    /// The postfix is appended to the key itself, so with a B result the "1" or "2" suffix follows
    /// it: "X" becomes "X" + postfix + "1".
    /// </summary>
    public void ChangeResultDesc(string postFix)
    {
        _strResultDesc += postFix;
    }

    /// <summary>
    /// Index 1 to 4 maps to a slot; any other index yields (NONE, 0), so loops over 1..4 stop at
    /// slot 4.
    /// </summary>
    public (CostType, int) SelectCostTypeAndValue(int costTypeIndex)
    {
        switch (costTypeIndex)
        {
            case 1:
                return (_costType1, _costValue1);
            case 2:
                return (_costType2, _costValue2);
            case 3:
                return (_costType3, _costValue3);
            case 4:
                return (_costType4, _costValue4);
            default:
                return (CostType.NONE, 0);
        }
    }

    /// <summary>
    /// Returns the value of the first slot whose type matches, or 0 if none does; a later slot of
    /// the same type is never read.
    /// </summary>
    public int GetTargetCostValue(CostType targetCostType)
    {
        if (_costType1 == targetCostType)
            return _costValue1;
        if (_costType2 == targetCostType)
            return _costValue2;
        if (_costType3 == targetCostType)
            return _costValue3;
        if (_costType4 == targetCostType)
            return _costValue4;

        return 0;
    }

    /// <summary>
    /// Only values are compared, so a slot with a type but a value of 0 counts as no cost.
    /// </summary>
    public bool HasCost
    {
        get
        {
            if (_costValue1 == 0 && _costValue2 == 0 && _costValue3 == 0 && _costValue4 == 0)
                return false;

            return true;
        }
    }

    public bool HasResultB => _wtOccurO < 100;

    /// <summary>
    /// Lets the next WrapUp push the item into RESULT. It returns false and changes nothing unless
    /// the item is IN_PROGRESS.
    /// </summary>
    public bool ChangeRemainTurnToZero()
    {
        if (_state != HpnItemState.IN_PROGRESS)
            return false;

        _remainedTurn = 0;
        return true;
    }
}

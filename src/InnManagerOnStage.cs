/*
 * Keeps the party's inn economy for one stage as a scene singleton. It tracks main-story gold,
 * three ability experience sums and camp tokens, a separate free-mode set of gold, token and
 * battle counters, two CampStatOnStage objects for the mountain and seaside camps, and a list of
 * support effects on the inn. Init or InitForFM must run first: they set the mode flag, rebuild
 * the camp stats and start the event controllers, and InitByQuickLoad can then overwrite that
 * state from a saved day. Check-ins, facility use and staying each turn a visitor into charge,
 * fame, doubt and experience changes that are pushed into the camp stats and the experience sums.
 * Gold and fame changes go through shared helpers that refresh the stage UI and rerun quest and
 * theme-goal checks, while period, turn, week and difficulty come from StageManager or
 * FM_StageManager depending on the mode.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;

// 보드(stage) 상의 유저 파티에 관한 정보들을 총괄 관리. 단 보드(stage)에 배치된 요소들(오브젝트)에 관한 관리는 스테이지 매니저가 관리. 
public class InnManagerOnStage : MonoBehaviour
{
    // Get Instances
    private static InnManagerOnStage _instance;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached afterwards; if no such
    /// component is in the scene the getter returns null and searches again on the next access.
    /// </summary>
    public static InnManagerOnStage Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<InnManagerOnStage>();
            return _instance;
        }
    }

    /// <summary>
    /// Set to false by Init and true by InitForFM, and it picks which counters, save source and
    /// stage manager are used; a few members read StageView.Instance.IsFreeMode instead of this
    /// field.
    /// </summary>
    private bool _isFreeMode;

    // * 현재 레코드(메인스토리) : DB에서 불러옴
    private int _curGold;
    private int _curAbilityOperExpSum;
    private int _curAbilityServExpSum;
    private int _curAbilityFoodExpSum;
    private int _curToken_MOU;
    private int _curToken_SEA;
    private int _curToken_ALL;
    /// <summary>
    /// Snapshot taken in Init in the order ALL, SEA, MOU, and read only by CurEarnedTokens; Init is
    /// the only place that assigns it.
    /// </summary>
    private short[] _defaultTokens;

    // * 현재 레코드(자유모드) : 가지고 있는 것 없이 새롭게 - FM 튜토 모드처럼
    private int _FM_curGold;
    /// <summary>
    /// Accumulates every free-mode gold change, while _FM_curGold is cut down to the remainder by
    /// WrapUpGoldAndTokenOnWeekForFM, so this sum keeps the running total across conversions.
    /// </summary>
    private int _FM_curGoldSum;
    private int _FM_curToken;
    private int _FM_curBattleSum;

    /// <summary>
    /// Reset to false by InitForFM and restored from the save by InitByQuickLoad in either mode.
    /// </summary>
    private bool _didVolunteer; // 이번 주차에 용병 스왑에 참여했는지 확인

    // 각 진영 스텟 현황(객실명성도, 당일 수입, 당일 번 총액, 의심도 등) | CampStatOnStage(Class) - CampStatInfo(PrefabUI)
    private CampStatOnStage _campStat_Mou, _campStat_Sea;
    /// <summary>
    /// Both properties return whatever instance is current, and Init, InitForFM replace the
    /// instances, so a reference kept from before a re-init points at the old week's stats.
    /// </summary>
    public CampStatOnStage CampStat_Mou { get { return _campStat_Mou; } }
    public CampStatOnStage CampStat_Sea { get { return _campStat_Sea; } }

    // 이벤트 관련 컨트롤러    
    private SimpleEventController _simpleEventCon;
    /// <summary>
    /// The four controllers are created once in Awake and kept for the component's lifetime; the
    /// init paths reinitialize them instead of replacing them.
    /// </summary>
    public SimpleEventController SimpleEventCon { get { return _simpleEventCon; } }
    private BlackMarketEventController _blackMarketEventCon;
    public BlackMarketEventController BlackMarketEventCon { get { return _blackMarketEventCon; } }
    private RumorEventController _rumorEventCon;
    public RumorEventController RumorEventCon { get { return _rumorEventCon; } }
    private LocalEventController _localEventCon;
    public LocalEventController LocalEventCon { get { return _localEventCon; } }

    // Animation 관련
    [SerializeField] private InnAnimationController _innAnimation;

    /// <summary>
    /// Passes the index straight to the animation controller picked up in Awake and returns that
    /// controller's answer.
    /// </summary>
    public bool SetPortalAnimation(int index)
    {
        return _innAnimation.SetPortalAnimation(index);
    }

    // Portal 관련 효과    
    private CampType _victimCampThisTurnByPortalAccident;
    /// <summary>
    /// Written only by CheckPortalAccidentOnEnterInn with the entering unit's camp;
    /// ResetReferenceValuesOnEachTurn sets it back to NONE, so it has to run every turn or the
    /// previous turn's victim camp stays visible.
    /// </summary>
    public CampType VictimCampThisTurnByPortalAccident
    {
        get
        {
            return _victimCampThisTurnByPortalAccident;
        }
    }
    public void ResetReferenceValuesOnEachTurn()
    {
        _victimCampThisTurnByPortalAccident = CampType.NONE;
    }


    #region Variable Accessing

    /// <summary>
    /// Main-story gold only; in free mode the live value is FM_curGold, which these methods update
    /// instead.
    /// </summary>
    public int CurGold { get { return _curGold; } }

    public int CurAbilityOperExpSum { get { return _curAbilityOperExpSum; } }

    public int CurAbilityServExpSum { get { return _curAbilityServExpSum; } }

    public int CurAbilityFoodExpSum { get { return _curAbilityFoodExpSum; } }

    // Result Scene의 주점 레벨업 컨텐츠와 연계한 어빌리티 레벨
    public int CurAbility_OperLV { get { return CommonMethods.GetAbilityLV(_curAbilityOperExpSum); } }

    /// <summary>
    /// Levels are not stored: each read recomputes them from the running experience sum through
    /// CommonMethods.GetAbilityLV, so AddAbilityEXP changes the level implicitly.
    /// </summary>
    public int CurAbility_ServLV { get { return CommonMethods.GetAbilityLV(_curAbilityServExpSum); } }

    public int CurAbility_FoodLV { get { return CommonMethods.GetAbilityLV(_curAbilityFoodExpSum); } }


    // 레벨업에 필요한 경험치
    public int CurAbility_OperEXP { get { return CommonMethods.GetAbilityEXP(_curAbilityOperExpSum); } }

    /// <summary>
    /// Derived from the same sums through CommonMethods.GetAbilityEXP; UpdateInnExpUI sends this
    /// value to the status UI together with the matching level.
    /// </summary>
    public int CurAbility_ServEXP { get { return CommonMethods.GetAbilityEXP(_curAbilityServExpSum); } }

    public int CurAbility_FoodEXP { get { return CommonMethods.GetAbilityEXP(_curAbilityFoodExpSum); } }


    // 현재 보유 토큰 정보
    public int CurTokenMou { get { return _curToken_MOU; } }

    public int CurTokenSea { get { return _curToken_SEA; } }

    public int CurTokenAll { get { return _curToken_ALL; } }


    // 현재 스테이지(주차)에서 만든 토큰 총합
    public short[] CurEarnedTokens
    {
        get
        {
            // Builds a new array on every read, in the same ALL, SEA, MOU order as _defaultTokens;
            // e.g. ALL loaded as 5 and now 8 gives 3 in the first slot. Each difference is cast to
            // short, so it wraps if it leaves the short range.
            short[] resultValue = new short[3] {
                (short)(_curToken_ALL - _defaultTokens[0]),
                (short)(_curToken_SEA - _defaultTokens[1]),
                (short)(_curToken_MOU - _defaultTokens[2]) };
            return resultValue;
        }
    }


    public int FM_curGold { get { return _FM_curGold; } }
    public int FM_curGoldSum { get { return _FM_curGoldSum; } }
    public int FM_curToken { get { return _FM_curToken; } }
    public int FM_curBattleSum { get { return _FM_curBattleSum; } }
    public bool DidVolunteer { get { return _didVolunteer; } }


    // Inn에 영향을 끼친 Sup 효과 리스트
    private List<SupportEffect> _supFXsOnInn = new List<SupportEffect>();
    /// <summary>
    /// Exposes the live list, so changes made through it skip the icon refresh done by this class's
    /// own add and remove methods.
    /// </summary>
    public List<SupportEffect> SupFXsOnInn { get { return _supFXsOnInn; } }

    #endregion


    #region On Initializing

    void Awake()
    {
        // Overwrites any serialized reference with the InnAnimationController on this GameObject;
        // if there is none the field becomes null.
        _innAnimation = GetComponent<InnAnimationController>();
        _simpleEventCon = new SimpleEventController();
        _blackMarketEventCon = new BlackMarketEventController();
        _rumorEventCon = new RumorEventController();
        _localEventCon = new LocalEventController();
    }


    /// <summary>
    /// Main-story setup. The order matters: record values are loaded before the token snapshot is
    /// taken, the camp stats are created before InitCommon hands them to the side UI, and
    /// _isFreeMode is set before InitEventControllers reads it.
    /// </summary>
    public void Init()
    {
        _isFreeMode = false;

        ClearSupEffectsOnMe();  // 각 스테이지 효과는 보통 개별 스테이지에 종속하기 때문에 각 스테이지마다 효과 초기화.
        SetupPassiveEffectBonus();  // 패시브에 따른 values 변수 세팅

        // 다른 주차(다른 효과 세트)에서 InnInfo가 누적되지 않도록 기존 정보들은 클리어.
        // 주2.에서 주3.으로 이동한다고 해서 주2.에서 인 수입(토큰, 골드), 경험치 등이 사라지면 안되기 때문에
        RecordData recordData = RecordDataManager.Instance.RecordData;
        // Gold and experience come from the saved record rather than being zeroed, which is how a
        // new week keeps what earlier weeks earned.
        _curGold = recordData.gold;
        _curAbilityOperExpSum = recordData.abilityOperSum;
        _curAbilityServExpSum = recordData.abilityServSum;
        _curAbilityFoodExpSum = recordData.abilityFoodSum;

        _curToken_ALL = recordData.token_ALL;
        _curToken_MOU = recordData.token_MOU;
        _curToken_SEA = recordData.token_SEA;

        // Taken right after the tokens are loaded, so CurEarnedTokens starts at zero for this
        // week.
        _defaultTokens = new short[3] { (short)_curToken_ALL, (short)_curToken_SEA, (short)_curToken_MOU }; ;


        // 다른 주차(다른 효과 세트)에서 InnInfo가 누적되지 않도록 기존 객실명성도 정보들은 클리어.
        _campStat_Mou = new CampStatOnStage(CampType.MOUNTAIN, false);
        _campStat_Sea = new CampStatOnStage(CampType.SEASIDE, false);

        // Needs the freshly created camp stats, which is why it comes after them.
        InitCommon();

        InitEventControllers();
    }

    /// <summary>
    /// Free-mode setup: gold, gold sum, tokens and the three experience sums start at zero instead
    /// of coming from the record.
    /// </summary>
    public void InitForFM()
    {
        _isFreeMode = true;

        ClearSupEffectsOnMe();  // 각 스테이지 효과는 보통 개별 스테이지에 종속하기 때문에 각 스테이지마다 효과 초기화.
        SetupPassiveEffectBonus();  // 패시브에 따른 values 변수 세팅

        _FM_curGold = 0;
        _FM_curGoldSum = 0;
        _FM_curToken = 0;
        _curAbilityOperExpSum = 0;
        _curAbilityServExpSum = 0;
        _curAbilityFoodExpSum = 0;


        // 다른 주차(다른 효과 세트)에서 InnInfo가 누적되지 않도록 기존 객실명성도 정보들은 클리어.
        _campStat_Mou = new CampStatOnStage(CampType.MOUNTAIN, true);
        _campStat_Sea = new CampStatOnStage(CampType.SEASIDE, true);

        _didVolunteer = false;

        InitCommon();

        InitEventControllers();
    }

    /// <summary>
    /// Shared by Init, InitForFM and InitByQuickLoad to bind both camp-stat UI panels and redraw
    /// the gold and all three experience displays from current values.
    /// </summary>
    private void InitCommon()
    {
        // 사이드 명성도 UI에 수치 표시
        StageView.Instance.CampStatInfo_Forest.Init(_campStat_Mou);
        StageView.Instance.CampStatInfo_Seaside.Init(_campStat_Sea);

        // Global 골드 UI에 수치 표시
        UpdateInnGoldUI();

        // Global EXP 정보에 따른 레벨 연산 및 UI에 수치 표시
        UpdateAllInnExpUI();
    }

    // DB에 저장된 객실명성도 정보를 읽어와서 초기화
    public void InitByQuickLoad(int dayIndex)
    {
        // Chooses the save source by _isFreeMode, so one of the init methods must already have set
        // the mode; if the result reports an error the method returns and leaves all current state
        // as it was.
        SaveInfo_InnStat innStatInfo = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_innStat(dayIndex) : RecordDataManager.Instance.QuickLoadStageData_innStat(dayIndex);
        if (innStatInfo.isError)
            return;

        // 일단 모두 비우고 낱개의 Sup Effect 효과를 붙임
        ClearSupEffectsOnMe();

        List<SaveInfo_SupEffect> savedSupFxInInfos = innStatInfo.supFxInfosOnInn;
        if (savedSupFxInInfos != null)
        {
            for (int i = 0; i < savedSupFxInInfos.Count; ++i)
            {
                // 주점에 영향을 끼치는 Sup 효과인지 DB 찾기.
                SupportEffectData supData = TableDataManager.Instance.FindSupportEffectData(savedSupFxInInfos[i].uName);

                if (supData != null)
                {
                    SupportEffect supEffect = new SupportEffect();
                    supEffect.InitForInn(supData, savedSupFxInInfos[i]);

                    _supFXsOnInn.Add(supEffect);
                }
            }
        }

        // Only the active mode's gold and token counters are restored; the other mode's fields
        // keep their values.
        if (!_isFreeMode)
        {
            // DB에 저장된 값(골드, 토큰) 읽기.
            _curGold = innStatInfo.curGold;
            _curToken_ALL = innStatInfo.curTokenAll;
            _curToken_MOU = innStatInfo.curTokenMou;
            _curToken_SEA = innStatInfo.curTokenSea;
        }
        else
        {
            _FM_curGold = innStatInfo.curGold_FM;
            _FM_curGoldSum = innStatInfo.curGoldSum_FM;
            _FM_curToken = innStatInfo.curToken_FM;
            _FM_curBattleSum = innStatInfo.curBattleNumSum_FM;
        }

        // Volunteer flag and the three experience sums are restored in both modes.
        _didVolunteer = innStatInfo.didVolunteer;
        _curAbilityOperExpSum = innStatInfo.curAbilityOperExps;
        _curAbilityServExpSum = innStatInfo.curAbilityServExps;
        _curAbilityFoodExpSum = innStatInfo.curAbilityFoodExps;

        // Works on the existing camp-stat instances, so Init or InitForFM must have created them
        // before this runs.
        _campStat_Mou.InitByQuickLoad(dayIndex, _isFreeMode);
        _campStat_Sea.InitByQuickLoad(dayIndex, _isFreeMode);

        // The controllers are restored from saved counts here, which is why this path does not
        // call InitEventControllers.
        _simpleEventCon.InitOnQuickLoad((sbyte)CurWeekCount, innStatInfo.curSeTickCount);
        _blackMarketEventCon.InitOnQuickLoad(innStatInfo.curDeTickCount, innStatInfo.curDeDeathCountM, innStatInfo.curDeDeathCountS);
        _rumorEventCon.InitOnQuickLoad(innStatInfo.curReBtCountM, innStatInfo.curReBtCountS);
        _localEventCon.InitOnQuickLoad(innStatInfo.curLeInitCount, innStatInfo.curLeCurCount);

        // Runs last so the UI shows the restored gold, experience and camp stats rather than the
        // values from before the load.
        InitCommon();
    }

    /// <summary>
    /// CountEvent, LocalEvent의 초기화는 뱀의 형혈단 영향을 받지 않으므로 처리 순서가 상관 없다.
    /// </summary>
    private void InitEventControllers()
    {
        // In free mode every registration count is zero and difficulty comes from FM_StageManager;
        // in the main story both come from the record data.
        int regCount_BlackMarket_M, regCount_BlackMarket_S, regCount_Rumor_M, regCount_Rumor_S, regCount_Local, difficulty;
        if (_isFreeMode)       // 첫주차는 튜코에서 튜토리얼 세팅 및 진행.
        {
            difficulty = (int)FM_StageManager.Instance.Difficulty;
            regCount_BlackMarket_M = 0;
            regCount_BlackMarket_S = 0;
            regCount_Rumor_M = 0;
            regCount_Rumor_S = 0;
            regCount_Local = 0;
        }
        else
        {
            // 전투 등록 정보 가져오기.
            difficulty = (int)RecordDataManager.Instance.GetCurDifficulty;
            CountEventValues regEvalues = RecordDataManager.Instance.RecordData.countEventValues;
            regCount_BlackMarket_M = regEvalues.regCount_BlackMarket_M;
            regCount_BlackMarket_S = regEvalues.regCount_BlackMarket_S;
            regCount_Rumor_M = regEvalues.regCount_Rumor_M;
            regCount_Rumor_S = regEvalues.regCount_Rumor_S;
            regCount_Local = regEvalues.regCount_Local_Use;
        }

        // The simple controller gets week and difficulty through the mode-aware properties, cast
        // to sbyte.
        _simpleEventCon.Init((sbyte)CurWeekCount, (sbyte)CurDifficulty);
        Debug.Log(string.Format("###[CountEvent] (InitController) BM-{0},{1} / BT-{2},{3}", regCount_BlackMarket_M, regCount_BlackMarket_S, regCount_Rumor_M, regCount_Rumor_S));
        _blackMarketEventCon.Init(regCount_BlackMarket_M, regCount_BlackMarket_S, difficulty);
        _rumorEventCon.Init(regCount_Rumor_M, regCount_Rumor_S, difficulty);
        _localEventCon.Init(regCount_Local, difficulty);
    }

    /// <summary>
    /// Forwards a unit death to the black-market controller's death count.
    /// </summary>
    public void AddBlackMarketEventCount(CharacterForBattle character)
    {
        _blackMarketEventCon.CountDeath(character);
    }

    /// <summary>
    /// Forwards a battle for the camp to the rumor controller, which counts it and decides on the
    /// doubt penalty.
    /// </summary>
    public void AddRumorEventCount(CampType camp)
    {
        _rumorEventCon.CountBattleAndCheckForOccurDoubtRumorPenalty(camp);
    }

    #endregion // On Initializing


    #region Updates : Inn, Camp, Reaction

    // Gold
    private void UpdateInnGoldUI()
    {
        StageView.Instance.UpdateGoldText();
    }

    // Exp
    private void UpdateAllInnExpUI()
    {
        // Redraws all three ability rows in the fixed order operation, service, food.
        UpdateInnExpUI(AbilityType.OPERATION);
        UpdateInnExpUI(AbilityType.SERVICE);
        UpdateInnExpUI(AbilityType.FOOD);
    }

    // Exp
    private void UpdateInnExpUI(AbilityType abilityType)
    {
        int targetLevel;    // 목표 레벨
        int currEXP;        // 목표레벨까지 필요한 경험치

        // An unknown type logs a message and returns before touching the UI.
        switch (abilityType)
        {
            case AbilityType.OPERATION:
                targetLevel = CurAbility_OperLV;
                currEXP = CurAbility_OperEXP;
                break;
            case AbilityType.SERVICE:
                targetLevel = CurAbility_ServLV;
                currEXP = CurAbility_ServEXP;
                break;
            case AbilityType.FOOD:
                targetLevel = CurAbility_FoodLV;
                currEXP = CurAbility_FoodEXP;
                break;
            default:
                Debug.Log("Not Valid AbilityType");
                return;
        }

        StageView.Instance.UIStatusExpInfo.SetExpInfo(abilityType, targetLevel, currEXP);
    }

    /// <summary>
    /// The int is cast to AbilityType; callers in this class pass 0, 1 and 2 paired with
    /// varAbilOper, varAbilServ and varAbilFood. Zero returns early with no UI refresh, negative
    /// values lower the sum, and only the changed row is redrawn when showUI is true.
    /// </summary>
    public void AddAbilityEXP(int intAbilType, int value, bool showUI = true)
    {
        if (value == 0)
            return;

        AbilityType abilityType = (AbilityType)intAbilType;
        switch (abilityType)
        {
            case AbilityType.OPERATION:
                _curAbilityOperExpSum += value;
                break;
            case AbilityType.SERVICE:
                _curAbilityServExpSum += value;
                break;
            case AbilityType.FOOD:
                _curAbilityFoodExpSum += value;
                break;
            default:
                Debug.Log("Not Valid AbilityType");
                return;
        }

        if(showUI)
            UpdateInnExpUI(abilityType);
    }

    // 골드 획득
    private void IncreaseGoldAndUpdateUI(int value, bool showEffect = true)
    {
        // Handles both signs: in free mode the value goes into both current gold and the gold sum,
        // otherwise into main-story gold. A positive value plays the gold effect and a negative
        // one plays the payment sound, each only when showEffect is true; quest and goal checks
        // and the gold UI refresh run either way. E.g. -30 with showEffect false subtracts 30
        // silently.
        if (value == 0)
            return;

        if (_isFreeMode)
        {
            _FM_curGold += value;
            _FM_curGoldSum += value;
        }
        else
        {
            _curGold += value;
        }

        if(value > 0)
        {
            if(showEffect)
                StageView.Instance.PlayGoldEffect(value);
        }
        // 골드 사용
        else if(value < 0)
        {
            if(showEffect)
                SoundManager.Instance.PlaySoundByName("sfx_gold_payed");    // 감소한 연출            
        }

        QuestManager.Instance.Check_AllTypeIncome();

        // 목표 체크
        (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_AllTypeIncome();

        UpdateInnGoldUI();
    }

    public void AddIncomeOnDayAndUpdateUI(int value, CampType camp)
    {
        // Zero is ignored; any other value goes to the shared gold helper with the effect shown.
        if (value == 0)
            return;

        IncreaseGoldAndUpdateUI(value);
    }

    // 골드 소모
    private void DecreaseGoldAndUpdateUI(int value)
    {
        // Subtracts a positive value from the active mode's gold and redraws the gold UI; unlike
        // IncreaseGoldAndUpdateUI it plays no effect and runs no quest or goal check.
        if(value == 0)
            return;

        if (_isFreeMode)
        {
            _FM_curGold -= value;
            _FM_curGoldSum -= value;
        }
        else
        {
            _curGold -= value;
        }

        UpdateInnGoldUI();
    }

    /// <summary>
    /// Happening costs are charged by negating gold and fame and raising doubt; each Cancel variant
    /// reverses the sign. E.g. DepositHpnCostGold(50, MOUNTAIN) lowers mountain income and gold by
    /// 50, and CancelDepositHpnCostGold(50, MOUNTAIN) adds both back, with no gold effect in either
    /// case.
    /// </summary>
    public void DepositHpnCostGold(int value, CampType camp)
    {
        AddDirectlyGoldAndUpdateUI(-1 * value, camp, false);
    }

    public void DepositHpnCostFame(int value, CampType camp)
    {
        AddDirectlyFamesAndUpdateUI(-1 * value, camp);
    }

    public void DepositHpnCostDoubt(int value, CampType camp)
    {
        AddDirectlyDoubtAndUpdateUI(value, camp, false);
    }


    public void CancelDepositHpnCostGold(int value, CampType camp)
    {
        AddDirectlyGoldAndUpdateUI(value, camp, false);
    }

    public void CancelDepositHpnCostFame(int value, CampType camp)
    {
        AddDirectlyFamesAndUpdateUI(value, camp);
    }

    public void CancelDepositHpnCostDoubt(int value, CampType camp)
    {
        AddDirectlyDoubtAndUpdateUI(-1 * value, camp, false);
    }

    // Campground에 의해 받은 Income, Token, 명성도(일반, 진성), 의심도로 인해 발생한 값을 갱신하여 UI에 반영.
    public void AddDirectlyGoldAndUpdateUI(int value, CampType camp, bool showEffect = true)
    {
        if (value == 0)
            return;

        // Mountain and seaside amounts are recorded as that camp's direct income and also added to
        // gold; INN changes gold only; any other camp logs and changes nothing. The default label
        // sitting before the INN case has no effect on matching.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _campStat_Mou.AddDirectIncome(value);
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;

            case CampType.SEASIDE:
                _campStat_Sea.AddDirectIncome(value);
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;

            default:
                Debug.Log("Error: UpdateDirectIncomeAtCampInfo - Not Valid CampType");
                break;

            case CampType.INN:
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;
        }
    }

    public void AddDirectlyTokenAndShowEffect(int value, CampType camp)
    {
        // In free mode all tokens go to the single free-mode counter whatever the camp is.
        if (_isFreeMode)
        {
            AddDirectlyTokenFmAndUpdateUI(value);
            return;
        }

        // Mountain and seaside have their own counters and every other camp, INN included, adds to
        // the ALL counter; the token popup is shown only for gains.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _curToken_MOU += value;
                break;
            case CampType.SEASIDE:
                _curToken_SEA += value;
                break;
            default:
                _curToken_ALL += value;
                break;
        }

        if (value > 0)
            StageView.Instance.tokenInfo.ShowTokenInfos(value, camp);
    }

    // 100골드 당 1토큰 전환. 주 단위로 잘라서 환산함.
    public void WrapUpGoldAndTokenOnWeekForFM()
    {
        if(!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only Avaiable On Freemode");
            return;
        }

        // Converts 100 gold to 1 token and keeps the remainder: 250 gold gives 2 tokens and leaves
        // 50. DivRem truncates toward zero, so -150 gives -1 token and leaves -50. _FM_curGoldSum
        // is untouched.
        int q = Math.DivRem(_FM_curGold, 100, out int r);
        AddDirectlyTokenFmAndUpdateUI(q);
        _FM_curGold = r;
    }

    public void AddDirectlyTokenFmAndUpdateUI(int value)
    {
        // Guarded by StageView's free-mode flag; outside free mode nothing changes.
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only Avaiable On Freemode");
            return;
        }

        _FM_curToken += value;
        // 토큰 UI에 반영 * 
        StageView.Instance.fmTokenInfo.Set(_FM_curToken, true);
    }

    public void AddDirectlyFamesAndUpdateUI(int value, CampType camp)
    {
        // Only mountain and seaside fame changes, but the quest and goal fame checks below run for
        // any camp.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _campStat_Mou.AddDirectlyFame(value);
                break;

            case CampType.SEASIDE:
                _campStat_Sea.AddDirectlyFame(value);
                break;
        }

        QuestManager.Instance.Check_AllTypeFame();

        // 목표 체크
        (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_AllTypeFame();
    }

    public void AddDirectlyDoubtAndUpdateUI(int value, CampType camp, bool showEffect = true)
    {
        // Only the two camps take doubt; any other camp returns without change.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _campStat_Mou.AddDirectlyDoubt(value, true);
                break;

            case CampType.SEASIDE:
                _campStat_Sea.AddDirectlyDoubt(value, true);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// The seaside count is the first parameter and the mountain count the second.
    /// </summary>
    public void CountUnitDeath(int value_S, int value_F)
    {
        _campStat_Mou.CountDeathUnits(value_F);
        _campStat_Sea.CountDeathUnits(value_S);
    }

    /// <summary>
    /// Zero is ignored; the default adds one battle to the free-mode total.
    /// </summary>
    public void IncreaseBattleCount_FM(int value = 1)
    {
        if (value == 0)
            return;

        _FM_curBattleSum += value;
    }

    public void AddPortalHP(int variable, bool refreshUI)
    {

    }

    #endregion // Updates : Inn, 


    #region Passive Effects, Support Effects : On Inn

    private void SetupPassiveEffectBonus()
    {
        
    }

    /// <summary>
    /// Empties the list and redraws the inn effect icons so the UI matches the empty list.
    /// </summary>
    private void ClearSupEffectsOnMe()
    {
        _supFXsOnInn.Clear();
        SetSupEffectIcons();
    }

    /// <summary>
    /// Adds a blank effect and returns it for the caller to set up; the icons are not redrawn here.
    /// </summary>
    public SupportEffect AddEmptySupEffectComponent()
    {
        SupportEffect newSupEffect = new SupportEffect();
        _supFXsOnInn.Add(newSupEffect);

        return newSupEffect;
    }

    public void RemoveSupEffect(string supUName, MoveSkillEffect refMSE)
    {
        // collection: 조건에 맞는 Sup Effect를 검출한다.        
        SupportEffect collection = _supFXsOnInn.Find(x => x.GenID.Contains(refMSE.ParentMoveSkill.UName));
        if (collection == null)
        {
            Debug.LogError("Error: Not Exist Sup Effect - " + supUName + " on Inn");
            return;
        }

        // Removes without redrawing the effect icons.
        _supFXsOnInn.Remove(collection);
    }

    public void FirmUpForSupEffects()
    {
        // Promotes every effect still in RESERVED state to ACTIVED.
        List<SupportEffect> collection = _supFXsOnInn.FindAll(x => x.State == SupFxState.RESERVED);
        if (collection != null)
        {
            foreach (SupportEffect anItem in collection)
                anItem.ReflectSupEffectState(SupFxState.ACTIVED);
        }
    }

    public void WrapupDataAtInnForSupEffects()
    {
        // Runs the wrap-up step on each effect that is currently ACTIVED.
        List<SupportEffect> collection = _supFXsOnInn.FindAll(x => x.State == SupFxState.ACTIVED);
        if (collection != null)
        {
            foreach (SupportEffect anItem in collection)
                anItem.WrapupData();
        }
    }

    #endregion // Passive Effects, Support Effects : On Inn  


    #region Event - CheckIn, CheckOut

    public bool ShowCheckOut(System.Action callback)
    {
        // Shows the checkout popup only in the Result phase at night; otherwise it returns false
        // and the callback is not invoked, so the caller has to continue on its own.
        if (PhaseManager.Instance.CurrentType != PhaseType.Result
            || CurPeriod != PeriodOfDay.NIGHT)
            return false;
    
        InnCheckoutPopup.Instance.ShowCheckoutPopup(callback);
        return true;
    }

    public void SumCampStatsOnDayToTotalAtCheckOutTurn()
    {
        // Both camps fold their daily stats into totals before the fame quest and goal checks run,
        // so those checks see the updated values.
        _campStat_Mou.UpdateCampStatsWhenCheckout();
        _campStat_Sea.UpdateCampStatsWhenCheckout();

        QuestManager.Instance.Check_AllTypeFame();

        // 목표 체크
        (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_AllTypeFame();
    }

    // 손님이 입장할 경우
    public void AcceptVisitorWhenEnterInn(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {        
        // Order: assign a room and get its charge and effects, list the visitor in the entry
        // popup, add experience, update the camp's daily info, register the wanted facility, fire
        // any unique happening, then run quest and goal checks.
        UsingInfoAtRoom ver_01 = AcceptCheckInRoom(visitor, thisPeriod);
        EnterInnInfoPopup.Instance.AddEnterInnVisitor(visitor, ver_01);

        // 객실 장소 등장 시 증감량 파악 후 스킬트리 경험치에 자동 반영
        AddAbilityEXP(0, ver_01.varAbilOper, true);
        AddAbilityEXP(1, ver_01.varAbilServ, true);
        AddAbilityEXP(2, ver_01.varAbilFood, true);

        //  UI반영
        ((visitor.Camp == CampType.MOUNTAIN) ? _campStat_Mou : _campStat_Sea).UpdateDailyInfoAndUI(ver_01.totalCharge, ver_01.varFame, ver_01.varDoubt, true);

        // A facility is registered only when the visitor names one and that tile is actually on
        // the stage, which is the precondition RegisterUsingFacilWhenEnter relies on.
        if (!string.IsNullOrEmpty(visitor.FacilityIDToWant) && InnTileManager.Instance.FindFacilTileAtStage(visitor.FacilityIDToWant) != null)
            RegisterUsingFacilWhenEnter(visitor, thisPeriod);       

        // 고유 특성에 의해 발생하는 Hpn에 속하는 경우 해당 메서드 처리하기
        if (visitor.HasUniqueHpn)        
            visitor.OccurUniqueHpn((int)thisPeriod);

        QuestManager.Instance.Check_ByAfterEnterInn(visitor);

        // 목표 체크
        (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_AfterEnterInn(visitor);
    
    }

    // DayPhases에서 Staying을 처리할 때 사용하도록 별도 분리
    /// <summary>
    /// <para>UsingInfoAtRoom, _campStat_Mou, _campStat_Sea 레코드 처리에만 집중한 공통 처리 분리</para>
    /// <para>이동 경로: AcceptVisitorWhenEnterInn() -> AcceptCheckInRoom() -> 'ReCheckIn_ForMultipleStay()' -> ShowUIWhenUsingFacilInStaying(), ShowUIWhenStayedRoomInStaying</para>
    /// </summary>
    public void ReCheckInForMultipleStay(CharacterInStage visitor)
    {
        // Main-story only; free mode logs and returns without changing anything.
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Vaild On Endless Mode");
            return;
        }

        UsingInfoAtRoom ver_01 = ReCheckInRoom(visitor);
               
        // 객실 장소 등장 시 증감량 파악 후 스킬트리 경험치에 자동 반영
        AddAbilityEXP(0, ver_01.varAbilOper, true);
        AddAbilityEXP(1, ver_01.varAbilServ, true);
        AddAbilityEXP(2, ver_01.varAbilFood, true);

        //  UI반영
        ((visitor.Camp == CampType.MOUNTAIN) ? _campStat_Mou : _campStat_Sea).UpdateDailyInfoAndUI(ver_01.totalCharge, ver_01.varFame, ver_01.varDoubt, true);
    }
    
    private UsingInfoAtRoom AcceptCheckInRoom(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // The returned tile is used without a null check, so a free room must exist for this
        // visitor and period when this runs.
        RoomTile roomTileEmpty = InnTileManager.Instance.FindEmptyRoom(visitor, thisPeriod);
        
        UsingInfoAtRoom returnValue = roomTileEmpty.RecordUsingInfoAtRoomAtCheckIn(visitor, thisPeriod);
        
        // Visitors of any camp other than mountain or seaside are not recorded in either camp's
        // stats.
        if (visitor.Camp == CampType.MOUNTAIN)
            _campStat_Mou.RecordVisitors(visitor);
        else if (visitor.Camp == CampType.SEASIDE)
            _campStat_Sea.RecordVisitors(visitor);


        // 방문자 자신의 정보에도 체크인 정보 기록
        visitor.RecordChekinRoomInfo((sbyte)roomTileEmpty.PosIndex);


        // 투숙 이벤트 - 단순 이벤트
        _simpleEventCon.IncreaseTickCountAndDrawSimpleEvent(visitor);

        return returnValue;
    }

    private UsingInfoAtRoom ReCheckInRoom(CharacterInStage visitor)
    {
        if(StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Vaild On Endless Mode");
            // Returns the default value for UsingInfoAtRoom without assigning a room.
            return default;
        }
        // The period is fixed to MORNING here instead of being read from the stage.
        PeriodOfDay thisPeriod = PeriodOfDay.MORNING;   // 튜토리얼 스테이지는 Morning에서의 Room Allocation을 가정
        
        RoomTile roomTileEmpty;
        // Unit "chestnutU01" always, and "chestnutR02" only on stage 19 day 3, go to the first
        // mountain room with capacity 2 in UID order; Find yields null if none matches. Everyone
        // else uses the normal empty-room search.
        if (visitor.UName == "chestnutU01" ||
            (visitor.UName == "chestnutR02" && StageManager.Instance.CurWeekInitData.stageNumber == 19 && StageManager.Instance.DayCount == 3))
        {
            
            roomTileEmpty = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(CampType.MOUNTAIN).Find(x=>x.Capacity == 2);            
        }
        else
        {
            roomTileEmpty = InnTileManager.Instance.FindEmptyRoom(visitor, thisPeriod);
        }

        UsingInfoAtRoom returnValue = roomTileEmpty.RecordUsingInfoAtRoomAtCheckIn(visitor, thisPeriod);

        // Campg에서 수치 증감 사항 반영
        if (visitor.Camp == CampType.MOUNTAIN)
            _campStat_Mou.RecordVisitors(visitor);
        else if (visitor.Camp == CampType.SEASIDE)
            _campStat_Sea.RecordVisitors(visitor);


        // 방문자 자신의 정보에도 체크인 정보 기록
        visitor.RecordChekinRoomInfo((sbyte)roomTileEmpty.PosIndex);

        // 투숙 이벤트 - 단순 이벤트
        _simpleEventCon.IncreaseTickCountAndDrawSimpleEvent(visitor);
        return returnValue;
    }
    
    /// <summary>
    /// Looks up the wanted facility by ID, records the visit on the tile for the period and mirrors
    /// the tile position on the visitor; AcceptVisitorWhenEnterInn checks the tile exists before
    /// calling.
    /// </summary>
    public UsingInfoAtFacil RegisterUsingFacilWhenEnter(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // 원하던 시설 가져오기.        (!) '원하던' 시설 가져오기
        // (!) 시설 타일에 지닌 최대 수용 인원은 하루에 이용 가능한 횟수로 간주한다. 투숙 횟수와 같은 개념
        // 실제로는 원하던 시설에서 타일을 찾아야 하지만 시설타일이 각 주차당 1개씩 밖에 없으므로 해당 전역 메서드는 '바닥에 놓인 Facil Tile' 중에서 찾는 것으로 적용한다.
        FacilTile facilTile = InnTileManager.Instance.FindFacilTileAtStage(visitor.FacilityIDToWant);


        // 시설에서 사용 기록 정보가 남기 전에 '원하던 시설' 타일 반환 받기
        UsingInfoAtFacil returnValue = facilTile.RecordVisitorsInPeriod(visitor, thisPeriod);


        // 방문자 자신의 정보에도 기록        
        visitor.RecordUsingFacilitiesInfo((sbyte)facilTile.PosIndex, (int)thisPeriod);

        return returnValue;
    }

    /// <summary>
    /// Item1 of the tuple says whether Item2 names a facility (true) or a room (false); both
    /// branches record the tile position on the visitor through RecordUsingFacilitiesInfo.
    /// </summary>
    public void RegisterUsingFacilityWhenStaying(CharacterInStage visitor)
    {
        PeriodOfDay thisPeriod = CurPeriod;

        // 조건에 맞는 Usedroom 혹은 UsedFacil을 검출 - 해당 태그는 CharacterForBattle, CharacterInStage에서 선정
        (bool, string) resultInfoTuple = InnTileManager.Instance.FindRoomOrFacilToBeUsedForStaying(visitor, thisPeriod);

        if (resultInfoTuple.Item1) // visitor.UsedFacilTag에 해당하는 시설의 경우
        {
            FacilTile facilTile = InnTileManager.Instance.FindFacilTileAtStage(resultInfoTuple.Item2);
            facilTile.RecordVisitorsInPeriod(visitor, thisPeriod);

            // 해당 캐릭터 산하에 누적 정보에 반영
            visitor.RecordUsingFacilitiesInfo((sbyte)facilTile.PosIndex, (int)thisPeriod);
        }
        else  // visitor.UsedRoomTag에 해당하는 객실의 경우
        {
            RoomTile roomTile = InnTileManager.Instance.FindRoomTileAtStage(resultInfoTuple.Item2);
            roomTile.RecordUsingInfoAtRoomOnStaying(visitor, thisPeriod);

            visitor.RecordUsingFacilitiesInfo((sbyte)roomTile.PosIndex, (int)thisPeriod);
        }
    }
    #endregion // Event - CheckIn, CheckOut

    /// <summary>
    /// A camp can take a visitor only if it has vacancy, no I_CLOSEINN effect is on the inn, and
    /// the week-10 closing check is false; the null-conditional with ?? false treats a null list as
    /// no closing effect.
    /// </summary>
    public bool IsReceivableVisitor(CampType camp)
    {
        // (?) 주석: 객실 Vacancy
        if (IsNoVacancy(camp))
            return false;

        // (?) 주석: 객실 폐쇄 효과:
        if (_supFXsOnInn?.Exists(x => x.SupType == SupportType.I_CLOSEINN) ?? false)
            return false;

        if(InnEventManager.Instance.BeClosedInnTempWeek10())
            return false;

        return true;
    }

    public bool IsNoVacancy(CampType campType)
    {
        // Any camp other than mountain or seaside is reported as having vacancy.
        bool isNoVacancy = false;
        if (campType == CampType.MOUNTAIN)
            isNoVacancy = _campStat_Mou.IsNoVacancy;
        else if(campType == CampType.SEASIDE)
            isNoVacancy = _campStat_Sea.IsNoVacancy;

        return isNoVacancy;
    }

    public int FindCurFullExpFameCountWithUncollected(CampType camp)
    {
        // Returns 0 or 1: 1 when current fame plus the day's uncollected fame (Item2) reaches the
        // table maximum for the current tier, e.g. 80 plus 25 against a maximum of 100. Any other
        // camp returns 0.
        int curFullFameCount = 0;
        int uncollected;

        switch (camp)
        {
            case CampType.MOUNTAIN:
                uncollected = _campStat_Mou.CalculateCampStatsVarInAllDay().Item2;
                if (_campStat_Mou.CurFameValue + uncollected >= DIConstants.MaxFameTable[(int)_campStat_Mou.CurFameTier])
                    curFullFameCount++;
                break;

            case CampType.SEASIDE:
                uncollected = _campStat_Sea.CalculateCampStatsVarInAllDay().Item2;
                if (_campStat_Sea.CurFameValue + uncollected >= DIConstants.MaxFameTable[(int)_campStat_Sea.CurFameTier])
                    curFullFameCount++;
                break;
        }

        return curFullFameCount;
    }

    #region Modify SupEffects

    public void AttachSupEffect(SupportEffectData seBaseData, string genID, int duration, string param)
    {
        // (?) 만약 이미 부착한 Sup 효과이면 안붙일 경우
        if (_supFXsOnInn.Exists(x => x.GenID == genID))
            return;

        SupportEffect newSupEffect = new SupportEffect();
        newSupEffect.InitForInn(seBaseData, genID, duration, param, true);

        _supFXsOnInn.Add(newSupEffect);
        SetSupEffectIcons();
    }

    public void RemoveSupEffects(string genID)
    {
        // Removes only the first effect with this genID and redraws icons; a missing ID is a
        // no-op.
        SupportEffect target = _supFXsOnInn.Find(x => x.GenID == genID);
        if (target == null)
            return;

        _supFXsOnInn.Remove(target);
        SetSupEffectIcons();
    }

    public void RemoveSupEffectByUname(string supUName)
    {
        // Removes only the first effect with this UName; nothing happens when there is none.
        SupportEffect target = _supFXsOnInn.Find(x => x.UName == supUName);
        if (target == null)
            return;

        _supFXsOnInn.Remove(target);
        SetSupEffectIcons();
    }

    public void RemoveSupEffectForNoFacil(string supFxName, string paramAboutFacil)
    {
        // Needs both name and parameter to match, so effects of the same name tied to other
        // facilities stay.
        SupportEffect target = _supFXsOnInn.Find(x => x.UName == supFxName && x.Param == paramAboutFacil);
        if (target == null)
            return;

        _supFXsOnInn.Remove(target);
        SetSupEffectIcons();
    }

    public void ClearExpiredSupEffects()
    {
        // Removes every effect in RESULT state and redraws icons only when at least one was
        // removed.
        List<SupportEffect> expireds = _supFXsOnInn.FindAll(x => x.State == SupFxState.RESULT);
        if (expireds != null && expireds.Count != 0)
        {
            _supFXsOnInn.RemoveAll(expireds.Contains);
            SetSupEffectIcons();
        }
    }

    private void SetSupEffectIcons()
    {
        StageView.Instance.UIInnSupEffectIconList.SetSupEffectIcons();
    }

    public void AttachSupEffectByMSE(string mseUName, int duration)
    {
        // Two table lookups and an effect-type check must all pass; any failure logs and attaches
        // nothing.
        MoveSkillEffectData supMSEData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);
        if (supMSEData == null)
        {
            Debug.Log("Error - Failed To Find MoveSKillEffectData");
            return;
        }
        else if (supMSEData.effectType != MSkillEffectType.SUP_INN)
        {
            Debug.Log("Error - Not Valid MoveSKillEffectData Effect Type");
            return;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(supMSEData.supFxName);
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect On MSE Data");
            return;
        }

        // 부착에 필요한 변수값 구하기
        string genID = string.Format("{0}{1}{2:D2}T{3}{4}",
            supMSEData.uName,
            DIConstants.SeperatorForSlash,
            TurnForGenID,
            DIConstants.SeperatorForSlash,
            CampType.INN);
        string param = supMSEData.supParam;

        // Attach
        AttachSupEffect(seBaseData, genID, duration, param);
        Debug.Log("[Attach] " + seBaseData.uName + " " + genID);
        // genID가 이미 있으면 Add 취소 (SingleAttach타입 보다 상위에서 처리)
    }

    // On CheckOut, 이후 턴
    public void AttachSupEffectForCloseInn(int duration)
    {
        // The close-inn effect is looked up by a fixed table name.
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_CloseInn");
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return;
        }

        // 부착에 필요한 변수값 구하기
        string genID = string.Format("{0}{1}{2:D2}T{3}{4}",
            DIConstants.NoNameTagForGenID,
            DIConstants.SeperatorForSlash,
            TurnForGenID,
            DIConstants.SeperatorForSlash,
            CampType.INN);
        string param = "";

        // Attach
        AttachSupEffect(seBaseData, genID, duration, param);
    }

    public void AttachSupEffectForNoTrip(WorkerType worker, int duration)
    {
        string seName = "";
        // Only SARA has a no-trip effect; any other worker logs and returns.
        if(worker == WorkerType.SARA)
        {
            seName = "sup_Inn_NoTrip_Sara";
        }
        else
        {
            Debug.Log("Error - Not Valid WorkerType");
            return;
        }      
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(seName);
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return;
        }

        // 부착에 필요한 변수값 구하기
        string genID = string.Format("{0}{1}{2:D2}T{3}{4}",
            DIConstants.NoNameTagForGenID,
            DIConstants.SeperatorForSlash,
            TurnForGenID,
            DIConstants.SeperatorForSlash,
            CampType.INN);
        string param = "";

        // Attach
        AttachSupEffect(seBaseData, genID, duration, param);
    }

    public void RefreshSupFxDuration(string uName, int duration)
    {
        // Refreshes the remaining turns of the first effect with this UName and redraws icons;
        // nothing happens when there is none.
        if (!_supFXsOnInn.Exists(x => x.UName == uName))
            return;

        _supFXsOnInn.Find(x => x.UName == uName).RefreshRemainTurn(duration);
        SetSupEffectIcons();
    }
    #endregion // On Inn Support Effect


    public void ShowUsingFacilitiesAndReflectUsingInfo(System.Action callbackShowLog)
    {
        // The period is read when the call starts; the callback is stored in _callbackShowLog and
        // run at the end of the coroutine, and a second call before it finishes replaces the
        // stored callback.
        PeriodOfDay thisPeriod = CurPeriod;
        _callbackShowLog = callbackShowLog;
        StartCoroutine(ShowUIWhenUsingFacilInStaying(thisPeriod, 0.35f));
    }

#region 투숙 유닛 이용 객실/시설 연출

    /// <summary>
    /// Looks up the facility tile from the visitor's facility position for this period and camp,
    /// then the visitor's usage record by spawn ID; a missing record logs and skips this visitor.
    /// </summary>
    void ShowUIWhenUsingFacilInStaying(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // 대본 UI 출력하기용 이용했던 시설의 이용 기록 가져오기        
        UsingInfoAtFacil? seletedFacilInfo = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)thisPeriod), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, thisPeriod);
        if (!seletedFacilInfo.HasValue)
        {
            Debug.Log(string.Format("UsingInfo_Facil Error: Null - {0} {1}({2})", visitor.CharName, thisPeriod, (CampType)thisPeriod));
            return;
        }
        // Repeats the same lookup to take the value once it is known to exist.
        UsingInfoAtFacil ver_01 = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)thisPeriod), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, thisPeriod).Value;

        UsingFacilPopup.Instance.AddFacilVisitor(visitor, ver_01);


        // 시너지 스킬에 의한 증감 값을 객실명성도나 당일 수입 등에 반영    
        AddAbilityEXP(0, ver_01.varAbilOper, true);
        AddAbilityEXP(1, ver_01.varAbilServ, true);
        AddAbilityEXP(2, ver_01.varAbilFood, true);

        //  UI반영    
        ((visitor.Camp == CampType.MOUNTAIN) ? _campStat_Mou : _campStat_Sea).UpdateDailyInfoAndUI(ver_01.totalCharge, (byte)ver_01.varFame, ver_01.varDoubt, false);

        // 행동에 따른 활성화 여부 체크
        QuestManager.Instance.Check_ByUsingFacility(visitor, ver_01.buildID);
    }

    /// <summary>
    /// Unlike the facility variant this reads .Value directly, so the visitor must have a usage
    /// record for the room in this period or the call throws.
    /// </summary>
    void ShowUIWhenStayedRoomInStaying(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // 대본 UI 출력하기용 이용했던 시설의 이용 기록 가져오기
        UsingInfoAtRoom ver_01 = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp).FindUsingInfoAtRoom(visitor.SpawnID, thisPeriod).Value;
        
        // Opens the entry popup for the visitor's camp before adding the staying entry to it.
        EnterInnInfoPopup.Instance.ShowEnterInnPopup(visitor.Camp, false, null);
        EnterInnInfoPopup.Instance.ReflectVisitorStaying(visitor, ver_01);

        // 시너지 스킬에 의한 증감 값을 객실명성도나 당일 수입 등에 반영
        AddAbilityEXP(0, ver_01.varAbilOper, true);
        AddAbilityEXP(1, ver_01.varAbilServ, true);
        AddAbilityEXP(2, ver_01.varAbilFood, true);

        //  UI반영    
        ((visitor.Camp == CampType.MOUNTAIN) ? _campStat_Mou : _campStat_Sea).UpdateDailyInfoAndUI(ver_01.totalCharge, ver_01.varFame, ver_01.varDoubt, false);

        // 행동에 따른 활성화 여부 체크
        QuestManager.Instance.Check_ByUsingFacility(visitor, ver_01.buildID);
    }

    /// <summary>
    /// 
    /// <para>1. UsingInfoAtRoom, _campStat_Mou, _campStat_Sea에는 '잠을 자는 것'의 경우만 따지고 있기 때문에 한명이 이용한 시설도 빼주는 '투숙' 처리가 된다.
    /// 시설을 이용하는 것과, 방에서 잠을 자는 것을 나누면서 생기는 문제로 투숙(잠을 자는 것) 인원과, 시설을 이용하는 인원, 객실명성도가 맞지 않게 된다.
    /// </para>
    /// 
    /// </summary>
    IEnumerator ShowUIWhenUsingFacilInStaying(PeriodOfDay thisPeriod, float delayTime = 0.35f)
    {
        // UI '바탕' 표시
        UsingFacilPopup.Instance.ShowUsingFacilPopup();
        yield return new WaitForSeconds(0.1f);

        // Forest가 이용한 시설과, Seaside가 이용한 시설 정보 정리
        bool hasGuestsUsedFacil = CharacterManager.Instance.HasUsedFacilTileOnCurPeriod_AnyCamp;
        bool hasGuestsStayingRoom = CharacterManager.Instance.HasStayedRoomTileOnCurPeriod_AnyCamp;

        // Check: 시설 이용 연출.
        if (hasGuestsUsedFacil)
        {
            List<CharacterInStage> visitorsFacilMou = CharacterManager.Instance.GetCharactersUsedFacilOnThisPeriod(CampType.MOUNTAIN);
            List<CharacterInStage> visitorsFacilSea = CharacterManager.Instance.GetCharactersUsedFacilOnThisPeriod(CampType.SEASIDE);

            // 최대 인원수를 파악하여 이용한 시설 연출을 한방에 모아서 시행
            int numberToMax = Math.Max(visitorsFacilMou.Count, visitorsFacilSea.Count);

            for (int i = 0; i < numberToMax; ++i)
            {
                if (visitorsFacilMou.Count > i)
                {
                    ShowUIWhenUsingFacilInStaying(visitorsFacilMou[i], thisPeriod);
                    yield return new WaitForSeconds(delayTime);
                }

                if (visitorsFacilSea.Count > i)
                {
                    ShowUIWhenUsingFacilInStaying(visitorsFacilSea[i], thisPeriod);
                    yield return new WaitForSeconds(delayTime);
                }
            }
        }

        // Check: 투숙 연출
        if (hasGuestsStayingRoom)
        {
            // 투숙 분위기를 이용한 시설 연출로 맺음            
            yield return new WaitForSeconds(0.1f); // UI 시나리오를 체킹.

            List<CharacterInStage> visitorsRoomMou = CharacterManager.Instance.GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType.MOUNTAIN);
            List<CharacterInStage> visitorsRoomSea = CharacterManager.Instance.GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType.SEASIDE);

            // 최대 인원수를 파악하여 이용한 시설 연출을 한방에 모아서 시행
            int numberToMax = Math.Max(visitorsRoomMou.Count, visitorsRoomSea.Count);

            for (int i = 0; i < numberToMax; ++i)
            {
                if (visitorsRoomMou.Count > i)
                {
                    ShowUIWhenStayedRoomInStaying(visitorsRoomMou[i], thisPeriod);
                }

                if (visitorsRoomSea.Count > i)
                {
                    ShowUIWhenStayedRoomInStaying(visitorsRoomSea[i], thisPeriod);
                }
            }
        }

        // 측정: 투숙 & 이용 연출을 거쳤을 때 시간
        if (hasGuestsUsedFacil | hasGuestsStayingRoom)
            yield return new WaitForSeconds(1.4f);

        // UI '바탕' 숨기기
        UsingFacilPopup.Instance.Close();
        EnterInnInfoPopup.Instance.Close();

        yield return new WaitForSeconds(0.1f);  // UI Animation Closing 마무리 되는 시간동안 대기
        _callbackShowLog?.Invoke();
    }
#endregion // 투숙 유닛 이용 객실/시설 연출

    private Action _callbackShowLog;
    /// <summary>
    /// Returns null for any camp other than mountain or seaside.
    /// </summary>
    public Fame GetFameInfo(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
            return null;

        return camp == CampType.MOUNTAIN ? CampStat_Mou.FameInfos : CampStat_Sea.FameInfos;
    }
    public int ThisWeekIncome
    {
        get
        {
            // Main story: gold gained since the week began. Free mode: current free-mode gold,
            // which after WrapUpGoldAndTokenOnWeekForFM is only the remainder under 100.
            if (!StageView.Instance.IsFreeMode)
                return _curGold - RecordDataManager.Instance.BeginnigGoldOnThisWeek;

            return _FM_curGold;
        }
    }

    public bool CanOccurVolunteerRegByManual
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// <para>상황에 따라 현재 방문 Phase가 어떤 유닛에 대한 요청인지에 따라 달라야하는 상황이 있기 때문에 InnMnager에서 처리한다.</para>
    /// 
    /// </summary>
    public void ShowPortalEffectOnEnterInn(CampType camp, CharacterInStage targetChar)
    {
        // Mountain uses the green trigger and every other camp the blue one.
        string portalEffectTrigger = (camp == CampType.MOUNTAIN) ? "enterInn_green" : "enterInn_blue";
        _innAnimation.SetEnterAnimation(portalEffectTrigger);

        SoundManager.Instance.PlaySoundByName("sfx_entrance_enterinn");

        // Effect priority: a no-stay unit gets effect 1, then a unit whose first marked quest is
        // VISIT_MUST gets effect 1, then any marked quest gets effect 2; otherwise no extra effect
        // plays. Only the first marked quest is checked for VISIT_MUST.
        if (targetChar.IsNoStay)
        {
            _innAnimation.ShowInnEffect(1);
            return;
        }
    
        if(targetChar.ActionController.MarkedQuestsOnUnit.Count != 0 &&
            targetChar.ActionController.MarkedQuestsOnUnit[0].ConditionType == QConditionType.VISIT_MUST)
        {
            _innAnimation.ShowInnEffect(1);
            return;
        }

        if(targetChar.ActionController.MarkedQuestsOnUnit.Count != 0)
        {
            _innAnimation.ShowInnEffect(2);
            return;
        }
    }

    /// <summary>
    /// Sets main-story gold directly with no UI refresh, quest check or goal check.
    /// </summary>
    public void SetCurIncomeForTest(int gold)
    {
        _curGold = gold;
    }

    #region Get StageManager Infos
    /// <summary>
    /// The mode-aware getters below read StageManager in the main story and FM_StageManager in free
    /// mode.
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            if (!_isFreeMode)
                return StageManager.Instance.CurPeriodOfDay;

            return FM_StageManager.Instance.CurPeriod;
        }
    }

    private int CurTurnCount
    {
        get
        {
            if (!_isFreeMode)
                return StageManager.Instance.TurnCount;

            return FM_StageManager.Instance.TurnCountOnWeek;
        }
    }

    /// <summary>
    /// Free mode uses the total turn count rather than the per-week count, so genIDs built in
    /// different weeks do not collide.
    /// </summary>
    private int TurnForGenID
    {
        get
        {
            if(!_isFreeMode)
                return StageManager.Instance.TurnCount;

            return FM_StageManager.Instance.TurnCountTotal;
        }
    }

    private int CurWeekCount
    {
        get
        {
            if (!_isFreeMode)
                return RecordDataManager.Instance.CurStageNum;

            return FM_StageManager.Instance.CurWeek;
        }
    }

    /// <summary>
    /// Uses StageView's free-mode flag rather than _isFreeMode.
    /// </summary>
    private DifficultyType CurDifficulty
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
                return RecordDataManager.Instance.GetCurDifficulty;

            return FM_StageManager.Instance.Difficulty;
        }
    }

    #endregion // Get StageManager Infos


    public bool CheckPortalAccidentOnEnterInn(CharacterInStage target)
    {
        // 불안정한 포탈
        if (_supFXsOnInn.Exists(x => x.SupType == SupportType.I_UNSTABLEPORTAL) && target != null)
        {
            bool shuldPlayEffect = 
                ((target.Camp == CampType.MOUNTAIN) && HasGuest_Sea) ||
                ((target.Camp == CampType.SEASIDE) && HasGuest_Mou);    // 전날 투숙 체크

            if(shuldPlayEffect)
            {
                _victimCampThisTurnByPortalAccident = target.Camp;

                target.OnEnterInn += () => { target.Die(); };   // 입장 시 사망 처리함(경험치 획득 무효 처리 위함)

                CameraControl camC = Camera.main.GetComponent<CameraControl>();
                if(camC != null)
                    camC.PlayCameraEffect(CameraEffectType.SHAKE, 0f);
                SoundManager.Instance.PlaySoundByName("sfx_card_disappear_negative");
                return true;
            }
        }

        return false;
    }

    public int UncollectedIncomeOnDayAtBothLodge
    {
        get
        {
            // Sums both camps' income for the day that has not yet been folded in at checkout.
            int income = _campStat_Mou.CurIncomeOnDay;
            income += _campStat_Sea.CurIncomeOnDay;

            return income;
        }
    }

    public bool HasGuest_Mou
    {
        // True when the camp has at least one visitor recorded for the day.
        get { return _campStat_Mou.VisitorsOnDay.Count > 0; }
    }

    public bool HasGuest_Sea
    {
        get { return _campStat_Sea.VisitorsOnDay.Count > 0; }
    }


    #region Checking Functions
    //  대기실
    public bool HasSupFx_IncWispieCooldown
    {
        // True if any inn effect of the cooldown-increase type is present.
        get { return _supFXsOnInn.Exists(x => x.SupType == SupportType.I_COOLDOWN_UP_INNSKILL); }
    }

    public int GetWispieCoondownIncValue
    {
        get
        {
            // Adds up the Param of every cooldown-increase effect parsed as an int; TryParse
            // leaves 0 for a value that doesn't parse, so params "2", "3" and "x" give 5.
            int coolIncValuesSum = 0;
            foreach (SupportEffect anEffect in _supFXsOnInn)
            {
                if (anEffect.SupType == SupportType.I_COOLDOWN_UP_INNSKILL)
                {
                    int.TryParse(anEffect.Param, out int result);
                    coolIncValuesSum += result;
                }
            }

            return coolIncValuesSum;
        }
    }


    #endregion
}

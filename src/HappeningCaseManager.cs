using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HappeningCaseManager : MonoBehaviour
{
    #region Core
    // 싱글톤용 인스턴스 프로퍼티
    private static HappeningCaseManager _instance;

    public static HappeningCaseManager Instance
    {
        get
        {
            // Created on demand, so using Instance before the scene object wakes creates a second
            // object.
            if (_instance == null)
            {
                GameObject newObj = new GameObject("~HappeningCaseManager");
                _instance = newObj.AddComponent<HappeningCaseManager>();
            }

            return _instance;
        }
    }


    #endregion


    #region Member Variables
    /// <summary>
    /// 매턴/매홈 발생예정인 해프닝 케이스리스트가 들어있는 배열
    /// <para> - 맵 스킵으로 턴 조작이 일어날 수 있으므로 리스트 배열로 반환해서 사용 </para>
    /// </summary>
    private List<HappeningCase>[] _hpnCaseDrawnTable;

    private int _reactedHpnCountOnDay;

    // 반응형해프닝(한 캐릭에 반응해서 발생한)은 하루에 여러개 발생할 수 없으므로,
    // 하나가 정해진 턴수에 걸쳐 발생하는 도중에는 다른 해프닝을 발생시키지 않도록 하기 위해 사용 (로드/세이브에서 쓰니까 MonoBehaivor에 넣음)
    // 기본 동작은 시간테이블 소진시 뜨는 팝업으로 NextTurn 체크를 해제하고 NextTurnCheck(OnExecuteAction)에서 프로퍼티만 바꿔주지만 이는 퀵로드나 로드시 불안하기 때문에 다음 턴이 실행될 때 실행시키도록 체크 지연
    private bool _markerReactedHpn_nextTurn;

    // 초반/중반/후반에 뽑아갈 후보군
    private List<HappeningCase> _allHpnCasesOnTimeTable;

    // 이 중에서 실제 탈락되지 않고 뽑힌 케이스들
    private List<HappeningCase> _drawnHpnCases;

    // 진행중인 해프닝이 있을 경우 이를 통해 확인
    private bool _isOnHpnProgress;

    // 프리모드 여부
    private bool _isFreeMode;
    private short[] _drawnReactHpnIDs;    // 뽑은 반응형 해프닝의 reactTypeID들 중복 체크용 짧은배열
    private short _drawbleReactHpnCounts; // 크기 산정을 위한 뽑을 수 있는해프닝의 타입 종류, 배열 계산용;
    private List<(byte, short)> _bookingHpnIDs_NextWeek_FM;  // 프리모드의 경우 발생 확정된 해프닝이 특정 주에서 넘어갈 수 있으므로, 예약해두고 넘겨야함. 이 꾸러미는 다음 주로 들고가는 콘테이너

    // 초반/중반/후반 정규 해프닝이 발생하는 턴 범위 (최소, 최대)
    private int[,] _regularTurns = new int[,] { { 3, 6 }, { 9, 12 }, { 15, 18 } };
    #endregion



    #region Constructor and MessageHandler
    private void Awake()
    {
        // The subscription is never removed.
        PhaseManager.Instance.OnExecuteAction += OnExecuteAction;
    }

    private void Start()
    {
        StageView.Instance.UIHpnCardList.EnableHpnCards(false);
    }

    private void OnExecuteAction(PhaseType phaseType)
    {
        if (phaseType != PhaseType.Move)
        {
            return;
        }

        // 페이즈가 넘어가서 현재 상태가 바뀌면, 해프닝 카드 모두 숨김
        StageView.Instance.UIHpnCardList.EnableHpnCards(false);

        // RESERVED cases still pending when the move phase runs are forced into use. NORMAL cases
        // that have expired are handled in the next phase.
        foreach (HappeningCase elem in DrawnHpnCases)
        {
            switch (elem.State)
            {
                case HpnCaseState.NORMAL:
                    if (elem.RemainedTurn <= 0)
                    {
                        // Do Nothing. Handle at next phase
                    }
                    break;

                case HpnCaseState.RESERVED:
                    // 예약중에 발생해버렸으면 강제 실행 적용
                    elem.FirmUpUsing(true);
                    break;
            }
        }

        // UI 업데이트도 돌릴 것
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
    }

    #endregion



    #region Getter and Caculators
    public List<HappeningCase>[] HpnCaseDrawnTable
    {
        get { return _hpnCaseDrawnTable; }
    }

    /// <summary>
    /// 실제 뽑힌 해프닝들
    /// </summary>
    public List<HappeningCase> DrawnHpnCases { get { return _drawnHpnCases; } }
    public List<HappeningCase> AllHpnCasesOnTimeTable { get { return _allHpnCasesOnTimeTable; } }

    public bool IsOnHpnProgress { get { return _isOnHpnProgress; } }

    public short[] DrawnReactHpnIDs { get { return _drawnReactHpnIDs; } }


    public bool HasNotReservingHpnsDueToExpire  // 강제로 만들어야 하니까 만료된게 있는지 항상 확인
    {
        get
        {
            return DrawnHpnCases.Exists(x => x.State == HpnCaseState.NORMAL && x.RemainedTurn == 0);
        }
    }

    public bool NeedsNoticeOnThisTurn
    {
        get
        {
            // Turn counts are 1-based, and the table is indexed from 0.
            int turnCount = CurTurnCount - 1;

            if (_hpnCaseDrawnTable[turnCount] == null
                || _hpnCaseDrawnTable[turnCount].Count == 0)
            {
                return false;
            }

            // UseNoticePopup decides the result: it is true only if at least one case this turn
            // needs a notice popup.
            if (_hpnCaseDrawnTable[turnCount].FindAll(x => x.UseNoticePopup)?.Count == 0)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 현재턴에 자동으로 뽑혀서 들어온 해프닝 케이스들. 리스트이므로 갯수가 여럿일 수 있으니 인덱싱 체크 필요
    /// </summary>
    public List<HappeningCase> JustDrawedHpnCases
    {
        get
        {
            int turnCount = CurTurnCount - 1;

            return _hpnCaseDrawnTable[turnCount];
        }
    }

    /// <summary>
    /// 해프닝 카드에 연결된 '발생시 발동'되는 해프닝 아이템들 중 아직 실햊되지 않은 것만!!! 모아서 반환. 자동으로 Move Phase에서 발동됨
    /// </summary>
    public List<HappeningItem> NeedExecuteHpnItems
    {
        get
        {
            List<HappeningItem> retHpnItems = new List<HappeningItem>();

            foreach (HappeningCase elem in _drawnHpnCases)
            {
                HappeningItem validHpnItem = elem.NeedExecuteHpnItem;
                if (validHpnItem != null)
                {
                    retHpnItems.Add(validHpnItem);
                }
            }

            return retHpnItems;
        }
    }

    public List<HappeningItem> NeedExecuteHpnItemsBeforeResult
    {
        get
        {
            List<HappeningItem> retHpnItems = new List<HappeningItem>();

            foreach (HappeningCase elem in _drawnHpnCases)
            {
                HappeningItem validHpnItem = elem.NeedExecuteHpnItemBeforeResult;
                if (validHpnItem != null)
                {
                    retHpnItems.Add(validHpnItem);
                }
            }

            return retHpnItems;
        }
    }

    public HappeningItem FindInProgressHpnItem(string uName)
    {
        foreach (HappeningCase elem in _drawnHpnCases)
        {
            if (elem.HpnWhenCoped != null)
            {
                HappeningItem chasedItem = Array.Find(elem.HpnWhenCoped, x => x.UName == uName);
                if (chasedItem != null)
                {
                    return chasedItem;
                }
            }

            if (elem.HpnAtExpiration != null && elem.HpnAtExpiration.UName == uName)
            {
                return elem.HpnAtExpiration;
            }
        }

        return null;
    }

    public string[] GetHpnDrawIDsPerTurn()
    {
        string[] retHpnCaseUNames = new string[_hpnCaseDrawnTable.Length];
        for(int i = 0; i < retHpnCaseUNames.Length; i++)
        {
            List<HappeningCase> _refHpnCases = _hpnCaseDrawnTable[i];
            // Turns with no cases save as an empty string. Quick load reads this back as one empty
            // name that matches nothing.
            string _drawStr = "";
            if (_refHpnCases != null && _refHpnCases.Count > 0)
            {
                for(int j = 0; j < _refHpnCases.Count; j++)
                {
                    if(j != 0)
                    {
                        _drawStr += DIConstants.SeparatorChar; 
                    }
                    _drawStr += _refHpnCases[j].UName;
                }
            }

            retHpnCaseUNames[i] = _drawStr;
        }

        return retHpnCaseUNames;
    }

    /// <summary>
    /// Counts one item each for the drawn and expiration slots, plus every cope item, across all
    /// scheduled cases, drawn or not.
    /// </summary>
    public int TotalHpnItemCountForAutoSave // 해프닝들이 가진 진행중인 해프닝아이템들의 총합(자동저장시 확인용)
    {
        get
        {
            int _retCount = 0;
            List<HappeningCase> _hpnCases = AllHpnCasesOnTimeTable;
            for (int i = 0; i < _hpnCases.Count; i++)
            {
                if (_hpnCases[i].HpnWhenDrawed != null)
                {
                    _retCount++;
                }
                if (_hpnCases[i].HpnWhenCoped != null)
                {
                    _retCount += _hpnCases[i].HpnWhenCoped.Length;
                }
                if (_hpnCases[i].HpnAtExpiration != null)
                {
                    _retCount++;
                }
            }

            return _retCount;
        }
    }


    /// <summary>
    /// 현재턴에 자동으로 뽑혀 들어온 해프닝 케이스들에서 effect type이 CLOSE_FACILITY인 케이스들이 강제로 닫을 시설이름들을 모은 리스트
    /// </summary>
    public List<string> FacilityNamesToBeClosedThisTurn
    {
        get
        {
            if (JustDrawedHpnCases == null)
            {
                return null;
            }

            List<HappeningCase> validHpnCases = JustDrawedHpnCases.FindAll(x => x.HpnWhenDrawed != null);
            if (validHpnCases == null || validHpnCases.Count == 0)
            {
                return null;
            }

            List<string> retFacilityNames = new List<string>();

            foreach (HappeningCase elem in validHpnCases)
            {
                if (elem.HpnWhenDrawed.HpnEffects != null)
                {
                    foreach (HappeningEffect effect in elem.HpnWhenDrawed.HpnEffects)
                    {
                        if (effect.Type == HpnEffectType.CLOSE_FACILITY)
                        {
                            // Param1 may carry extra parts after the separator; only the first
                            // part is the facility name.
                            string closedFacilName = effect.Param1.Split(DIConstants.SeparatorChar)[0];
                            retFacilityNames.Add(closedFacilName);
                        }
                    }
                }
            }

            return retFacilityNames;
        }
    }

    /// <summary>
    /// 입력으로 들어온 해프닝이 이번에 뽑힌 해프닝에 닫히는 시설이 있는 해프닝인지 체크
    /// </summary>
    /// <param name="facilType"></param>
    /// <returns></returns>
    public bool IsBelongToShutdownHpnsThisTurn(FacilityType facilType)
    {
        // The facility is matched by its enum name. A null list means nothing closes this turn.
        return FacilityNamesToBeClosedThisTurn?.Exists(x => x == Enum.GetName(typeof(FacilityType), facilType)) ?? false;
    }

    /// <summary>
    /// 현재 턴에 고유해프닝이 뽑혔는지 확인
    /// </summary>
    /// <param name="spawnID"></param>
    /// <returns></returns>
    public bool HasReactedHpnWithUnitOnThisTurn(string spawnID)
    {
        int turnCount = CurTurnCount - 1;
        bool ret_b = _hpnCaseDrawnTable[turnCount]?.Exists(x => x.UnitSpawnID == spawnID)
            ?? false;
        return ret_b;
    }


    /// <summary>
    /// 현재 턴에 반응형 해프닝이 뽑혔는지 확인(뽑힌 직후 '턴넘김' 때문에 _reactedHpnCountOnDay가 과다하게 확인되었으면 무조건 '뽑을 수 없음'으로 체크)
    /// 변수 _reactedHpnCountOnDay, _markerReactedHpn_nextTurn, DayCount, 
    /// Day마다 드로우를 만들지 No HPN을 만들지 결정하는것 => (_markerReactedHpn_nextTurn가 false이고 _reactedHpnCountOnDay가 _hpnDayLimit보다 낮으면) true
    /// bool true일 경우 만드는것을 하지 않음, 
    /// 뽑아서 만들 수 있을경우 [Age_Day]필드에 있는 호감도에 따른 확률로 알 맞는 결과 선택.
    /// 맨 첫 Day에서는 '쓸모없는 해프닝'을 거르지 않기 때문에, 이 때는 nohpn(idx0)이 1 이 나오게끔 함이 확정임
    /// </summary>
    public bool CanDrawReactedHpnsOnNextTurn
    {
        get
        {
            if (_markerReactedHpn_nextTurn)
            {
                return false;
            }

            if (_reactedHpnCountOnDay < LimitCountOfOccurableReactedHpnOnDay)
            {
                return true;
            }

            return false;
        }
    }


    public bool CanDrawUniqueHpnsOnThisTurn(CampType camp)
    {
        // 은둔형
        // 그닥 가능 조건이 없음. 캐릭터의 성향에 따라 확률이랑 언제 발생시키냐 정도밖에 안 보임

        return true;
    }

    private int CurProbForDrawReactedHpn
    {
        get
        {
            // The first reactive incident of the day is certain at night. Otherwise the chance is
            // 15 on a turn with nothing scheduled and 5 on a busy one.
            if (CurPeriod == PeriodOfDay.NIGHT && _reactedHpnCountOnDay == 0)
            {
                return 100;
            }

            int turnCount = CurTurnCount - 1;

            if (_hpnCaseDrawnTable[turnCount] == null)
            {
                return 15;
            }
            else
            {
                return 5;
            }
        }
    }

    /// <summary>
    /// 발생된 해프닝NoHPN값 산출
    /// </summary>
    /// <param name="refNoHpnValue"></param>
    /// <returns></returns>
    private int CalculateNoHpnValueForOccurHpnOnDay(int refNoHpnValue)
    {
        PeriodOfDay dayPeriod = CurPeriod; // curTurn 넘어가면 체크가 달라져서 한 메서드 진행동안 안정적이게 받아옴
        // In the evening, once the daily limit of reactive incidents has been reached, the
        // no-incident weight is 0. When there are no other candidates, the draw then finds
        // nothing.
        if (dayPeriod == PeriodOfDay.EVENING
            && IsOccurReactedHpnOnThisDay == false)
        {
            // This overrides the other two branches, so the order of the checks matters.
            return 0;
        }
        else if (IsOccurHpnOnThisTurn == true)
        {
            return refNoHpnValue;
        }
        else
        {
            // The no-incident weight is scaled by how far the day is from its end: factor (3 -
            // period) * 0.25. Example: a weight of 40 in a period with underlying value 1 becomes
            // (int)(40 * 0.5) = 20. Integer truncation can drop small weights to 0.
            return (int)(refNoHpnValue * ((3 - (int)dayPeriod) * 0.25f));   // 비율대로 적용
        }
    }

    /// <summary>
    /// 해당 Day에(=NextTurn) 발생 가능한 리액티브 해프닝 카운트
    /// <para> 고유해프닝은 포함하지 않음</para>
    /// </summary>
    private int LimitCountOfOccurableReactedHpnOnDay
    {
        get
        {
            int retLimitCount;
            // More than 10 unlocked tiles allow 2 reactive incidents per day; otherwise the limit
            // is 1. Unique incidents are not covered by this limit.
            if (InnTileManager.Instance.NumberOfAllUnlockTiles > 10)
            {
                retLimitCount = 2;
            }
            else
            {
                retLimitCount = 1;
            }

            return retLimitCount;
        }
    }

    /// <summary>
    /// 발생된 리액티브 해프닝이   
    /// 하루에 발생가능한 총 리액티브 해프닝의 갯수 제한을 넘겼는지
    /// </summary>
    private bool IsOccurReactedHpnOnThisDay
    {
        get
        {
            if (_reactedHpnCountOnDay >= LimitCountOfOccurableReactedHpnOnDay)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 해프닝 발생 여부
    /// </summary>
    private bool IsOccurHpnOnThisTurn
    {
        get
        {
            int i = CurTurnCount - 1;
            return _hpnCaseDrawnTable[i] != null
                ? true
                : false;
        }
    }

    #endregion



    #region Core Logic
    public void UpdateAllHpnCardUI()
    {
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
    }

    public void WrapupHpnCasesInGameData()
    {
        foreach (HappeningCase elem in _drawnHpnCases)
        {
            elem.WrapUpData();
        }
    }

    public void TryToExecuteHpnCase(HappeningCase hpnCase)
    {
        var decisionPopup = HappeningDecisionPopup.Instance;

        bool isReadyToCope = decisionPopup.RefHpnCase != null;

        ChangeHpnProgressBool(true);    // 해프닝카드 눌러 대응 모드의 맨 처음
        decisionPopup.ShowHpnDecisionPopup(hpnCase, isReadyToCope);
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState(); // 현재 상호작용이 가능한 카드들 상태 업데이트
    }

    public void ChangeHpnProgressBool(bool targetState)
    {
        _isOnHpnProgress = targetState;
    }

    public void UpdateAllHpnItemStateByGold() // 골드 변화에 따라 적용
    {
    }

    /// <summary>
    /// 라운드 시작시 매 턴마다 뽑아갈 해프닝 케이스들을 무작위 추첨 방식으로 테이블 배열에 넣음
    /// </summary>
    public void InitNewHpnCaseDrawnTable()
    {
        // Rebuilds all drawing state for a new round. The order matters: the react-type array size
        // comes from the tiles now on the board, before any case is added.
        _hpnCaseDrawnTable = new List<HappeningCase>[StageManager.Instance.WholeTurnLength];
        _allHpnCasesOnTimeTable = new List<HappeningCase>();
        _drawnHpnCases = new List<HappeningCase>();

        _drawbleReactHpnCounts = CalculateDrawbleReactHpnCounts();
        _drawnReactHpnIDs = new short[_drawbleReactHpnCounts];
        ResetDataForReactedHpn(true);

        WeekInitData refWeekInitData = StageManager.Instance.CurWeekInitData;

        int regularTurn;
        int targetIndex;

        char seperator = DIConstants.SeparatorChar;
        string nonUseTag = DIConstants.NotUseTag;

        // A pool marked with NotUseTag, or null, is treated as absent.
        string[] casePoolEarly = refWeekInitData.hpnCasesEarly != nonUseTag && refWeekInitData.hpnCasesEarly != null
            ? refWeekInitData.hpnCasesEarly.Split(seperator) : null;
        string[] casePoolMid = refWeekInitData.hpnCasesMid != nonUseTag && refWeekInitData.hpnCasesMid != null
            ? refWeekInitData.hpnCasesMid.Split(seperator) : null;
        string[] casePoolLate = refWeekInitData.hpnCasesLate != nonUseTag && refWeekInitData.hpnCasesLate != null
            ? refWeekInitData.hpnCasesLate.Split(seperator) : null;


        // --- Spec Event
        if (refWeekInitData.useSpecEvent)
        {
            List<StageSpecEventData> specEventDatas = TableDataManager.Instance.FindStageSpecEventDatas(refWeekInitData.uName);
            for (int i = 0; i < specEventDatas.Count; i++)
            {
                if (specEventDatas[i].eventType == StageEventType.HAPPENING)
                {
                    regularTurn = specEventDatas[i].TargetTurn;
                    string[] targetFormalHpnNames = specEventDatas[i].TargetObjNames;
                    for (int j = 0; j < targetFormalHpnNames.Length; j++)
                    {
                        HappeningCaseData _unduplicatedData = TableDataManager.Instance
                            .FindHappeningCaseData(targetFormalHpnNames[j]);

                        if (_unduplicatedData is not null)
                        {
                            HappeningCase specHpnCase = new HappeningCase();
                            specHpnCase.Init(_unduplicatedData);
                            // value1 is matched against the exact string "true".
                            if (specEventDatas[i].value1 == "true")
                            {
                                specHpnCase.SetHidden();
                            }
                            if (!string.IsNullOrEmpty(specEventDatas[i].noticeEvent))
                            {
                                specHpnCase.OverrideNoticeEventName(specEventDatas[i].noticeEvent);
                            }

                            AddHpnCaseToDrawnTable(specHpnCase, regularTurn);

                            // Special-event cases are nulled out of the pools so the random picks
                            // below cannot schedule them again. The null slots stay and can still
                            // be picked, and MakeHpnCaseAndAddToDrawnTable then logs and skips
                            // them.
                            if (casePoolEarly is not null
                                && Array.Exists(casePoolEarly, x => x == _unduplicatedData.uName))
                            {
                                int index = Array.FindIndex(casePoolEarly, x => x == _unduplicatedData.uName);
                                casePoolEarly[index] = null;
                            }
                            if (casePoolMid is not null
                                && Array.Exists(casePoolMid, x => x == _unduplicatedData.uName))
                            {
                                int index = Array.FindIndex(casePoolMid, x => x == _unduplicatedData.uName);
                                casePoolMid[index] = null;
                            }
                            if (casePoolLate is not null
                                && Array.Exists(casePoolLate, x => x == _unduplicatedData.uName))
                            {
                                int index = Array.FindIndex(casePoolLate, x => x == _unduplicatedData.uName);
                                casePoolLate[index] = null;
                            }
                        }
                    }
                }
            }
        }
        // --- Spec Event End


        if (casePoolEarly != null && casePoolEarly.Length != 0)
        {
            // The upper bound gets +1 because int Random.Range excludes its max. Early cases fall
            // on turns 3-6, mid on 9-12 and late on 15-18.
            regularTurn = UnityEngine.Random.Range(_regularTurns[0, 0], _regularTurns[0, 1] + 1);
            targetIndex = UnityEngine.Random.Range(0, casePoolEarly.Length);
            MakeHpnCaseAndAddToDrawnTable(casePoolEarly[targetIndex], regularTurn);
            // The early pick is removed from the later pools to keep one case from repeating
            // within the round.
            if (casePoolMid is not null
                && Array.Exists(casePoolMid, x => x == casePoolEarly[targetIndex]))
            {
                int index = Array.FindIndex(casePoolMid, x => x == casePoolEarly[targetIndex]);
                casePoolMid[index] = null;
            }
            if (casePoolLate is not null
                && Array.Exists(casePoolLate, x => x == casePoolEarly[targetIndex]))
            {
                int index = Array.FindIndex(casePoolLate, x => x == casePoolEarly[targetIndex]);
                casePoolLate[index] = null;
            }
        }

        if (casePoolMid != null && casePoolMid.Length != 0)
        {
            regularTurn = UnityEngine.Random.Range(_regularTurns[1, 0], _regularTurns[1, 1] + 1);
            targetIndex = UnityEngine.Random.Range(0, casePoolMid.Length);
            MakeHpnCaseAndAddToDrawnTable(casePoolMid[targetIndex], regularTurn);
            if (casePoolLate is not null
                && Array.Exists(casePoolLate, x => x == casePoolMid[targetIndex]))
            {
                int index = Array.FindIndex(casePoolLate, x => x == casePoolMid[targetIndex]);
                casePoolLate[index] = null;
            }
        }

        if (casePoolLate != null && casePoolLate.Length != 0)
        {
            regularTurn = UnityEngine.Random.Range(_regularTurns[2, 0], _regularTurns[2, 1] + 1);
            targetIndex = UnityEngine.Random.Range(0, casePoolLate.Length);
            MakeHpnCaseAndAddToDrawnTable(casePoolLate[targetIndex], regularTurn);
        }
    }

    /// <summary>
    /// 퀵로드를 대비하여 매 턴마다 뽑아갈 해프닝 케이스들을 퀵로드용 데이터에 박혀있는 것으로 추첨결과를 테이블 배열에 넣음
    /// </summary>
    /// <param name="dayIndex">이미 해프닝 데이터가 들어가있는 Day index</param>
    public void InitHpnCaseDrawnTableOnQuickLoad(int dayIndex)
    {
        StageView.Instance.UIHpnCardList.ClearHpnCardsWhenQuickLoad();

        // Free mode reads the quick-load data from StageSaveManager; the regular mode reads it
        // from RecordDataManager.
        SaveInfo_HpnCase[] quickloadedHpnCases = _isFreeMode
            ? StageSaveManager.Instance.QuickLoadStageData_hpnCases(dayIndex)
            : RecordDataManager.Instance.QuickLoadStageData_hpnCases(dayIndex);
        SaveInfo_HpnItem[] quickloadedHpnItems = _isFreeMode
            ? StageSaveManager.Instance.QuickLoadStageData_hpnItems(dayIndex)
            : RecordDataManager.Instance.QuickLoadStageData_hpnItems(dayIndex);
        SaveInfo_HpnIdsPerTurn hpnDrawIds = _isFreeMode
            ? StageSaveManager.Instance.QuickLoadStageData_hpnDrawIds(dayIndex)
            : RecordDataManager.Instance.QuickLoadStageData_hpnDrawIds(dayIndex);

        int turnLen = _isFreeMode
            ? FM_StageManager.Instance.TurnLenOnWeek // FM일 경우 턴의 갯수는 일수 * 오후/밤의 수
            : StageManager.Instance.WholeTurnLength
            ;

        _hpnCaseDrawnTable = new List<HappeningCase>[turnLen];
        _allHpnCasesOnTimeTable = new List<HappeningCase>();

        _drawnHpnCases = new List<HappeningCase>();
        // The react-type array comes from the save, but _drawbleReactHpnCounts is not
        // recalculated, so it keeps its value from the last initialisation.
        _drawnReactHpnIDs = _isFreeMode
            ? StageSaveManager.Instance.QuickLoadStageData_drawnReactHpnIds(dayIndex)
            : RecordDataManager.Instance.QuickLoadStageData_drawnReactHpnIds(dayIndex);

        ResetDataForReactedHpn(true);

        // 해프닝케이스 미리 만들기
        List<HappeningCase> _refHpnCases = new List<HappeningCase>();
        // Cases are built first, then attached to turns by name. With duplicate names, Find
        // returns the first case, so the same instance can end up on several turns.
        for (int i = 0; i < quickloadedHpnCases.Length; i++)
        {
            HappeningCase _hpnCase = new HappeningCase();
            _hpnCase.Init(quickloadedHpnCases[i], quickloadedHpnItems);
            _refHpnCases.Add(_hpnCase);
        }
        Debug.Log($"[HPN] 퀵로드 후: 만들어진 해프닝 {_refHpnCases.Count}개");

        // 턴에 대한 케이스인덱스를 이용해서 케이스 넣기
        for (int i = 0; i < _hpnCaseDrawnTable.Length; i++)
        {
            int ruleToken = i + 1;
            string hpnUNamesToken = hpnDrawIds.hpnCaseUNames[i];
            // An empty entry splits into one empty name, which matches no case.
            List<string> _refHpnUNames = hpnUNamesToken.Split(DIConstants.SeparatorChar).ToList();
            if (_refHpnUNames != null)
            {
                for (int j = 0; j < _refHpnUNames.Count; j++)
                {
                    HappeningCase _chasedHpnCase = _refHpnCases.Find(x => x.UName == _refHpnUNames[j]);
                    if (_chasedHpnCase != null)
                    {
                        AddHpnCaseToDrawnTable(_chasedHpnCase, ruleToken);

                        // Turns before the current one count as already drawn, so they go straight
                        // into _drawnHpnCases. The current turn is left for the regular draw on
                        // turn change.
                        if (ruleToken < CurTurnCount)
                        {
                            // 퀵로드시 현재 턴 이전에 추가된  해프닝들은 읽은 상태로 쳐서, 
                            // '어느 혐의로 뽑았는지' 체크하는 hpnMode는 빼고 넣어줌 (drawnHpnCases는 매 턴 넘어갈 때 추가되는 list라서 NextTurn 체크 조건은 안 넣음)
                            _drawnHpnCases.Add(_chasedHpnCase);

                            // HpnCard가 만들어지고 나서는 읽은 상태여야하므로. 이전에 만들어져서 삭제해도 문제 없음
                            // 반응형해프닝의 경우 (quickload를 현재턴넘김 전(6/12/18)에 시도할 경우 그 전 턴의 카드가 만들어짐)
                            if(_chasedHpnCase.IsNeedShowingCardWhenQuickLoad)
                                _chasedHpnCase.MakeHpnCardAndInit(true);
                        }
                    }
                }
            }
        }

        Debug.Log($"[HPN] 퀵로드 후: 드로우된 해프닝 {_drawnHpnCases.Count}개");
    }

    /// <summary>
    /// FM에서 사용.
    /// FM에서 턴 정보를 Day에 기입하고 시작해서, 모듈식으로 계속해서 비어있는 Day에 기입. 턴 차이를 메꾸려면 주 초마다 실행시키면 되므로 꼭 필요.
    /// </summary>
    /// <param name="isAtFirstWeek">FM 특성상 원래 _hpnCaseDrawnTable는 null 상태로 MEMO: DrawnHpnCases만 native여서 // 주간 전환이 될 때마다 갱신되고, 
    /// 주가 넘어갈 때 생긴 해프닝이 만료되도  넘어가기는 그대로 넘어감</param>
    public void InitHpnCaseDrawnTableEveryWeek_FM(bool isAtFirstWeek)
    {
        _hpnCaseDrawnTable = new List<HappeningCase>[FM_StageManager.Instance.TurnLenOnWeek];
        _allHpnCasesOnTimeTable = new List<HappeningCase>();

        _drawnHpnCases = new List<HappeningCase>();
        _drawbleReactHpnCounts = CalculateDrawbleReactHpnCounts();      // FreeMode일 경우의 값으로 산출되도록
        _drawnReactHpnIDs = new short[_drawbleReactHpnCounts];
        ResetDataForReactedHpn(true);

        if (isAtFirstWeek)
        {
            // The first week only creates the booking list. Later weeks assume it exists, so this
            // call must happen with true first.
            _bookingHpnIDs_NextWeek_FM = new List<(byte, short)>();
            return;
        }

        if (_bookingHpnIDs_NextWeek_FM.Count > 0)
        {
            for (int i = 0; i < _bookingHpnIDs_NextWeek_FM.Count; i++)
            {
                var (day, id) = _bookingHpnIDs_NextWeek_FM[i];
                string refUName = TableDataManager.Instance.FindHappeningCaseData(id).uName;
                // RegisterRegularHpnToDrawnTable ignores the booked day and puts the case into
                // CurTurnCount + 1. It can also book again if that turn is still past the table
                // end.
                RegisterRegularHpnToDrawnTable(refUName, day);
            }
            _bookingHpnIDs_NextWeek_FM = new List<(byte, short)>();
        }
    }

    /// <summary>
    /// 초기 가용한 반응형 해프닝의 종류 계산
    /// </summary>
    /// <returns></returns>
    private short CalculateDrawbleReactHpnCounts()
    {
        List<short> tempSumList = new List<short>();

        // Counts distinct reactTypeIDs over all facility and room tiles. This value sizes the
        // duplication-check array and sets when that array resets.
        foreach (FacilTile tile in InnTileManager.Instance.AllFacilTilesOnBoard)
        {
            foreach (string uName in tile.DictReactedHpnInfos.Keys)
            {
                short _typeID = TableDataManager.Instance.FindHappeningCaseData(uName).reactTypeID;
                if (tempSumList.Contains(_typeID) == false)
                {
                    tempSumList.Add(_typeID);
                }
            }
        }
        foreach (RoomTile tile in InnTileManager.Instance.AllRoomTilesOnBoard)
        {
            foreach (string uName in tile.DictReactedHpnInfos.Keys)
            {
                short _typeID = TableDataManager.Instance.FindHappeningCaseData(uName).reactTypeID;
                if (tempSumList.Contains(_typeID) == false)
                {
                    tempSumList.Add(_typeID);
                }
            }
        }

        return (short)tempSumList.Count;
    }

    public List<HappeningCase> GetHpnCasesBeDrawnForTimeline(int turnCount)
    {
        int index = turnCount - 1;
        // Out-of-range turns return null instead of throwing; empty slots also return null.
        if (index < 0 || index >= _hpnCaseDrawnTable.Length)
        {
            return null;
        }
        return _hpnCaseDrawnTable[index];
    }


    /// <summary>
    /// 정규 해프닝을 다음 턴 드로우 테이블에 등록. FM에서 이번 주를 넘어가는 턴이면 다음 주로 예약
    /// </summary>
    /// <param name="caseUName"></param>
    /// <param name="targetTurn"></param>
    public void RegisterRegularHpnToDrawnTable(string caseUName, int targetTurn)
    {
        if (string.IsNullOrEmpty(caseUName))
        {
            return;
        }

        // A target past the end of the table is dropped in the regular mode. In free mode it is
        // booked for next week.
        if (targetTurn > _hpnCaseDrawnTable.Length)
        {
            if (_isFreeMode)
            {
                RegisterRegularHpnForNextWeek_FM(caseUName, targetTurn);
            }
            return;
        }

        HappeningCaseData hpnCaseData = TableDataManager.Instance.FindHappeningCaseData(caseUName);
        if (hpnCaseData == null)
        {
            return;
        }

        HappeningCase targetHpnCase = new HappeningCase();
        targetHpnCase.Init(hpnCaseData);

        // A case with no cope item that can be used in time would only run its expiration effect,
        // so it is discarded.
        if (!targetHpnCase.HasPossibleCopeItem)
        {
            targetHpnCase.ClearHpnItems();
            targetHpnCase = null;
            Debug.Log("[HPN] 기간 내 만료할 수 있는 대응책이 하나도 없어서 안 뽑음");
            return; // 만료시 효과가 없는 해프닝이므로 드로우해도 쓸모 없음
        }

        // targetTurn is used only for the range check above. The case itself always goes into the
        // next turn.
        int defaultTargetTurn = CurTurnCount + 1;
        AddHpnCaseToDrawnTable(targetHpnCase, defaultTargetTurn);
    }

    /// <summary>
    /// FM에서 이번 주의 턴 길이를 넘어가는 해프닝을 다음 주의 턴과 uid로 예약
    /// </summary>
    private void RegisterRegularHpnForNextWeek_FM(string caseUName, int targetTurn)
    {
        int refUID = TableDataManager.Instance.FindHappeningCaseData(caseUName).uid;
        (byte, short) bookingInfo = ((byte)(targetTurn - _hpnCaseDrawnTable.Length), (short)refUID);
        _bookingHpnIDs_NextWeek_FM.Add(bookingInfo);
    }

    public void RegisterEnterHpnToDrawnTable(int uid)
    {
        // 밤 이벤트일 경우 드로우가 되지 않음
        if (CurPeriod == PeriodOfDay.NIGHT)
        {
            Debug.Log("Cannot Draw HpnOnEnter at NIGHT");
            return; // 밤(NIGHT)에는 drawnHpnCases가 만들어지지 않아서 여기서 추가하면 확인이 안 됨.
        }

        HappeningCaseData hpnCaseData = TableDataManager.Instance.FindHappeningCaseData(uid);
        if (hpnCaseData == null)
        {
            return;
        }

        // 반응형의 경우도 대비해줌.
        HappeningCase targetHpnCase = new HappeningCase();
        targetHpnCase.Init(hpnCaseData);

        if (!targetHpnCase.HasPossibleCopeItem)
        {
            targetHpnCase.ClearHpnItems();
            targetHpnCase = null;
            Debug.Log("[HPN] 기간 내 만료할 수 있는 대응책이 하나도 없어서 안 뽑음");
            return; // 만료시 효과가 없는 해프닝이므로 드로우해도 쓸모 없음
        }

        int defaultTargetTurn = CurTurnCount + 1;
        AddHpnCaseToDrawnTable(targetHpnCase, defaultTargetTurn);
    }

    /// <summary>
    /// 텍스트 테이블의 uName에 따른 해프닝을 테이블에 제한없이 강제로 밀어넣음
    /// </summary>
    public bool DirectCreateRegularHpn(string caseUName)
    {
        if (string.IsNullOrEmpty(caseUName))
        {
            return false;
        }

        HappeningCaseData hpnCaseData = TableDataManager.Instance.FindHappeningCaseData(caseUName);
        if (hpnCaseData == null)
        {
            return false;
        }

        HappeningCase targetHpnCase = new HappeningCase();
        targetHpnCase.Init(hpnCaseData);

        // Unlike the register methods, this adds the case to the current turn and draws it at
        // once, skipping the cope-item check and the night check.
        AddHpnCaseToDrawnTable(targetHpnCase, CurTurnCount);
        targetHpnCase.DrawAndSetReady();

        // The case joins _drawnHpnCases here, so the next DrawHpnCaseAndCreatHpnCardOnThisTurn for
        // this turn would add it a second time.
        _drawnHpnCases.Add(targetHpnCase);
        return true;
    }

    /// <summary>
    /// '숙소에 방문한 캐릭터'에 따라 '숙소, 혹은 숙소에 있는 시설들' 중 공개된 것의 타입들을 분류하여 호감도 추첨한 결과를 매턴 산출하여 호감도 추가 후 _drawnHappeningCases에 넣음 
    /// 숙소에 방문한 캐릭터는 고유 캐릭터(장수)여야 하고, 고유 캐릭터의 호감도가 각 거점의 호감도에 따른 확률에 의한 결과이므로(affinity를 자주 참고하는건 이 경우뿐임) 최초에 이를 수집하여 돌려야함.
    /// 반응형 해프닝의 경우 그 해프닝이 含고 반응하는 시설들을 모두 목록화하여 그 중 하나를 뽑아서 그 시설에 머무는 캐릭터들 중 골라서 데이터 집어넣음
    /// </summary>
    public void CalculateReactHpnCase()
    {
        // In the regular mode, reactive incidents start only from stage 2 and after turn 6.
        if (!_isFreeMode)
        {
            if (RecordDataManager.Instance.CurStageNum < 2 || StageManager.Instance.TurnCount <= 6)
            {
                return;
            }
        }

        if (!CharacterManager.Instance.HasStayingCharacters)
        {
            // 해프닝 일으킬 캐릭터가 없으면 만들지 않음
            return;
        }

        if (CurPeriod == PeriodOfDay.NIGHT)
        {
            return;
        }

        // Either a reactive incident was already registered for the next turn, or the daily limit
        // has been reached.
        if (!CanDrawReactedHpnsOnNextTurn)
        {
            return;
        }


        var buildIDforToken = new Dictionary<string, int[]>();
        int[] uidTokenArr = new int[1];


        var targetTokenForLot = new Dictionary<string, int>();
        int noHpnToken = 0;

        int periodToken = 0;


        PeriodOfDay dayPeriod = CurPeriod;

        foreach (FacilTile tile in InnTileManager.Instance
            .GetBeUsedFacilsOnCurPeriod
            )
        {
            periodToken = tile.CurVisitorCountForReactHpn(dayPeriod);

            // --- 반응형해프닝 칸막이
            Dictionary<string, int> dictReactHpnsToken = tile.DictReactedHpnInfos;
            if (dictReactHpnsToken.Count > 0)
            {
                uidTokenArr = new int[dictReactHpnsToken.Count];
                for (int i = 0; i < dictReactHpnsToken.Count; i++)
                {
                    var refHpnCaseData = TableDataManager.Instance.FindHappeningCaseData(dictReactHpnsToken.Keys.ElementAt(i));
                    uidTokenArr[i] = refHpnCaseData.uid;
                    // Reactive types already in _drawnReactHpnIDs are left out of the lottery so
                    // the same type does not repeat until the array is reset. Their uid is still
                    // recorded in uidTokenArr.
                    if (Array.Exists(_drawnReactHpnIDs, x => x == refHpnCaseData.reactTypeID) == false)
                    {
                        if (targetTokenForLot.ContainsKey(refHpnCaseData.uName))
                        {
                            Debug.Log("Already Same Key - " + refHpnCaseData.uName + " in allToken at " + tile.L10N_Name);
                            int oldValue = targetTokenForLot[refHpnCaseData.uName];
                            // The same case on several facilities adds up its weights. A case's
                            // weight is its per-tile value times the number of visitors this
                            // period.
                            oldValue += dictReactHpnsToken.Values.ElementAt(i) * periodToken;
                            targetTokenForLot[refHpnCaseData.uName] = oldValue;
                        }
                        else
                        {
                            targetTokenForLot.Add(refHpnCaseData.uName, dictReactHpnsToken.Values.ElementAt(i) * periodToken);
                        }
                    }
                }
            }

            // The no-incident weight also scales with visitors, so busier tiles weigh both
            // incident and no-incident outcomes.
            noHpnToken += tile.CountNoHpn * periodToken;

            buildIDforToken.Add(tile.BuildID, uidTokenArr);
        }

        foreach (RoomTile tile in InnTileManager.Instance.GetStayingRoomsOnCurPeriod)
        {
            periodToken = tile.CurStayingGuestCountForReactHpn(dayPeriod);

            // --- 반응형해프닝 칸막이
            Dictionary<string, int> dictReactHpnsToken = tile.DictReactedHpnInfos;
            if (dictReactHpnsToken.Count > 0)
            {
                uidTokenArr = new int[dictReactHpnsToken.Count];
                for (int i = 0; i < dictReactHpnsToken.Count; i++)
                {
                    var refHpnCaseData = TableDataManager.Instance.FindHappeningCaseData(dictReactHpnsToken.Keys.ElementAt(i));
                    uidTokenArr[i] = refHpnCaseData.uid;
                    if (Array.Exists(_drawnReactHpnIDs, x => x == refHpnCaseData.reactTypeID) == false)
                    {
                        if (targetTokenForLot.ContainsKey(refHpnCaseData.uName))
                        {
                            targetTokenForLot[refHpnCaseData.uName] += dictReactHpnsToken.Values.ElementAt(i) * periodToken;
                        }
                        else
                        {
                            targetTokenForLot.Add(
                                refHpnCaseData.uName,
                                dictReactHpnsToken.Values.ElementAt(i) * periodToken);
                        }
                    }
                }
            }

            noHpnToken += tile.CountNoHpn * periodToken;


            buildIDforToken.Add(tile.BuildID, uidTokenArr);

        }

        // --- noReactedHpn 추가
        noHpnToken = CalculateNoHpnValueForOccurHpnOnDay(noHpnToken);
        targetTokenForLot.Add("noReactHpn", noHpnToken);


        // --- 추첨
        int lotteryResult = UnityEngine.Random.Range(0, targetTokenForLot.Sum(x => x.Value));
        int sumToken = 0;
        string hpnCandidatePoolName = null;
        for (int i = 0; i < targetTokenForLot.Count; i++)
        {
            sumToken += targetTokenForLot.Values.ElementAt(i);
            // Strict ">" maps each value to exactly one key: a key owns the range from the
            // previous running sum up to its own sum minus one. This relies on the dictionary
            // enumerating in the same order in both passes.
            if (sumToken > lotteryResult)
            {
                hpnCandidatePoolName = targetTokenForLot.Keys.ElementAt(i);
                break;
            }
        }


        // --- 반응형 해프닝 발생
        if (string.IsNullOrEmpty(hpnCandidatePoolName) || hpnCandidatePoolName == "noReactHpn")
        {
            // 뽑힌 반응형 해프닝이 없으면 끝냄
            return;
        }

        // --- 모인 반응형 해프닝 중 하나에 걸린 target

        string refHpnBuildID = "";
        int refUID = TableDataManager.Instance.FindHappeningCaseData(hpnCandidatePoolName).uid;
        // The first tile whose uid list contains the drawn case wins, so with several tiles
        // offering the same case, earlier facilities take priority over rooms. uidTokenArr keeps
        // the previous tile's array when a tile has no reactive entries, so such a tile can also
        // match here.
        foreach (var elem in buildIDforToken)
        {
            if (Array.Exists(elem.Value, x => x == refUID))
            {
                refHpnBuildID = elem.Key;
                break;
            }
        }
        string resultVisitorSpawnID;
        // Room tiles are tried first. If the ID is not a room, it is assumed to be a facility, and
        // no null check is done on the facility lookup.
        if(InnTileManager.Instance.FindRoomTileAtStage(refHpnBuildID) != null)
        {
            resultVisitorSpawnID = InnTileManager.Instance.FindRoomTileAtStage(refHpnBuildID)
                .ChooseVisitorAndRecordOccurHpnOnCurPeriod();
        }
        else
        {
            resultVisitorSpawnID = InnTileManager.Instance.FindFacilTileAtStage(refHpnBuildID)
                   .ChooseVisitorAndRecordOccurHpnOnCurPeriod();
        }
        // Passes false so the daily limit and the next-turn marker apply. This can still fail, for
        // example when the case has no possible cope item.
        RegisterReactHpnOrUnitHpnCase(hpnCandidatePoolName, resultVisitorSpawnID, false);
    }

    /// <summary>
    /// 반응형 해프닝 or (정해진 턴에 정해진 유닛이 등장하는)'고유 해프닝'의 경우 해당 메서드를 통해 Drawble 테이블에 등록해줌
    /// </summary>
    /// <param name="caseUName"></param>
    /// <param name="visitorSpawnID"></param>
    /// <param name="isUniqueHpn"></param>
    /// 만료시 효과가 없는 해프닝이었다면 드로우해도 쓸모가 없음.
    public void RegisterReactHpnOrUnitHpnCase(string caseUName, string visitorSpawnID, bool isUniqueHpn)
    {
        if (string.IsNullOrEmpty(caseUName) || string.IsNullOrEmpty(visitorSpawnID))
        {
            return;
        }
        if (CurPeriod == PeriodOfDay.NIGHT)
        {
            return; // 밤(NIGHT)에는 만들어지지 않음.
        }
        if (!isUniqueHpn && !CanDrawReactedHpnsOnNextTurn)
        {
            return;
        }
        if(isUniqueHpn && _isFreeMode)
        {
            return;
        }

        HappeningCaseData targetHpnCaseData = TableDataManager.Instance.FindHappeningCaseData(caseUName);
        if (targetHpnCaseData == null)
        {
            return;
        }

        HappeningCase targetHpnCase = new HappeningCase();
        targetHpnCase.Init(targetHpnCaseData, visitorSpawnID, isUniqueHpn);

        if (!targetHpnCase.HasPossibleCopeItem)
        {
            targetHpnCase.ClearHpnItems();
            targetHpnCase = null;
            Debug.Log("[HPN] 기간 내 만료할 수 있는 대응책이 하나도 없어서 안 뽑음");
            return; 
        }

        int defaultTargetTurn = CurTurnCount + 1;
        AddHpnCaseToDrawnTable(targetHpnCase, defaultTargetTurn);

        if (isUniqueHpn)
        {
            CountDataForUniqueHpnOnNextTurn(visitorSpawnID);
        }
        else
        {
            CountDataForReactedHpnOnNextTurn();
        }
    }

    /// <summary>
    /// 반응형 해프닝이 해당 Day에 유효하게 생성 된 경우 데이터 카운드를 증가시킴
    /// </summary>
    private void CountDataForReactedHpnOnNextTurn()
    {
        // The marker blocks further reactive draws until ResetDataForReactedHpn clears it. The
        // counter counts toward the daily limit of LimitCountOfOccurableReactedHpnOnDay.
        _markerReactedHpn_nextTurn = true;
        _reactedHpnCountOnDay++;
    }

    /// <summary>
    /// 고유해프닝이 해당 Day에 유효하게 생성된 경우
    /// [총 개방된 숙소 타일 갯수 5개 이하일 때(게임 초중반)에만 반응해서 뽑힐 수 있는 _reactedHpnCountOnDay를 증가시킴]
    /// 등장하는 캐릭이 뽑히는 조건이 붙으므로 _markerReactedHpn_nextTurn는 증감 대상 제외.
    /// </summary>
    /// <param name="visitorSpawnID">등장하는 캐릭</param>
    private void CountDataForUniqueHpnOnNextTurn(string visitorSpawnID)
    {
        // A unique incident uses a reactive slot only while 5 or fewer tiles are unlocked. It
        // never sets the next-turn marker.
        if (InnTileManager.Instance.NumberOfAllUnlockTiles <= 5)
        {
            _reactedHpnCountOnDay++;
        }

        // Throws if no character with this spawn ID exists.
        CharacterManager.Instance.Characters
            .Find(x => x.SpawnID == visitorSpawnID)
            .MarkDrawnUniqueHpn();
    }

    /// <summary>
    /// true also clears the daily counter; false clears only the next-turn marker.
    /// </summary>
    public void ResetDataForReactedHpn(bool isForDay)        // 퀵로드 호환성 메서드
    {
        if (isForDay)
        {
            _reactedHpnCountOnDay = 0;
        }
        _markerReactedHpn_nextTurn = false;
    }
    #endregion




    private void AddHpnCaseToDrawnTable(HappeningCase targetHpnCase, int targetTurn)
    {
        if (targetHpnCase == null)
        {
            Debug.Log("Error - Invalid HpnCase");
            return;
        }

        if (targetTurn > _hpnCaseDrawnTable.Length)
        {
            Debug.Log("Error - Target Turn > Table Length");
            return;
        }

        // Every scheduled case is listed here, including ones not yet drawn;
        // TotalHpnItemCountForAutoSave counts from this list.
        _allHpnCasesOnTimeTable.Add(targetHpnCase);

        #region Control ReactHpnTypeToken For Check Duplication
        if (targetHpnCase.ReactTypeID > 0)
        {
            int firstZeroIndex = Array.FindIndex(_drawnReactHpnIDs, x => x == 0);
            // When the array is full or has its last free slot left, it is wiped instead of
            // written, so the new type is not recorded and every type becomes drawable again.
            // Example: with 3 drawable types and IDs {4,7,0}, the next new type clears the array
            // to {0,0,0}.
            if (firstZeroIndex == _drawbleReactHpnCounts - 1     // 배열의 마지막 인덱스까지 다 채웠는지
                || firstZeroIndex == -1)   // 배열 전체가 정상적으로 인덱싱되어있는지
            {
                _drawnReactHpnIDs = new short[_drawbleReactHpnCounts];    // 배열이 다 차면 짧은배열 초기화
            }
            else if (!Array.Exists(_drawnReactHpnIDs, x => x == targetHpnCase.ReactTypeID))
            {
                // ID 배열에서 이미 드로우 된 ReactType인지 체크하고 넣어줌.
                _drawnReactHpnIDs[firstZeroIndex] = targetHpnCase.ReactTypeID;
            }
        }
        #endregion


        // targetTurn is 1-based. Turn 0 or below is not rejected here and would index out of
        // range.
        int index = targetTurn - 1;
        List<HappeningCase> _refList = _hpnCaseDrawnTable[index];
        // Table slots start as null, so a list is created on first use.
        if (_refList != null)
        {
            _refList.Add(targetHpnCase);
            _hpnCaseDrawnTable[index] = _refList;
        }
        else
        {
            List<HappeningCase> _newList = new List<HappeningCase>();
            _newList.Add(targetHpnCase);
            _hpnCaseDrawnTable[index] = _newList;
        }
    }

    public void MakeHpnCaseAndAddToDrawnTable(string hpnCaseUNames, int targetTurn)
    {
        if (hpnCaseUNames == null)
        {
            Debug.Log("Error - Invalid HpnCaseInfo");
            return;
        }

        if (targetTurn > _hpnCaseDrawnTable.Length)
        {
            Debug.Log("Error - TargetTurn Error");
            return;
        }

        string[] caseInfos = new string[0];

        // One pool entry can hold several case names joined by the separator. Each is added unless
        // it is already scheduled for that turn.
        caseInfos = hpnCaseUNames.Split(DIConstants.SeparatorChar);

        for (int i = 0; i < caseInfos.Length; i++)
        {
            if (IsDuplicatedAtSameTurn(caseInfos[i], targetTurn) == false)
            {
                HappeningCaseData unduplicatedData = TableDataManager.Instance.FindHappeningCaseData(caseInfos[i]);
                if (unduplicatedData != null)
                {
                    HappeningCase hpnCase = new HappeningCase();
                    hpnCase.Init(unduplicatedData);

                    AddHpnCaseToDrawnTable(hpnCase, targetTurn);
                }
            }
        }
    }

    /// <summary>
    /// Turns below 1 count as duplicates so they are never added.
    /// </summary>
    private bool IsDuplicatedAtSameTurn(string refCaseUName, int targetTurn)
    {
        if (targetTurn < 1)
        {
            return true;
        }

        List<HappeningCase> refList = _hpnCaseDrawnTable[targetTurn - 1];
        if (refList != null)    // Default값이 null이라서 예외처리
            return refList.Exists(x => x.UName == refCaseUName);
        else
            return false;
    }

    public void DrawHpnCaseAndCreatHpnCardOnThisTurn()
    {
        int turnCount = CurTurnCount - 1;

        List<HappeningCase> _refList = _hpnCaseDrawnTable[turnCount];

        // This expects to run once per turn. Running it twice would add the same cases to
        // _drawnHpnCases again.
        if (_refList != null)  // Default가 null이고 이 함수는 NextTurn에서만 실행될 것이므로 예외처리 필수
        {
            for (int i = 0; i < _refList.Count; i++)
            {
                _refList[i].DrawAndSetReady(); // 추첨_활성화+카드만들기
                _drawnHpnCases.Add(_refList[i]); // 최종 결과물
            }
        }
    }


    #region Getter for Utility
    // 발생된 해프닝들이 하는 선택지들의 효과를 확률적으로 계산하여 반환
    // 발생되지 않은 해프닝들에 대한 계산은 별도의 프로퍼티로 들어갈 것
    /// <summary>
    /// 특정 해프닝이 발생했는가
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <returns></returns>
    public bool HasOccuredHpn(string hpnCaseUName)
    {
        if (string.IsNullOrEmpty(hpnCaseUName))
        {
            return false;
        }

        bool hasChased = DrawnHpnCases.Exists(x => x.UName == hpnCaseUName);

        return hasChased;
    }

    /// <summary>
    /// 특정 해프닝이 예약됨
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <returns></returns>
    public bool HasReservedHpn(string hpnCaseUName)
    {
        if (string.IsNullOrEmpty(hpnCaseUName))
        {
            return false;
        }

        HappeningCase chasedHpn = DrawnHpnCases.Find(x => x.UName == hpnCaseUName);
        if (chasedHpn == null)
        {
            return false;
        }

        return chasedHpn.State == HpnCaseState.RESERVED ? true : false;
    }

    /// <summary>
    /// 해프닝 대응중이 아님
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <returns></returns>
    public bool HasNormalHpn(string hpnCaseUName)
    {
        if (string.IsNullOrEmpty(hpnCaseUName))
        {
            return false;
        }

        HappeningCase chasedHpn = DrawnHpnCases.Find(x => x.UName == hpnCaseUName);
        if (chasedHpn == null)
        {
            return false;
        }

        return chasedHpn.State == HpnCaseState.NORMAL ? true : false;
    }

    /// <summary>
    /// 예약된 해프닝이 두뭐시기를 쓸건지 알아내기
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <returns></returns>
    public string FindRerservedItemName(string hpnCaseUName)
    {
        if (!HasOccuredHpn(hpnCaseUName))
        {
            return null;
        }

        HappeningCase chasedHpn = DrawnHpnCases.Find(x => x.UName == hpnCaseUName);
        if (chasedHpn == null)
        {
            return null;
        }

        if (chasedHpn.State != HpnCaseState.RESERVED)
        {
            return null;
        }

        if (chasedHpn.CurReservedHpnItem == null)
        {
            return null;
        }

        return chasedHpn.CurReservedHpnItem.UName;
    }

    /// <summary>
    /// 해프닝이 열심히 쓸건지 aka 사용중인건지, 아니면 이미 썼는건지
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <param name="includeProgress"></param>
    /// <returns></returns>
    public string FindCopedItemName(string hpnCaseUName, bool includeProgress = true)
    {
        if (!HasOccuredHpn(hpnCaseUName))
        {
            return null;
        }

        HappeningCase chasedHpn = DrawnHpnCases.Find(x => x.UName == hpnCaseUName);

        // Assumes the case is in COPED state with its progressing or done item set; a null item
        // would throw.
        if (chasedHpn.State != HpnCaseState.COPED)
        {
            return null;
        }

        if (includeProgress)
        {
            return chasedHpn.CurProgressingItem.UName;
        }
        else
        {
            return chasedHpn.CurDoneCopedItem.UName;
        }
    }

    /// <summary>
    /// 뽑힌 해프닝이 결국 사용된 대응 아이템이 실패/성공 결과를 달고 있는거냐
    /// </summary>
    /// <param name="hpnCaseUName"></param>
    /// <param name="includeProgress"></param>
    /// <returns></returns>
    public bool IsOccurResultB(string hpnCaseUName, bool includeProgress)
    {
        if (!HasOccuredHpn(hpnCaseUName))
        {
            return false;
        }

        HappeningCase chasedHpn = DrawnHpnCases.Find(x => x.UName == hpnCaseUName);

        if (chasedHpn.State != HpnCaseState.COPED)
        {
            return false;
        }

        if (includeProgress)
        {
            return chasedHpn.CurProgressingItem.IsResultB;
        }
        return chasedHpn.CurDoneCopedItem.IsResultB;
    }

    /// <summary>
    /// 현재 이동 비용을 지정해야 하는 해프닝 리스트 도출
    /// </summary>
    /// <returns></returns>
    public List<HappeningCase> GetReservedHpnCasesWithNeedTripItem()
    {
        return DrawnHpnCases.FindAll(x => x.State == HpnCaseState.RESERVED
        && x.CurReservedHpnItem != null && x.CurReservedHpnItem.NeedTrip);
    }

    public void InformMustCopedHpns()
    {
        List<HappeningCase> refHpns = _drawnHpnCases.FindAll(x => x.State == HpnCaseState.NORMAL && x.RemainedTurn == 0);
        if (refHpns?.Count > 0)
        {
            for (int i = 0; i < refHpns.Count; i++)
                StageView.Instance.HighlightButtonsForTutorial(2, refHpns[i].UName, true);
        }
    }

    #endregion



    #region Setter for Free Mode
    public void SetFreeModeFlag(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
    }
    #endregion



    private static bool CheckDelegateHasMethod<DType>(DType @delegate, DType method) where DType : Delegate
    {
        // len is null when the delegate is null, and null > 0 is false.
        var len = @delegate?.GetInvocationList()?.
            Where(d => d.Method == method.Method).Count();
        return len > 0;
    }

    /// <summary>
    /// StageManager.TurnCount OR FM_StageManager.TurnCountOnWeek
    /// </summary>
    private int CurTurnCount
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.TurnCount;
            }
            else
            {
                return FM_StageManager.Instance.TurnCountOnWeek;
            }
        }
    }

    /// <summary>
    /// StageManager.PeriodOfDay OR FM_StageManager.PeriodOfDay
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.CurPeriodOfDay;
            }
            else
            {
                return FM_StageManager.Instance.CurPeriod;
            }
        }
    }
}

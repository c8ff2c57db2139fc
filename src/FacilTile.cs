/*
 * Models one facility tile: fixed data copied from a FacilTileData record, plus the visits
 * recorded during a stage or free-mode day. Each of the three Init methods runs CommonInit.
 * InitOnStage and InitOnFreeMode also build the build ID, a fresh visitor list and four per-period
 * dictionaries; everything that reads or writes per-period records needs those dictionaries.
 * RecordVisitorsInPeriod rolls charge, tip and ability experience from the stored ranges, appends
 * the visitor and stores one UsingInfoAtFacil under the visitor's spawn ID. The income, fame and
 * ability getters sum those records. The current period and difficulty are read from stage or
 * free-mode singletons, so results depend on which mode is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FacilTile
{
    // FacilTileData 로 부터 Init
    int _uid;
    string _uName;
    string _strName;
    string _strDesc;
    /// <summary>
    /// Set only by InitOnIntermission and InitOnFreeMode; InitOnStage alone leaves it as it was,
    /// which also affects RefTileSpace.
    /// </summary>
    CampType _possibleCampType; // 사용 가능한 위치
    FacilityType _facilType;
    FacilitySubType _tileSubType;
    int _posIndex;
    int _costCampToken; // 진영 토큰 소비 개수
    int _costGoldToken; // 골드 토큰 소비 개수
    /// <summary>
    /// IsFullAtThisPeriod compares this with the number of records in the current period, so a
    /// capacity of 0 makes the tile always full.
    /// </summary>
    int _capacity; // 타일에 수용 가능한 인원 (#이건 점유 횟수의 제한 기준?)
    FameTier _needFameTier;
    int _needOperLv;
    int _needServLv;
    int _needFoodLv;
    InnStatTier _tierUICharge;
    InnStatTier _tierUIFame;
    InnStatTier _tierUIOper;
    InnStatTier _tierUIServ;
    InnStatTier _tierUIFood;
    /// <summary>
    /// Each range array has two elements, [min, max], built by InitRangeValuesForStat so that
    /// element 0 never exceeds element 1.
    /// </summary>
    byte[] _chargeRange;
    byte[] _fameRange;
    byte[] _operRange;
    byte[] _servRange;
    byte[] _foodRange;
    FacilBonus _bonusType;
    int _bonusParam;
    string _bonusIconName;
    string _strBonusDiffDesc;
    int _weight;
    /// <summary>
    /// Indexed by (int)DifficultyType and filled by MakeReactedHpnCaseInfos for EASY, NORMAL and
    /// HARD only; any other difficulty slot keeps 0 here and null in _dictReactedHpnInfos.
    /// </summary>
    int[] _countNoHpns; // Array Size [ DifficultyType ]
    Dictionary<string, int>[] _dictReactedHpnInfos; //Array Size [ DifficultyType ]

    // Infos On Stage And FreeMode
    string _buildID; // 타일 건설 ID = (Width + Height * Row Size) + Name
    CampType _belongingCamp; // 타일 소유 진영 정보
    /// <summary>
    /// Gets one entry per recorded use, so a visitor who uses the tile in two periods appears
    /// twice.
    /// </summary>
    List<CharacterInStage> _visitors = new List<CharacterInStage>();
    /// <summary>
    /// Keyed by visitor SpawnID, one dictionary per PeriodOfDay; they stay null until InitOnStage
    /// creates them.
    /// </summary>
    Dictionary<string, UsingInfoAtFacil> _usingInfosInMorning;
    Dictionary<string, UsingInfoAtFacil> _usingInfosInMidday;
    Dictionary<string, UsingInfoAtFacil> _usingInfosInEvening;
    Dictionary<string, UsingInfoAtFacil> _usingInfosAtNight;

    #region Getters
    public int UID { get => _uid; }
    public string UName { get => _uName; }
    public string L10N_Name { get => Localization.Get(this._strName, true); }
    public string L10N_Desc { get => Localization.Get(this._strDesc, true); }
    public CampType PossibleCamp { get => _possibleCampType; }
    public FacilityType FacilityType { get => _facilType; }
    public FacilitySubType TileSubType { get => _tileSubType; }
    public int PosIndex { get => _posIndex; }
    public int CostCampToken { get => _costCampToken; }
    public int CostGoldToken { get => _costGoldToken; }
    public int Capacity { get => _capacity; }
    public FameTier NeedFameTier { get => _needFameTier; }
    public int NeedOperLv { get => _needOperLv; }
    public int NeedServLv { get => _needServLv; }
    public int NeedFoodLv { get => _needFoodLv; }
    public InnStatTier TierUICharge { get => _tierUICharge; }
    public InnStatTier TierUIFame { get => _tierUIFame; }
    /// <summary>
    /// Has no backing field and returns NONE on every read.
    /// </summary>
    public InnStatTier TierUIDoubt { get => InnStatTier.NONE; }
    public InnStatTier TierUIOper { get => _tierUIOper; }
    public InnStatTier TierUIServ { get => _tierUIServ; }
    public InnStatTier TierUIFood { get => _tierUIFood; }
    /// <summary>
    /// These getters hand out the tile's own arrays, not copies, so a caller that writes into one
    /// changes the tile's range.
    /// </summary>
    public byte[] ChargeRange { get => _chargeRange; }
    public byte[] FameRange { get => _fameRange; }
    public byte[] OperRange { get => _operRange; }
    public byte[] ServRange { get => _servRange; }
    public byte[] FoodRange { get => _foodRange; }
    public FacilBonus BonusType { get => _bonusType; }
    public int BonusParam { get => _bonusParam; }
    public string BonusIconName { get => _bonusIconName; }
    public string StrBonusDiffDesc { get => _strBonusDiffDesc; }
    public int Weight { get => _weight; }
    
    public string BuildID { get => _buildID; }
    public CampType BelongingCamp { get => _belongingCamp; }
    /// <summary>
    /// Returns the live list; callers that change it change the tile's visit state.
    /// </summary>
    public List<CharacterInStage> Visitors { get => _visitors; }
    #endregion Getters
    
    /// <summary>
    /// Creates no build ID or period dictionaries, so a tile set up only this way cannot record
    /// visits or answer period queries. Returning this lets the call be chained after construction.
    /// </summary>
    public FacilTile InitOnIntermission(FacilTileData baseData, CampType belongingCamp)
    {
        // 스테이지 진입 이전의 타일 공통 정보 초기화
        CommonInit(baseData, belongingCamp);
        // 최초 게임 시작점에서의 타일 정보를 구성하기 위한 PossibleCamp 정보
        _possibleCampType = baseData.campType;

        return this;
    }

    // FacilTileData 로부터 On Stage 버전 Init
    public FacilTile InitOnStage(FacilTileData baseData, CampType belongingCamp, int spacePos)
    {
        // 스테이지 진입 이전의 타일 공통 정보 초기화
        CommonInit(baseData, belongingCamp);

        // Stage 용 해시테이블 초기화
        _buildID = $"{spacePos:D2}F{baseData.uName}";
        _visitors = new List<CharacterInStage>();
        _usingInfosInMorning = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosInMidday = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosInEvening = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosAtNight = new Dictionary<string, UsingInfoAtFacil>();

        return this;
    }

    public FacilTile InitOnFreeMode(FacilTileData baseData, CampType belongingCamp, int spacePos)
    {
        // InitOnStage does not set _possibleCampType, so free mode sets it here afterwards.
        InitOnStage(baseData, belongingCamp, spacePos);
        _possibleCampType = baseData.campType;
        
        return this;
    }

    #region Initializers
    /// <summary>
    /// The two difficulty arrays must be allocated before the three MakeReactedHpnCaseInfos calls,
    /// because those calls write into them.
    /// </summary>
    void CommonInit(FacilTileData baseData, CampType belongingCamp)
    {
        // 고정 정보 부여
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _belongingCamp = belongingCamp;
        _facilType = baseData.facilType;
        _tileSubType = baseData.tileSubType;
        _posIndex = baseData.posIndex;
        _costCampToken = baseData.costCampToken;
        _costGoldToken = baseData.costGoldToken;
        _capacity = baseData.capacity;
        _needFameTier = baseData.needFameTier;
        _needOperLv = baseData.needOperLv;
        _needServLv = baseData.needServLv;
        _needFoodLv = baseData.needFoodLv;
        _tierUICharge = baseData.tierCharge;
        _tierUIFame = baseData.tierFame;
        _tierUIOper = baseData.tierOper;
        _tierUIServ = baseData.tierServ;
        _tierUIFood = baseData.tierFood;
        _chargeRange = InitRangeValuesForStat(baseData.orgCharge);
        _fameRange = InitRangeValuesForStat(baseData.orgFame);
        _operRange = InitRangeValuesForStat(baseData.orgOper);
        _servRange = InitRangeValuesForStat(baseData.orgServ);
        _foodRange = InitRangeValuesForStat(baseData.orgFood);
        _bonusType = baseData.bonusType;
        _bonusParam = baseData.bonusParam;
        _bonusIconName = baseData.bonusIconName;
        _strBonusDiffDesc = baseData.strBonusDiffDesc;
        _weight = baseData.weight;
        // Sized by the number of DifficultyType values; indexing with (int)difficulty works only
        // for values below that count.
        _countNoHpns = new int[Enum.GetValues(typeof(DifficultyType)).Length];
        _dictReactedHpnInfos = new Dictionary<string, int>[Enum.GetValues(typeof(DifficultyType)).Length];

        MakeReactedHpnCaseInfos(baseData.hpnKeyEasy, DifficultyType.EASY);
        MakeReactedHpnCaseInfos(baseData.hpnKeyNormal, DifficultyType.NORMAL);
        MakeReactedHpnCaseInfos(baseData.hpnKeyHard, DifficultyType.HARD);
    }

    // Init Stat Ranges
    byte[] InitRangeValuesForStat(string reference)
    {
        // Parses "a" or "a<separator>b" into an ordered pair. Example: "5" gives [5,5],
        // "8<separator>3" gives [3,8], and a null or empty string, or one with more than two
        // tokens, gives [0,0].
        byte[] result = new byte [2] { 0, 0 };
        if(string.IsNullOrEmpty(reference))
            return result;

        string[] tokens = reference.Split(DIConstants.SeperatorForScope);
        if(tokens.Length > 2)
            return result;

        // A failed TryParse writes 0, so a token that is not a number or falls outside 0–255
        // becomes 0 instead of throwing.
        byte.TryParse(tokens[0], out result[0]);
        if(tokens.Length == 1)
            result[1] = result[0];
        else
            byte.TryParse(tokens[1], out result[1]);

        // The swap keeps min ≤ max, which SetValueWithinRange and the expected-value getters rely
        // on.
        if(result[0] > result[1])
        {
            byte tmp = result[0];
            result[0] = result[1];
            result[1] = tmp;
        }

        return result;
    }
    #endregion Initializers

    public void PlaceTileOnBoard(CampType campType)
    {
        // Called when the tile is placed on the board; from then on only this camp passes the
        // ownership check in CanUseFacil.
        _belongingCamp = campType;
    }

    public void ReturnTileToHand()
    {
        // With NONE as owner, CanUseFacil rejects every camp except NONE itself.
        _belongingCamp= CampType.NONE;
    }

    /// <summary>
    /// A camp can use the tile only if it owns it, the current period has room for another record,
    /// and no active support effect has closed it.
    /// </summary>
    public bool CanUseFacil(CampType camp)
    {
        if(camp != _belongingCamp)
            return false;
        if(IsFullAtThisPeriod)
            return false;
        if(IsClosed)
            return false;
        
        return true;
    }

    bool IsClosed
    {
        get
        {
            // Any owner other than FAIRY uses the knight closure type.
            SupportType targetSupType = _belongingCamp == CampType.FAIRY ? SupportType.CLOSE_FACIL_FAIRY : SupportType.CLOSE_FACIL_KNINGHT;
            // Matches on the enum member name of the facility type, so a support effect's Param
            // must equal that name exactly.
            if(InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == targetSupType && x.State == SupFxState.ACTIVED && x.Param == Enum.GetName(typeof(FacilityType), _facilType)))
            {
                return true;
            }
            return false;
        }
    }
    
    bool IsFullAtThisPeriod
    {
        get
        {
            // Counts this period's records, not _visitors, which keeps growing across periods.
            PeriodOfDay period = CurPeriod;
            // 이미 캐릭터들이 부여한 정보로 계산하는 로직
            if(this.FindUsingInfos(period).Count >= _capacity)
                return true;
            else
                return false;
        }
    }

    public UsingInfoAtFacil RecordVisitorsInPeriod(CharacterInStage visitor, PeriodOfDay period)
    {
        // 방문 정보 저장
        _visitors.Add(visitor);
        // The spawn ID becomes the key of the period record, so one visitor can hold only one
        // record per period.
        string spawnID = visitor.SpawnID;

        // 실제 캐릭터가 시설에 기여하는 정보들은 이 한 번에 일괄적으로 결정됨.
        short charge = SetValueWithinRange(_chargeRange);
        // Charge is one roll from the charge range; everything else this method records is also
        // rolled here, once per visit.
        short tip; // charge 의 몇 %
        float tipRatio;
        short totalCharge;
        Fame fame = InnManagerOnStage.Instance.GetFameInfo(_belongingCamp);
        short moreCharge;
        bool moreChargeCheck;
        bool doubleTip;
        bool incTipRatio = false;
        if(fame != null)
        {
            // #애드1-32 도둑질 목적 방문
            (bool, sbyte, sbyte) moreChargeInfos = fame.GetMoreChargeInfosOnFacil((sbyte)FacilityType);
            // Item1 enables the extra charge, Item2 is its percent chance and Item3 its percent of
            // charge. A roll of 0–99 means a chance of 100 always passes and 0 never does. The
            // double-tip check below follows the same pattern with GetDoubleTipRatio as the
            // percent.
            if(moreChargeInfos.Item1)
                moreChargeCheck = UnityEngine.Random.Range(0, 100) < moreChargeInfos.Item2;
            else
                moreChargeCheck = false;
            // Example: charge 40 and Item3 50 give (short)(40 × 50 × 0.01) = 20.
            moreCharge = moreChargeCheck ? (short)(charge * moreChargeInfos.Item3 * 0.01f) : (short)0;

            // #애드1-71 치하시 팁 증가 누적 방문
            // #애드1-73 재방문 꾼들 팁 배로 지급
            if(fame.GetDoubleTipRatio > 0)
                doubleTip = fame.GetDoubleTipRatio > UnityEngine.Random.Range(0, 100);
            else
                doubleTip = false;

            incTipRatio = fame.HasIncTipRatio;
        }
        else
        {
            moreChargeCheck = false;
            moreCharge = 0;
            doubleTip = false;
            incTipRatio = false;
        }
        // The tip ratio depends on the visitor's grade, and on the fame flag when a Fame entry
        // exists.
        tipRatio = CommonMethods.GetTipRatioByGrade(visitor.Grade, incTipRatio);
        tip = (short)((charge + moreCharge) * tipRatio * (doubleTip ? 2 : 1));
        // Example: charge 40, moreCharge 20, tipRatio 0.1 and a double tip give tip = (short)(60 ×
        // 0.1 × 2) = 12 and totalCharge 72. The float-to-short casts truncate toward zero.
        totalCharge = (short)(charge + moreCharge + tip);

        // Oper, Serv and Food experience are rolled independently from their own ranges; varFame
        // is not set here.
        var usingInfo = new UsingInfoAtFacil()
        {
            buildID = _buildID,
            totalCharge = totalCharge,              // 최종 기여 코인
            charge = charge,                        // 시설에 부여된 코인
            // #애드1-32 도둑질 목적 방문
            hasMoreCharge = moreChargeCheck,           // 추가 코인 여부
            tip = tip,                              // 팁
            hasDoubleTip = doubleTip,               // 추가 팁 여부
            varAbilOper = (sbyte)SetValueWithinRange(_operRange),        // 시설에 부여된 조작 경험치
            varAbilServ = (sbyte)SetValueWithinRange(_servRange),        // 시설에 부여된 봉사 경험치
            varAbilFood = (sbyte)SetValueWithinRange(_foodRange),         // 시설에 부여된 요리 경험치
        };

        // 캐릭터 총 소비금액 기여
        visitor.RecordSpentGoldAtDay(usingInfo.totalCharge);

        // 사용정보 기록
        this.FindUsingInfos(period).Add(spawnID, usingInfo);

        // By this point the visitor is already in _visitors and has been charged. Dictionary.Add
        // throws if the spawn ID already has a record this period, and nothing is undone when it
        // does.
        return usingInfo;
    }

    /// <summary>
    /// Both bytes are passed as ints, so Random.Range uses its int form, which excludes the max.
    /// Example: [3,8] yields 3 to 7, and 8 is never returned.
    /// </summary>
    byte SetValueWithinRange(byte[] refers)
    {
        // A malformed array is logged and treated as 0 instead of throwing.
        if(refers.Length != 2)
        {
            Debug.Log("Invalid References For Set Value In FacilTile");
            return 0;
        }

        // Needed because Random.Range with equal ends would return that same value anyway; this
        // branch only skips the call.
        if(refers[0] == refers[1])
        {
            return refers[0];
        }
        else
        {
            return (byte)UnityEngine.Random.Range(refers[0], refers[1]);
        }
    }

    public void ClearVisitorsRecord()
    {
        // Needs the dictionaries from InitOnStage; clears both the visitor list and all four
        // periods together.
        _visitors.Clear();

        _usingInfosInMorning.Clear();
        _usingInfosInMidday.Clear();
        _usingInfosInEvening.Clear();
        _usingInfosAtNight.Clear();
    }

    void MakeReactedHpnCaseInfos(string refKey, DifficultyType difficulty)
    {
        int diffIdx = (int)difficulty;
        // Reset before the lookup, so a missing table leaves this difficulty with count 0 and an
        // empty dictionary.
        _countNoHpns[diffIdx] = 0;
        _dictReactedHpnInfos[diffIdx] = new Dictionary<string, int>();

        var refTable = TableDataManager.Instance.FindFacilityHpn(refKey);
        if(refTable == null)
            return;

        _countNoHpns[diffIdx] = refTable.countNoHpns;

        // Up to four entries are kept; only positive weights with a non-empty name count. Two
        // slots with the same name make Add throw.
        if(refTable.hpnWt1 > 0 && !string.IsNullOrEmpty(refTable.hpnUName1))
            _dictReactedHpnInfos[diffIdx].Add(refTable.hpnUName1, refTable.hpnWt1);
        if(refTable.hpnWt2 > 0 && !string.IsNullOrEmpty(refTable.hpnUName2))
            _dictReactedHpnInfos[diffIdx].Add(refTable.hpnUName2, refTable.hpnWt2);
        if(refTable.hpnWt3 > 0 && !string.IsNullOrEmpty(refTable.hpnUName3))
            _dictReactedHpnInfos[diffIdx].Add(refTable.hpnUName3, refTable.hpnWt3);
        if(refTable.hpnWt4 > 0 && !string.IsNullOrEmpty(refTable.hpnUName4))
            _dictReactedHpnInfos[diffIdx].Add(refTable.hpnUName4, refTable.hpnWt4);
    }

    public string ChooseVisitorAndRecordOccurHpnOnCurPeriod()
    {
        var usingInfos = FindUsingInfos(CurPeriod);

        // #신규규칙-109
        var visitorCandidates = new List<string>();
        // Only NORMAL and RARE visitors recorded in the current period become candidates.
        foreach(var refInfo in usingInfos)
        {
            var visitor = Visitors.Find(x => x.SpawnID == refInfo.Key);
            // Find returns null when no visitor matches, and reading Grade then throws;
            // RecordVisitorsInPeriod adds the visitor and the record together, so each record has
            // a visitor.
            if(visitor.Grade == CharacterGrade.NORMAL || visitor.Grade == CharacterGrade.RARE)
                visitorCandidates.Add(visitor.SpawnID);
        }
        // #애드1-71 밤 울음터 지킴이 밤 방문자 제외
        if(!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurThemeNum == 5)
        {
            // An empty string means that visitor is absent, and the IsNullOrEmpty checks below
            // then skip removal.
            string chestnutU01Spawn = _visitors.Find(x => x.UName == "chestnutU01")?.SpawnID ?? "";
            string chestnutR02Spawn = _visitors.Find(x => x.UName == "chestnutR02")?.SpawnID ?? "";

            if(!string.IsNullOrEmpty(chestnutU01Spawn) && visitorCandidates.Contains(chestnutU01Spawn))
                visitorCandidates.Remove(chestnutU01Spawn);
            if(!string.IsNullOrEmpty(chestnutR02Spawn) && visitorCandidates.Contains(chestnutR02Spawn))
                visitorCandidates.Remove(chestnutR02Spawn);
        }

        // 후보 방문자 대상 무작위 선택
        int randIdx = UnityEngine.Random.Range(0, visitorCandidates.Count);
        // With no candidates, Random.Range(0, 0) returns 0 and indexing the empty list throws, so
        // callers must make sure a candidate exists. CurVisitorCountForReactHpn counts the same
        // grades but does not apply the theme-5 exclusion.
        string spawnID = visitorCandidates[randIdx];
        
        // 발화 정보 기록
        UsingInfoAtFacil refUsingInfo = usingInfos[spawnID];
        // UsingInfoAtFacil is a value type, since it is used as UsingInfoAtFacil? elsewhere. The
        // copy is changed and then written back; otherwise the flag would be lost.
        refUsingInfo.isOccurHpn = true;
        usingInfos[spawnID] = refUsingInfo;

        return spawnID;
    }

    public int CountNoHpn
    {
        get
        {
            // Outside StageView, and in StageView story mode, difficulty comes from
            // RecordDataManager; only StageView free mode reads FM_StageManager.
            DifficultyType curDiff
                = ViewLoader.Instance.CurrentViewType != ViewType.StageView ?
                RecordDataManager.Instance.GetCurDifficulty :
                StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.Difficulty :
                RecordDataManager.Instance.GetCurDifficulty;
            return _countNoHpns[(int)curDiff];
        }
    }

    public Dictionary<string, int> DictReactedHpnInfos
    {
        get
        {
            // Uses the same difficulty choice as CountNoHpn, so the two always index the same
            // difficulty slot.
            DifficultyType curDiff
                = ViewLoader.Instance.CurrentViewType != ViewType.StageView ?
                RecordDataManager.Instance.GetCurDifficulty :
                StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.Difficulty :
                RecordDataManager.Instance.GetCurDifficulty;
            return _dictReactedHpnInfos[(int)curDiff];
        }
    }

    public void CancelUsingCurPeriod(string spawnID)
    {
    }

    // Use At 자유경영 #룰4
    public void CancelUsingOnThisPeriod()
    {
        PeriodOfDay period = CurPeriod;
        var usingInfos = FindUsingInfos(period);

        // 사용 정보를 기반으로 처리
        var spawnIDs = usingInfos.Keys;
        // The keys are not changed inside the loop and the dictionary is cleared only afterwards,
        // so ElementAt positions stay valid.
        for(int visitNum = 0; visitNum < spawnIDs.Count; ++visitNum)
        {
            bool girlVisit = false;
            // 다음 다음 구간에 타일 사용 기록이 없어야 실제적으로 기록 삭제 #신규규칙-135
            for(int i = 1; i < Enum.GetValues(typeof(PeriodOfDay)).Length; ++i)
            {
                // Starts at period value 1. Only periods below the current one are searched for
                // the same spawn ID, and the loop stops after passing the current period.
                var checkUsingInfo = FindUsingInfos((PeriodOfDay)i);

                // 다음 다음 구간에 타일 사용 기록이 아직 남아 있는 경우
                if(i < (int)period)
                {
                    // A record in an earlier period means the visitor stays in _visitors; only
                    // this period's record is dropped.
                    if(checkUsingInfo.ContainsKey(spawnIDs.ElementAt(visitNum)))
                        girlVisit = true;
                }
                // 정보를 탐색할 이유가 없음
                else if(i > (int)period)
                {
                    break;
                }
            }
            
            // 방문-타일 정보 삭제
            if(!girlVisit)
            {
                // FindIndex returns the first match, so one list entry is removed even when the
                // visitor appears several times.
                int removeIdx = _visitors.FindIndex(x => x.SpawnID == spawnIDs.ElementAt(visitNum));
                _visitors.RemoveAt(removeIdx);
            }
        }
        // Removes every record for the current period, whether or not the visitor was kept in
        // _visitors.
        usingInfos.Clear();
    }

    /// <summary>
    /// Any value outside the four periods returns null, and callers use the result without
    /// checking.
    /// </summary>
    Dictionary<string, UsingInfoAtFacil> FindUsingInfos(PeriodOfDay period)
    {
        switch(period)
        {
            case PeriodOfDay.MORNING:
                return _usingInfosInMorning;
            case PeriodOfDay.MIDDAY:
                return _usingInfosInMidday;
            case PeriodOfDay.EVENING:
                return _usingInfosInEvening;
            case PeriodOfDay.NIGHT:
                return _usingInfosAtNight;
        }
        return null;
    }

    string ReplaceReactedHpnsForTutorial(string prevHpnUName)
    {
        if(RecordDataManager.Instance.CurThemeNum == 1)
        {
            // TrimEnd removes every trailing 'A', e.g. "xAA" becomes "x"; other themes return the
            // name unchanged.
            return prevHpnUName.TrimEnd('A');
        }
        return prevHpnUName;
    }

    public UsingInfoAtFacil? FindUsingInfoAtFacil(string spawnID, PeriodOfDay period)
    {
        UsingInfoAtFacil retInfo;
        // Returns a copy of the record, so changing it does not change the tile; null means no
        // record for that visitor and period.
        if(FindUsingInfos(period).TryGetValue(spawnID, out retInfo))
            return retInfo;
        else
            return null;
    }

    public bool HasVisitorsOnCurPeriod
    {
        get
        {
            int usingGirlVisit = 0;
            // In story theme 5, recorded uses by the first chestnutU01 and chestnutR02 visitors
            // are subtracted. Example: 3 records, one of them chestnutU01, gives 2 > 0, so the
            // result is true.
            if(!(StageView.Instance.IsFreeMode) && RecordDataManager.Instance.CurThemeNum == 5)
            {
                if(_visitors.Exists(x => x.UName == "chestnutU01"))
                    usingGirlVisit += FindUsingInfos(CurPeriod).Keys.Contains(_visitors.Find(x => x.UName == "chestnutU01").SpawnID) ? 1 : 0;
                if(_visitors.Exists(x => x.UName == "chestnutR02"))
                    usingGirlVisit += FindUsingInfos(CurPeriod).Keys.Contains(_visitors.Find(x => x.UName == "chestnutR02").SpawnID) ? 1 : 0;
            }

            return FindUsingInfos(CurPeriod).Keys.Count - usingGirlVisit > 0;
        }
    }

    public List<CharacterInStage> VisitorsInPrevPeriod
    {
        get
        {
            PeriodOfDay period = CurPeriod;

            // Returns null in MORNING, not an empty list.
            if(period == PeriodOfDay.MORNING)
                return null;
            else
                return VisitorsOnPeriod(period - 1);
        }
    }
    List<CharacterInStage> VisitorsOnPeriod(PeriodOfDay period)
    {
        var usingInfos = FindUsingInfos(period);
        // Returns null when the period has no records, so callers must check for null as
        // VisitorsForTodayLog does.
        if(usingInfos.Keys.Count > 0)
        {
            List<CharacterInStage> list = new List<CharacterInStage>();
            foreach(var spawnID in usingInfos.Keys)
            {
                // Adds null if no visitor with that spawn ID is in the list.
                list.Add(Visitors.Find(x => x.SpawnID == spawnID));
            }
            return list;
        }
        else
            return null;
    }

    public sbyte FameVarSumInAllDay
    {
        get
        {
            // Sums all four periods through NIGHT.
            PeriodOfDay baseline = PeriodOfDay.NIGHT;
            return FameVarSumInAllDayUntilTargetPeriod(baseline);
        }
    }
    public sbyte FameVarSumInAllDayUntilPrevPeriod
    {
        get
        {
            // In MORNING this yields a value below MORNING, for which the sum is 0.
            PeriodOfDay baseline = CurPeriod - 1;
            return FameVarSumInAllDayUntilTargetPeriod(baseline);
        }
    }
    /// <summary>
    /// Sums MORNING through the target period inclusive; a target below MORNING gives 0.
    /// </summary>
    sbyte FameVarSumInAllDayUntilTargetPeriod(PeriodOfDay targetPeriod)
    {
        // The compound assignment casts back to sbyte after each addition, so in an unchecked
        // context a total beyond -128 to 127 wraps.
        sbyte retVal = 0;
        for (PeriodOfDay period = PeriodOfDay.MORNING; period <= targetPeriod; period = period + 1)
        {
            foreach(var usingInfo in FindUsingInfos(period))
            {
                retVal += usingInfo.Value.varFame;
            }
        }
        return retVal;
    }

    public short GetIncomeSumAtPeriod(PeriodOfDay period)
    {
        // The sum is kept in a short and cast back after each addition.
        short retVal = 0;
        foreach(var usingInfo in FindUsingInfos(period))
        {
            retVal += usingInfo.Value.totalCharge;
        }
        return retVal;
    }
    public short IncomeAtPrevPeriodOnADay
    {
        get
        {
            PeriodOfDay period = CurPeriod;

            // MORNING has no earlier period, so its previous income is 0.
            if(period == PeriodOfDay.MORNING)
                return 0;
            else
            {
                period = period - 1;
                return GetIncomeSumAtPeriod(period);
            }
        }
    }
    public short IncomeSumInAllDay
    {
        get
        {
            short retVal = 0;
            // Adds all four periods, including ones that have not happened yet in the current day.
            for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period = period + 1)
            {
                retVal += GetIncomeSumAtPeriod(period);
            }
            return retVal;
        }
    }
    public short IncomeSumInAllDayUntilPrevPeriod
    {
        get
        {
            short retVal = 0;
            // Strictly before the current period; in MORNING the loop does not run and the result
            // is 0.
            for (PeriodOfDay period = PeriodOfDay.MORNING; period < CurPeriod; period = period + 1)
            {
                retVal += GetIncomeSumAtPeriod(period);
            }
            return retVal;
        }
    }

    public sbyte AbilityExpVarSumInAllDay(AbilityType abilityType)
    {
        PeriodOfDay baseLine = PeriodOfDay.NIGHT;
        return AbilityExpVarSumInAllDayUntilTargetPeriod(baseLine, abilityType);
    }

    public sbyte AbilityExpVarSumInAllDayUntilPrevPeriod(AbilityType abilityType)
    {
        // In MORNING this target is below MORNING, so the loop below does not run and the sum is
        // 0.
        PeriodOfDay baseline = CurPeriod - 1;
        return AbilityExpVarSumInAllDayUntilTargetPeriod(baseline, abilityType);
    }

    sbyte AbilityExpVarSumInAllDayUntilTargetPeriod(PeriodOfDay targetPeriod, AbilityType abilityType)
    {
        sbyte retVal = 0;
        for (PeriodOfDay period = PeriodOfDay.MORNING; period <= targetPeriod; period = period + 1)
        {
            retVal += AbilityExpVarSumAtPeriod(period, abilityType);
        }
        return retVal;
    }

    public sbyte AbilityExpVarSumAtPeriod(PeriodOfDay period, AbilityType abilityType)
    {
        sbyte retVal = 0;
        // Ability types other than OPERATION, SERVICE and FOOD add nothing.
        foreach(var usingInfo in FindUsingInfos(period))
        {
            switch(abilityType)
            {
                case AbilityType.OPERATION:
                    retVal += usingInfo.Value.varAbilOper;
                    break;
                case AbilityType.SERVICE:
                    retVal += usingInfo.Value.varAbilServ;
                    break;
                case AbilityType.FOOD:
                    retVal += usingInfo.Value.varAbilFood;
                    break;
            }
        }
        return retVal;
    }

    public List<CharacterInStage> VisitorsForTodayLog
    {
        get
        {
            // Never returns null; a visitor recorded in several earlier periods is listed once per
            // period.
            List<CharacterInStage> visitors = new List<CharacterInStage>();

            for (PeriodOfDay period = PeriodOfDay.MORNING; period < CurPeriod; period++)
            {
                List<CharacterInStage> techVisitors = VisitorsOnPeriod(period);
                if(techVisitors != null)
                {
                    foreach(var visit in techVisitors)
                    {
                        visitors.Add(visit);
                    }
                }
            }

            return visitors;
        }
    }

    public string GetHpnCaseDataInfosForInnBoard(float useProb)
    {
        string retVal = "";
        // The total weight is the count for the current difficulty plus all reacted weights; with
        // no reacted entries the loop is skipped and "" is returned.
        int totalWt = CountNoHpn + DictReactedHpnInfos.Values.Sum();
        var keys = DictReactedHpnInfos.Keys.ToArray();
        for(int idx = 0; idx < keys.Length; ++idx)
        {
            if(idx != 0)
                retVal += DIConstants.SeparatorChar;
            // Percent = ceil(useProb × weight / total × 100). Example: count 50 and two weights of
            // 25 give total 100, and useProb 0.5 gives ceil(12.5) = 13 for each entry.
            retVal += $"{keys[idx]}{DIConstants.SeparatorForHpnAtFacil}{Math.Ceiling(useProb * ((float)DictReactedHpnInfos[keys[idx]] / (float)totalWt) * 100)}";
        }

        return retVal;
    }

    #region Calc Stats
    // 매일마다 갱신
    public byte SetAndGetFameValueWithinRangeByEnterInn
    {
        // Each read rolls a new value from the fame range and stores nothing.
        get => SetValueWithinRange(_fameRange);
    }
    public byte GetExpectedValue_Charge
    {
        // Mathf.Round sends .5 to the even number. Example: [3,8] gives 5.5 → 6, [1,4] gives 2.5 →
        // 2, and [2,5] gives 3.5 → 4.
        get => (byte)Mathf.Round((_chargeRange[0] + _chargeRange[1]) * 0.5f);
    }
    public byte GetExpectedValue_Fame
    {
        get => (byte)Mathf.Round((_fameRange[0] + _fameRange[1]) * 0.5f);
    }
    public byte GetExpectedValue_Oper
    {
        get => (byte)Mathf.Round((_operRange[0] + _operRange[1]) * 0.5f);
    }
    public byte GetExpectedValue_Serv
    {
        get => (byte)Mathf.Round((_servRange[0] + _servRange[1]) * 0.5f);
    }
    public byte GetExpectedValue_Food
    {
        get => (byte)Mathf.Round((_foodRange[0] + _foodRange[1]) * 0.5f);
    }
    #endregion Calc Stats

    public string PrefabName
    {
        // Looks up the table by UName on every read instead of copying the value in CommonInit.
        get => TableDataManager.Instance.FindFacilTileData(UName).prefabName;
    }

    public int CurVisitorCount(PeriodOfDay period)
    {
        // Counts every record of the period regardless of grade.
        return FindUsingInfos(period).Count;
    }

    // #신규규칙-109
    public int CurVisitorCountForReactHpn(PeriodOfDay period)
    {
        var usingInfos = FindUsingInfos(period);

        // Counts only NORMAL and RARE visitors, matching the candidate filter in
        // ChooseVisitorAndRecordOccurHpnOnCurPeriod without its theme-5 exclusion.
        int retVal = 0;
        foreach(var refInfo in usingInfos)
        {
            var visitor = Visitors.Find(x => x.SpawnID == refInfo.Key);
            if(visitor.Grade == CharacterGrade.NORMAL || visitor.Grade == CharacterGrade.RARE)
                retVal++;
        }
        return retVal;
    }

    // #신규규칙-150
    public TileSpace RefTileSpace
    {
        // Uses _possibleCampType, which InitOnStage alone does not set.
        get => InnTileManager.Instance.FindTileSpaceForUIInnBoard(_posIndex, _possibleCampType);
    }

    #region Temp_Properties
    PeriodOfDay CurPeriod
    {
        get
        {
            // Every period-dependent member reads the period through here, so the result follows
            // whichever mode StageView reports.
            if (!StageView.Instance.IsFreeMode)
                return StageManager.Instance.CurPeriodOfDay;
            else
                return FM_StageManager.Instance.CurPeriod;
        }
    }
    #endregion Temp_Properties
}

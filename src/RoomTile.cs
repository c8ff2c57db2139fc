/*
 * Models one room facility tile: it copies a RoomTileData table row, turns its stat text into byte
 * ranges, and during a stage tracks reservations, visitors and one usage record per guest per
 * period of the day. One of the InitOn* methods must run first, and only InitOnStage (directly or
 * through InitOnFreeMode) creates the reservation list and the four per-period record dictionaries
 * that the booking, check-in, staying and summing members read. Check-in and staying calls roll
 * random values from the parsed ranges and store them as UsingInfoAtRoom records. The sum and log
 * members then total those records, and ClearVisitorsRecord resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomTile
{
    private int _uid;

    private string _uName;
    private string _strName;
    private string _strDesc;
    private CampType _possibleCamp;
    private RoomType _roomType;
    private FacilitySubType _tileSubType;

    private int _posIndex;

    private int _costCampToken;
    private int _costGoldToken;

    private int _capacity;
    private FameTier _needFameTier;
    private int _needOperLv;
    private int _needServLv;
    private int _needFoodLv;

    // UI 에서 시설 툴팁 용으로 사용
    private InnStatTier _tierUICharge;
    private InnStatTier _tierUIFame;
    private InnStatTier _tierUIDoubt;
    private InnStatTier _tierUIOper;
    private InnStatTier _tierUIServ;
    private InnStatTier _tierUIFood;

    /// <summary>
    /// Each stat range holds {min, max} as produced by InitRangeValuesForStat, already ordered so
    /// that min &lt;= max.
    /// </summary>
    private byte[] _chargeRange;
    private byte[] _fameRange;
    /// <summary>
    /// Unlike the other ranges, this holds three bytes, {min, max, percent chance}, because it is
    /// parsed with isUseProb set.
    /// </summary>
    private byte[] _doubtInfos;
    private byte[] _operRange;
    private byte[] _servRange;
    private byte[] _foodRange;

    private CharacterGrade _gradeLimit;

    /// <summary>
    /// Both per-difficulty arrays are indexed by the integer value of DifficultyType and filled by
    /// MakeReactedHpnCaseInfos during CommonInit.
    /// </summary>
    private int[] _countNoHpns;
    private Dictionary<string, int>[] _dictReactedHpnInfos;

    private string _buildID;
    private CampType _belongingCamp;
    /// <summary>
    /// Created here and again by InitOnStage, so IsFull and the visitor lookups still see an empty
    /// list on a tile built by InitOnIntermission.
    /// </summary>
    private List<CharacterInStage> _visitors = new List<CharacterInStage>();
    /// <summary>
    /// Four dictionaries, one per PeriodOfDay, each keyed by a guest's spawn ID; FindUsingInfos
    /// picks among them.
    /// </summary>
    private Dictionary<string, UsingInfoAtRoom> _usingInfosInMorning;
    private Dictionary<string, UsingInfoAtRoom> _usingInfosInMidday;
    private Dictionary<string, UsingInfoAtRoom> _usingInfosInEvening;
    private Dictionary<string, UsingInfoAtRoom> _usingInfosAtNight;
    private List<string> _reservedSpawnIDs;

    public int UID => _uid;
    public string UName => _uName;
    public string L10N_Name => Localization.Get(_strName);
    public string L10N_Desc => Localization.Get(_strDesc);
    public RoomType RoomType => _roomType;
    public CampType PossibleCamp => _possibleCamp;
    public FacilitySubType TileSubType => _tileSubType;
    public int PosIndex => _posIndex;
    public int CostCampToken => _costCampToken;
    public int CostGoldToken => _costGoldToken;
    public int Capacity => _capacity;
    public FameTier NeedFameTier => _needFameTier;
    public int NeedOperLv => _needOperLv;
    public int NeedServLv => _needServLv;
    public int NeedFoodLv => _needFoodLv;
    public InnStatTier TierUICharge => _tierUICharge;
    public InnStatTier TierUIFame => _tierUIFame;
    public InnStatTier TierUIDoubt => _tierUIDoubt;
    public InnStatTier TierUIOper => _tierUIOper;
    public InnStatTier TierUIServ => _tierUIServ;
    public InnStatTier TierUIFood => _tierUIFood;
    public byte[] ChargeRange => _chargeRange;
    public byte[] FameRange => _fameRange;
    public byte[] DoubtInfos => _doubtInfos;
    public byte[] OperRange => _operRange;
    public byte[] ServRange => _servRange;
    public byte[] FoodRange => _foodRange;
    public CharacterGrade GradeLimit => _gradeLimit;
    public string BuildID => _buildID;
    public CampType BelongingCamp => _belongingCamp;
    public List<CharacterInStage> Visitors => _visitors;
    public List<string> ReservedSpawnIDs => _reservedSpawnIDs;

    /// <summary>
    /// Shared by every InitOn* path: copies the table row, parses the six stat ranges, and builds
    /// the per-difficulty happening tables for EASY, NORMAL and HARD.
    /// </summary>
    private void CommonInit(RoomTileData baseData, CampType belongingCamp)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _belongingCamp = belongingCamp;
        _roomType = baseData.roomType;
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
        _tierUIDoubt = baseData.tierDoubt;
        _tierUIOper = baseData.tierOper;
        _tierUIServ = baseData.tierServ;
        _tierUIFood = baseData.tierFood;

        _chargeRange = InitRangeValuesForStat(baseData.orgCharge);
        _fameRange = InitRangeValuesForStat(baseData.orgFame);
        _doubtInfos = InitRangeValuesForStat(baseData.orgDoubt, true);
        _operRange = InitRangeValuesForStat(baseData.orgOper);
        _servRange = InitRangeValuesForStat(baseData.orgServ);
        _foodRange = InitRangeValuesForStat(baseData.orgFood);

        _countNoHpns = new int[Enum.GetValues(typeof(DifficultyType)).Length];
        _dictReactedHpnInfos = new Dictionary<string, int>[Enum.GetValues(typeof(DifficultyType)).Length];

        MakeReactedHpnCaseInfos(baseData.hpnKeyEasy, DifficultyType.EASY);
        MakeReactedHpnCaseInfos(baseData.hpnKeyNormal, DifficultyType.NORMAL);
        MakeReactedHpnCaseInfos(baseData.hpnKeyHard, DifficultyType.HARD);
    }

    /// <summary>
    /// Sets _possibleCamp but leaves _buildID, _reservedSpawnIDs and the per-period dictionaries
    /// unset, so the stage-only members cannot be used on this tile.
    /// </summary>
    public RoomTile InitOnIntermission(RoomTileData baseData, CampType belongingCamp)
    {
        CommonInit(baseData, belongingCamp);

        _possibleCamp = baseData.campType;

        return this;
    }

    /// <summary>
    /// Leaves _possibleCamp at its default value; InitOnFreeMode is the stage path that also copies
    /// it.
    /// </summary>
    public RoomTile InitOnStage(RoomTileData baseData, CampType belongingCamp, int spacePos)
    {
        CommonInit(baseData, belongingCamp);

        // The space position is zero-padded to two digits before "R" and the table name, so
        // spacePos 7 with uName "X" gives "07RX".
        _buildID = string.Format("{0:D2}R{1}", spacePos, baseData.uName);

        _reservedSpawnIDs = new List<string>();
        _visitors = new List<CharacterInStage>();
        _usingInfosInMorning = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosInMidday = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosInEvening = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosAtNight = new Dictionary<string, UsingInfoAtRoom>();

        return this;
    }

    public RoomTile InitOnFreeMode(RoomTileData baseData, CampType belongingCamp, int spacePos)
    {
        InitOnStage(baseData, belongingCamp, spacePos);
        _possibleCamp = baseData.campType;

        return this;
    }

    /// <summary>
    /// Reads "a" or "a{scope}b", followed by "/p" when isUseProb is set. The result is {min, max}
    /// or {min, max, p}, with p capped at 100. Empty text, a missing slash when a chance is
    /// required, or too many parts log a message and return the array still zeroed. Text that
    /// TryParse rejects leaves its slot at 0. Scope parts 8 and 3 with chance 40 give {3, 8, 40}.
    /// </summary>
    private byte[] InitRangeValuesForStat(string reference, bool isUseProb = false)
    {
        byte[] values = isUseProb ? new byte[3] : new byte[2];

        if (string.IsNullOrEmpty(reference))
        {
            Debug.Log("Not Valid References - RoomTile Init Stat");
            return values;
        }

        if (isUseProb == true && reference.Contains(DIConstants.SeperatorForSlash) == false)
        {
            Debug.Log("Not Valid References - RoomTile Init Stat");
            return values;
        }

        string[] split = reference.Split(DIConstants.SeperatorForSlash);
        if (split.Length > 2)
        {
            Debug.Log("Not Valid References - RoomTile Init Stat");
            return values;
        }

        // The chance is written before the scope is checked, so a malformed scope still returns
        // {0, 0, p}.
        if (isUseProb == true)
        {
            byte.TryParse(split[1], out values[2]);
            values[2] = Math.Min((byte)100, Math.Max((byte)0, values[2]));
        }

        string[] scope = split[0].Split(DIConstants.SeperatorForScope);
        if (scope.Length > 2)
        {
            Debug.Log("Not Valid References - RoomTile Init Stat");
            return values;
        }

        byte.TryParse(scope[0], out values[0]);
        if (scope.Length == 1)
            values[1] = values[0];
        else
            byte.TryParse(scope[1], out values[1]);

        // The bounds are swapped so that SetValueWithinRange and the expected-value getters can
        // rely on index 0 holding the smaller bound.
        if (values[0] > values[1])
        {
            byte bytemp = values[0];
            values[0] = values[1];
            values[1] = bytemp;
        }

        return values;
    }

    public void PlaceTileOnBoard(CampType campType)
    {
        _belongingCamp = campType;
    }

    public void ReturnTileToHand()
    {
        _belongingCamp = CampType.NONE;
    }

    /// <summary>
    /// Returns false for an ID that is already reserved. Capacity is checked against current
    /// visitors only, so existing reservations do not stop new ones from being added.
    /// </summary>
    public bool RecordSpawnIDForReserveingRoom(string spawnID)
    {
        if (_reservedSpawnIDs.Contains(spawnID) == true)
            return false;

        if (_visitors.Count < _capacity)
        {
            _reservedSpawnIDs.Add(spawnID);
            return true;
        }

        return false;
    }

    public bool RemoveReservedSpawnID(string spawnID)
    {
        if (_reservedSpawnIDs.Contains(spawnID) == true)
        {
            _reservedSpawnIDs.Remove(spawnID);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Free slots are capacity minus visitors. If there are more free slots than reservations, any
    /// guest may use the room; otherwise only reserved guests may. With capacity 3, one visitor and
    /// two reservations, 2 is not greater than 2, so only the two reserved IDs pass.
    /// </summary>
    public bool CheckUsableWithNoReserved(string spawnID)
    {
        int reservedCount = _reservedSpawnIDs.Count;
        int availableCount = _capacity - _visitors.Count;
        bool result = false;

        if (availableCount <= 0)
            result = false;
        else if (availableCount > reservedCount)
            result = true;
        else
        {
            if (_reservedSpawnIDs.Contains(spawnID) == true)
                result = true;
            else
                result = false;
        }

        return result;
    }

    /// <summary>
    /// The visitor joins _visitors before any value is rolled. The record's spawn ID key must be
    /// new for that period, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public UsingInfoAtRoom RecordUsingInfoAtRoomAtCheckIn(CharacterInStage visitor, PeriodOfDay period)
    {
        _visitors.Add(visitor);

        string wantCheckSpawnID = visitor.SpawnID;

        short charge = SetValueWithinRange(_chargeRange);
        short tip;

        var fameInfo = InnManagerOnStage.Instance.GetFameInfo(_belongingCamp);
        bool isDoubleRatio;
        bool hasIncTipRatio;

        if (fameInfo != null)
        {
            // 팁 획득 시 2배 효과 있니?
            if (fameInfo.GetDoubleTipRatio > 0)
            {
                // Random.Range(0, 100) returns 0..99, so a double-tip ratio of 30 succeeds on 30
                // of the 100 outcomes.
                isDoubleRatio = fameInfo.GetDoubleTipRatio > UnityEngine.Random.Range(0, 100);
            }
            else
            {
                isDoubleRatio = false;
            }

            hasIncTipRatio = fameInfo.HasIncTipRatio;
        }
        else
        {
            isDoubleRatio = false; 
            hasIncTipRatio = false;
        }

        float tipRatioByGrade = CommonMethods.GetTipRatioByGrade(visitor.Grade, hasIncTipRatio);
        float fameRatioByGrade = CommonMethods.GetFameRatioByGrade(visitor.Grade);

        // The tip scales the rolled charge by the grade's tip ratio and doubles it on a double-tip
        // roll, then truncates to short. With charge 10, ratio 0.5 and a double roll, the tip is
        // 10 and the total is 20.
        tip = (short)(charge *
                      tipRatioByGrade *
                      (isDoubleRatio == true ? 2 : 1));
        short totalCharge = (short)(charge + tip);

        // Rounds up after scaling, so a rolled fame of 3 with a grade ratio of 0.5 gives 2.
        byte fame = (byte)Mathf.Ceil(SetValueWithinRange(_fameRange)* fameRatioByGrade);
        var usingInfo = new UsingInfoAtRoom
        {
            buildID         = _buildID,
            totalCharge     = totalCharge,
            charge          = charge,
            tip = tip,
            hasDoubleTip    = isDoubleRatio,
            varFame         = (byte)(fame + InnTileManager.Instance.GetAllFacilFameByEnterInn((int)visitor.Camp, fameRatioByGrade)),
            varAbilOper     = (sbyte)SetValueWithinRange(_operRange),
            varAbilServ     = (sbyte)SetValueWithinRange(_servRange),
            varAbilFood     = (sbyte)SetValueWithinRange(_foodRange),
            isCheckIn       = true
        };
        // Charges the visitor the full amount including the tip, not the bare room charge.
        visitor.RecordSpentGoldAtDay(usingInfo.totalCharge);

        var dictUsingInfos = FindUsingInfos(period);
        dictUsingInfos.Add(wantCheckSpawnID, usingInfo);

        return usingInfo;
    }

    /// <summary>
    /// Unlike check-in, this does not add the visitor to _visitors and records no charge or fame.
    /// Doubt is stored as a negative change, so a rolled doubt of 5 plus a fame bonus of 2 is
    /// recorded as -7.
    /// </summary>
    public UsingInfoAtRoom RecordUsingInfoAtRoomOnStaying(CharacterInStage visitor, PeriodOfDay period)
    {
        string wantCheckSpawnID = visitor.SpawnID;

        int doubt = GetDoubtValueOnStaying();

        var fameInfo = InnManagerOnStage.Instance.GetFameInfo(_belongingCamp);
        sbyte decDoubtBonus;

        if (fameInfo != null)
        {
            decDoubtBonus = fameInfo.GetDecDoubtBonusValue;
        }
        else
        {
            decDoubtBonus = 0;
        }

        var usingInfo = new UsingInfoAtRoom
        {
            buildID     = _buildID,
            varAbilOper = (sbyte)SetValueWithinRange(_operRange),
            varAbilServ = (sbyte)SetValueWithinRange(_servRange),
            varAbilFood = (sbyte)SetValueWithinRange(_foodRange),
            varDoubt    = (sbyte)(-1* (doubt + decDoubtBonus)),
            isCheckIn   = false
        };

        var dictUsingInfos = FindUsingInfos(period);
        dictUsingInfos.Add(wantCheckSpawnID, usingInfo);
        
        return usingInfo;
    }

    /// <summary>
    /// Reservations in _reservedSpawnIDs are kept; only visitors and the four per-period records
    /// are cleared.
    /// </summary>
    public void ClearVisitorsRecord()
    {
        _visitors.Clear();

        _usingInfosInMorning.Clear();
        _usingInfosInMidday.Clear();
        _usingInfosInEvening.Clear();
        _usingInfosAtNight.Clear();
    }

    /// <summary>
    /// For a three-byte array, a roll of 0..99 at or above the chance returns 0 before any value is
    /// drawn, so chance 40 draws a value on 40% of calls. Equal bounds return that bound. Otherwise
    /// Unity's integer Random.Range is used, which excludes the upper bound, so {3, 8} yields 3..7.
    /// </summary>
    private byte SetValueWithinRange(byte[] refers)
    {
        if (refers.Length < 2 || refers.Length > 3)
        {
            Debug.Log("Invalid References For Set Value In RoomTile");
            return 0;
        }

        if (refers.Length == 3)
        {
            int getRandom = UnityEngine.Random.Range(0, 100);
            if (getRandom >= refers[2])
                return 0;
        }

        if (refers[0] == refers[1])
            return refers[0];
        else
            return (byte)UnityEngine.Random.Range(refers[0], refers[1]);
    }

    /// <summary>
    /// Uses the three-byte doubt range, so the chance roll in SetValueWithinRange can also make
    /// this 0.
    /// </summary>
    private byte GetDoubtValueOnStaying()
    {
        // 스토리 모드에서 첫 번째 스테이지엔 의심도 상승 안 함
        if (StageView.Instance.IsFreeMode == false
            && RecordDataManager.Instance.CurStageNum == 1)
        {
            return 0;
        }

        return SetValueWithinRange(_doubtInfos);
    }

    /// <summary>
    /// Resets the slot for this difficulty first, so a missing table row leaves a count of 0 and an
    /// empty dictionary. Up to four name and weight pairs are added, and only those with a positive
    /// weight and a non-empty name. A repeated name would make Add throw.
    /// </summary>
    private void MakeReactedHpnCaseInfos(string refKey, DifficultyType difficulty)
    {
        int i = (int)difficulty;

        _countNoHpns[i] = 0;
        _dictReactedHpnInfos[i] = new Dictionary<string, int>();

        var reactedInfos = TableDataManager.Instance.FindFacilityHpn(refKey);

        if (reactedInfos == null)
            return;

        _countNoHpns[i] = reactedInfos.countNoHpns;
        if (reactedInfos.hpnWt1 > 0 && string.IsNullOrEmpty(reactedInfos.hpnUName1) == false)
            _dictReactedHpnInfos[i].Add(reactedInfos.hpnUName1, reactedInfos.hpnWt1);
        if (reactedInfos.hpnWt2 > 0 && string.IsNullOrEmpty(reactedInfos.hpnUName2) == false)
            _dictReactedHpnInfos[i].Add(reactedInfos.hpnUName2, reactedInfos.hpnWt2);
        if (reactedInfos.hpnWt3 > 0 && string.IsNullOrEmpty(reactedInfos.hpnUName3) == false)
            _dictReactedHpnInfos[i].Add(reactedInfos.hpnUName3, reactedInfos.hpnWt3);
        if (reactedInfos.hpnWt4 > 0 && string.IsNullOrEmpty(reactedInfos.hpnUName4) == false)
            _dictReactedHpnInfos[i].Add(reactedInfos.hpnUName4, reactedInfos.hpnWt4);
    }

    /// <summary>
    /// Picks a random GHOST or RARE guest from all records of the current period, check-in and
    /// staying alike, and marks that record as the one where the happening occurred. At least one
    /// such record must exist, because Random.Range(0, 0) returns 0 and indexing the empty list
    /// throws.
    /// </summary>
    public string ChooseVisitorAndRecordOccurHpnOnCurPeriod()
    {
        var usingInfosByPeriod = FindUsingInfos(CurPeriod);
        var ghostSpawnIDs = new List<string>();

        foreach (var info in usingInfosByPeriod)
        {
            var refInfo = _visitors.Find(x => x.SpawnID == info.Key);

            if (refInfo.Grade == CharacterGrade.GHOST ||
                refInfo.Grade == CharacterGrade.RARE)
                ghostSpawnIDs.Add(refInfo.SpawnID);
        }

        int randIndex = UnityEngine.Random.Range(0, ghostSpawnIDs.Count);
        string result = ghostSpawnIDs[randIndex];

        // UsingInfoAtRoom is a value type (it is used as a nullable), so the edited copy has to be
        // written back into the dictionary or the flag would be lost.
        var refRecord = usingInfosByPeriod[result];
        refRecord.isOccurHpn = true;
        usingInfosByPeriod[result] = refRecord;

        return result;
    }

    /// <summary>
    /// Any value other than the four named periods returns null, and the callers below dereference
    /// the result without checking it.
    /// </summary>
    private Dictionary<string, UsingInfoAtRoom> FindUsingInfos(PeriodOfDay period)
    {
        switch (period)
        {
            case PeriodOfDay.MORNING: return _usingInfosInMorning;
            case PeriodOfDay.MIDDAY: return _usingInfosInMidday;
            case PeriodOfDay.EVENING: return _usingInfosInEvening;
            case PeriodOfDay.NIGHT: return _usingInfosAtNight;
            default: return null;
        }
    }

    public UsingInfoAtRoom? FindUsingInfoAtRoom(string spawnID, PeriodOfDay period)
    {
        var refInfos = FindUsingInfos(period);

        if (refInfos.TryGetValue(spawnID, out UsingInfoAtRoom result))
            return result;
        else
            return null;
    }

    /// <summary>
    /// Today's income total minus the current period's total, which leaves the earlier and later
    /// periods of the day, narrowed to sbyte.
    /// </summary>
    public sbyte IncomeVarSumForTodayLog
    {
        get
        {
            return (sbyte)(IncomeSumToday - GetIncomeSumAtPeriod(CurPeriod));
        }
    }

    public sbyte DoubtVarSumForTodayLog
    {
        get
        {
            return (sbyte)(DoubtVarSumToday - DoubtVarSumAtPeriod(CurPeriod));
        }
    }

    /// <summary>
    /// Same pattern as the two log properties above: the whole day's ability change minus the
    /// current period's share.
    /// </summary>
    public sbyte AbilExpVarForTodayLog(AbilityType abilType)
    {
        return (sbyte)(AbilityExpVarSumInAllDay(abilType) - AbilityExpVarSumAtPeriod(CurPeriod, abilType));
    }

    public sbyte DoubtVarSumToday
    {
        get
        {
            sbyte result = 0;

            // Walks the enum by incrementing from MORNING to NIGHT, so it covers every PeriodOfDay
            // value lying between those two.
            for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                result += DoubtVarSumAtPeriod(period);
            }

            return result;
        }
    }

    public sbyte DoubtVarSumAtPeriod(PeriodOfDay period)
    {
        sbyte result = 0;

        var usingInfos = FindUsingInfos(period);
        // Accumulates in an sbyte, and the compound addition narrows each step back to sbyte.
        foreach (var usingInfo in usingInfos)
        {
            result += usingInfo.Value.varDoubt;
        }

        return result;
    }

    public byte FameVarSumToday
    {
        get
        {
            byte result = 0;

            for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                result += GetFameVarSumAtPeriod(period);
            }

            return result;
        }
    }

    /// <summary>
    /// Only check-in records carry fame; staying records add their default value.
    /// </summary>
    public byte GetFameVarSumAtPeriod(PeriodOfDay period)
    {
        byte result = 0;

        var usingInfos = FindUsingInfos(period);
        foreach (var usingInfo in usingInfos)
        {
            result += usingInfo.Value.varFame;
        }

        return result;
    }

    /// <summary>
    /// 특정 시간대의 수익 합계
    /// </summary>
    public short GetIncomeSumAtPeriod(PeriodOfDay period)
    {
        short result = 0;

        var usingInfos = FindUsingInfos(period);
        foreach (var usingInfo in usingInfos)
        {
            // Sums the tip-inclusive totalCharge, not the bare charge.
            result += usingInfo.Value.totalCharge;
        }

        return result;
    }

    /// <summary>
    /// 하루 동안 수익 합계
    /// </summary>
    public short IncomeSumToday
    {
        get
        {
            short result = 0;

            for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                result += GetIncomeSumAtPeriod(period);
            }

            return result;
        }
    }

    public sbyte AbilityExpVarSumInAllDay(AbilityType abilityType)
    {
        sbyte result = 0;

        for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
        {
            result += AbilityExpVarSumAtPeriod(period, abilityType);
        }

        return result;
    }

    public sbyte AbilityExpVarSumAtPeriod(PeriodOfDay period, AbilityType abilityType)
    {
        sbyte result = 0;

        var usingInfos = FindUsingInfos(period);
        foreach (var usingInfo in usingInfos)
        {
            // Ability types other than these three add nothing, so they sum to 0.
            switch (abilityType)
            {
                case AbilityType.OPERATION:
                    result += usingInfo.Value.varAbilOper;
                    break;
                case AbilityType.SERVICE:
                    result += usingInfo.Value.varAbilServ;
                    break;
                case AbilityType.FOOD:
                    result += usingInfo.Value.varAbilFood;
                    break;
            }
        }

        return result;
    }

    public string PrefabName
    {
        get
        {
            // Looks up the table row by UName on every read instead of caching it.
            return TableDataManager.Instance.FindRoomTileData(UName).prefabName;
        }
    }

    /// <summary>
    /// Equality, not &gt;=, against capacity; a null visitor list counts as zero visitors.
    /// </summary>
    public bool IsFull => (_visitors?.Count ?? 0) == _capacity;

    public bool HasGuestsStayingOnCurPeriod => HasGuestsStaying((int)CurPeriod);

    /// <summary>
    /// Takes the period as an int so it can be passed an index; it counts only staying records and
    /// ignores check-in records.
    /// </summary>
    public bool HasGuestsStaying(int intPeriod)
    {
        var usingInfos = FindUsingInfos((PeriodOfDay)intPeriod);

        if (usingInfos.Count == 0)
            return false;

        foreach (var log in usingInfos.Values)
        {
            if (log.isCheckIn == false)
                return true;
        }

        return false;
    }

    public int CurStayingGuestCount(PeriodOfDay period)
    {
        var usingInfos = FindUsingInfos(period);

        int result = 0;

        foreach (var log in usingInfos.Values)
        {
            if (log.isCheckIn == false)
                ++result;
        }

        return result;
    }

    /// <summary>
    /// Midpoint of the range, rounded with Mathf.Round: {2, 6} gives 4.
    /// </summary>
    public byte GetExpectedValue_Charge => (byte)(Mathf.Round((_chargeRange[0] + _chargeRange[1]) * 0.5f));

    public byte GetExpectedValue_Fame => (byte)(Mathf.Round((_fameRange[0] + _fameRange[1]) * 0.5f));

    public byte GetExpectedValue_Oper => (byte)(Mathf.Round((_operRange[0] + _operRange[1]) * 0.5f));

    public byte GetExpectedValue_Serv => (byte)(Mathf.Round((_servRange[0] + _servRange[1]) * 0.5f));

    public byte GetExpectedValue_Food => (byte)(Mathf.Round((_foodRange[0] + _foodRange[1]) * 0.5f));

    /// <summary>
    /// Midpoint scaled by the percent chance: {2, 6} with chance 50 gives 4 * 0.5 = 2.
    /// </summary>
    public byte GetExpectedValue_Doubt => (byte)(Mathf.Round((_doubtInfos[0] + _doubtInfos[1]) * 0.5f * _doubtInfos[2] * 0.01f));

    /// <summary>
    /// Counts staying records whose visitor is GHOST or RARE; these are the guests
    /// ChooseVisitorAndRecordOccurHpnOnCurPeriod can pick.
    /// </summary>
    public int CurStayingGuestCountForReactHpn(PeriodOfDay period)
    {
        var usingInfos = FindUsingInfos(period);

        int result = 0;

        foreach (var UsingInfo in usingInfos)
        {
            if (UsingInfo.Value.isCheckIn == false)
            {
                var visInfo = _visitors.Find(x => x.SpawnID == UsingInfo.Key);
                if (visInfo.Grade == CharacterGrade.GHOST ||
                    visInfo.Grade == CharacterGrade.RARE)
                    ++result;
            }
        }

        return result;
    }

    /// <summary>
    /// Looks the space up by _posIndex and _possibleCamp, and only the intermission and free-mode
    /// paths set _possibleCamp.
    /// </summary>
    public TileSpace RefTileSpace => InnTileManager.Instance.FindTileSpaceForUIInnBoard(_posIndex, _possibleCamp);

    /// <summary>
    /// Story mode reads the period from StageManager and free mode from FM_StageManager.
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.CurPeriodOfDay;
            else
                return FM_StageManager.Instance.CurPeriod;
        }
    }

    /// <summary>
    /// The difficulty comes from RecordDataManager outside the stage view and in story stages, and
    /// from FM_StageManager in free-mode stages; DictReactedHpnInfos picks its index the same way.
    /// </summary>
    public int CountNoHpn
    {
        get
        {
            int idx;

            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                idx = (int)RecordDataManager.Instance.GetCurDifficulty;
            }
            else
            {
                if (StageView.Instance.IsFreeMode == false)
                    idx = (int)RecordDataManager.Instance.GetCurDifficulty;
                else
                    idx = (int)FM_StageManager.Instance.Difficulty;
            }
            
            return _countNoHpns[idx];
        }
    }

    public Dictionary<string, int> DictReactedHpnInfos
    {
        get
        {
            int idx;

            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                idx = (int)RecordDataManager.Instance.GetCurDifficulty;
            }
            else
            {
                if (StageView.Instance.IsFreeMode == false)
                    idx = (int)RecordDataManager.Instance.GetCurDifficulty;
                else
                    idx = (int)FM_StageManager.Instance.Difficulty;
            }
            
            return _dictReactedHpnInfos[idx];
        }
    }
}

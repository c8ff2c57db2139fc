/*
 * Tracks one camp's stage statistics: fame, doubt and its cap, income, visit, death and break-away
 * counts, and the camp's room and facility tiles. The constructor chooses a free-mode start or a
 * start from saved record data, and both paths first run InitCommon, which resets the counters and
 * fetches the tiles. During a day the tiles gather per-day changes. UpdateDailyInfoAndUI shows the
 * running day totals, and UpdateCampStatsWhenCheckout folds the tile sums into income, doubt and
 * fame, then clears the tile records and the day counters. Gameplay doubt changes go through
 * AddDoubt, which clamps the result to 0..max.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampStatOnStage
{
	private CampType _camp;
	private Fame _fameInfos;
	private int _curDoubt;
	private DoubtState _curDoubtState;
	private int _maxDoubt;
	private int _doubtRateAlertMax;
	private int _doubtRateSafeMax;
	private List<RoomTile> _roomTiles;
	private List<FacilTile> _facilTiles;
	private List<CharacterInStage> _visitorsOnDay;
	private int _totalVisit;
	private int _totalDeath;
	private int _totalBreakAway;
	private int _sumAllIncome;
	private int _sumDirectIncome;
	/// <summary>
	/// These per-day counters are reset to zero at checkout and shown as the uncollected amounts.
	/// </summary>
	private short _incomeOnDay;
	private byte _fameVarOnDay;
	private sbyte _doubtVarOnDay;
	/// <summary>
	/// Indexed 0 NORMAL, 1 RARE, 2 UNIQUE, as filled by RecordVisitors.
	/// </summary>
	private int[] _totalVisitOfEachGrade = new int[3];
	public CampType Camp => _camp;
	public Fame FameInfos => _fameInfos;
	public int CurFameSum => _fameInfos.CurFameValueSum;
	public int CurFameValue => _fameInfos.CurFameValue;
	public FameTier CurFameTier => _fameInfos.CurFameTier;
	public int CurFameMaxValueOnTier => DIConstants.MaxFameTable[(int)CurFameTier];
	public int CurDoubt => _curDoubt;
	public DoubtState CurDoubtState => _curDoubtState;
	public int MaxDoubt => _maxDoubt;
	/// <summary>
	/// Integer percentage that rounds down, e.g. 45 doubt of 120 max gives 4500 / 120 = 37.
	/// _maxDoubt is 0 until an init succeeds, and the division throws in that case.
	/// </summary>
	public int CurDoubtRate => _curDoubt * 100 / _maxDoubt;
	public int SumAllIncome => _sumAllIncome;
	public int SumDirectIncome => _sumDirectIncome;
	public short CurIncomeOnDay => _incomeOnDay;
	public byte CurFameVarOnDay => _fameVarOnDay;
	public sbyte CurDoubtVarOnDay => _doubtVarOnDay;
	public int TotalIncome => _sumDirectIncome + _sumAllIncome;
	public int TotalVisit => _totalVisit;
	public int[] TotalVisitOfEachGrade => _totalVisitOfEachGrade;
	public int TotalDeath => _totalDeath;
	public int TotalBreakAway => _totalBreakAway;
	public List<RoomTile> RoomTiles => _roomTiles;
	public List<FacilTile> FacilTiles => _facilTiles;
	public List<CharacterInStage> VisitorsOnDay => _visitorsOnDay;
	/// <summary>
	/// CurCapacity and MaxCapacity are recomputed on every read by walking every room tile.
	/// </summary>
	public int CurCapacity
	{
		get
		{
			int count = 0;
			for (int i = 0; i < _roomTiles.Count; i++)
			{
				count += _roomTiles[i].Visitors.Count;
			}
			return count;
		}
	}
	public int MaxCapacity
	{
		get
		{
			int count = 0;
			for (int i = 0; i < _roomTiles.Count; i++)
			{
				count += _roomTiles[i].Capacity;
			}
			return count;
		}
	}
	public bool IsNoVacancy => CurCapacity >= MaxCapacity;
	public int CountVacancy => MaxCapacity - CurCapacity;
	public bool IsMaxFameOnThisTier => _fameInfos.IsMoreMaxOnThisTier;

	public CampStatOnStage(CampType camp, bool isFreeMode)
	{
		if (isFreeMode)
		{
			InitForFM(camp);
		}
		else
		{
			Init(camp);
		}
	}

	/// <summary>
	/// Fame must be initialized before _maxDoubt is computed, because the cap adds the bonus for
	/// the loaded fame tier.
	/// </summary>
	private void Init(CampType camp)
	{
		if (InitCommon(camp))
		{
			RecordData recordData = RecordDataManager.Instance.RecordData;
			if (camp == CampType.MOUNTAIN)
			{
				_fameInfos.Init(recordData.fame_MOU, recordData.intFameTier_MOU, false);
				_curDoubt = recordData.doubt_MOU;
			}
			else
			{
				_fameInfos.Init(recordData.fame_SEA, recordData.intFameTier_SEA, false);
				_curDoubt = recordData.doubt_SEA;
			}
			_curDoubt = (camp == CampType.MOUNTAIN) ? recordData.doubt_MOU : recordData.doubt_SEA;
			_maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
			_doubtRateAlertMax = DIConstants.DoubtRateAlertMax;
			_doubtRateSafeMax = DIConstants.DoubtRateSafeMax;
			_curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
		}
	}

	private bool InitCommon(CampType camp)
	{
		// Only MOUNTAIN and SEASIDE are accepted. On any other value the fields stay unset and the
		// caller's init steps are skipped.
		if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
		{
			Debug.LogError("Error - No Valid CampType");
			return false;
		}
		_camp = camp;
		_fameInfos = new Fame(camp);
		_sumDirectIncome = 0;
		_sumAllIncome = 0;
		_incomeOnDay = 0;
		_fameVarOnDay = 0;
		_doubtVarOnDay = 0;
		_totalVisit = 0;
		_totalDeath = 0;
		_totalBreakAway = 0;
		_totalVisitOfEachGrade = new int[3];
		_visitorsOnDay = new List<CharacterInStage>();
		// UpdateTileInfosWhenNewWeekOnFM replaces these lists rather than editing them.
		_roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
		_facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
		return true;
	}

	/// <summary>
	/// Free mode starts at fame 0 and tier 0, with the per-camp initial doubt constant.
	/// </summary>
	private void InitForFM(CampType camp)
	{
		if (InitCommon(camp))
		{
			_fameInfos.Init(0, 0, false);
			_curDoubt = ((_camp == CampType.MOUNTAIN) ? DIConstants.InitialDoubt_M : DIConstants.InitialDoubt_S);
			_maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
			_doubtRateAlertMax = DIConstants.DoubtRateAlertMax;
			_doubtRateSafeMax = DIConstants.DoubtRateSafeMax;
			_curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
		}
	}

	/// <summary>
	/// Call after the fame tier changes so the cap follows the tier bonus. Current doubt is not
	/// clamped to the new cap here, so doubt is only pulled back into range by the next AddDoubt.
	/// </summary>
	public void RefreshMaxDoubtForFM()
	{
		_maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
		_curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
		UpdateDoubtUI();
	}

	public void UpdateTileInfosWhenNewWeekOnFM()
	{
		_roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
		_facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
	}

	/// <summary>
	/// Relies on _camp already being set, so it is only meaningful after a successful construction.
	/// On isError nothing changes. The day counters _incomeOnDay, _fameVarOnDay and _doubtVarOnDay
	/// are not reset here.
	/// </summary>
	public void InitByQuickLoad(int dayIndex, bool isFreeMode)
	{
		SaveInfo_CampStat campStatSave = (isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_campStat(dayIndex, _camp) : RecordDataManager.Instance.QuickLoadStageData_campStat(dayIndex, _camp));
		if (!campStatSave.isError)
		{
			_fameInfos.Init(campStatSave.curFame, campStatSave.curFameTier, false);
			_curDoubt = campStatSave.curDoubt;
			// The cap is recomputed from the fame tier just loaded.
			_maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
			_curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
			_totalVisit = campStatSave.totalVisit;
			_totalDeath = campStatSave.totalDeath;
			_totalBreakAway = campStatSave.totalBreakAway;
			for (int i = 0; i < _totalVisitOfEachGrade.Length; i++)
			{
				_totalVisitOfEachGrade[i] = campStatSave.totalVisitOfEachGrade[i];
			}
			_sumAllIncome = campStatSave.sumIncomeOnDay;
			_sumDirectIncome = campStatSave.sumDirectIncome;
			_visitorsOnDay.Clear();
		}
	}

	public void InitByContinue(int turnIndex)
	{
		Debug.Log("Need to Set for Continuing Free Mode");
	}

	/// <summary>
	/// MOUNTAIN maps to the Forest panel and any other camp to the Seaside panel.
	/// </summary>
	private void UpdateDoubtUI()
	{
		if (_camp == CampType.MOUNTAIN)
		{
			StageView.Instance.CampStatInfo_Forest.UpdateDoubtUI(CurDoubt, MaxDoubt);
		}
		else
		{
			StageView.Instance.CampStatInfo_Seaside.UpdateDoubtUI(CurDoubt, MaxDoubt);
		}
	}

	/// <summary>
	/// The theme's doubt goal is checked against the already clamped value. Passing refreshUI false
	/// lets a caller apply several changes and redraw once.
	/// </summary>
	public void AddDirectlyDoubt(int value, bool refreshUI = true)
	{
		_curDoubt = AddDoubt(value);
		_curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
		((StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo)).CheckGoal_CheckDoubt();
		if (refreshUI)
		{
			UpdateDoubtUI();
		}
	}

	private void UpdateFameUI(bool animateUI)
	{
		if (_camp == CampType.MOUNTAIN)
		{
			StageView.Instance.CampStatInfo_Forest.UpdateFameUI(animateUI);
		}
		else
		{
			StageView.Instance.CampStatInfo_Seaside.UpdateFameUI(animateUI);
		}
	}

	/// <summary>
	/// Fame changes made here are shown without animation, unlike the daily and checkout paths.
	/// </summary>
	public void AddDirectlyFame(int variable)
	{
		_fameInfos.AddDirectlyFame(variable);
		UpdateFameUI(animateUI: false);
	}

	/// <summary>
	/// Item1 is doubt, Item2 fame and Item3 income, while ShowChangeAllUncollectedUI takes them in
	/// the order income, fame, doubt.
	/// </summary>
	public void UpdateUI_CampStatOnDay()
	{
		(short, short, short, short[]) tuple = CalculateCampStatsVarInAllDay();
		UICampStatusInfo statusInfo = _camp == CampType.MOUNTAIN ? StageView.Instance.CampStatInfo_Forest : StageView.Instance.CampStatInfo_Seaside;
		statusInfo.UpdateCapacityUI(CurCapacity);
		statusInfo.ShowChangeAllUncollectedUI(tuple.Item3, tuple.Item2, tuple.Item1);
		UpdateFameUI(animateUI: true);
	}

	/// <summary>
	/// Adds to the day counters rather than replacing them. isCheckInn also redraws the occupancy
	/// count.
	/// </summary>
	public void UpdateDailyInfoAndUI(short charge, byte varFame, sbyte varDoubt, bool isCheckInn)
	{
		_incomeOnDay += charge;
		_fameVarOnDay += varFame;
		_doubtVarOnDay += varDoubt;
		UICampStatusInfo statusInfo = _camp == CampType.MOUNTAIN ? StageView.Instance.CampStatInfo_Forest : StageView.Instance.CampStatInfo_Seaside;
		if (isCheckInn)
		{
			statusInfo.UpdateCapacityUI(CurCapacity);
		}
		statusInfo.ShowChangeAllUncollectedUI(_incomeOnDay, _fameVarOnDay, _doubtVarOnDay);
		UpdateFameUI(animateUI: true);
	}

	/// <summary>
	/// Rooms contribute doubt, fame, income and ability experience, and facilities contribute
	/// everything except doubt. abilitySums uses index 0 OPERATION, 1 SERVICE and 2 FOOD. For
	/// example, rooms with doubt 3 and -1 plus any facilities give a dVarSum of 2.
	/// </summary>
	public (short dVarSum, short fVarSum, short iVarSum, short[] abVarSums) CalculateCampStatsVarInAllDay()
	{
		short doubtSum = 0;
		short fameSum = 0;
		short incomeSum = 0;
		short[] abilitySums = new short[3];
		for (int i = 0; i < _roomTiles.Count; i++)
		{
			doubtSum += _roomTiles[i].DoubtVarSumToday;
			fameSum += _roomTiles[i].FameVarSumToday;
			abilitySums[0] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.OPERATION);
			abilitySums[1] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.SERVICE);
			abilitySums[2] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.FOOD);
			incomeSum += _roomTiles[i].IncomeSumToday;
		}
		for (int i = 0; i < _facilTiles.Count; i++)
		{
			fameSum += _facilTiles[i].FameVarSumInAllDay;
			abilitySums[0] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.OPERATION);
			abilitySums[1] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.SERVICE);
			abilitySums[2] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.FOOD);
			incomeSum += _facilTiles[i].IncomeSumInAllDay;
		}
		return (dVarSum: doubtSum, fVarSum: fameSum, iVarSum: incomeSum, abVarSums: abilitySums);
	}

	/// <summary>
	/// The sums must be read before ClearVisitorsRecord wipes the tile records, or checkout would
	/// add nothing. The ability sums are computed but not applied here.
	/// </summary>
	public void UpdateCampStatsWhenCheckout()
	{
		(short, short, short, short[]) tuple = CalculateCampStatsVarInAllDay();
		InnManagerOnStage.Instance.AddIncomeOnDayAndUpdateUI(tuple.Item3, Camp);
		_sumAllIncome += tuple.Item3;
		_curDoubt = AddDoubt(tuple.Item1);
		_fameInfos.AddFame(tuple.Item2);
		foreach (RoomTile roomTile in _roomTiles)
		{
			roomTile.ClearVisitorsRecord();
		}
		foreach (FacilTile facilTile in _facilTiles)
		{
			facilTile.ClearVisitorsRecord();
		}
		UpdateFameUI(animateUI: true);
		UpdateDoubtUI();
		_visitorsOnDay.Clear();
		_incomeOnDay = 0;
		_fameVarOnDay = 0;
		_doubtVarOnDay = 0;
		// Called after the counters are zeroed, so the panel shows empty day totals and the
		// refreshed occupancy.
		UpdateDailyInfoAndUI(0, 0, 0, isCheckInn: true);
		((StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo)).CheckGoal_CheckDoubt();
	}

	/// <summary>
	/// A grade other than the three listed still counts toward _totalVisit but gets no grade slot.
	/// </summary>
	public void RecordVisitors(CharacterInStage visitor)
	{
		_visitorsOnDay.Add(visitor);
		_totalVisit++;
		int gradeIndex = visitor.Grade switch
		{
			CharacterGrade.NORMAL => 0,
			CharacterGrade.RARE => 1,
			CharacterGrade.UNIQUE => 2,
			_ => -99,
		};
		if (gradeIndex >= 0)
		{
			_totalVisitOfEachGrade[gradeIndex]++;
		}
	}

	public void AddDirectIncome(int value)
	{
		_sumDirectIncome += value;
	}

	public void CountDeathUnits(int value)
	{
		_totalDeath += value;
	}

	public void CountBreakAwayUnits(int value)
	{
		_totalBreakAway += value;
	}

	/// <summary>
	/// Returns the first facility match in UID order for the visitor's SpawnID and period. If no
	/// facility matches, it returns default(UsingInfoAtFacil).
	/// </summary>
	public UsingInfoAtFacil FindUsingInfoAtFacilByVisitor(CharacterInStage _visitor, PeriodOfDay period)
	{
		UsingInfoAtFacil result = default(UsingInfoAtFacil);
		for (int i = 0; i < FacilTiles.Count; i++)
		{
			UsingInfoAtFacil? usingInfoAtFacil = FacilTiles[i].FindUsingInfoAtFacil(_visitor.SpawnID, period);
			if (usingInfoAtFacil.HasValue)
			{
				result = usingInfoAtFacil.Value;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Computes the new doubt without storing it, and callers assign the result. Only increases are
	/// doubled, and at most once, when a double-doubt support effect for this camp is active. For
	/// example, current 90, max 100 and value 8 doubled to 16 gives 106, clamped to 100; current 10
	/// with value -20 gives -10, clamped to 0.
	/// </summary>
	private int AddDoubt(int value)
	{
		if (value > 0)
		{
			if (InnManagerOnStage.Instance.SupFXsOnInn.Exists((SupportEffect x) => x.SupType == SupportType.I_DOUBLEDOUBT_M && _camp == CampType.MOUNTAIN))
			{
				value *= 2;
			}
			else if (InnManagerOnStage.Instance.SupFXsOnInn.Exists((SupportEffect x) => x.SupType == SupportType.I_DOUBLEDOUBT_S && _camp == CampType.SEASIDE))
			{
				value *= 2;
			}
		}
		return Math.Min(Math.Max(_curDoubt + value, 0), _maxDoubt);
	}
}

/*
 * Holds plain data rows for weekly setup, happening lists, tutorials, tips, weather and board tile
 * spaces. WeekInitData keeps separate mountain and seaside spawn settings and serves them through
 * camp-keyed accessors, each with a fixed fallback for any other camp. TileSpaceData stores up to
 * four tile names with their open settings and turns each open setting into a stage number, which
 * TileSpace compares with the current stage to work out unlock steps.
 */
using UnityEngine;
using System;

// 현재 주간 데이터
public class WeekInitData
{
	public int uid;
	public string uName;
	public int stageNumber;
	public string strWeekInfo;
	public string strTitle;
	public string strDesc;
	public CommenterType commenter;
	public string strComment;
	
	public bool needsTutorial;
	public string eventsOnPreInter; // 여러개일 수 이씅ㅁ
	public string eventOnPostStage;
	public string goals;

	public string hpnCasesEarly; // 여러가질 수 있음
	public string hpnCasesMid;
	public string hpnCasesLate;

	public SpawnType spawnTypeMou;
	public int spawnMinMou;
	public int spawnMaxMou;
	public SpawnUnitRatio spawnUnitRatioMou;
	public int minVisitRatioMou;
	public int maxVisitRatioMou;

	public SpawnType spawnTypeSea;
	public int spawnMinSea;
	public int spawnMaxSea;
	public SpawnUnitRatio spawnUnitRatioSea;
	public int minVisitRatioSea;
	public int maxVisitRatioSea;

	public string weathersEachDay;
	public string weekWeatherIcon;
	public bool useInitPos;
	public bool useSpecEvent;

	/// <summary>
	/// Any other camp gets BALANCE; the global:: prefix is needed because this method has the same
	/// name as the enum.
	/// </summary>
	public SpawnType SpawnType(CampType camp)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN: return spawnTypeMou;
			case CampType.SEASIDE: return spawnTypeSea;
			default: return global::SpawnType.BALANCE;
		}
	}
	/// <summary>
	/// Other camps fall back to 20, the same fallback SpawnMaxNum uses.
	/// </summary>
	public int SpawnMinNum(CampType camp)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN: return spawnMinMou;
			case CampType.SEASIDE: return spawnMinSea;
			default: return 20;
		}
	}
	public int SpawnMaxNum(CampType camp)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN: return spawnMaxMou;
			case CampType.SEASIDE: return spawnMaxSea;
			default: return 20;
		}
	}
	/// <summary>
	/// Any other camp gets ALLRANDOM, again reaching the enum through global:: because of the
	/// method's name.
	/// </summary>
	public SpawnUnitRatio SpawnUnitRatio(CampType camp)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN: return spawnUnitRatioMou;
			case CampType.SEASIDE: return spawnUnitRatioSea;
			default: return global::SpawnUnitRatio.ALLRANDOM;
		}
	}
}

public class UnitHpnListData
{
	public int uid;
	public string uName;
	public FacilitySubType lv1_tileSubType;
	public string lv1_hpn;
	public string lv1_hpnVarA;
	public FacilitySubType lv2_tileSubType;
	public string lv2_hpn;
	public string lv2_hpnVarA;
	public string lv2_hpnVarB;
	public FacilitySubType lv3_tileSubType;
	public string lv3_hpn;
	public string lv3_hpnVarA;
	public string lv3_hpnVarB;
	public string lv3_hpnVarC;
}

public class TutorialData
{
	public string uName;
	public int index;
	public string strTitle;
	public string strDesc;

	public string fileName;
	public TutorialFileFormat fileFormat;
	public string refEventUName;
}

public class TipData
{
	public string uName;
	public ViewType departureScene;
	public ViewType destinationScene;
	public TipConditionType type1;
	public string param1;
	public string strDesc;
}

public class WeatherData
{
	public int uid;
	public string uName;
	public string strName;
	public string strDesc;
	public WeatherType weatherType;
	public int level;
	public string timelineImg;
	public string strNoticeDesc;
}

public class TileSpaceData
{
	public int uid;
	public string uName;
	public CampType campType;
	public int tilePos;
	public string openLv1;
	public string tileNameLv1;
	public string openLv2;
	public string tileNameLv2;
	public string openLv3;
	public string tileNameLv3;
	public string openLv4;
	public string tileNameLv4;

	/// <summary>
	/// Always four entries in level order; TileSpace stops reading at the first null or empty name.
	/// </summary>
	public string[] GetAllTileNames => new string[] { tileNameLv1, tileNameLv2, tileNameLv3, tileNameLv4 };
    /// <summary>
    /// Each entry is the stage at which that level's tier opens, in the same order as
    /// GetAllTileNames.
    /// </summary>
    public int[] GetOpenStageNums => new int[] { GetOpenStageNum(1), GetOpenStageNum(2), GetOpenStageNum(3), GetOpenStageNum(4) };

    private int GetOpenStageNum(int lv)
	{
		// Returned for unset levels or a level outside 1 to 4; TileSpace counts a tier as open
		// only once the current stage reaches its value.
		const int NO_OPEN_NUM = 99;

		string str_openStageNum;
		switch (lv)
		{
			case 1: str_openStageNum = openLv1; break;
			case 2: str_openStageNum = openLv2; break;
			case 3: str_openStageNum = openLv3; break;
			case 4: str_openStageNum = openLv4; break;
			default: return NO_OPEN_NUM; // 설정된 레벨이 아니면
		}

		if (string.IsNullOrEmpty(str_openStageNum))
		{
			return NO_OPEN_NUM; // Lv.1에 아무것도 설정이 안되면 막아놓기
		}

		// A non-empty value must contain the separator, since the second part is read directly;
		// part 0 goes to weekParam, part 1 to weekInitParam, and a part that fails to parse
		// becomes 0.
		string[] weekAndDayInitParam = str_openStageNum.Split(DIConstants.SeperatorForSlash);
		short.TryParse(weekAndDayInitParam[1], out short weekInitParam);
		short.TryParse(weekAndDayInitParam[0], out short weekParam);

		// A second part of -1 with week 1 returns -1, which is below any current stage, so that
		// tier counts as open from the start; with any other week the value falls through to the
		// formula.
		if (weekInitParam == -1)
		{
			Debug.Log("Already Bought");
			if (weekParam == 1)
				return -1;
		}

		// Each week spans four stages; for example parts 3 and 2 give (3 - 1) * 4 + 2 = 10.
		var stageNum = (weekParam - 1) * 4 + weekInitParam;

        return stageNum;
	}
}

/*
 * This struct maps gameplay enum values to sprite names, rich-text tags and string-table keys, so
 * UI code builds these names in one place. Each mapping function casts an int or takes an enum,
 * then switches to a fixed string. Values it does not map come back as an empty string. Only the
 * commenter and token lookups also log a warning on an unmapped value. The array properties build
 * a new array on each access, except ExpIconName, which hands out one shared static array.
 */
using UnityEngine;


/// <summary>
/// 공통 리소스 파일에 저장된 리소스 명칭에 관한 데이터로
/// 인게임 공간 및 샌드박스(스테이지) 간에 상호작용에 필요한 데이터의 공통된 정보를 제공함.
/// </summary>
public struct DICommonResourceNames
{
	/// <summary>
	/// This forwards to DIConstants.SeparatorChar, so changing the constant there also changes this
	/// value.
	/// </summary>
	public static char SeparatorChar { get { return DIConstants.SeparatorChar; } }

	/// <summary>
	/// Unlike the other array properties, this returns the same _expIconName array every time.
	/// Writing to an element changes it for every reader.
	/// </summary>
	public static string[] ExpIconName { get { return _expIconName; } }          // 스테이지씬에서도 참조

	/// <summary>
	/// Each of these array getters allocates a fresh two-element array per call. A caller may
	/// change its copy freely, but reading one in a loop allocates every time.
	/// </summary>
	public static string[] SpriteName_FameIcon { get { return new string[] { "icon_fame_seaside", "icon_fame_mountain" }; } }
	public static string[] SpriteName_FameIcon_Color { get { return new string[] { "inn_stat_fame_s_blue", "inn_stat_fame_s_green" }; } }
	public static string[] SpriteName_DoubtIcon { get { return new string[] { "inn_stat_doubt_blue", "inn_stat_doubt_green" }; } }
	public static string[] SpriteName_DoubtDecreaseIcon_Color { get { return new string[] { "h_doubt_decrease_s", "h_doubt_decrease_f" }; } }
	public static string SpriteName_BedIcon { get { return "common_icon_bed"; } }
	public static string SpriteName_GoldIcon { get { return "common_icon_gold"; } }
	public static string SpriteName_GoldIncreaseIcon { get { return "h_gold_increase"; } }
	public static string SpriteName_CapacityIcon { get { return "common_icon_bed_bk"; } }
	public static string[] SpriteName_CampEmblem { get { return new string[] { "camp_emblem_0_s", "camp_emblem_1_s" }; } }



	/// <summary>
	/// The int is cast to CostType. All three token cost types and any unmapped value return an
	/// empty string, and GOLD and GOLD_ALL share one prefix. The five worker costs give the same
	/// prefixes as GetSpriteSkillBtnNamePrefix_WorkerType, so the two should be changed together.
	/// </summary>
	public static string GetSpriteNamePrefix_HpnCard_CostType(int costType)
	{
		switch ((CostType)costType)
		{
			case CostType.WISPIE: return "stage_wisp";
			case CostType.SARA: return "skillbtn_sara";
			case CostType.BUTTER: return "skillbtn_butter";
			case CostType.BAMI: return "skillbtn_bami";
			case CostType.MAY: return "skillbtn_may";
			case CostType.ALL_STAFF_EVENT: return "skillbtn_allStaff";
			case CostType.TOKEN_MOUNTAIN:
			case CostType.TOKEN_SEASIDE:
			case CostType.TOKEN_ALL:
				return "";
			case CostType.GOLD:
			case CostType.GOLD_ALL:
				return "stage_gold";
			default: return "";
		}
	}
	
	/// <summary>
	/// Any worker value outside the five listed cases returns an empty string rather than throwing.
	/// </summary>
	public static string GetSpriteTimelineNamePrefix_WorkerType(int workerType)
	{
		switch ((WorkerType)workerType)
		{
			case WorkerType.WISPIE: return "timeline_wisp";
			case WorkerType.SARA: return "timeline_sara";
			case WorkerType.BUTTER: return "timeline_butter";
			case WorkerType.BAMI: return "timeline_bami";
			case WorkerType.MAY: return "timeline_may";
			default: return "";
		}
	}

	/// <summary>
	/// For the same worker, this matches the CostType-based prefix above. For example, SARA gives
	/// "skillbtn_sara" from both.
	/// </summary>
	public static string GetSpriteSkillBtnNamePrefix_WorkerType(int workerType)
	{
		switch ((WorkerType)workerType)
		{
			case WorkerType.WISPIE: return "stage_wisp";
			case WorkerType.SARA: return "skillbtn_sara";
			case WorkerType.BUTTER: return "skillbtn_butter";
			case WorkerType.BAMI: return "skillbtn_bami";
			case WorkerType.MAY: return "skillbtn_may";
			default: return "";
		}
	}

	public static string GetSpriteCommonIconName_WorkerType(int workerType)
	{
		switch ((WorkerType)workerType)
		{
			case WorkerType.WISPIE: return "common_icon_wisp";
			case WorkerType.SARA: return "common_icon_sara";
			case WorkerType.BUTTER: return "common_icon_butter";
			case WorkerType.BAMI: return "common_icon_bami";
			case WorkerType.MAY: return "common_icon_may";
			default: return "";
		}
	}

	/// <summary>
	/// The result is a bracketed tag meant for rich text, such as "[BAMI]" for BAMI. Unmapped
	/// values give an empty string, which inserts nothing.
	/// </summary>
	public static string GetStringRichText_WorkerType(int workerType)
	{
		switch ((WorkerType)workerType)
		{
			case WorkerType.WISPIE: return "[WISPIE]";
			case WorkerType.SARA: return "[SARA]";
			case WorkerType.BUTTER: return "[BUTTER]";
			case WorkerType.BAMI: return "[BAMI]";
			case WorkerType.MAY: return "[MAY]";
			default: return "";
		}
	}

	/// <summary>
	/// This is the cost-type prefix from GetSpriteNamePrefix_HpnCard_CostType with "_normal"
	/// appended. The two switches list the same cases, so keep them in step when a cost type is
	/// added.
	/// </summary>
	public static string GetSpriteHpnCostIconName_CostType(int costType)
	{
		switch ((CostType)costType)
		{
			case CostType.WISPIE: return "stage_wisp_normal";
			case CostType.SARA: return "skillbtn_sara_normal";
			case CostType.BUTTER: return "skillbtn_butter_normal";
			case CostType.BAMI: return "skillbtn_bami_normal";
			case CostType.MAY: return "skillbtn_may_normal";
			case CostType.ALL_STAFF_EVENT: return "skillbtn_allStaff_normal";
			case CostType.TOKEN_MOUNTAIN:
			case CostType.TOKEN_SEASIDE:
			case CostType.TOKEN_ALL:
				return "";
			case CostType.GOLD:
			case CostType.GOLD_ALL:
				return "stage_gold_normal";
			default: return "";
		}
	}





	/// <summary>
	/// This lookup and GetSpriteName_TokenIcon are the only ones here that log a warning for an
	/// unmapped value before returning an empty string.
	/// </summary>
	public static string GetSpriteName_CommenterIcon(int commenterType)
	{
		switch ((CommenterType)commenterType)
		{
			case CommenterType.SARA:	return "token_sara_flat";
			case CommenterType.BUTTER:	return "token_butter_flat";
			case CommenterType.BAMI:	return "token_bami_flat";
			case CommenterType.MAY:		return "token_may_flat";
			case CommenterType.FREEMODE:return "h_token_fm";
			default:
				Debug.LogWarning("Error - SpriteName_CommenterIcon");
				return "";
		}
	}

	/// <summary>
	/// This switches on the raw int instead of an enum. Only 0, 1 and 2 are mapped, and anything
	/// else, including negative values, logs a warning and returns an empty string.
	/// </summary>
	public static string GetSpriteName_TokenIcon(int tokenType)
	{
		switch (tokenType)
		{
			case 0:	return "h_token_mou";
			case 1: return "h_token_sea";
			case 2: return "h_token_all";
			default:
				Debug.LogWarning("Error - SpriteName_tokenType");
				return "";
		}
	}

	

	public static string GetSpriteSkillDescPopupName_WorkerType(int workerType)
	{
		switch ((WorkerType)workerType)
		{
			case WorkerType.WISPIE: return "stageview_wisp_normal";
			case WorkerType.SARA: return "stageview_sara_normal";
			case WorkerType.BUTTER: return "stageview_butter_normal";
			case WorkerType.BAMI: return "stageview_bami_normal";
			case WorkerType.MAY: return "stageview_may_normal";
			default: return "";
		}
	}

	/// <summary>
	/// Every camp other than MOUNTAIN, including INN, gets the seaside prefix. The tier's numeric
	/// enum value is appended, so a tier with value 2 under MOUNTAIN yields "tier_fame_mou_2".
	/// </summary>
	public static string GetSpriteFameTierIconName(FameTier fameTier, CampType camp)
	{
		string strFirstPart = camp == CampType.MOUNTAIN ? "tier_fame_mou_" : "tier_fame_sea_";
		return $"{strFirstPart}{(int)fameTier}";
	}

	// 해당캠프 정보목록의 캠프 진영 상징 표시 정보
	public static string GetSpriteCampIconName(CampType camp)
	{
		// MOUNTAIN maps to "camp_icon_2" and SEASIDE to "camp_icon_1", so the sprite number is not
		// the camp's order in this switch.
		switch (camp)
		{
			case CampType.MOUNTAIN: return "camp_icon_2";
			case CampType.SEASIDE: return "camp_icon_1";
			case CampType.INN: return "camp_icon_inn";
			default: return "";
		}
	}

	// 알바카드(캠프 정보목록 하단) 타이틀바 모양 배경
	public static string GetSpriteHpnCardTitleBgName(CampType camp)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN: return "hpncard_titlebg_forest";
			case CampType.SEASIDE: return "hpncard_titlebg_seaside";
			case CampType.INN: return "hpncard_titlebg_inn";
			default: return "";
		}
	}

	// 팬평판 등급 명칭 표시
	public static string GetStringFameGrade(FameTier fameTier)
	{
		// This returns a string-table key, not display text. The caller must look the key up to
		// get the shown name, and an unmapped tier gives an empty key.
		switch (fameTier)
		{
			case FameTier.WOOD: return "STRSYS_UI_TERM_FAMEGRADE_0";
			case FameTier.BRONZE: return "STRSYS_UI_TERM_FAMEGRADE_1";
			case FameTier.SILVER: return "STRSYS_UI_TERM_FAMEGRADE_2";
			case FameTier.GOLD: return "STRSYS_UI_TERM_FAMEGRADE_3";
			case FameTier.PLATINUM: return "STRSYS_UI_TERM_FAMEGRADE_4";
			default: return "";
		}
	}




	/// <summary>
	/// This is the backing store for ExpIconName. It is a plain static field, so its contents can
	/// be replaced through the array reference the property returns.
	/// </summary>
	static string[] _expIconName = new string[]
	{
		"icon_exp_operation",
		"icon_exp_service",
		"icon_exp_food",
	};
}

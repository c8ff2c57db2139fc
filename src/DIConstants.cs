/*
 * This struct holds the fixed values shared across the game: the build type and platform choice,
 * version labels, save file keys, text separators, and balance tables. LimitThemeInfos,
 * ShowBuildInfoObj, UseSteamworks, GetDemoLabelForTitle and GetVersionInfo all read CurBuildType,
 * and UseSteamworks also reads CurPlatform, so changing those two getters reconfigures them
 * together. Array and table properties rebuild their arrays on every access, so changes a caller
 * makes do not persist. The public static fields StandardMovSpeed, MaxMonthCount and the FM_
 * values can be reassigned and are shared by all readers.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;


/// <summary>
/// 
/// 인게임 공간 및 샌드박스(스테이지) 간에 상호작용에 필요한 
/// 저장데이터의 일관성 유지를 위해 참조 상수 요소로 사용할 정보를 지정함.
/// 
/// </summary>
public struct DIConstants
{
	public static ChapProgress CurDoneChap { get { return ChapProgress.CHAP_06; } }
	public static VerInfoMigration CurVerInfoM { get { return VerInfoMigration.NOV25_A; } }      // $$ 중요 -  가장 최근 마이그레이션 타입이 무엇 인지
	public static VerInfoMigration CurVerInfoM_FM { get { return VerInfoMigration.OCT25_C; } }      // $$ 중요 -  가장 최근 마이그레이션 타입이 무엇 인지


	/// <summary>
	/// This returns one tuple per build type, and any build type not listed falls through to (0,
	/// "", false). With CurBuildType as EA, the result is (6, "", true).
	/// </summary>
	public static (int curNum, string lastThemeUID, bool identical) LimitThemeInfos
	{
		get
		{
			switch (CurBuildType)
			{
				case GameBuildType.DEMO: return (1, "w04_theme_end", false);
				case GameBuildType.PROLOGUE: return (1, "", true);
				case GameBuildType.CBT: return (3, "cbt_2407_end", false);
				case GameBuildType.EA: return (6, "", true);
				case GameBuildType.DEV: return (6, "", true);
				case GameBuildType.EXHIBITION: return (1, "w04_theme_end", false);
			}
			return (0, "", false);
		}
	}



	/// <summary>
	/// SeparatorForSpawnID, SeparatorForHpnAtFacil and SeperatorForSlash all return '/', and
	/// SeparatorForTileID and SeperatorForDash both return '-'. They are separate getters, so
	/// editing one does not change the others.
	/// </summary>
	public static char SeparatorChar { get { return ','; } }
	public static char SeparatorForSpawnID { get { return '/'; } }
	public static char SeparatorForHpnAtFacil { get { return '/'; } }
	public static char SeparatorForTileID { get { return '-'; } }
	public static char SeperatorForScope { get { return '~'; } }
	public static char SeperatorForOr { get { return '|'; } }
	public static char SeperatorForSlash { get { return '/'; } }
	public static char SeperatorForDash { get { return '-'; } }
	public static string NotUseTag { get { return "notUse"; } }
	public static string NoSkillTag { get { return "noSkill"; } }
	public static string NoHpnItemTag { get { return "noHpnItem"; } }
	public static string NoSpawnTag { get { return "noSpawn"; } }
	public static string NoNameTagForGenID { get { return "noNamgTag"; } }
	/// <summary>
	/// LaneNumOfSkillTile and OnlyStageSaveSlotNumber are both 99, and FreemodeSlotNumber is 98.
	/// All three lie above SaveSlotCountMAX of 10.
	/// </summary>
	public static int LaneNumOfSkillTile { get { return 99; } }
	public static int OnlyStageSaveSlotNumber { get { return 99; } }
	public static int FreemodeSlotNumber { get { return 98; } }
	public static int SaveSlotCountMAX { get { return 10; } }

	/// <summary>
	/// This is the one file path used with the keys below, and the prefixed keys are combined with
	/// other text by their callers.
	/// </summary>
	public static string SaveFilePath { get { return "SaveData/savefile.es3"; } }
	public static string SaveKeyPlayerInfo { get { return "playerInfo"; } }
	public static string SaveKeyForContinueStage { get { return "playerInfo_Continuable"; } }
	public static string SaveKeyForContinueFM { get { return "playerInfo_ContinuableFM"; } }
	public static string SaveKeyPrefix_slotInfo { get { return "slotInfo"; } }
	public static string SaveKeyPrefix_mainData { get { return "mainData"; } }
	public static string SaveKeyPrefix_stageData { get { return "stageData"; } }
	public static string SaveKeyPrefix_stageDataFM { get { return "stageDataFM"; } }
	public static string SaveKeyPrefix_weeklyDataFM { get { return "weeklyDataFM"; } }
	/// <summary>
	/// Unlike the getters around it, this is a writable field, so an assignment anywhere changes
	/// the speed for every reader.
	/// </summary>
	public static float StandardMovSpeed = 1.0f;
	



	/// <summary>
	/// This is a 2x4 table built fresh on each read. For example, UnitTipRatio[1, 2] is 0.3f and
	/// UnitTipRatio[0, 0] is 0f.
	/// </summary>
	public static float[,] UnitTipRatio { get { return new float[,] { { 0f, 0.1f, 0.2f, 0.3f }, { 0.05f, 0.15f, 0.3f, 0.4f } }; } }
	public static float[] UnitFameRatio { get { return new float[] { 1f, 1.1f, 1.25f, 1.5f }; } }
	public static int MaxMonthCount = 12;

	/// <summary>
	/// Index 0 holds -1, unlike the 50 to 70 that follow, so callers have to treat that slot
	/// separately.
	/// </summary>
	public static int[] UseFacilProbByGradeAtSpawn { get { return new int[] { -1, 50, 60, 70 }; } }

	public static float[] ProfitRatioByUnitGrade { get { return new float[] { 1f, 1.2f, 1.5f, 2f }; } }

	/// <summary>
	/// This 4x4 weight table is rebuilt per access. Row 0 is {50, 25, 10, 1}, and row 3 is {80, 20,
	/// 5, 1}.
	/// </summary>
	public static int[,] Weights_FindRoomByUnitGrade { get { return new int[,] { { 50, 25, 10, 1 }, { 30, 40, 30, 15 }, { 15, 30, 40, 30 }, { 80, 20, 5, 1 } }; } }

	public static sbyte[,] UnlockInfos_FavorScore_Story { get { return new sbyte[,] { { 1, 4, 7 }, { 1, 5, 10 } }; } }
	/// <summary>
	/// An intGrade of 2 reads [0, 2], which is 7. Any other grade reads [1, 1], which is 5. Each
	/// call rebuilds the whole table just to read one cell.
	/// </summary>
	public static sbyte MaxFavorScore_Story(int intGrade) { return intGrade == 2 ? UnlockInfos_FavorScore_Story[0, 2] : UnlockInfos_FavorScore_Story[1, 1]; }
	
	public static int DefaultDoubtMAX { get { return 100; } }
	public static int DoubtRateAlertMax { get { return 80; } }
	public static int DoubtRateSafeMax { get { return 50; } }
	/// <summary>
	/// The table has five entries, so a valid index runs from 0 to 4.
	/// </summary>
	public static int[] MaxFameTable { get { return new int[] { 200, 800, 1500, 2000, 2500 }; } }
	public static int MaxWispNum { get { return 20; } }
	public static int MaxAbilExpPerLV { get { return 100; } }
	public static int InitialGold { get { return 0; } }
	public static int InitialWispNum { get { return 4; } }
	/// <summary>
	/// Each read returns a new zero-filled int[3], so every caller gets an independent array for
	/// its ability exps.
	/// </summary>
	public static int[] InitialAbilityExps { get { return new int[3]; } }
	public static int InitialFame_M { get { return 0; } }
	public static int InitialDoubt_M { get { return 10; } }
	public static int InitialFame_S { get { return 0; } }
	public static int InitialDoubt_S { get { return 10; } }
	public static int TileSpacesUID_First { get { return 510001; } }
	public static int DefaultProb_UsingFacil { get { return 25; } }
	/// <summary>
	/// The five decreases run from -10 to -50 in steps of 10, so index 0 gives the smallest drop.
	/// </summary>
	public static int[] DecDoubt_VolunteerRegDoubt { get { return new int[] { -10, -20, -30, -40, -50 }; } }
	public static int ReferCostPerDoubt { get { return 40; } }
	public static int DoubtVarAtBattleBegin { get { return 4; } }
	public static int DoubtVarAtBattleEnd { get { return 4; } }
	public static int BattleCountPenaltyBasis { get { return 3; } }
	public static int[] BattleTipPerDeceased { get { return new int[] { 2, 5, 10, 20 }; } }
	public static byte[] BattleBonusWeight { get { return new byte[] { 100, 110, 125, 150 }; } }
	
	/// <summary>
	/// This builds a 3x4x3 table on every read. The first index picks the staff block (LE, GE5,
	/// GE6), the middle index is the position within each four-entry row, and the last index picks
	/// the wisp row (LE2, LE3, LE4). So the source rows end up in the third dimension. For example,
	/// result[1, 0, 2] is staffGE5LE4Wisp[0], which is 25.
	/// </summary>
	public static sbyte[,,] BattleBonusTable_Doubt
	{
		get
		{
			sbyte[] staffLE2Wisp = new sbyte[4] { 7, -10, -8, -3 };
			sbyte[] staffLE3Wisp = new sbyte[4] { 8, -8, -6, -2 };
			sbyte[] staffLE4Wisp = new sbyte[4] { 10, -6, -4, -1 };
			sbyte[] staffGE5LE2Wisp = new sbyte[4] { 17, -18, -12, -4 };
			sbyte[] staffGE5LE3Wisp = new sbyte[4] { 20, -15, -10, -3 };
			sbyte[] staffGE5LE4Wisp = new sbyte[4] { 25, -12, -8, -2 };
			sbyte[] staffGE6LE2Wisp = new sbyte[4] { 25, -22, -15, -4 };
			sbyte[] staffGE6LE3Wisp = new sbyte[4] { 30, -18, -12, -3 };
			sbyte[] staffGE6LE4Wisp = new sbyte[4] { 37, -14, -9, -2 };

			// The dimensions must match the loops below: 3 staff blocks, 4 entries, and 3 wisp
			// rows.
			var result = new sbyte[3, 4, 3];

			for (int i = 0; i < 4; i++)
			{
				result[0, i, 0] = staffLE2Wisp[i];
				result[0, i, 1] = staffLE3Wisp[i];
				result[0, i, 2] = staffLE4Wisp[i];
			}

			for (int i = 0; i < 4; i++)
			{
				result[1, i, 0] = staffGE5LE2Wisp[i];
				result[1, i, 1] = staffGE5LE3Wisp[i];
				result[1, i, 2] = staffGE5LE4Wisp[i];
			}

			for (int i = 0; i < 4; i++)
			{
				result[2, i, 0] = staffGE6LE2Wisp[i];
				result[2, i, 1] = staffGE6LE3Wisp[i];
				result[2, i, 2] = staffGE6LE4Wisp[i];
			}

			return result;
		}
	}

	/// <summary>
	/// This uses the same layout as BattleBonusTable_Doubt. The three staff blocks hold identical
	/// values, so the first index does not change the result. For example, [0, 1, 0] and [2, 1, 0]
	/// are both 4.
	/// </summary>
	public static sbyte[,,] BattleBonusTable_GuildToken
	{
		get
		{
			sbyte[] staffLE2Wisp = new sbyte[4] { 0, 4, 3, 2 };
			sbyte[] staffLE3Wisp = new sbyte[4] { 0, 3, 2, 1 };
			sbyte[] staffLE4Wisp = new sbyte[4] { 0, 2, 1, 0 };
			sbyte[] staffGE5LE2Wisp = new sbyte[4] { 0, 4, 3, 2 };
			sbyte[] staffGE5LE3Wisp = new sbyte[4] { 0, 3, 2, 1 };
			sbyte[] staffGE5LE4Wisp = new sbyte[4] { 0, 2, 1, 0 };
			sbyte[] staffGE6LE2Wisp = new sbyte[4] { 0, 4, 3, 2 };
			sbyte[] staffGE6LE3Wisp = new sbyte[4] { 0, 3, 2, 1 };
			sbyte[] staffGE6LE4Wisp = new sbyte[4] { 0, 2, 1, 0 };

			var result = new sbyte[3, 4, 3];

			for (int i = 0; i < 4; i++)
			{
				result[0, i, 0] = staffLE2Wisp[i];
				result[0, i, 1] = staffLE3Wisp[i];
				result[0, i, 2] = staffLE4Wisp[i];
			}

			for (int i = 0; i < 4; i++)
			{
				result[1, i, 0] = staffGE5LE2Wisp[i];
				result[1, i, 1] = staffGE5LE3Wisp[i];
				result[1, i, 2] = staffGE5LE4Wisp[i];
			}

			for (int i = 0; i < 4; i++)
			{
				result[2, i, 0] = staffGE6LE2Wisp[i];
				result[2, i, 1] = staffGE6LE3Wisp[i];
				result[2, i, 2] = staffGE6LE4Wisp[i];
			}

			return result;
		}
	}

	public static int RepeatCountForWinRate { get { return 1000; } }              // 승리확률 계산에 적용하는 경우수 (주: 10,000 이상 넘어가면 부하가 심하므로 유의)
	public static float ConstantForWinProb { get { return 0.001f; } }          // 승리확률 계산 반복 중 초기 데이터가 균등하지 않아도 수렴하도록 하는 보정용 상수

	public static int MaxDPS { get { return 100; } }

	/// <summary>
	/// The weak and strong ratios add up to 1.
	/// </summary>
	public static float RatioInBT_Weak { get { return 0.40f; } }
	public static float RatioInBT_Strong { get { return 0.60f; } }


	/// <summary>
	/// Any build type not listed defaults to true, so only PROLOGUE and EA hide the build info
	/// object.
	/// </summary>
	public static bool ShowBuildInfoObj
	{
		get
		{
			switch (CurBuildType)
			{
				case GameBuildType.DEMO: return true;
				case GameBuildType.PROLOGUE: return false;
				case GameBuildType.CBT: return true;
				case GameBuildType.EA: return false;
				case GameBuildType.DEV: return true;
				case GameBuildType.EXHIBITION: return true;
				default: return true;
			}
		}
	}

	/// <summary>
	/// This is false on STOVE or in an EXHIBITION build, and true otherwise. With STEAM and EA as
	/// the current values, it is true.
	/// </summary>
	public static bool UseSteamworks
	{
		get
		{
			if (CurPlatform == PlatformType.STOVE) 
				return false;
			if (CurBuildType == GameBuildType.EXHIBITION) 
				return false;
			return true;
		}
	}

	/// <summary>
	/// EXHIBITION builds show the DEMO name, and every other build shows its own enum name.
	/// </summary>
	public static string GetDemoLabelForTitle
	{
		get
		{
			if (CurBuildType == GameBuildType.EXHIBITION) 
				return GameBuildType.DEMO.ToString();
			return CurBuildType.ToString();
		}
	}

	/// <summary>
	/// This single getter drives every build-dependent switch in this struct.
	/// </summary>
	public static GameBuildType CurBuildType 
	{ 
		get 
		{
			return GameBuildType.EA;
		}
	}
	/// <summary>
	/// DEMO, CBT and EA share one version string with the lower-cased build name in front, so EA
	/// gives a string starting "ea: ". PROLOGUE has no build-name prefix.
	/// </summary>
	public static string GetVersionInfo
	{
		get
		{
			switch (CurBuildType)
			{
				case GameBuildType.PROLOGUE: return "version.1.0.240924";
				case GameBuildType.DEMO:
				case GameBuildType.CBT:
				case GameBuildType.EA: return $"{CurBuildType.ToString().ToLower()}: version.0.6.1.251111";
				case GameBuildType.DEV: return $"{CurBuildType.ToString().ToLower()}: version.0.6.1.251022.DEV";
				case GameBuildType.EXHIBITION: return $"{CurBuildType.ToString().ToLower()}: version.0.6.1.250901";
				default: return "";
			}
		}
	}

	public static PlatformType CurPlatform { get { return PlatformType.STEAM; } }

	/// <summary>
	/// These FM values are writable static fields, unlike the getters, so changes made at runtime
	/// affect all later readers.
	/// </summary>
	public static byte FM_WEEK_MAX = 10;
	public static byte FM_REROLL_MAX = 2;
	/// <summary>
	/// This table is created once and shared, so writing to an element changes it for everyone. For
	/// example, FM_ReRollCost[2, 2] is 3 and FM_ReRollCost[0, 0] is 0.
	/// </summary>
	public static byte[,] FM_ReRollCost = new byte[3, 3]
	{
		{ 0, 1, 1 },
		{ 1, 2, 2 },
		{ 1, 2, 3 }
	};
}

/*
 * Holds the saved state of one play-through: month-by-month theme progress, gold and token totals,
 * ability experience, fame and doubt per camp, skill lists, inn tile purchase steps, and the event
 * and collection flags. A new game is built by InitRecordDataForNewGame, which creates the month
 * progress array, then the live ThemeInfo, then the skill lists, then the tile purchase table. A
 * loaded save goes through MigrationRecordDataForLoadGame. That call refreshes the month goals and
 * then runs version steps in ascending order, each gated on curVerInfo and each moving it forward.
 * During play, stage clears write into the current month's ThemeProgressInfo, month ends fold gold
 * and rank rewards into running totals, and MoveNextTheme advances to the next month. The
 * singleton managers used here supply table data and receive collection flag updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecordData
{
    //옵션. (SetOptionValuesOnLoad에서 매번 업데이트되므로 별도로 저장할 필요 X)

    // Ver Info - only migration
    public VerInfoMigration curVerInfo;

    // Theme Progress Info
    public int curThemeNum;
    /// <summary>
    /// Live state of the current month, built from the matching themeProgressInfos entry.
    /// CurStageNum, CurWeekCode and the skill-list setup all read it, so it must exist before they
    /// are used.
    /// </summary>
    public ThemeInfo curThemeInfo;
    /// <summary>
    /// One entry per month, indexed by month number minus one, so the current month is always
    /// themeProgressInfos[curThemeNum - 1] and curThemeNum is 1-based.
    /// </summary>
    public ThemeProgressInfo[] themeProgressInfos;

    // DIfficulty
    public DifficultyType curDifficulty;

    // 타이틀정보
    public CountEventValues countEventValues;
    public bool isNewGame;
    public bool isSaveClearData;

    // 테마정보(계속)
    public int testWeekNum;

    // 이벤트로 변하는 수치들
    public int wispNum;

    // 인벤토리 정보
    public int goldSum;  // 이번테마동안 번 골드 합(누적 페임/세금 산출에 이용)
    public int gold;     // 이번테마동안 번 골드
    public int goldForSara;

    // 컨디션 정보
    public int abilityOperSum;
    public int abilityServSum;
    public int abilityFoodSum;

    public int token_MOU;
    public int token_SEA;
    public int token_ALL;

    // 평판 정보
    public int fame_MOU;
    /// <summary>
    /// Tier index for the mountain camp. The code here only ever assigns values 0 to 4, matching
    /// the five entries of the fame tier limit arrays below.
    /// </summary>
    public sbyte intFameTier_MOU;
    public int fame_SEA;
    public sbyte intFameTier_SEA;
    public int doubt_MOU;
    public int doubt_SEA;
    public int fameSum_MOU;
    public int fameSum_SEA;
    /// <summary>
    /// Current doubt maxima per camp, written only by SetCurMaxDoubtValue_OnlyClearStage and read
    /// by GetCurDoubtState. Until that setter runs they keep the int default of 0.
    /// </summary>
    private int _doubtMAX_MOU;
    private int _doubtMAX_SEA;

    // 여관배치  // 241027 - TileSpaceLvState 제거예정 : 241030 TileSpaceLvState 사용안함
    public TileSpaceLvState[] tileLvStatesOfSpace;
    /// <summary>
    /// Keyed by tile space uName. The tuple is (owned step, bought step) as copied from TileSpace
    /// in RecordPurchaseInnTileInfos, and UpdatePurchaseInnTileInfosWhenClearStage raises the first
    /// value to the second.
    /// </summary>
    public Dictionary<string, (sbyte Item1, sbyte Item2)> purchaseInfoOnSpaces;

    // Flags
    public Dictionary<string, bool> innEventFlags;
    //갤러리/기념품
    public Dictionary<int, bool> colGalleryFlags;
    public Dictionary<int, bool> colMementoFlags;
    public bool isNewWeekInitForLobby;

    //캐릭터 데이터
    public List<CharacterRecordData> characters = new List<CharacterRecordData>();

    // 스킬 정보
    public List<string> lockedMoveSkillUNames = new List<string>();
    public List<string> lockedBattleSkillUNames = new List<string>();
    public List<string> equippedMoveSkillUNames = new List<string>();
    public List<string> equippedBattleSkillUNames = new List<string>();


    /// <summary>
    /// Seeds a fresh record with starting currencies, ability experience and fame from DIConstants,
    /// easy difficulty and isNewGame set. Theme, skill and tile data stay unset until
    /// InitRecordDataForNewGame runs.
    /// </summary>
    public RecordData()
    {
        isNewGame = true;
        curDifficulty = DifficultyType.EASY;
        wispNum = DIConstants.InitialWispNum;
        gold = DIConstants.InitialGold;
        goldSum = 0;
        goldForSara = 0;
        token_MOU = 0;
        token_SEA = 0;
        token_ALL = 0;
        abilityOperSum = DIConstants.InitialAbilityExps[0];
        abilityServSum = DIConstants.InitialAbilityExps[1];
        abilityFoodSum = DIConstants.InitialAbilityExps[2];
        fameSum_MOU = DIConstants.InitialFame_M;
        fame_MOU = DIConstants.InitialFame_M;
        intFameTier_MOU = 0;
        doubt_MOU = DIConstants.InitialDoubt_M;
        fameSum_SEA = DIConstants.InitialFame_S;
        fame_SEA = DIConstants.InitialFame_S;
        intFameTier_SEA = 0;
        doubt_SEA = DIConstants.InitialDoubt_S;
        countEventValues = default(CountEventValues);
    }

    /// <summary>
    /// Requires curThemeInfo to be present, as it is after a new game or a load, because the call
    /// is made on it directly.
    /// </summary>
    public void ReInitOnLoad()
    {
        curThemeInfo.InitMonthlyGoalsForLoad();
    }

    /// <summary>
    /// Resets the character list, inn event flags and both collection dictionaries in one call. The
    /// collection dictionaries are created first if they are missing.
    /// </summary>
    public void ClearRecordData()  // SetStartState에서 사용
    {
        ClearCharacterRecordData();
        ClearFacilityTilesRecordData();
        ClearInnEventFlags();
        ClearCollectionFlags();
    }

    /// <summary>
    /// Walks from the end toward index 0 so that RemoveAt never shifts an entry that has not been
    /// visited yet. For a count of 3, the loop visits indices 2, 1 and 0 in that order.
    /// </summary>
    void ClearCharacterRecordData()
    {
        for (int i = characters.Count; i > 0;)
        {
            var toRemove = characters[--i];

            if (toRemove != null)
            {
                characters[i] = null;
                characters.RemoveAt(i);
            }
        }
    }
    void ClearFacilityTilesRecordData()
    {
        //[231103-2] 여관타일 정보 제거
    }

    void ClearInnEventFlags()
    {
        innEventFlags.Clear();
    }

    /// <summary>
    /// Creating a missing dictionary before Clear lets this run on a record whose collection flags
    /// were never set, without a null dereference.
    /// </summary>
    void ClearCollectionFlags()  // [CG] - flag
    {
        if (colGalleryFlags == null) colGalleryFlags = new Dictionary<int, bool>();
        colGalleryFlags.Clear();

        if (colMementoFlags == null) colMementoFlags = new Dictionary<int, bool>();
        colMementoFlags.Clear();
    }

    /// <summary>
    /// Order matters here. The month array must exist before MakeCurThemeInfo reads it, and
    /// curThemeInfo must exist before InitSkillListsOnStoryMode, because that method reads
    /// CurStageNum. testStageNum is an overall stage count, with four stages per month.
    /// </summary>
    public void InitRecordDataForNewGame(int testStageNum, DifficultyType difficulty)
    {
        this.curVerInfo = DIConstants.CurVerInfoM;

        testWeekNum = testStageNum;
        curDifficulty = difficulty;

        InitThemeProgessInfosOnlyNewGame(difficulty, testStageNum);

        int testStageNumAdjForCurThemeInfo;
        // Stage 1 is treated as a normal start and passes false. Any other stage passes true,
        // which keeps the week derived from the stage number and applies the test-week currency,
        // token, experience and fame presets in MakeCurThemeInfo.
        switch (testStageNum)
        {
            case 1:
                testStageNumAdjForCurThemeInfo = 0;
                break;
            default:
                testStageNumAdjForCurThemeInfo = 1;
                break;
        }
        this.MakeCurThemeInfo(testStageNumAdjForCurThemeInfo != 0 ? true : false);

        // Runs after MakeCurThemeInfo because unlock checks compare each skill's unlockWeek with
        // CurStageNum, which is derived from curThemeInfo.
        InitSkillListsOnStoryMode();
        this.tileLvStatesOfSpace = new TileSpaceLvState[0];
        InitInnTileStateInfosForNewGame(testStageNum);
    }

    /// <summary>
    /// Builds the purchase table from every tile space row. Dictionary.Add throws if two rows share
    /// a uName.
    /// </summary>
    void InitInnTileStateInfosForNewGame(int testStageNum)
    {
        this.purchaseInfoOnSpaces = new Dictionary<string, (sbyte, sbyte)>();
        foreach (TileSpaceData aTile in TableDataManager.Instance.AllTileSpaceDatas)
        {
            if (aTile.GetOpenStageNums.Length != 4) Debug.Log("Error - tileLocTable Col count is not 4");

            // Mountain and seaside tiles at the LU and RD positions start fully owned as (1, 1).
            // Every other tile starts at (0, 0).
            if ((aTile.campType == CampType.MOUNTAIN || aTile.campType == CampType.SEASIDE)
                && (aTile.tilePos == InnTilePos.LU || aTile.tilePos == InnTilePos.RD))
                purchaseInfoOnSpaces.Add(aTile.uName, (1, 1));
            else
                purchaseInfoOnSpaces.Add(aTile.uName, (0, 0));
        }
    }

    /// <summary>
    /// UpdateThemeInfosForLoadGame runs first because it branches on the saved curVerInfo before
    /// any step moves it forward. The steps then run oldest first. Each step returns early when
    /// curVerInfo is already at or past its own version and otherwise ends by raising curVerInfo,
    /// so a save only passes through the steps newer than itself.
    /// </summary>
    public void MigrationRecordDataForLoadGame()
    {
        Debug.LogWarning("Must Init New Data (character, event, skill, facilities (InitRecordDataForNewGame) etc)");

        UpdateThemeInfosForLoadGame();

        Migration_202410_Oct24();
        Migration_202412_Dec24();
        Migration_202501_Jan25();
        Migration_202504_Apr25();
        Migration_202506_Jun25A();
        Migration_202506_Jun25B();
        Migration_202506_Jun25C();
        Migration_202506_Jun25D();
        Migration_202510_Oct25();
        Migration_202510_Oct25B();
        Migration_202510_Oct25C();
        Migration_202510_Nov25();

    }

    /// <summary>
    /// Converts the tile state array into purchaseInfoOnSpaces for saves whose version is at or
    /// below the first tracked value.
    /// </summary>
    void Migration_202410_Oct24()
    {
        if (curVerInfo > VerInfoMigration.OCT24) return;

        MigrationInnTileStateInfo_Oct24();

        curVerInfo = VerInfoMigration.NOTYET;
    }

    void Migration_202412_Dec24()
    {
        // Fills missing per-month arrays and dictionaries and credits reward tokens for months
        // already passed.
        if (curVerInfo >= VerInfoMigration.DEC24) return;
        MigrationThemeInfos_Dec24();

        curVerInfo = VerInfoMigration.DEC24;
    }
    void Migration_202501_Jan25()
    {
        if (curVerInfo >= VerInfoMigration.JAN25) return;

        var colGalleryRefEvtList
            = TableDataManager.Instance.ColGalleryDatas.FindAll(x => x.isNotUse == false);
        // When no gallery rows are active, the method returns before curVerInfo is raised, so this
        // step runs again on the next load.
        if (colGalleryRefEvtList.Count == 0)
        {
            return;
        }

        foreach (CollectionGalleryData x in colGalleryRefEvtList)
        {
            if (string.IsNullOrEmpty(x.refEventUName)) continue;
            string[] evtUNames = x.refEventUName.Split(DIConstants.SeperatorForOr);
            for (int i = 0; i < evtUNames.Length; i++)
            {
                // A gallery entry may list several event names joined by the OR separator. The
                // flag is turned on for each listed name that already exists in innEventFlags,
                // which can call TurnOnColGalleryFlag more than once for the same uid.
                if (innEventFlags.ContainsKey(evtUNames[i]))
                {
                    RecordDataManager.Instance.TurnOnColGalleryFlag(x.uid);
                }
            }
        }
        curVerInfo = VerInfoMigration.JAN25;
    }

    void Migration_202504_Apr25()
    {
        if (curVerInfo >= VerInfoMigration.APR25) return;

        // Rebuilds the current month's goals inside ThemeInfo for saves below this version.
        curThemeInfo.InitMonthlyGoalsForMigrationApr25();

        curVerInfo = VerInfoMigration.APR25;
    }

    void Migration_202506_Jun25A()
    {
        // This step and the next one only move curVerInfo forward, so later steps see the newer
        // version.
        if (curVerInfo >= VerInfoMigration.JUN25_A) return;

        curVerInfo = VerInfoMigration.JUN25_A;
    }

    void Migration_202506_Jun25B()
    {
        if (curVerInfo >= VerInfoMigration.JUN25_B) return;

        curVerInfo = VerInfoMigration.JUN25_B;
    }
    void Migration_202506_Jun25C()
    {
        if (curVerInfo >= VerInfoMigration.JUN25_C) return;

        // Favor scores are adjusted before trophies are granted. The trophy pass reads themeRank,
        // which earlier steps have already set.
        MigrationFavorScores_Jun25();

        MigrationAddTrophies_Jun25();

        curVerInfo = VerInfoMigration.JUN25_C;
    }
    void Migration_202506_Jun25D()
    {
        if (curVerInfo >= VerInfoMigration.JUN25_D) return;

        // Delegates to the record manager to add character records for the newer version.
        RecordDataManager.Instance.InitNewCharRecordData();

        curVerInfo = VerInfoMigration.JUN25_D;
    }
    void Migration_202510_Oct25()
    {
        // Rebuilds per-camp fame as progress within a tier instead of a lifetime sum. The source
        // values are fameSum_MOU and fameSum_SEA; the sums themselves are not changed.
        if (curVerInfo >= VerInfoMigration.OCT25_A) return;

        RecordDataManager.Instance.InitNewCharRecordData();

        int[] oldFames = new int[2] { fameSum_MOU, fameSum_SEA };
        int[] newFames = new int[2] { 0, 0 };
        int[] fameTiers = new int[2] { 0, 0 };
        int[] fameTierLimits = new int[5] { 200, 800, 1500, 2000, 2500 };
        int adjustedFameTier = 0;
        bool needToClear = false;
        // Sets the lowest tier a save may land in according to the current month: month 1 gives 0,
        // months 2–3 give 1, 4–6 give 2, 7–10 give 3, and later months give 4.
        if (curThemeNum <= 1) { adjustedFameTier = 0; }
        else if (curThemeNum <= 3) { adjustedFameTier = 1; }
        else if (curThemeNum <= 6) { adjustedFameTier = 2; }
        else if (curThemeNum <= 10) { adjustedFameTier = 3; }
        else { adjustedFameTier = 4; }
        
        // Walks the limits for each camp. Below tier floor adjustedFameTier, each passed limit is
        // subtracted from fame; at or above the floor, the walk stops. Example at month 5, where
        // the floor is 2, with a sum of 300: at j=0, 300 is not below 200 and 0 is under the
        // floor, so fame becomes 100; at j=1, 100 is below 800, so the result is fame 100 at tier
        // 1. With a sum of 1000 in month 1, the result is tier 0 with fame capped at 220.
        for (int i = 0; i < 2; i++)
        {
            int fame = oldFames[i];
            for (int j = 0; j < fameTierLimits.Length; j++)
            {
                if (fame < fameTierLimits[j])
                {
                    newFames[i] = fame;
                    fameTiers[i] = j;
                    needToClear = true;
                    break;
                }
                else
                {
                    if (j >= adjustedFameTier)
                    {
                        // At or above the floor, fame is capped at 110% of the current limit. For
                        // example, at the 800 limit the cap is RoundToInt(880) = 880.
                        newFames[i] = Math.Min(fame, Mathf.RoundToInt(fameTierLimits[j] * 1.1f));
                        fameTiers[i] = j;
                        needToClear = true;
                        break;
                    }
                    else
                    {
                        fame -= fameTierLimits[j];
                    }
                }
            }

            // Applies only while needToClear is still false. In that case fame is capped at the
            // last limit (2500) and the tier is set to the last index (4).
            if (!needToClear)
            {
                int lastTier = fameTierLimits.Length - 1;
                newFames[i] = Math.Min(fame, fameTierLimits[lastTier]);
                fameTiers[i] = lastTier;
            }
        }
        // Index 0 of the work arrays holds the mountain camp and index 1 the seaside camp,
        // matching the order oldFames was filled in.
        this.fame_MOU = newFames[0];
        this.fame_SEA = newFames[1];
        this.intFameTier_MOU = (sbyte)fameTiers[0];
        this.intFameTier_SEA = (sbyte)fameTiers[1];

        curVerInfo = VerInfoMigration.OCT25_A;
    }
    void Migration_202510_Oct25B()
    {
        if (curVerInfo >= VerInfoMigration.OCT25_B) return;
        int[] fameTierLimits = new int[5] { 200, 800, 1500, 2000, 2500 };
        // curWeek is the week within the current month, taken from curThemeInfo, so curThemeInfo
        // must already be loaded.
        int curWeek = this.curThemeInfo.WeeklyNum;

        // Resets fame for months 1–6 to a share of that tier's limit, based on the week reached,
        // using integer division. Examples: month 2, week 3 gives 800 * 3 / 9 = 266; month 3, week
        // 2 gives 800 * 6 / 13 = 369. Months 3, 5 and 6 add 4 or 8 weeks to continue the share
        // from the previous month.
        switch (this.curThemeNum)
        {
            case 1:
                this.intFameTier_MOU = 0;
                this.intFameTier_SEA = 0;
                this.fame_MOU = fameTierLimits[0] * curWeek / 5;
                this.fame_SEA = fameTierLimits[0] * curWeek / 5;
                break;
            case 2:
                this.intFameTier_MOU = 1;
                this.intFameTier_SEA = 1;
                this.fame_MOU = fameTierLimits[1] * curWeek / 9;
                this.fame_SEA = fameTierLimits[1] * curWeek / 9;
                break;
            case 3:
                this.intFameTier_MOU = 1;
                this.intFameTier_SEA = 1;
                this.fame_MOU = fameTierLimits[1] * (curWeek + 4) / 13;
                this.fame_SEA = fameTierLimits[1] * (curWeek + 4) / 13;
                break;
            case 4:
                this.intFameTier_MOU = 2;
                this.intFameTier_SEA = 2;
                this.fame_MOU = fameTierLimits[2] * curWeek / 13;
                this.fame_SEA = fameTierLimits[2] * curWeek / 13;
                break;
            case 5:
                this.intFameTier_MOU = 2;
                this.intFameTier_SEA = 2;
                this.fame_MOU = fameTierLimits[2] * (curWeek + 4) / 13;
                this.fame_SEA = fameTierLimits[2] * (curWeek + 4) / 13;
                break;
            case 6:
                this.intFameTier_MOU = 2;
                this.intFameTier_SEA = 2;
                this.fame_MOU = fameTierLimits[2] * (curWeek + 8) / 13;
                this.fame_SEA = fameTierLimits[2] * (curWeek + 8) / 13;
                break;
            // Month 7 and later keep their fame and tiers unchanged.
            default:
                break;
        }

        curVerInfo = VerInfoMigration.OCT25_B;
    }
    void Migration_202510_Oct25C()
    {
        if (curVerInfo >= VerInfoMigration.OCT25_C) return;
        // A value of -1 means no minimum is required; this holds for month 1 and months 7 and
        // later. The minimum scales with CurStageNum: stage + 1 in month 2, stage × 1.5 rounded in
        // months 3–4, and stage × 2 in months 5–6. Mathf.RoundToInt rounds halves to even, so
        // stage 9 gives 14 and stage 11 gives 16.
        int expMinRequirement = -1;
        switch (this.curThemeNum)
        {
            case 2:
                expMinRequirement = this.CurStageNum + 1;
                break;
            case 3:
            case 4:
                expMinRequirement = Mathf.RoundToInt(this.CurStageNum * 1.5f);
                break;
            case 5:
            case 6:
                expMinRequirement = this.CurStageNum * 2;
                break;
            default:
                break;
        }
        if (expMinRequirement != -1)
        {
            Debug.Log($"*** [Abil] Before - OPER[{this.abilityOperSum:D5}] SERV[{this.abilityServSum:D5}] FOOD[{this.abilityFoodSum:D5}]");
            // Converts the level-style minimum to experience points. Example: month 3, week 2
            // gives stage 10, then 15, then (15 − 1) × 100 = 1400. Any ability sum below 1400
            // becomes 1401; sums at or above 1400 are left alone.
            expMinRequirement = (expMinRequirement - 1) * 100;
            if (this.abilityFoodSum < expMinRequirement)
            {
                this.abilityFoodSum = expMinRequirement + 1;
            }
            if (this.abilityOperSum < expMinRequirement)
            {
                this.abilityOperSum = expMinRequirement + 1;
            }
            if (this.abilityServSum < expMinRequirement)
            {
                this.abilityServSum = expMinRequirement + 1;
            }
            Debug.Log($"*** [Abil] After - OPER[{this.abilityOperSum:D5}] SERV[{this.abilityServSum:D5}] FOOD[{this.abilityFoodSum:D5}]");
        }

        curVerInfo = VerInfoMigration.OCT25_C;
    }
    void Migration_202510_Nov25()
    {
        if (curVerInfo >= VerInfoMigration.NOV25_A) return;
        // Only counts above 3 are reduced, modulo 3, so a count of exactly 3 stays as it is. If
        // the two reduced counts then total 3, the larger one is lowered by one. Example: M=5 and
        // S=1 become M=2, the total is 3, so M becomes 1. For M=4 and S=2, M becomes 1; since S is
        // not smaller, S becomes 1.
        if (this.countEventValues.regCount_Rumor_M > 3 || this.countEventValues.regCount_Rumor_S > 3)
        {
            if (this.countEventValues.regCount_Rumor_M > 3) this.countEventValues.regCount_Rumor_M %= 3;
            if (this.countEventValues.regCount_Rumor_S > 3) this.countEventValues.regCount_Rumor_S %= 3;
            if (this.countEventValues.regCount_Rumor_M + this.countEventValues.regCount_Rumor_S == 3)
            {

                if (this.countEventValues.regCount_Rumor_M > this.countEventValues.regCount_Rumor_S) this.countEventValues.regCount_Rumor_M--;
                else this.countEventValues.regCount_Rumor_S--;
            }
        }
        curVerInfo = VerInfoMigration.NOV25_A;
    }
    void InitThemeProgessInfosOnlyNewGame(DifficultyType initDifficulty, int testStageNum)
    {
        this.themeProgressInfos = new ThemeProgressInfo[DIConstants.MaxMonthCount];
        int rem = 0;
        // Splits the overall stage number into a 1-based month and a week from 1 to 4. Example:
        // stage 6 gives quotient 1 and remainder 2, so month 2, week 2. Stage 8 gives quotient 2
        // and remainder 0, so month 2, with the remainder turned into week 4. Stage 1 gives month
        // 1, week 1.
        this.curThemeNum = Math.DivRem(testStageNum, 4, out rem);
        this.curThemeNum = rem == 0 ? curThemeNum : curThemeNum + 1;
        rem = rem == 0 ? 4 : rem;
        for (int i = 0; i < DIConstants.MaxMonthCount; i++)
        {
            int monthNum = i + 1;
            ThemeInfoData themeData = CommonMethods.GetThemeInfoData(monthNum);
            this.themeProgressInfos[i] = new ThemeProgressInfo()
            {
                monthNum = monthNum  // themeData.Item1에 대응하지만 이후 default(null)을 두지 않기로 함.
                ,
                themeUName = themeData.uName,
                weekProgress = WeekProgress.NOT_BEGIN,
                diffcultiesEachWeek = new DifficultyType[4] { initDifficulty, initDifficulty, initDifficulty, initDifficulty },
                monthlyIncomeGoals = themeData.MontlyIncomeGoals(initDifficulty),
                themeRank = ThemeRank.NONE,
                earnGolds = 0,
                saraGold = 0,
                earnTokensAtStage = new short[3] { 0, 0, 0 },
                remainTokens = new short[3] { 0, 0, 0 },
                quests = new Dictionary<int, bool>(),
                monthlyGoals = new Dictionary<int, bool>()
            };

            // Months before the current one are marked DONE and credited with their basic income
            // goal. Months after it stay NOT_BEGIN. The current month gets the week progress
            // computed from the remainder.
            if (monthNum < curThemeNum)
            {
                this.themeProgressInfos[i].weekProgress = WeekProgress.DONE;
                this.themeProgressInfos[i].earnGolds = this.themeProgressInfos[i].monthlyIncomeGoals.Item1;  //demo mode
            }
            else
            {
                if (monthNum == curThemeNum)
                {
                    this.themeProgressInfos[i].weekProgress = CommonMethods.ConvertWeekNumToProgress(rem);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes each month's income goals from the table, using the difficulty stored for that
    /// month's current week. Older saves also get their past months closed out and their gold
    /// split. This runs before the migration steps and depends on the saved curVerInfo value.
    /// </summary>
    void UpdateThemeInfosForLoadGame()
    {
        //각 월정보 업데이트 & 이전내용 없앰;
        int migrationMOU_TotalIncomeSum = 0;
        for (int i = 0; i < this.themeProgressInfos.Length; i++)
        {
            ThemeInfoData themeData = CommonMethods.GetThemeInfoData(this.themeProgressInfos[i].monthNum);
            if ((int)curVerInfo < (int)VerInfoMigration.DEC24 && i < curThemeNum - 1) migrationMOU_TotalIncomeSum += (int)((this.themeProgressInfos[i].monthlyIncomeGoals.Item1 + this.themeProgressInfos[i].monthlyIncomeGoals.Item2) * 0.5f);
            int basicAmnt = 0;
            int successOpAmnt = 0;
            
            int weekNum = CommonMethods.ConvertWeekProgressToNum(this.themeProgressInfos[i].weekProgress);
            // A week number of 0 becomes 1 so that the difficulty index weekNum − 1 stays within
            // the four-entry array.
            weekNum = weekNum == 0 ? 1 : weekNum;

            DifficultyType curDifficulty = this.themeProgressInfos[i].diffcultiesEachWeek[weekNum - 1];
            basicAmnt = themeData.MontlyIncomeGoals(curDifficulty).Item1;
            successOpAmnt = themeData.MontlyIncomeGoals(curDifficulty).Item2;

            this.themeProgressInfos[i].monthlyIncomeGoals = new(basicAmnt, successOpAmnt);

            //Ver.Dec24가 과거진행을 완료처리하는 등 전반적으로 좋았으나, 지난달에 Success Op에 실패하여 바로 다음달로 이어지는 경우도 고려하여 수정
            if (curVerInfo <= VerInfoMigration.DEC24)
            {
                // For saves at or below the DEC24 version, every earlier month is forced to DONE
                // and the current month takes its progress from curThemeInfo, so the array agrees
                // with the live theme.
                if (themeProgressInfos[i].monthNum < curThemeNum)
                {
                    if (themeProgressInfos[i].weekProgress != WeekProgress.DONE)
                    {
                        themeProgressInfos[i].weekProgress = WeekProgress.DONE;
                    }
                }
                else
                {
                    if (themeProgressInfos[i].monthNum == curThemeNum)
                    {
                        themeProgressInfos[i].weekProgress = curThemeInfo.CurWeekProgress;
                    }
                }
            }
        }
        if ((int)curVerInfo < (int)VerInfoMigration.DEC24)
        {
            // Gold earned beyond the summed half-goals is credited to goldForSara and stored on
            // the previous month, at index curThemeNum − 2. The check curThemeNum > 1 keeps that
            // index from being −1. Example: goldSum 3500 against 3000 gives 500.
            if (curThemeNum > 1 && goldSum > migrationMOU_TotalIncomeSum)
            {
                goldForSara = goldSum - migrationMOU_TotalIncomeSum;
                this.themeProgressInfos[curThemeNum - 2].saraGold = goldForSara;
                this.themeProgressInfos[curThemeNum - 2].earnGolds = goldSum;
            }
        }

        // Finally syncs the live theme info from the now-updated current month entry.
        curThemeInfo.UpdateCurThemeInfoForLoadGame(themeProgressInfos[curThemeNum - 1]);
    }

    void MakeCurThemeInfo(bool useTestNum)
    {
        //테스트모드중 curThemeNum > 1일때 1주차에서 시작하면 경험치/토큰 획득이 꼬인다.
        int curThemeIdx = curThemeNum - 1;
        // Without test numbers, a month that has not begun is moved to WEEK1 before ThemeInfo is
        // built from it. With test numbers, the week taken from the stage split is kept.
        if (!useTestNum && themeProgressInfos[curThemeIdx].weekProgress == WeekProgress.NOT_BEGIN)
        {
            this.themeProgressInfos[curThemeIdx].weekProgress = WeekProgress.WEEK1;
        }

        // Replaces curThemeInfo with a fresh instance built from the current month's progress
        // entry. Every caller therefore gets theme state that matches themeProgressInfos.
        this.curThemeInfo = new ThemeInfo().Init(themeProgressInfos[curThemeIdx]);
        Debug.Log($"[현재테마정보(themeInfo)] 챕터{this.curThemeInfo.ThemeNum:D2} {this.curThemeInfo.WeeklyNum}주 / {this.curDifficulty} / {this.curThemeInfo.L10N_ThemeTitle}, {this.curThemeInfo.MonthlyIncomeGoals}");

        //test용 초기화
        if (useTestNum)
        {
            // These presets read curThemeInfo and must run after it is rebuilt. Most of them
            // overwrite fields; only gold is added to.
            TempInitCurGoldForTestWeek();
            TempInitTokensForTestWeek();
            TempInitAbilExpForTestWeek();
            TempInitRelatedFameInfosForTestWeek();
        }
    }

    /// <summary>
    /// 테스트 스테이지 진행을 위한 재화 초기화 - 골드
    /// </summary>
    void TempInitCurGoldForTestWeek()
    {
        (int, int) goldGoals = CommonMethods.GetThemeInfoData(curThemeInfo.ThemeNum).MontlyIncomeGoals(this.curDifficulty);
        int g = goldGoals.Item1;
        int so = goldGoals.Item2;
        // Adds one eighth of (basic + success) goal for each completed week. Example: goals (1000,
        // 2000) at week 3 give 3000 × 2 × 0.125 = 750, added to the existing gold.
        this.gold += (int)((g + so) * (curThemeInfo.WeeklyNum - 1) * 0.5f * 0.25f);
    }

    /// <summary>
    /// 테스트 스테이지 진행을 위한 재화 초기화 - 증표
    /// </summary>
    void TempInitTokensForTestWeek()
    {
        int[,] tokenValuesPair
            = { { 0, 0, 0 }, { 2, 2, 0 }, { 5, 5, 0 }, { 8, 8, 0 }, { 10, 10, 2 }
                , { 13, 13, 2 }, { 15, 15, 2 }, { 17, 16, 2 }, { 30, 30, 8 }, { 34, 34, 10 }
                , { 38, 38, 12 }, { 42, 42, 14 }, { 42, 42, 14 }, { 45, 45, 15 }, { 48, 48, 16 }
                , { 51, 51, 17 }, { 54, 54, 20 }, { 57, 57, 21 }, { 60, 60, 22 }, { 63, 63, 23 }
                , { 66, 66, 26 }, { 69, 69, 27 }, { 72, 72, 28 }, { 75, 75, 29 }
            };
        int testWeekInArr = (curThemeInfo.ThemeNum - 1) * 4 + curThemeInfo.WeeklyNum - 1;
        // The row is the zero-based overall week: (month − 1) × 4 + week − 1. Month 2, week 3
        // gives row 6. Rows past the end of the 24-row table are clamped to the last row.
        testWeekInArr = (testWeekInArr < tokenValuesPair.GetLength(0)) ? testWeekInArr : tokenValuesPair.GetLength(0) - 1;

        this.token_MOU = tokenValuesPair[testWeekInArr, 0];
        this.token_SEA = tokenValuesPair[testWeekInArr, 1];
        this.token_ALL = tokenValuesPair[testWeekInArr, 2];
    }

    /// <summary>
    /// 테스트 스테이지 진행을 위한 재화 초기화 - 능력경험치
    /// </summary>
    void TempInitAbilExpForTestWeek()
    {
        int[,] ablExpValuesPair
            = {
                { 0, 0, 0 }
                , { 100, 100, 100 }, { 200, 300, 200 }, { 400, 500, 400 }, { 500, 700, 600 }, { 700, 900, 800 }
                , { 900, 1300, 1000 }, { 1200, 1600, 1200 }, { 1700, 2400, 1800 }, { 1900, 2800, 2000 }, {2300, 3300, 2300 }
                , { 2600, 3600, 2600 }, {2800, 4000, 2800 }, { 3200, 4400, 3100 }, { 3500, 4800, 3300 }, { 3800, 5200, 3700 }
                , { 4000, 4000, 4000 }, { 4200, 4200, 4200 }, { 4400, 4400, 4400 }, { 4600, 4600, 4600 }, { 4800, 4800, 4800 }
                , { 5000, 5000, 5000 }, {5200,5200,5200}, {5400,5400,5400}
            };
        // Uses the same row formula and clamp as the token table, and overwrites all three ability
        // sums.
        int testWeekInArr = (curThemeInfo.ThemeNum - 1) * 4 + curThemeInfo.WeeklyNum - 1;
        testWeekInArr = (testWeekInArr < ablExpValuesPair.GetLength(0)) ? testWeekInArr : ablExpValuesPair.GetLength(0) - 1;

        this.abilityOperSum = ablExpValuesPair[testWeekInArr, 0];
        this.abilityServSum = ablExpValuesPair[testWeekInArr, 1];
        this.abilityFoodSum = ablExpValuesPair[testWeekInArr, 2];
    }

    /// <summary>
    /// 테스트 스테이지 진행을 위한 재화 초기화 - 평판/과시욕
    /// </summary>   
    void TempInitRelatedFameInfosForTestWeek()
    {
        //TestOnly - init fames
        this.fame_MOU = (curThemeNum == 1) ? (curThemeInfo.WeeklyNum - 1) * 20 : 0;
        // Only month 1 keeps fame, set to 20 per completed week (week 3 gives 40). Later months
        // start at 0.
        this.fame_SEA = (curThemeNum == 1) ? (curThemeInfo.WeeklyNum - 1) * 20 : 0;
        // Tier bands match the month floors in the fame conversion step: 0, 1, 2, 3 and 4 for
        // months 1, 2–3, 4–6, 7–10 and later.
        if (curThemeNum <= 1) { this.intFameTier_MOU = this.intFameTier_SEA = 0; }
        else if (curThemeNum <= 3) { this.intFameTier_MOU = this.intFameTier_SEA = 1; }
        else if (curThemeNum <= 6) { this.intFameTier_MOU = this.intFameTier_SEA = 2; }
        else if (curThemeNum <= 10) { this.intFameTier_MOU = this.intFameTier_SEA = 3; }
        else { this.intFameTier_MOU = this.intFameTier_SEA = 4; }
    }

    #region  Story 관련 테스트 코드 마무리
    public void RegisterCharacterSkillForNewWeek()
    {
    }
    /// <summary>
    /// Rebuilds the skill lists from scratch for the current stage, the same way a new game does.
    /// </summary>
    public void InitSkillListsBeforeStartStage()
    {
        InitSkillListsOnStoryMode();
    }
    #endregion

    /// <summary>
    /// Replaces all four lists, so any earlier contents are dropped. It depends on CurStageNum and
    /// on the inn tile manager's bonus-skill lookup.
    /// </summary>
    void InitSkillListsOnStoryMode()
    {
        this.equippedMoveSkillUNames = new List<string>();
        this.lockedMoveSkillUNames = new List<string>();
        this.equippedBattleSkillUNames = new List<string>();
        this.lockedBattleSkillUNames = new List<string>();

        var mSkillDatas = TableDataManager.Instance.AllPlayableMoveSkillDatas;
        var bSkillDatas = TableDataManager.Instance.AllPlayableBattleSkillDatas;
        for (int i = 0; i < mSkillDatas.Count; i++)
        {
            // Move skills are considered when they belong to a group or come from the leader
            // generator. Battle skills below require a group only.
            if (mSkillDatas[i].groupID != 0 || mSkillDatas[i].generatorType == SkillGeneratorType.Leader)
            {
                if (mSkillDatas[i].level > 1)
                {
                    if (InnTileManager.Instance.HasTileSpaceIncludedBonusSkill(mSkillDatas[i].uid))
                    {
                        // An upgrade needs a skill from the same group already in the equipped
                        // list. Lower levels must therefore come earlier in the table order;
                        // otherwise the upgrade is logged and skipped.
                        var refData = mSkillDatas.Find(x => x.groupID == mSkillDatas[i].groupID && equippedMoveSkillUNames.Contains(x.uName));
                        if (refData == null)
                        {
                            Debug.Log("Error - must set lower level skill before");
                            continue;
                        }
                        // Only a strictly higher level replaces the equipped skill of the group,
                        // so at most one skill per group stays equipped through this path.
                        if (refData.level < mSkillDatas[i].level)
                        {
                            equippedMoveSkillUNames.Remove(refData.uName);
                            equippedMoveSkillUNames.Add(mSkillDatas[i].uName);
                        }
                    }
                }
                else
                {
                    // A skill at its unlock stage lands in both lists, because the two checks are
                    // inclusive. Example with unlockWeek 5: stage 3 puts it in locked only, stage
                    // 5 in both, and stage 7 in equipped only.
                    if (CurStageNum >= mSkillDatas[i].unlockWeek) // SO기본 해금시점
                    {
                        equippedMoveSkillUNames.Add(mSkillDatas[i].uName);
                    }

                    if (CurStageNum <= mSkillDatas[i].unlockWeek) // SO기본 해금시점 - 이전까지는 다 Locked
                    {
                        lockedMoveSkillUNames.Add(mSkillDatas[i].uName);
                    }
                }
            }
        }
        for (int i = 0; i < bSkillDatas.Count; i++)
        {
            if (bSkillDatas[i].groupID != 0)
            {
                if (bSkillDatas[i].level > 1)
                {
                    if (InnTileManager.Instance.HasTileSpaceIncludedBonusSkill(bSkillDatas[i].uid))
                    {
                        var refData = bSkillDatas.Find(x => x.groupID == bSkillDatas[i].groupID && equippedBattleSkillUNames.Contains(x.uName));
                        if (refData == null)
                        {
                            Debug.Log("Error - must set lower level skill before");
                            continue;
                        }
                        if (refData.level < bSkillDatas[i].level)
                        {
                            equippedBattleSkillUNames.Remove(refData.uName);
                            equippedBattleSkillUNames.Add(bSkillDatas[i].uName);
                        }
                        else if (refData.level == bSkillDatas[i].level && refData.groupID == (int)BattleSkillGroup.ChrGuard_hPower)  // 전술지능A
                        {
                            equippedBattleSkillUNames.Remove(refData.uName);
                            // For the guard group, an equal-level bonus swaps the equipped skill
                            // for this fixed uName instead of leaving it unchanged.
                            equippedBattleSkillUNames.Add("bSkill_Inn_Guard_lv3"); // 하드코딩[Skill], "Inn_Guard_lv3" ? (과도한 에이전트 틸로 인한 보정)
                        }
                    }
                }
                else
                {
                    if (CurStageNum >= bSkillDatas[i].unlockWeek) // SO기본 해금시점
                    {
                        equippedBattleSkillUNames.Add(bSkillDatas[i].uName);
                    }
                    if (CurStageNum <= bSkillDatas[i].unlockWeek) // SO기본 해금시점 - 이전까지는 다 Locked
                    {
                        lockedBattleSkillUNames.Add(bSkillDatas[i].uName);
                    }
                }
            }
        }
    }

    public DifficultyType SetCurDifficultyInLobby(DifficultyType toBe)
    {
        // Nothing changes when the requested difficulty equals the current one. The method returns
        // the current difficulty either way.
        if (this.curDifficulty != toBe)
        {
            this.curThemeInfo.ChangeThemeInfoByChangedDifficulty(toBe);

            // ThemeInfo recalculates first; then its per-week difficulties and income goals are
            // copied onto curTpi, the current month's progress entry.
            ThemeProgressInfo curTpi = themeProgressInfos[curThemeNum - 1];
            for (int i = 0; i < curTpi.diffcultiesEachWeek.Length; i++)
            {
                curTpi.diffcultiesEachWeek[i] = this.curThemeInfo.CurDifficultyAtEachWeek[i];
            }
            curTpi.monthlyIncomeGoals.Item1 = this.curThemeInfo.MonthlyIncomeGoals.Item1;
            curTpi.monthlyIncomeGoals.Item2 = this.curThemeInfo.MonthlyIncomeGoals.Item2;
            this.curDifficulty = toBe;
        }
        Debug.Log(this.curThemeInfo.MonthlyIncomeGoals);
        return this.curDifficulty;
    }

    //테마정보를 포함해서 전체 정보 변경
    public void UpdateRelatedThemeInfoWhenClearStage()
    {
        // Theme info updates first, then the month entry's progress is advanced to the next
        // WeekProgress value. Once that value is DONE, the month-end step runs at the end of this
        // method.
        curThemeInfo.UpdateInfoWhenClearStage();
        themeProgressInfos[curThemeNum - 1].weekProgress++;
        // Stores the gold from the manager's RecordData as this month's income.
        // ThisMonthIncomeForMonthlyResult reads it back.
        themeProgressInfos[curThemeNum - 1].earnGolds = RecordDataManager.Instance.RecordData.gold;

        // Quest results already recorded are kept. Only quest keys not yet in the month's
        // dictionary are added.
        foreach (KeyValuePair<int, bool> quest in curThemeInfo.OccuredQuestInfos)
        {
            if (!themeProgressInfos[curThemeNum - 1].quests.ContainsKey(quest.Key))
            {
                themeProgressInfos[curThemeNum - 1].quests.Add(quest.Key, quest.Value);
            }
        }
        // Older month entries may lack the goal dictionary. New goal UIDs are added as false, and
        // the month-end step sets the final outcome.
        if (themeProgressInfos[curThemeNum - 1].monthlyGoals == null)
        {
            themeProgressInfos[curThemeNum - 1].monthlyGoals = new Dictionary<int, bool>();
        }
        foreach (var monthlyGoal in curThemeInfo.CurMonGoals)
        {
            if (!themeProgressInfos[curThemeNum - 1].monthlyGoals.ContainsKey(monthlyGoal.UID))
            {
                themeProgressInfos[curThemeNum - 1].monthlyGoals.Add(monthlyGoal.UID, false);
            }
        }

        // Token earnings accumulate across the month's stages, one slot for each of three token
        // kinds.
        for (int i = 0; i < 3; i++)
        {
            themeProgressInfos[curThemeNum - 1].earnTokensAtStage[i] += InnManagerOnStage.Instance.CurEarnedTokens[i];
        }

        //테마끝에는 일단 토큰 어쩌구 추가
        if (themeProgressInfos[curThemeNum - 1].weekProgress == WeekProgress.DONE)
        {
            // Rank rewards and totals are applied only once the month is DONE. The called method
            // repeats that check.
            UpdateRelatedThemeInfoWhenClearTheme();
        }
    }

    void UpdateRelatedThemeInfoWhenClearTheme()
    {
        if (themeProgressInfos[curThemeNum - 1].weekProgress != WeekProgress.DONE) return;
        // Rank rewards come first, so token_ALL already includes the reward before remainTokens
        // records it below.
        AwardRewardsByRank(curThemeInfo.ThemeRank);

        // Folds this month's gold into the running total. MoveNextTheme later zeroes gold, so this
        // must happen before that call.
        goldSum += gold;

        themeProgressInfos[curThemeNum - 1].themeRank = curThemeInfo.ThemeRank;
        // Income above the success goal becomes Sara's share. Example: earned 2600 against a goal
        // of 2000 gives 600, which is added to goldForSara. Otherwise the stored saraGold is added
        // unchanged.
        if (themeProgressInfos[curThemeNum - 1].earnGolds > curThemeInfo.MonthlyIncomeGoals.Item2)
        {
            themeProgressInfos[curThemeNum - 1].saraGold = themeProgressInfos[curThemeNum - 1].earnGolds - curThemeInfo.MonthlyIncomeGoals.Item2;
        };
        goldForSara += themeProgressInfos[curThemeNum - 1].saraGold;

        // remainTokens is stored in reverse field order: index 0 is ALL, 1 is SEA and 2 is MOU.
        // Values are cast to short.
        themeProgressInfos[curThemeNum - 1].remainTokens[0] = (short)this.token_ALL;
        themeProgressInfos[curThemeNum - 1].remainTokens[1] = (short)this.token_SEA;
        themeProgressInfos[curThemeNum - 1].remainTokens[2] = (short)this.token_MOU;

        // A goal counts as met only when its condition state is SUCCESS. Goals not DONE, or with
        // no condition state, are logged but still recorded as false.
        foreach (var mg in curThemeInfo.CurMonGoals)
        {
            themeProgressInfos[curThemeNum - 1].monthlyGoals[mg.UID] = (mg.MgCondState == MgCondState.SUCCESS) ? true : false;
            if (mg.State != MgState.DONE) Debug.Log($"@@@@ MonthlyGoal when UpdateTheme - STATE Error? {mg.UID} {mg.State}");
            if (mg.MgCondState == MgCondState.NONE) Debug.Log($"@@@@ MonthlyGoal when UpdateTheme - Condition Error? {mg.UID} {mg.MgCondState}");
        }

        Debug.Log($"테마업데이트 시점- curThemeNum{curThemeNum} chrThemeInfo{curThemeInfo.ThemeNum} goldSum:{goldSum} gold{gold} goldSara{goldForSara}");
    }

    /// <summary>
    /// Promotes every bought step to owned at stage clear. For example, (0, 1) becomes (1, 1).
    /// Entries where the first value is already at or above the second stay unchanged. Only values
    /// are replaced, so the key set is never modified.
    /// </summary>
    public void UpdatePurchaseInnTileInfosWhenClearStage()
    {
        if (this.purchaseInfoOnSpaces.Count <= 0) return;
        for (int i = 0; i < this.purchaseInfoOnSpaces.Count; i++)
        {
            string key = this.purchaseInfoOnSpaces.Keys.ToArray()[i];
            (sbyte x, sbyte y) = this.purchaseInfoOnSpaces[key];
            if (x < y)
            {
                this.purchaseInfoOnSpaces[key] = (y, y);
            }
        }
    }
    public void RecordPurchaseInnTileInfos(List<TileSpace> refTileSpaces)
    {
        for (int i = 0; i < purchaseInfoOnSpaces.Count; i++)
        {
            string key = purchaseInfoOnSpaces.Keys.ToArray()[i];
            // Keys with no matching tile in refTileSpaces keep their stored values, and no new
            // keys are added.
            TileSpace tile = refTileSpaces.Find(x => x.UName == key);
            if (tile != null)
            {
                this.purchaseInfoOnSpaces[key] = (tile.OwnedStep, tile.BoughtStep);
            }
        }
    }

    /// <summary>
    /// Expects the month-end step to have already added gold into goldSum, because gold is reset
    /// here. MakeCurThemeInfo(false) then starts the new month at WEEK1.
    /// </summary>
    public void MoveNextTheme()
    {
        gold = 0; // 다음 테마에서 벌어들이는 골드수 초기화
        curThemeNum++;
        MakeCurThemeInfo(false);
    }

    void AwardRewardsByRank(ThemeRank themeRank)
    {
        ThemeInfoData thisTheme = CommonMethods.GetThemeInfoData(curThemeInfo.ThemeNum);
        if (thisTheme == null) { Debug.Log("Error - No Themedata"); return; }

        // Ranks S, A and B all grant the same rewardToken and differ only in which trophy flag is
        // turned on.
        switch (themeRank)
        {
            case ThemeRank.RANK_S:
                token_ALL += thisTheme.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(thisTheme.trophyS);
                break;
            case ThemeRank.RANK_A:
                token_ALL += thisTheme.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(thisTheme.trophyA);
                break;
            case ThemeRank.RANK_B:
                token_ALL += thisTheme.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(thisTheme.trophyB);
                break;
            // Any other rank returns here without recording rewardTokenByEarnGold.
            default:
                Debug.Log("Error - Not Valid ThemeRank"); return;
        }
        themeProgressInfos[curThemeNum - 1].rewardTokenByEarnGold = (short)thisTheme.rewardToken;
    }

    /// <summary>
    /// Stores the maxima that GetCurDoubtState compares each camp's doubt against.
    /// </summary>
    public void SetCurMaxDoubtValue_OnlyClearStage(int curDoubtMax_M, int curDoubtMax_S)
    {
        this._doubtMAX_MOU = curDoubtMax_M;
        this._doubtMAX_SEA = curDoubtMax_S;
    }

    /// <summary>
    /// Only mountain and seaside have doubt. Any other camp is logged and reported as SAFE.
    /// </summary>
    public DoubtState GetCurDoubtState(CampType camp)
    {
        if (camp != CampType.SEASIDE && camp != CampType.MOUNTAIN)
        {
            Debug.Log("Not Available CampType for Doubt State");
            return DoubtState.SAFE;
        }

        int curDoubt = (camp == CampType.MOUNTAIN) ? doubt_MOU : doubt_SEA;
        int curMax = (camp == CampType.MOUNTAIN) ? _doubtMAX_MOU : _doubtMAX_SEA;
        return CommonMethods.GetDoubtState(curDoubt, curMax);
    }



    public string CurWeekCode { get { return curThemeInfo.CurWeekUName; } }
    /// <summary>
    /// Overall 1-based stage across months, four weeks per month. Example: month 3, week 2 gives (3
    /// − 1) × 4 + 2 = 10.
    /// </summary>
    public int CurStageNum
    {
        get
        {
            return (curThemeNum - 1) * 4 + curThemeInfo.WeeklyNum;
        }
    }

    /// <summary>
    /// Returns the income stored for the current month at the last stage clear.
    /// </summary>
    public int ThisMonthIncomeForMonthlyResult
    {
        get { return themeProgressInfos[curThemeNum - 1].earnGolds; }
    }

    #region Migration 코드
    /// <summary>
    /// Ver241030 - TileSpaceLvState 제거. 여관의 TileSpace별 정보를 
    /// ConstructedLevel(sbyte)(0=None, 1=Lv1, 2=Lv2) + BoughtExpansionStep(sbyte)(0=None, 1=Left, 2=Right) 로 나누어 저장하도록 SaveData 수정.
    /// </summary>
    void MigrationInnTileStateInfo_Oct24()
    {
        Debug.Log("Tile정보 마이그레이션: 241030 - TileSpaceLvState 제거");
        //최초시작시 [0,0,1,1, 1,1,0,0, 0,0,0,0, 0,1,1,0, 0,0,0,0] 세팅으로 넘어가는 현상과 변환시 Lv1_Fix의 Left(1,1)이 None(0,0)으로 인식되어 저장되는 부분을 제외하고 Lv1_Fix로 시작하도록 초기정보에 포함함(LU, RD).
        if (this.tileLvStatesOfSpace.Length <= 2) return;

        // Tile index i maps to the tile row with UID TileSpacesUID_First + i, so the array order
        // must match the UID order.
        this.purchaseInfoOnSpaces = new Dictionary<string, (sbyte, sbyte)>();
        for (int i = 0; i < this.tileLvStatesOfSpace.Length; i++)
        {
            string uName = TableDataManager.Instance.FindTileSpaceData(DIConstants.TileSpacesUID_First + i).uName;
            sbyte bsLeft, bsRight;
            // LV1_OPEN maps to (0, 0), LV1_GET to (0, 1) and LV1_FIX to (1, 1). Any other state
            // maps to (0, 0).
            switch (this.tileLvStatesOfSpace[i])
            {
                case TileSpaceLvState.LV1_OPEN:
                    bsLeft = 0;
                    bsRight = 0;
                    break;
                case TileSpaceLvState.LV1_GET:
                    bsLeft = 0;
                    bsRight = 1;
                    break;
                case TileSpaceLvState.LV1_FIX:
                    bsLeft = 1;
                    bsRight = 1;
                    break;
                case TileSpaceLvState.NOT_OPEN:
                case TileSpaceLvState.HIDE_CLOSE:
                default:
                    bsLeft = 0;
                    bsRight = 0;
                    break;
            }
            this.purchaseInfoOnSpaces.Add(uName, (bsLeft, bsRight));
        }
        // Emptying the array makes the length check above return early if this runs again.
        tileLvStatesOfSpace = new TileSpaceLvState[0];
    }

    /// <summary>
    /// Months before the current one are given rank S and their table reward tokens, and the total
    /// of those tokens is added to token_ALL. Every month gets missing token arrays and quest
    /// dictionaries created.
    /// </summary>
    void MigrationThemeInfos_Dec24()
    {
        short migrationMOU_TotalTokenSum = 0;
        for (int i = 0; i < themeProgressInfos.Length; i++)
        {
            if (i < curThemeNum - 1)
            {
                themeProgressInfos[i].themeRank = ThemeRank.RANK_S;

                if (themeProgressInfos[i].earnTokensAtStage == null) themeProgressInfos[i].earnTokensAtStage = new short[3];
                ThemeInfoData themeData = CommonMethods.GetThemeInfoData(i + 1);
                themeProgressInfos[i].rewardTokenByEarnGold = (short)themeData.rewardToken;
                migrationMOU_TotalTokenSum += themeProgressInfos[i].rewardTokenByEarnGold;

                if (themeProgressInfos[i].remainTokens == null) themeProgressInfos[i].remainTokens = new short[3];
                if (themeProgressInfos[i].quests == null) themeProgressInfos[i].quests = new Dictionary<int, bool>();
            }
            else
            {
                if (themeProgressInfos[i].earnTokensAtStage == null) themeProgressInfos[i].earnTokensAtStage = new short[3];
                if (themeProgressInfos[i].remainTokens == null) themeProgressInfos[i].remainTokens = new short[3];
                if (themeProgressInfos[i].quests == null) themeProgressInfos[i].quests = new Dictionary<int, bool>();
            }
        }
        token_ALL += migrationMOU_TotalTokenSum;
    }
    #endregion

    void MigrationFavorScores_Jun25()
    {
        foreach (var chr in characters)
        {
            if (TableDataManager.Instance.FindCharacterData(chr.UID).grade == CharacterGrade.UNIQUE)
            {
                // For unique characters, scores above the step's threshold are passed, with that
                // threshold, to the character's own migration. Step 1 uses column 1, steps 2 and 3
                // use column 2, and step 0 or any other step is skipped.
                switch (chr.ClearedUnitHpnStep)
                {
                    case 0:
                        continue;
                    case 1:
                        if (chr.FavorScore <= DIConstants.UnlockInfos_FavorScore_Story[0, 1]) continue;
                        chr.MigrationFavorScores_Jun25(DIConstants.UnlockInfos_FavorScore_Story[0, 1], VerInfoMigration.JUN25_C);
                        continue;
                    case 2:
                    case 3:
                        if (chr.FavorScore <= DIConstants.UnlockInfos_FavorScore_Story[0, 2]) continue;
                        chr.MigrationFavorScores_Jun25(DIConstants.UnlockInfos_FavorScore_Story[0, 2], VerInfoMigration.JUN25_C);
                        continue;
                    default:
                        continue;
                }
            }
        }
    }

    void MigrationAddTrophies_Jun25()
    {
        for (int i = 0; i < this.themeProgressInfos.Length; i++)
        {
            ThemeRank rank = this.themeProgressInfos[i].themeRank;
            
            if (rank != ThemeRank.NONE)
            {
                ThemeInfoData themeData = CommonMethods.GetThemeInfoData(i + 1);
                int trophyUID;
                switch (rank)
                {
                    case ThemeRank.RANK_S:
                        trophyUID = themeData.trophyS;
                        break;
                    case ThemeRank.RANK_A:
                        trophyUID = themeData.trophyA;
                        break;
                    // Every rank other than NONE, S or A is treated as B.
                    default: // RANK_B
                        trophyUID = themeData.trophyB;
                        break;
                }
                // Relies on the boolean returned by TurnOnColMementoFlag only to choose which log
                // line to write. Failures do not stop the loop.
                if (!RecordDataManager.Instance.TurnOnColMementoFlag(trophyUID))
                {
                    Debug.Log($"Failed to add trophy - Trophy {trophyUID} / Rank {rank} / Index {i}");
                }
                else
                {
                    Debug.Log($"Add Trophy - uid {trophyUID} / rank {rank} / chap {(i + 1):D2}");
                }
            }
        }
    }
}

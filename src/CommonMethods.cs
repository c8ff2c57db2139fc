/*
 * Gathers stateless helpers that the game's views and managers share: shuffled number lists,
 * parsing of compact table parameters such as turn lengths, scopes and either-or values, rounding
 * rules, conversions between cost, worker, week and ability enums, cost and ability checks, and
 * confirmation popups for leaving a stage or the game. Most helpers read live state from
 * singletons such as StageView, StageManager, FM_StageManager, InnManagerOnStage and
 * RecordDataManager, and they branch on whether free mode is active. The save section writes slot
 * info, main record data and stage data through ES3 under keys built from a prefix plus a
 * two-digit slot number. The continue flags for stage and free mode are set only after their data
 * is saved. The matching load and check helpers clear those flags again when the saved data
 * carries an outdated version string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public static class CommonMethods
{
    /// <summary>
    /// Shortcut for a shuffled list of 0 up to maxValue - 1. It passes the same seed rule on to the
    /// overload below.
    /// </summary>
    public static int[] MakeRandomNumberList(int maxValue, int randomSeed = 0)
    {
        return MakeRandomNumberList(0, maxValue, randomSeed);
    }

    /// <summary>
    /// Returns every integer in [minValue, maxValue) exactly once, in random order. For example,
    /// (2, 5) could give {4, 2, 3}. Equal bounds give an empty array. A maxValue below minValue
    /// gives a negative array size, so the array allocation throws.
    /// </summary>
    public static int[] MakeRandomNumberList(int minValue, int maxValue, int randomSeed = 0)
    {
        // A seed of 0 means no fixed seed was requested, so the current time is used. Any nonzero
        // seed makes the order repeatable.
        if (randomSeed == 0)
        {
            // The long tick count is cast to int. This keeps only its low bits, which still vary
            // from call to call.
            randomSeed = (int)DateTime.Now.Ticks;
        }

        List<int> intList = new List<int>();
        for (int i = minValue; i < maxValue; i++)
        {
            intList.Add(i); // 리스트 초기화
        }

        // The result has one slot for each candidate, so the loop below fills it exactly once as
        // candidates are drawn without replacement.
        int[] randomNumbers = new int[maxValue - minValue];

        System.Random random = new System.Random(randomSeed);
        
        int index = 0;
        // Each pass picks a random remaining candidate and then removes it, so no value can
        // repeat. The cost grows with the square of the range because List.Remove scans the list.
        while (intList.Count > 0)
        {
            // 리스트에 어떤 값이라도 있으면 랜덤 출력
            int randValue = intList[random.Next(0, intList.Count)];
            randomNumbers[index++] = randValue; // 랜덤으로 나온 값 배열에 저장
                                        // 출력한 값 삭제
            
            if (!intList.Remove(randValue))
            {
                break;
            }
        }
        
        return randomNumbers;
    }

    /// <summary>
    /// Turns a duration string into a number of turns. The last character is the unit and the rest
    /// must be an integer. An unknown unit gives 0. A null string also gives 0. An empty string
    /// makes Substring throw, and a non-numeric prefix makes Convert.ToInt32 throw.
    /// </summary>
    public static int ConvertStrTurnInfoToInt(string preValue)
    {
        int endValue = 0;
        if (preValue == null)
        {
            return endValue;
        }
        // Index of the unit character. The digits before it are recovered with Remove(turnLen).
        int turnLen = preValue.Length - 1;
        string typeSring = preValue.Substring(turnLen, 1);

        // "T" is already a turn count. For example, "3T" gives 3.
        if (typeSring == "T")
        {
            endValue = Convert.ToInt32(preValue.Remove(turnLen));
            return endValue;
        }
        // "D" counts days from the current one, with four turns to a day, minus the turns already
        // spent. For example, curDay 1, curTurn 5 and "1D" give (1 + 1) * 4 - 5 = 3.
        if (typeSring == "D")
        {
            int dayValue = Convert.ToInt32(preValue.Remove(turnLen));
            // Free mode keeps its counters per week on FM_StageManager, while the story stage uses
            // StageManager. The same split applies to the day counter below.
            int curTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
            int curDay = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
            endValue = ((curDay + dayValue) * 4) - curTurn;
            return endValue;
        }
        // "W" yields the turns left until the end of the current week. The number before W does
        // not change the result. A nonzero number only triggers a log message.
        if (typeSring == "W")
        {
            int weekNumber = Convert.ToInt32(preValue.Remove(turnLen));
            if (weekNumber != 0) { Debug.Log("{n}W Is Only Available 0W"); }
            int curTurnLen = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
            int wholeTurnLen = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength;
            // For example, a whole length of 28 turns with 10 turns taken gives 18.
            endValue = wholeTurnLen - curTurnLen;
            Debug.Log($"0W -> Current {curTurnLen}T -> Value {endValue}T");
            return endValue;
        }
        return endValue;
    }

    /// <summary>
    /// Converts a double to int by one of three rules. diffType 0 rounds away from zero when
    /// biasType &gt; 0 (2.3 gives 3, -2.3 gives -3) and toward zero when biasType &lt; 0 (2.3 gives
    /// 2, -2.3 gives -2). diffType 2 swaps those two behaviours. diffType 1, any other diffType,
    /// and biasType 0 all round half away from zero, so 2.5 gives 3. The default bias is 1.
    /// </summary>
    public static int ProcessDecimalPoint(double reference, sbyte diffType, sbyte biasType = 1)
    {
        switch (diffType)
        {
            case 0: // Ceiling OR Floor
                if (biasType > 0)       // 양수 편향적이라면
                {
                    if (reference >= 0)          // reference return Math.Ceiling(reference);
                    {
                        return (int)Math.Ceiling(reference);
                    }
                    else        //  return Math.Floor(reference);
                    {
                        return (int)Math.Floor(reference);
                    }
                }
                else if (biasType < 0)  // 음수 편향적이라면
                {
                    if (reference >= 0)          // reference return Math.Floor(reference);
                    {
                        return (int)Math.Floor(reference);
                    }
                    else        //  return Math.Ceiling(reference);
                    {
                        return (int)Math.Ceiling(reference);
                    }
                }
                else                    // 정 가운데라면
                {
                    // A zero bias falls back to ordinary rounding, the same as diffType 1.
                    return (int)Math.Round(reference, MidpointRounding.AwayFromZero);
                }
            case 1: // Round
            // An unknown diffType is treated as plain rounding rather than as an error.
            default:
                return (int)Math.Round(reference, MidpointRounding.AwayFromZero);

            // The mirror image of case 0: a positive bias now truncates toward zero, and a
            // negative bias pushes away from zero.
            case 2: // Reverse Ceiling OR Floor
                if (biasType > 0)       // 양수 편향적이라면
                {
                    if (reference >= 0)          // reference return Math.Floor(reference);
                    {
                        return (int)Math.Floor(reference);
                    }
                    else        //  return Math.Ceiling(reference);
                    {
                        return (int)Math.Ceiling(reference);
                    }
                }
                else if (biasType < 0)  // 음수 편향적이라면
                {
                    if (reference >= 0)          // reference return Math.Ceiling(reference);
                    {
                        return (int)Math.Ceiling(reference);
                    }
                    else        //  return Math.Floor(reference);
                    {
                        return (int)Math.Floor(reference);
                    }
                }
                else                    // 정 가운데라면
                {
                    return (int)Math.Round(reference, MidpointRounding.AwayFromZero);
                }
        }
    }

    /// <summary>
    /// Maps each of the five worker-backed cost types to the worker type with the same name. Every
    /// other cost type, such as GOLD or FAME, maps to WorkerType.NONE.
    /// </summary>
    public static WorkerType ConvertCostTypeToWorkerType(CostType costType)
    {
        switch (costType)
        {
            case CostType.WISPIE:
                return WorkerType.WISPIE;
            case CostType.SARA:
                return WorkerType.SARA;
            case CostType.BUTTER:
                return WorkerType.BUTTER;
            case CostType.BAMI:
                return WorkerType.BAMI;
            case CostType.MAY:
                return WorkerType.MAY;
            default:
                return WorkerType.NONE;
        }
    }

    /// <summary>
    /// Inverse of ConvertCostTypeToWorkerType over the same five members. Anything else maps to
    /// CostType.NONE.
    /// </summary>
    public static CostType ConverWorkerTypeToCostType(WorkerType workerType)
    {
        switch (workerType)
        {
            case WorkerType.WISPIE:
                return CostType.WISPIE;
            case WorkerType.SARA:
                return CostType.SARA;
            case WorkerType.BUTTER:
                return CostType.BUTTER;
            case WorkerType.BAMI:
                return CostType.BAMI;
            case WorkerType.MAY:
                return CostType.MAY;
            default:
                return CostType.NONE;
        }
    }

    /// <summary>
    /// True for all five worker cost types, including WISPIE.
    /// </summary>
    public static bool IsWorker(CostType costType)
    {
        switch (costType)
        {
            case CostType.WISPIE:
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Like IsWorker, but WISPIE is left out, so only the four named staff count.
    /// </summary>
    public static bool IsStaffWorker(CostType costType)
    {
        switch (costType)
        {
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// WorkerType counterpart of the CostType overload above. It uses the same four staff, and
    /// WISPIE is again excluded.
    /// </summary>
    public static bool IsStaffWorker(WorkerType workerType)
    {
        switch (workerType)
        {
            case WorkerType.SARA:
            case WorkerType.BUTTER:
            case WorkerType.BAMI:
            case WorkerType.MAY:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Checks whether the given amount of a cost can be paid now. NONE is always payable. Worker
    /// costs are delegated to WorkerManager. Gold is compared only in free mode. FAME and DOUBT are
    /// compared against the chosen camp's CurDoubt. Unlisted types return false.
    /// </summary>
    public static bool HasEnoughCost(CostType costType, int costValue, CampType camp = CampType.NONE)
    {
        switch (costType)
        {
            case CostType.NONE:
                return true;
            case CostType.WISPIE:
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                {
                    // WorkerManager works in WorkerType, so the cost type is translated first.
                    WorkerType workerType = ConvertCostTypeToWorkerType(costType);
                    return WorkerManager.Instance.HasEnoughWorkerCost(workerType, costValue);
                }
            case CostType.GOLD:
            case CostType.GOLD_BYFAME:
                {
                    // Outside free mode the gold check always passes. Only the free-mode gold
                    // counter on InnManagerOnStage is compared.
                    if (StageView.Instance.IsFreeMode)
                    {
                        if (InnManagerOnStage.Instance.FM_curGold >= costValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            case CostType.FAME:
            case CostType.DOUBT:
                {
                    Debug.Log("의심은 deposit 과정에서 100 이상을 100으로 만들기에 안전장치가 필요하다.");
                    // The camp argument decides which camp stat is read. With the default
                    // CampType.NONE, these cost types always fail.
                    if (camp == CampType.MOUNTAIN)
                    {
                        if (InnManagerOnStage.Instance.CampStat_Mou.CurDoubt >= costValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (camp == CampType.SEASIDE)
                    {
                        if (InnManagerOnStage.Instance.CampStat_Sea.CurDoubt >= costValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Parses a support parameter that may end in '%'. For example, "15%" gives (true, 15) and "15"
    /// gives (false, 15). Null or empty input gives (false, 0). Convert.ToInt32 throws on
    /// non-numeric text, unlike the TryParse-based parsers below.
    /// </summary>
    public static (bool IsPercet, int calculatedValue) ConvertSupParamToInt(string parameter)
    {
        if (parameter == null || parameter == "")
        {
            return (false, 0);
        }
        if (parameter[parameter.Length - 1] == '%')
        {
            return (true, Convert.ToInt32(parameter.TrimEnd('%')));
        }
        return (false, Convert.ToInt32(parameter));
    }

    /// <summary>
    /// Reads either a plain integer or a range of two integers joined by
    /// DIConstants.SeperatorForScope. A range returns a random integer between its ends, with both
    /// ends included. Unparsable parts become 0 through TryParse rather than throwing.
    /// </summary>
    public static int ConvertScopeStrParamToInt(string parameter)
    {
        if (parameter == null || parameter == "")
        {
            Debug.Log("Error: Invalid Scope Param");
            return 0;
        }
        // Without the separator, the whole string is parsed as a fixed value, and text that fails
        // to parse gives 0.
        if (!parameter.Contains(DIConstants.SeperatorForScope))
        {
            int.TryParse(parameter, out int value); return value;
        }
        string[] scope = parameter.Split(DIConstants.SeperatorForScope);
        // More than one separator produces more than two parts, and that input is rejected with 0.
        if (scope.Length != 2)
        {
            Debug.Log("Error: Invalid Scope Param");
            return 0;
        }
        int.TryParse(scope[0], out int min);
        int.TryParse(scope[1], out int max);
        
        // The ends are ordered first, so the range may be written in either direction.
        int min_f = (min < max) ? min : max;
        int max_f = (min < max) ? max : min;
        // The int overload of Random.Range excludes its max, so the + 1 makes the upper end
        // reachable. For example, a 3-to-7 range yields 3 through 7.
        return Random.Range(min_f, max_f + 1);
    }

    /// <summary>
    /// Reads a plain integer or two alternatives joined by DIConstants.SeperatorForOr and picks one
    /// at random. The second tuple item tells the caller which side was chosen: "1" for left, "2"
    /// for right, or null when there was no choice or the input was invalid.
    /// </summary>
    public static (int value, string beTraitIndicator) ConvertOrStrParamToInt(string parameter)
    {
        if (parameter == null || parameter == "")
        {
            Debug.Log("Error: Invalid Or Param");
            return (0, null);
        }

        if (!parameter.Contains(DIConstants.SeperatorForOr))
        {
            int.TryParse(parameter, out int value); return (value, null);
        }

        string[] orScope = parameter.Split(DIConstants.SeperatorForOr);
        if (orScope.Length != 2)
        {
            Debug.Log("Error: Invalid Or Param");
            return (0, null);
        }
        int.TryParse(orScope[0], out int orValue_L);
        int.TryParse(orScope[1], out int orValue_R);

        // Random.Range(0, 100) returns 0 to 99, so values below 50 give an even chance to each
        // side.
        if (Random.Range(0, 100) < 50)
        {
            return (orValue_L, "1");
        }
        else
        {
            return (orValue_R, "2");
        }
    }

    /// <summary>
    /// Asks for confirmation and, on OK only, returns from the stage to the lobby. Cancel does
    /// nothing.
    /// </summary>
    public static void ReturnToLobbyView(Action actionClose)
    {
        string descMain = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY");
        string descDetail = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY_DESC");
        string descSub = Localization.Get("STRSYS_UI_BACKTITLE_DESC_SUB");
        string descOk = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY");
        string descCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");

        OkCancelPopup.ShowWithDescsub(descMain, descDetail, descSub, descOk, descCancel, (result) =>
        {
            if (result == PopupResultType.Ok)
            {
                // Slot 0 is reloaded before the close callback runs and before the lobby view
                // loads, so the lobby opens on the data from the last lobby autosave.
                LoadGameWhenStageFailed();
                actionClose?.Invoke();
                ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
            }
        });
    }

    /// <summary>
    /// Asks for confirmation before going to the title. When isOnStage is true, the popup uses the
    /// on-stage texts and saves the stage before leaving.
    /// </summary>
    public static void ReturnToTitleView(bool isOnStage, Action actionClose = null)
    {
        string descMain = Localization.Get("STRSYS_UI_BACKTITLE_TITLE");
        string descDetail = isOnStage ? Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_DESC_MAIN") : Localization.Get("STRSYS_UI_BACKTITLE_DESC_MAIN");
        string descSub = isOnStage ? Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_DESC_SUB") : Localization.Get("STRSYS_UI_BACKTITLE_DESC_SUB");
        string descOk = Localization.Get("STRSYS_UI_BACKTITLE_DESC_OK");
        string descCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");

        OkCancelPopup.ShowWithDescsub(descMain, descDetail, descSub, descOk, descCancel, (result) =>
        {
            if (result == PopupResultType.Ok)
            {
                UnityEngine.Debug.Log("스테이지 데이터 세이브하기");
                if (isOnStage)
                {
                    // Saving before the view changes lets the stage be continued later.
                    // SaveGameForStage does nothing in free mode.
                    CommonMethods.SaveGameForStage();
                }
                actionClose?.Invoke();
                ViewLoader.Instance.LoadView(ViewType.TitleView);
            }
        });
    }

    /// <summary>
    /// Confirmation popup around Application.Quit. Only the OK result quits.
    /// </summary>
    public static void QuitGame()
    {
        OkCancelPopup.ShowWithNegativeBtn(Localization.Get("STRSYS_UI_QUIT_TITLE"),
                                                Localization.Get("STRSYS_UI_QUIT_DESC"),
                                                Localization.Get("STRSYS_UI_QUIT_OK"),
                                                Localization.Get("STRSYS_UI_COMMON_CANCEL"), (result) =>
                                                {
                                                    if (result == PopupResultType.Ok)
                                                    {
                                                        Application.Quit();
                                                    }
                                                });
    }

    /// <summary>
    /// Tilts the camera toward a tile row clamped to 1 through 12. For example, 0 becomes 1 and 15
    /// becomes 12. The mountain camp's tile in column 0 of that row serves as the target position.
    /// </summary>
    public static void TiltCameraToRow(int tileRow)
    {
        tileRow = (tileRow < 1) ? 1 : tileRow;
        tileRow = (tileRow > 12) ? 12 : tileRow;

        // The free-mode tile map and the story tile map are separate objects, so the row is looked
        // up on the one currently in use.
        Vector3 tilePos = (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap)
                          .GetTile(CampType.MOUNTAIN, new TileIndex(tileRow, 0)).transform.position;
        // FindObjectOfType searches the scene on every call. The 0.3f is passed to
        // TiltForcingCamera along with the tile position.
        UnityEngine.Object.FindObjectOfType<CameraControl>().TiltForcingCamera(tilePos, 0.3f);
    }
    #region 유닛 스테이터스

    /// <summary>
    /// Looks up the tip ratio in a two-row table. Row 1 applies when HasMoreTip is true, and the
    /// column is the grade's integer value.
    /// </summary>
    public static float GetTipRatioByGrade(CharacterGrade grade, bool HasMoreTip)
    {
        try
        {
            return DIConstants.UnitTipRatio[(HasMoreTip) ? 1 : 0, (int)grade];
        }
        catch (IndexOutOfRangeException)
        {
            // An out-of-range grade falls back to the first cell of the first row, whatever
            // HasMoreTip is.
            return DIConstants.UnitTipRatio[0, 0];
        }
    }

    /// <summary>
    /// Fame ratio indexed by the grade's integer value. An out-of-range grade falls back to entry
    /// 0.
    /// </summary>
    public static float GetFameRatioByGrade(CharacterGrade grade)
    {
        try
        {
            return DIConstants.UnitFameRatio[(int)grade];
        }
        catch (IndexOutOfRangeException)
        {
            return DIConstants.UnitFameRatio[0];
        }
    }
    
    /// <summary>
    /// Maximum fame tier allowed for the current theme number. Themes 1 or less give WOOD, 2 to 3
    /// BRONZE, 4 to 6 SILVER, 7 to 10 GOLD, and anything higher PLATINUM.
    /// </summary>
    public static FameTier GetTierLimitAtThisTheme
    {
        get
        {
            int currentTheme;
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                currentTheme = RecordDataManager.Instance.CurThemeNum;
            }
            else
            {
                // Free-mode stages use DIConstants.CurDoneChap as the theme number. Every other
                // case uses the recorded theme.
                currentTheme = StageView.Instance.IsFreeMode ? (int)DIConstants.CurDoneChap : RecordDataManager.Instance.CurThemeNum;
            }

            if (currentTheme <= 1)
            {
                return FameTier.WOOD;
            }
            else if (currentTheme <= 3)
            {
                return FameTier.BRONZE;
            }
            else if (currentTheme <= 6)
            {
                return FameTier.SILVER;
            }
            else if (currentTheme <= 10)
            {
                return FameTier.GOLD;
            }
            else
            {
                return FameTier.PLATINUM;
            }
        }
    }
    #endregion
    #region 능력수치

    /// <summary>
    /// Every 100 total experience adds one level, starting at 1. For example, 250 gives level 3.
    /// </summary>
    public static int GetAbilityLV(int sumExps)
    {
        return (sumExps / 100) + 1;
    }

    /// <summary>
    /// Experience within the current level, from 0 to 99 for non-negative input. For example, 250
    /// gives 250 - 200 = 50.
    /// </summary>
    public static int GetAbilityEXP(int sumExps)
    {
        return sumExps - ((GetAbilityLV(sumExps) - 1) * 100);
    }

    /// <summary>
    /// Compares the needed level with the inn's current level for the given ability. Stage view
    /// reads from InnManagerOnStage, and the lobby reads from LobbyManager. Any other view returns
    /// false. AbilityType.NONE always passes.
    /// </summary>
    public static bool HasEnoughAbilityLV(AbilityType abilType, int needAbilLV)
    {
        ViewType curView = ViewLoader.Instance.CurrentViewType;
        if (curView != ViewType.StageView && curView != ViewType.InnLobbyView)
        {
            UnityEngine.Debug.LogWarning("HasEnoughAbilityLV - Only Stage View or LobbyView");
            return false;
        }

        int curAbilLV;
        switch (abilType)
        {
            case AbilityType.OPERATION:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_OperLV : LobbyManager.Instance.InnStatus.CurAbility_OperLV;
                break;
            case AbilityType.SERVICE:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_ServLV : LobbyManager.Instance.InnStatus.CurAbility_ServLV;
                break;
            case AbilityType.FOOD:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_FoodLV : LobbyManager.Instance.InnStatus.CurAbility_FoodLV;
                break;
            case AbilityType.NONE:
                return true;
            default:
                return false;
        }

        if (needAbilLV <= curAbilLV)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Splits a summed room capacity evenly across 1 to 9 facilities, using rounded fractions for
    /// the thirds, sixths, sevenths and ninths. For example, 6 capacity over 3 facilities gives 6 *
    /// 0.3333 = 1.9998. A count of 0, a negative count or a count over 9 gives 0.
    /// </summary>
    public static double GetReferenceCapacity(int facilCount/*공방/대기실 수 (타입 다를수도 있다)*/, int roomCapSum/*대기실 정원 합*/)
    {
        switch (facilCount)
        {
            case 1:
                return roomCapSum;
            case 2:
                return roomCapSum * 0.5;
            case 3:
                return roomCapSum * 0.3333;
            case 4:
                return roomCapSum * 0.25;
            case 5:
                return roomCapSum * 0.2;
            case 6:
                return roomCapSum * 0.1667;
            case 7:
                return roomCapSum * 0.1428;
            case 8:
                return roomCapSum * 0.125;
            case 9:
                return roomCapSum * 0.1111;
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// True only at night while the phase is WrapupData. In that window, amounts not yet collected
    /// should be counted as well.
    /// </summary>
    public static bool IsNeedToIncludeUncollected
    {
        get
        {
            PeriodOfDay period = (StageView.Instance.IsFreeMode) ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
            if (period == PeriodOfDay.NIGHT && PhaseManager.Instance.CurrentType == PhaseType.WrapupData)
            {
                return true;
            }
            return false;
        }
    }

    #region 스테이지

    /// <summary>
    /// Theme info UIDs are the theme number plus 101000. For example, theme 3 is looked up as
    /// 101003. If no row matches, theme 1 (101001) is used instead. Null is returned only if that
    /// row is also missing.
    /// </summary>
    public static ThemeInfoData GetThemeInfoData(int themeNo)
    {
        int uidForWeekThemeInfo = themeNo + 101000;
        ThemeInfoData thmInfoData = TableDataManager.Instance.FindThemeInfoData(uidForWeekThemeInfo);
        if (thmInfoData == null)
        {
            uidForWeekThemeInfo = 101001;
            thmInfoData = TableDataManager.Instance.FindThemeInfoData(uidForWeekThemeInfo);
        }
        return thmInfoData;
    }

    /// <summary>
    /// Week numbers 1 to 4 map to WEEK1 to WEEK4, and 5 maps to DONE. Any other number means the
    /// week has not begun.
    /// </summary>
    public static WeekProgress ConvertWeekNumToProgress(int weeklyNum)
    {
        switch (weeklyNum)
        {
            case 1:
                return WeekProgress.WEEK1;
            case 2:
                return WeekProgress.WEEK2;
            case 3:
                return WeekProgress.WEEK3;
            case 4:
                return WeekProgress.WEEK4;
            case 5:
                return WeekProgress.DONE;
            default:
                return WeekProgress.NOT_BEGIN;
        }
    }

    /// <summary>
    /// Returns the enum's underlying value for WEEK1 to WEEK4, and 0 for NOT_BEGIN and DONE. A week
    /// number of 5 therefore becomes DONE and comes back as 0, not 5.
    /// </summary>
    public static int ConvertWeekProgressToNum(WeekProgress weekProgress)
    {
        switch (weekProgress)
        {
            case WeekProgress.NOT_BEGIN:
            case WeekProgress.DONE:
                return 0;
            case WeekProgress.WEEK1:
            case WeekProgress.WEEK2:
            case WeekProgress.WEEK3:
            case WeekProgress.WEEK4:
                return (int)weekProgress;
            default:
                return 0;
        }
    }

    public static AbilityType GetRandomAbilType
    {
        get
        {
            // The int overload of Random.Range excludes 3, so only 0, 1 and 2 occur, each equally
            // likely. The NONE branch is not reached.
            int randValue = UnityEngine.Random.Range(0, 3);
            switch (randValue)
            {
                case 0:
                    return AbilityType.OPERATION;
                case 1:
                    return AbilityType.SERVICE;
                case 2:
                    return AbilityType.FOOD;
                default:
                    return AbilityType.NONE;
            }
        }
    }

    #endregion

    /// <summary>
    /// Removes the entries a component added to its object's EventTrigger, so that a pooled object
    /// used again does not call the destroyed component.
    /// </summary>
    public static void RemoveTriggerEntries(Component owner, EventTrigger.Entry[] entries)
    {
        // A null array means nothing was registered. The owner must carry an EventTrigger, because
        // GetComponent otherwise returns null and the loop would fail on it.
        if (entries == null) return;
        EventTrigger trigger = owner.GetComponent<EventTrigger>();
        foreach (EventTrigger.Entry e in entries)
        {
            // Entries are removed by reference. Only the exact entry objects that were added
            // disappear, and other components' entries stay.
            trigger.triggers.Remove(e);
        }
    }

    #region Toast
    /// <summary>
    /// The height of the highest free slot for a new message: slots run from baseY in steps of
    /// spaceY, and a slot stays taken while a shown message sits on it.
    /// </summary>
    public static float GetFreeSlotY<T>(List<T> shownMsgs, float baseY, float spaceY) where T : Component
    {
        // Slots are tested in order 0, 1, 2 and so on until one has no shown message at its
        // height. Mathf.Approximately absorbs float drift. For example, with baseY 100 and spaceY
        // -40, and messages at 100 and 60, the result is 20.
        int slot = 0;
        while (shownMsgs.Exists(m => Mathf.Approximately(m.transform.localPosition.y, baseY + (spaceY * slot))))
            slot++;
        return baseY + (spaceY * slot);
    }

    public static string GetToastMSGForWorkerCostError(WorkerType workerType)
    {
        // FindStaff may return null. The null-conditional then yields null, which is not equal to
        // 0, so a missing staff member counts as busy rather than out of AP.
        bool isNotEnoughAP = WorkerManager.Instance.FindStaff(workerType)?.CurAP == 0;

        // WISPIE has a single "not enough" message. Each named staff member gets either a busy
        // message or an out-of-AP message, depending on the check above.
        switch (workerType)
        {
            case WorkerType.WISPIE:
                return Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_WISP");
            case WorkerType.SARA:
                return (!isNotEnoughAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_SARA")
                                        : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_SARA");
            case WorkerType.BUTTER:
                return (!isNotEnoughAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_BUTTER")
                                        : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_BUTTER");
            case WorkerType.BAMI:
                return (!isNotEnoughAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_BAMI")
                                        : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_BAMI");
            case WorkerType.MAY:
                return (!isNotEnoughAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_MAY")
                                        : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_MAY");
            default:
                return Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_COMMONWORKER");
        }
    }
    #endregion
    #region LocalizationByEnum

    public static string GetMonthNameL10N(int monthNum) // monthNum: 1 ~ 8
    {
        // The month number is zero-padded to two digits. For example, 3 builds the key ending in
        // MONTH03.
        return Localization.Get(string.Format("STRSYS_UI_TERM_MONTH{0:D2}", monthNum));
    }


    /// <summary>
    /// Outside the stage view, the answer depends only on whether the recorded theme is above 4. In
    /// a stage it is always false in free mode, and otherwise follows the same theme check.
    /// </summary>
    public static bool IsSplitIntoRoomInDormitory
    {
        get
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                if (RecordDataManager.Instance.CurThemeNum > 4)
                {
                    return true;
                }
                return false;
            }
            if (StageView.Instance.IsFreeMode) { return false; }
            if (RecordDataManager.Instance.CurThemeNum > 4)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Swaps camp index 0 and 1. Any other value returns 99 as an out-of-range marker.
    /// </summary>
    public static int FindOpponentCamp(int campTypeNum)
    {
        if (campTypeNum == 0) return 1;
        else if (campTypeNum == 1) return 0;
        else return 99;
    }

    /// <summary>
    /// Copies the row for the given grade from the room-weight table. The result array has 4 slots,
    /// so the table must have no more than 4 columns, and intGrade must be a valid row.
    /// </summary>
    public static int[] GetRoomWeightsByUnitGrade(int intGrade)
    {
        int[] weightValues = new int[4];

        for (int i = 0; i < DIConstants.Weights_FindRoomByUnitGrade.GetLength(1); i++)
        {
            weightValues[i] = DIConstants.Weights_FindRoomByUnitGrade[intGrade, i];
        }
        return weightValues;
    }

    public static DoubtState GetDoubtState(int curDoubtValue, int curDoubtMax)
    {
        // Integer percentage of the maximum. For example, 45 of 150 gives 30. A curDoubtMax of 0
        // makes the integer division throw.
        int curRate = (curDoubtValue * 100) / curDoubtMax;
        // The bands are inclusive at their upper bounds: up to DoubtRateSafeMax is SAFE, up to
        // DoubtRateAlertMax is ALERT, and anything above is DANGER.
        if (curRate <= DIConstants.DoubtRateSafeMax)
        {
            return DoubtState.SAFE;
        }
        else if (curRate <= DIConstants.DoubtRateAlertMax)
        {
            return DoubtState.ALERT;
        }
        else
        {
            return DoubtState.DANGER;
        }
    }

    public static string GetL10N_DoubtState(DoubtState doubtState)
    {
        switch (doubtState)
        {
            case DoubtState.SAFE:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_SAFE");
            case DoubtState.ALERT:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_ALERT");
            case DoubtState.DANGER:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_DANGER");
            default:
                // An unknown state shows the SAFE text.
                return Localization.Get("STRSYS_UI_TERM_DOUBT_SAFE");
        }
    }

    #endregion

    /// <summary>
    /// Groups specific facility subtypes into one tile-position index each: cafe 0, tavern 1,
    /// training 2, the first bistro 3, the second bistro 4, and shop 5. Any other subtype returns
    /// -1.
    /// </summary>
    public static int GetRelatedTilePosBySpecFacilSubType(FacilitySubType specFacilSubType)
    {
        switch (specFacilSubType)
        {
            case FacilitySubType.F_CAFE_M1:
            case FacilitySubType.F_CAFE_M2:
            case FacilitySubType.F_CAFE_M3:
            case FacilitySubType.F_CAFE_S1:
            case FacilitySubType.F_CAFE_S2:
            case FacilitySubType.F_CAFE_S3:
                return 0;

            case FacilitySubType.F_TAVERN_M1:
            case FacilitySubType.F_TAVERN_M2:
            case FacilitySubType.F_TAVERN_M3:
            case FacilitySubType.F_TAVERN_S1:
            case FacilitySubType.F_TAVERN_S2:
            case FacilitySubType.F_TAVERN_S3:
                return 1;

            case FacilitySubType.F_TRAIN_M1:
            case FacilitySubType.F_TRAIN_M2:
            case FacilitySubType.F_TRAIN_S1:
            case FacilitySubType.F_TRAIN_S2:
                return 2;

            case FacilitySubType.F_BISTRO1_M1:
            case FacilitySubType.F_BISTRO1_M2:
            case FacilitySubType.F_BISTRO1_S1:
            case FacilitySubType.F_BISTRO1_S2:
                return 3;

            case FacilitySubType.F_BISTRO2_M1:
            case FacilitySubType.F_BISTRO2_M2:
            case FacilitySubType.F_BISTRO2_M3:
            case FacilitySubType.F_BISTRO2_S1:
            case FacilitySubType.F_BISTRO2_S2:
                return 4;

            case FacilitySubType.F_SHOP_M1:
            case FacilitySubType.F_SHOP_M2:
            case FacilitySubType.F_SHOP_M3:
            case FacilitySubType.F_SHOP_S1:
            case FacilitySubType.F_SHOP_S2:
            case FacilitySubType.F_SHOP_S3:
                return 5;

            default:
                return -1;
        }
    }

    /// <summary>
    /// 프리모드 지속 세이브를 세팅한다 (메인메뉴에서는 사용처가 없기에, 항상 VN도 엔딩입장일때 true 로 변경해줘야 함)
    /// </summary>
    /// <param name="value"></param>
    public static void SetContinuableFmFlag(bool value)
    {
        string filePath = DIConstants.SaveFilePath;
        // The free-mode continue flag is written to the same save file as the data it describes.
        ES3.Save<bool>(DIConstants.SaveKeyForContinueFM ?? "", value, filePath);
    }
    
    /// <summary>
    /// Snapshots the running free-mode game into three ES3 entries for the free-mode slot: slot
    /// info, weekly record data and stage data. It does nothing outside free mode.
    /// </summary>
    public static void SaveGameForFreeMode()
    {
        if (!StageView.Instance.IsFreeMode)
        {
            return;
        }
        
        string filePath = DIConstants.SaveFilePath;
        string slotInfoKey = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.FreemodeSlotNumber:D2}";
        string weeklyDataKey = $"{DIConstants.SaveKeyPrefix_weeklyDataFM}{DIConstants.FreemodeSlotNumber:D2}";
        string stageDataKey = $"{DIConstants.SaveKeyPrefix_stageDataFM}{DIConstants.FreemodeSlotNumber:D2}";

        SaveSlotInfo slotInfo = new SaveSlotInfo()
        {
            curWeek = FM_StageManager.Instance.CurWeek,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitDataForFM(FM_StageManager.Instance.CurWeekInitData.uid).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"),
            isFreeMode = true
        };

        // curVerInfo stores the current free-mode version string. HasContinuableFreemode later
        // compares against it to discard saves from an older version.
        FmWeeklyRecordData weeklyData = new FmWeeklyRecordData()
        {
            curVerInfo = DIConstants.CurVerInfoM_FM,
            curFmThemeInfoUID = FM_StageManager.Instance.CurFmThemeInfo.UID,
            weekInitUIDs = FM_StageManager.Instance.CurFmThemeInfo.GetCurWeekUIDs,
            spawnNumsOnWeekMou = FM_StageManager.Instance.GetSpawnNumOnWeek(CampType.MOUNTAIN),
            spawnNumsOnWeekSea = FM_StageManager.Instance.GetSpawnNumOnWeek(CampType.SEASIDE),
            defaultQUidOnWeek = FM_StageManager.Instance.DefaultQUidOnWeek,
            curWeekTotal = (byte)FM_StageManager.Instance.CurWeek,
            curTurnTotal = (short)FM_StageManager.Instance.TurnCountTotal,
            curDifficulty = (byte)FM_StageManager.Instance.Difficulty,
            upgradedWrUids = FM_StageManager.Instance.GetUpgradedWrUids,
            curTotalVisitorsCount_Mou = FM_StageManager.Instance.TotalVisitCount_Mou_LastWeek,
            curTotalVisitorsCount_Sea = FM_StageManager.Instance.TotalVisitCount_Sea_LastWeek,
            curTotalBattleCount = FM_StageManager.Instance.TotalNumberOfBattles_LastWeek,
            beUpgradeSkillUID = FM_StageManager.Instance.GetBeUpgradedSkillUID,
            equipMoveSkillUNames = FM_StageManager.Instance.GetEquipperMoveSkillUNames,
            equipBattleSkillUNames = FM_StageManager.Instance.GetEquipperBattleSkillUNames,
            refParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam
        };

        // The arrays are sized from the live spawn list and the autosave array, so the copy loops
        // below run over exactly those lengths.
        StageSaveData stageSaveData = new StageSaveData()
        {
            curDay = (byte)FM_StageManager.Instance.DayCountOnWeek,
            allSpawnDatas = new SaveInfo_SpawnData[SpawnManager.Instance.AllCharSpawnData.Count],
            dailyRecordData = new StageDailyRecordData[StageSaveManager.Instance.AutosaveData.Length]
        };

        List<CharacterSpawnData> allSpawnData = SpawnManager.Instance.AllCharSpawnData;
        // Spawn entries are filled field by field in place without creating new elements, whereas
        // the daily records below get a new object per index.
        for (int i = 0; i < stageSaveData.allSpawnDatas.Length; i++)
        {
            stageSaveData.allSpawnDatas[i].baseUID = allSpawnData[i].UID;
            stageSaveData.allSpawnDatas[i].SkinNameForNormal = allSpawnData[i].SkinNameForNormal;
            stageSaveData.allSpawnDatas[i].attrScore = allSpawnData[i].AttrScore;
            stageSaveData.allSpawnDatas[i].spawnID = allSpawnData[i].SpawnID;
            stageSaveData.allSpawnDatas[i].facilNameToWant = allSpawnData[i].FacilNameToWant;
            stageSaveData.allSpawnDatas[i].notCalculSpawnPath = allSpawnData[i].NotCalculSpawnPath;
            stageSaveData.allSpawnDatas[i].markedQuestsUNameOnMe = allSpawnData[i].GetQuestUNamesForSavingContinueData;
            stageSaveData.allSpawnDatas[i].beAddMSEbaseDataUNames = allSpawnData[i].GetMSEbaseDataUNamesForSavingContinueData;
        }

        for (int i = 0; i < stageSaveData.dailyRecordData.Length; i++)
        {
            // Copies every field of each daily autosave into a fresh StageDailyRecordData, keeping
            // the same index order.
            stageSaveData.dailyRecordData[i] = new StageDailyRecordData()
            {
                isSaved = StageSaveManager.Instance.AutosaveData[i].isSaved,
                workerInfos = StageSaveManager.Instance.AutosaveData[i].workerInfos,
                mSkillInfos = StageSaveManager.Instance.AutosaveData[i].mSkillInfos,
                skillTileInfos = StageSaveManager.Instance.AutosaveData[i].skillTileInfos,
                bSkillInfos = StageSaveManager.Instance.AutosaveData[i].bSkillInfos,
                lockedSkillUNames = StageSaveManager.Instance.AutosaveData[i].lockedSkillUNames,
                innStatInfo = StageSaveManager.Instance.AutosaveData[i].innStatInfo,
                campStatInfo_Mou = StageSaveManager.Instance.AutosaveData[i].campStatInfo_Mou,
                campStatInfo_Sea = StageSaveManager.Instance.AutosaveData[i].campStatInfo_Sea,
                refInfoDB_UnitStats = StageSaveManager.Instance.AutosaveData[i].refInfoDB_UnitStats,
                curUnitStatsOnField = StageSaveManager.Instance.AutosaveData[i].curUnitStatsOnField,
                spawnIds_forest = StageSaveManager.Instance.AutosaveData[i].spawnIds_forest,
                spawnIds_seaside = StageSaveManager.Instance.AutosaveData[i].spawnIds_seaside,
                innEventFlags = StageSaveManager.Instance.AutosaveData[i].innEventFlags,
                specEventDrawIds = StageSaveManager.Instance.AutosaveData[i].specEventDrawIds,
                drawnReactHpnIds = StageSaveManager.Instance.AutosaveData[i].drawnReactHpnIds,
                hpnDrawIds = StageSaveManager.Instance.AutosaveData[i].hpnDrawIds,
                hpnCaseInfos = StageSaveManager.Instance.AutosaveData[i].hpnCaseInfos,
                hpnItemInfos = StageSaveManager.Instance.AutosaveData[i].hpnItemInfos,
                questDrawIds = StageSaveManager.Instance.AutosaveData[i].questDrawIds,
                questInfos = StageSaveManager.Instance.AutosaveData[i].questInfos,
                savedTime = StageSaveManager.Instance.AutosaveData[i].savedTime,
                mgInfos = StageSaveManager.Instance.AutosaveData[i].mgInfos
            };
        }

        // The three entries are written before the continue flag. If writing throws, the flag
        // stays as it was.
        ES3.Save<SaveSlotInfo>(slotInfoKey, slotInfo, filePath);
        ES3.Save<FmWeeklyRecordData>(weeklyDataKey, weeklyData, filePath);
        ES3.Save<StageSaveData>(stageDataKey, stageSaveData, filePath);
        SetContinuableFmFlag(true);
    }

    /// <summary>
    /// True only when the free-mode continue flag is set and weekly data exists for the free-mode
    /// slot. A version mismatch clears the flag and returns false, so an outdated save is offered
    /// only once.
    /// </summary>
    public static bool HasContinuableFreemode
    {
        get
        {
            string filePath = DIConstants.SaveFilePath;
            string freeModeKey = $"{DIConstants.SaveKeyPrefix_weeklyDataFM}{DIConstants.FreemodeSlotNumber:D2}";

            bool hasContinueFile = false;

            if (ES3.KeyExists(DIConstants.SaveKeyForContinueFM, filePath))
            {
                hasContinueFile = ES3.Load<bool>(DIConstants.SaveKeyForContinueFM, filePath);
            }

            bool hasContinedFmSaveData = ES3.KeyExists(freeModeKey, filePath);
            // The non-short-circuit & evaluates both values, and the version check loads the
            // weekly data only when both are true.
            if (hasContinueFile & hasContinedFmSaveData)
            {
                FmWeeklyRecordData frd = ES3.Load<FmWeeklyRecordData>(freeModeKey, filePath);
                if (frd.curVerInfo != DIConstants.CurVerInfoM_FM) // 이전 버젼의 프리모드 진행 저장 데이터면 삭제
                {
                    Debug.Log($"{frd.curVerInfo} & {DIConstants.CurVerInfoM_FM}");
                    SetContinuableFmFlag(false);
                    return false;
                }
            }

            return hasContinueFile & hasContinedFmSaveData;
        }
    }
    
    /// <summary>
    /// Lobby autosaves use slot 0. LoadGameWhenStageFailed reads that same slot back.
    /// </summary>
    public static void AutoSaveGameOnLobby()
    {
        SaveGame(0, true);
    }

    /// <summary>
    /// Writes slot info and the whole RecordDataManager for the given slot. It is refused while a
    /// free-mode stage is running.
    /// </summary>
    public static void SaveGame(int slotNumber, bool isAutosave)
    {
        if(ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Available in Free-Mode");
            return;
        }

        // Only manual saves clear the lobby's new-init flag. Autosaves leave it unchanged.
        if (!isAutosave)
        {
            RecordDataManager.Instance.SetFlagAboutNewInitForLobby(false);
        }
        string filePath = DIConstants.SaveFilePath;
        string slotInfoKey = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";

        SaveSlotInfo slotInfo = new SaveSlotInfo()
        {
            curWeek = RecordDataManager.Instance.RecordData.CurStageNum,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss")
        };
        ES3.Save<SaveSlotInfo>(slotInfoKey, slotInfo, filePath);
        ES3.Save<RecordDataManager>(mainDataKey, RecordDataManager.Instance, filePath);
    }
    
    /// <summary>
    /// 스테이지 지속 세이브를 세팅한다
    /// </summary>
    /// <param name="value"></param>
    /// <returns>세이브 성공여부</returns>
    public static bool SetContinuableStageFlag(bool value)
    {
        string filePath = DIConstants.SaveFilePath;
        string useKey = DIConstants.SaveKeyForContinueStage ?? "";
        try
        {
            ES3.Save<bool>(useKey, value, filePath);
        }
        catch(Exception)
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Story-mode counterpart of SaveGameForFreeMode. It saves slot info, the full
    /// RecordDataManager and stage data into the stage-only slot, then sets the continue flag. Here
    /// the daily records come from RecordDataManager, not StageSaveManager. It does nothing in free
    /// mode.
    /// </summary>
    public static void SaveGameForStage()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return;
        }

        string filePath = DIConstants.SaveFilePath;
        string slotInfoKey = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string stageDataKey = $"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}";

        SaveSlotInfo slotInfo = new SaveSlotInfo()
        {
            curWeek = RecordDataManager.Instance.RecordData.CurStageNum,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss")
        };

        StageSaveData stageSaveData = new StageSaveData()
        {
            curDay = (byte)StageManager.Instance.DayCount,
            allSpawnDatas = new SaveInfo_SpawnData[SpawnManager.Instance.AllCharSpawnData.Count],
            dailyRecordData = new StageDailyRecordData[RecordDataManager.Instance.AutosaveData.Length]
        };
        
        List<CharacterSpawnData> allSpawnData = SpawnManager.Instance.AllCharSpawnData;
        for (int i = 0; i < stageSaveData.allSpawnDatas.Length; i++)
        {
            stageSaveData.allSpawnDatas[i].baseUID = allSpawnData[i].UID;
            stageSaveData.allSpawnDatas[i].SkinNameForNormal = allSpawnData[i].SkinNameForNormal;
            stageSaveData.allSpawnDatas[i].attrScore = allSpawnData[i].AttrScore;
            stageSaveData.allSpawnDatas[i].spawnID = allSpawnData[i].SpawnID;
            stageSaveData.allSpawnDatas[i].facilNameToWant = allSpawnData[i].FacilNameToWant;
            stageSaveData.allSpawnDatas[i].notCalculSpawnPath = allSpawnData[i].NotCalculSpawnPath;
            stageSaveData.allSpawnDatas[i].markedQuestsUNameOnMe = allSpawnData[i].GetQuestUNamesForSavingContinueData;
            stageSaveData.allSpawnDatas[i].beAddMSEbaseDataUNames = allSpawnData[i].GetMSEbaseDataUNamesForSavingContinueData;
        }

        for(int i = 0; i < stageSaveData.dailyRecordData.Length; i++)
        {
            stageSaveData.dailyRecordData[i] = new StageDailyRecordData()
            {
                isSaved = RecordDataManager.Instance.AutosaveData[i].isSaved,
                workerInfos = RecordDataManager.Instance.AutosaveData[i].workerInfos,
                mSkillInfos = RecordDataManager.Instance.AutosaveData[i].mSkillInfos,
                skillTileInfos = RecordDataManager.Instance.AutosaveData[i].skillTileInfos,
                bSkillInfos = RecordDataManager.Instance.AutosaveData[i].bSkillInfos,
                lockedSkillUNames = RecordDataManager.Instance.AutosaveData[i].lockedSkillUNames,
                innStatInfo = RecordDataManager.Instance.AutosaveData[i].innStatInfo,
                campStatInfo_Mou = RecordDataManager.Instance.AutosaveData[i].campStatInfo_Mou,
                campStatInfo_Sea = RecordDataManager.Instance.AutosaveData[i].campStatInfo_Sea,
                refInfoDB_UnitStats = RecordDataManager.Instance.AutosaveData[i].refInfoDB_UnitStats,
                curUnitStatsOnField = RecordDataManager.Instance.AutosaveData[i].curUnitStatsOnField,
                spawnIds_forest = RecordDataManager.Instance.AutosaveData[i].spawnIds_forest,
                spawnIds_seaside = RecordDataManager.Instance.AutosaveData[i].spawnIds_seaside,
                innEventFlags = RecordDataManager.Instance.AutosaveData[i].innEventFlags,
                specEventDrawIds = RecordDataManager.Instance.AutosaveData[i].specEventDrawIds,
                drawnReactHpnIds = RecordDataManager.Instance.AutosaveData[i].drawnReactHpnIds,
                hpnDrawIds = RecordDataManager.Instance.AutosaveData[i].hpnDrawIds,
                hpnCaseInfos = RecordDataManager.Instance.AutosaveData[i].hpnCaseInfos,
                hpnItemInfos = RecordDataManager.Instance.AutosaveData[i].hpnItemInfos,
                questDrawIds = RecordDataManager.Instance.AutosaveData[i].questDrawIds,
                questInfos = RecordDataManager.Instance.AutosaveData[i].questInfos,
                savedTime = RecordDataManager.Instance.AutosaveData[i].savedTime,
                mgInfos = RecordDataManager.Instance.AutosaveData[i].mgInfos
            };
        }

        ES3.Save<SaveSlotInfo>(slotInfoKey, slotInfo, filePath);
        ES3.Save<RecordDataManager>(mainDataKey, RecordDataManager.Instance, filePath);
        ES3.Save<StageSaveData>(stageDataKey, stageSaveData, filePath);
        // The flag is set last, after all three entries are written, so it is set only if every
        // write succeeded.
        SetContinuableStageFlag(true);
    }

    /// <summary>
    /// Saves a finished chapter so that it can be started again from this slot. isInterimClear
    /// marks the slot, and LoadGame and CheckCanLoadDataForEA act on that mark.
    /// </summary>
    public static void SaveDataAtEpilogue(int slotNumber)
    {
        string filePath = DIConstants.SaveFilePath;
        string slotInfoKey = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";

        // The clear-data flag is turned on before RecordDataManager is saved below, so the saved
        // record carries it.
        RecordDataManager.Instance.TurnOnFlagForMarkingSaveClearData();

        // The stage number has already moved past the finished episode, so 1 is subtracted to name
        // the one just cleared.
        int episodeNum = RecordDataManager.Instance.RecordData.CurStageNum - 1;
        string title = TableDataManager.Instance.FindWeekInitData(episodeNum, true).strTitle;

        SaveSlotInfo slotInfo = new SaveSlotInfo()
        {
            curWeek = episodeNum,
            curWeekTitleKey = title,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"),
            isInterimClear = true
        };
        ES3.Save<SaveSlotInfo>(slotInfoKey, slotInfo, filePath);
        ES3.Save<RecordDataManager>(mainDataKey, RecordDataManager.Instance, filePath);
    }
    
    /// <summary>
    /// True only when the stage continue flag is set and main data exists in the stage-only slot. A
    /// saved record with a different version string clears the flag and returns false.
    /// </summary>
    public static bool HasContinuableStage
    {
        get
        {
            string filePath = DIConstants.SaveFilePath;
            string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
            string stageDataKey = $"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}";

            bool hasContinueFile = false;
        
            if (ES3.KeyExists(DIConstants.SaveKeyForContinueStage, filePath))
            {
                hasContinueFile = ES3.Load<bool>(DIConstants.SaveKeyForContinueStage, filePath);
            }
        
            bool hasContinedMainDataKey = ES3.KeyExists(mainDataKey, filePath);
            if (hasContinueFile & hasContinedMainDataKey)
            {
                RecordDataManager rdm = ES3.Load<RecordDataManager>(mainDataKey, filePath);
                if (rdm.RecordData.curVerInfo != DIConstants.CurVerInfoM)  // 이전 버젼의 스테이지 지속 데이터면 실패 처리
                {
                    SetContinuableStageFlag(false);
                    return false;
                }
            }

            return hasContinueFile & hasContinedMainDataKey;
        }
    }
    
    /// <summary>
    /// A new game is allowed when there is no save file, or when no key in it contains the
    /// main-data prefix. Slot info or flags alone do not block it.
    /// </summary>
    public static bool IsReadyToPlayNewGame
    {
        get
        {
            if (!ES3.FileExists(DIConstants.SaveFilePath))
            {
                return true;
            }

            string[] keys = ES3.GetKeys(DIConstants.SaveFilePath);
            // Contains matches the prefix anywhere in a key, so every main-data slot number
            // counts.
            if (!Array.Exists(keys, x => x.Contains(DIConstants.SaveKeyPrefix_mainData)))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Restores the lobby autosave in slot 0. That slot holds the state saved before the stage
    /// began.
    /// </summary>
    public static void LoadGameWhenStageFailed()
    {
        LoadGame(0);
    }

    /// <summary>
    /// 모든 슬롯에 대해, saveLoading 팝업 이벤트에서 LoadDataForLoading 된 데이터 로드 (슬롯1이 아니어도 됨)
    /// </summary>
    /// <param name="slotNumber"></param>
    public static void LoadGame(int slotNumber)
    {
        // Clearing the continue flag first means a later HasContinuableStage check returns false
        // even if this load stops early.
        SetContinuableStageFlag(false);
        
        string filePath = DIConstants.SaveFilePath;
        string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";

        // A missing key only logs and returns, and the current RecordDataManager is left
        // untouched.
        if (!ES3.KeyExists(mainDataKey, filePath))
        {
            UnityEngine.Debug.Log("ERROR - NOT VALID SAVEKEY");
            return;
        }
        
        RecordDataManager rdm = ES3.Load<RecordDataManager>(mainDataKey, filePath);

        // The loaded copy is handed to the live singleton rather than replacing it.
        RecordDataManager.Instance.InitLoadGame(rdm);
        // For a chapter-clear save, the next theme is set up right away, so play resumes at the
        // following theme.
        if (IsInterimClearData(slotNumber))
        {
            RecordDataManager.Instance.SetNextThemeInfoAtMonthlyReview();
        }
    }
    /// <summary>
    /// Loads the main data of the stage-only slot for continuing a stage. Both main and stage keys
    /// must exist, or it returns false without loading. Only the main data is applied here.
    /// </summary>
    public static bool LoadMainDataForContinueGame()
    {
        string filePath = DIConstants.SaveFilePath;
        string mainDataKey = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string stageDataKey = $"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}";

        if (!ES3.KeyExists(mainDataKey, filePath) || !ES3.KeyExists(stageDataKey, filePath))
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY");
            return false;
        }
        
        RecordDataManager rdm = ES3.Load<RecordDataManager>(mainDataKey, filePath);
        RecordDataManager.Instance.InitLoadGame(rdm);
        return true;
    }

    /// <summary>
    /// EA빌드 밸런스 데이터 불러오기 단원 완료 체크
    /// </summary>
    /// <param name="slotNumber"></param>
    public static bool CheckCanLoadDataForEA(int slotNumber)
    {
        SaveSlotInfo slotInfo = ES3.Load<SaveSlotInfo>($"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}", DIConstants.SaveFilePath);
        bool isInterimData = CommonMethods.IsInterimClearData(slotNumber);

        if (!isInterimData) { return true; }

        // Four weeks make one theme, rounded up. For example, curWeek 8 gives theme 2 and curWeek
        // 9 gives theme 3.
        int clearThemeNum = Math.DivRem(slotInfo.curWeek, 4, out int remainder);
        clearThemeNum = (remainder == 0) ? clearThemeNum : clearThemeNum + 1;

        Debug.Log($"[{clearThemeNum < (int)DIConstants.CurDoneChap}] clearThemeNum({clearThemeNum}) < curDoneChap({(int)DIConstants.CurDoneChap})");
        return clearThemeNum < (int)DIConstants.CurDoneChap;
    }

    /// <summary>
    /// 테마 클리어 후 다시 시작가능해진 데이터
    /// </summary>
    /// <param name="slotNumber"></param>
    /// <returns></returns>
    public static bool IsInterimClearData(int slotNumber)
    {
        SaveSlotInfo slotInfo = ES3.Load<SaveSlotInfo>($"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}", DIConstants.SaveFilePath);
        return slotInfo.isInterimClear;
    }
}

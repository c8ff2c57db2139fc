/*
 * Counts battles per camp (mountain and seaside) and keeps a tick equal to their sum. When that
 * sum reaches MAX_NUMBER, it saves the counts as the previous ones, zeroes everything, and
 * registers one regular rumor happening per camp, choosing each by that camp's count. Listeners
 * get the counts as "mountain, separator, seaside" text after init, after each counted battle and
 * on UpdateUI.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// If sum of counts of two camp battle reached to 3, Register Rumors for next stage.
/// </summary>
public class RumorEventController : CountEventController
{
    int _btCount_Sea;
    int _btCount_Mou;

    int _prevBtCount_Sea;
    int _prevBtCount_Mou;

    public override int MAX_NUMBER => 3;

    public int BtCount_SEA => _btCount_Sea;
    public int BtCount_MOU => _btCount_Mou;

    public int PrevBtCount_SEA => _prevBtCount_Sea;
    public int PrevBtCount_MOU => _prevBtCount_Mou;

    /// <summary>
    /// Mountain comes first: mountain 2 and seaside 1 give 2, the separator, then 1.
    /// </summary>
    public string BtCounts => $"{_btCount_Mou}{DIConstants.SeparatorChar}{_btCount_Sea}";
    public string PrevBtCounts => $"{_prevBtCount_Mou}{DIConstants.SeparatorChar}{_prevBtCount_Sea}";

    #region Init
    public void Init(int btCountMou, int btCountSea, int intDiff)
    {
        this._difficulty = (DifficultyType)intDiff;
        this._btCount_Mou = btCountMou;
        this._btCount_Sea = btCountSea;
        // The tick is the sum of both camps, so the threshold check counts battles of either camp
        // together.
        this._tickCount = btCountMou + btCountSea;
        if (onCountChanged != null)
        {
            onCountChanged(BtCounts);
        }
    }
    public void InitOnQuickLoad(int btCountMou, int btCountSea)
    {
        _btCount_Mou = btCountMou;
        _btCount_Sea = btCountSea;
        this._tickCount = btCountMou + btCountSea;
        if (onCountChanged != null)
        {
            onCountChanged(BtCounts);
        }
    }
    #endregion

    #region Count
    public void CountBattleAndCheckForOccurDoubtRumorPenalty(CampType camp)
    {
        // In story mode, battles on the last turn are ignored entirely: counts, tick and the UI
        // callback are all skipped.
        if(!StageView.Instance.IsFreeMode && StageManager.Instance.IsLastTurn)
        {
            Debug.Log("Pass Count Battle At Last Turn On Storymode");
            return;
        }

        switch (camp)
        {
            case CampType.SEASIDE:
                _btCount_Sea++;
                break;
            case CampType.MOUNTAIN:
                _btCount_Mou++;
                break;
            default:
                // Any other camp returns without ticking or notifying listeners.
                return;
        }

        this._tickCount++;

        // Example: mountain 2, seaside 0, then a seaside battle makes the tick 3; the snapshot
        // holds 2 and 1, the counts reset to 0, and the M column 2 and S column 1 rumors are
        // registered.
        if (this._tickCount >= MAX_NUMBER)
        {
            // UI Slider is Right Bound
            if (onCountReachedToMax != null)
                onCountReachedToMax();

            // Save PrevRumor
            _prevBtCount_Mou = _btCount_Mou;
            _prevBtCount_Sea = _btCount_Sea;
            
            // Occur Rumor
            int register_btMou = this._btCount_Mou;
            // Copies are taken before the clear below, which zeroes the fields.
            int register_btSea = this._btCount_Sea;

            // Clear Count
            this._tickCount = 0;
            this._btCount_Sea = 0;
            this._btCount_Mou = 0;

            RegisterRumorRegularOnNextTurn(register_btMou, register_btSea);
        }

        // This also fires after a reset, so the battle that triggers a rumor shows zeroed counts.
        if (onCountChanged != null)
        {
            onCountChanged(BtCounts);
        }
    }

    public void ResetTickCountAndUpdateUI()
    {
    }

    public override void UpdateUI()
    {
        if (onCountChanged != null)
            onCountChanged(BtCounts);
    }
    #endregion  

    public void ResetAll()
    {
        // Only the listeners are dropped; the counts and the previous counts are kept.
        onCountChanged = null;
        onCountReachedToMax = null;
    }

    // Note : Rumor Case should Pushed to Judgement Table with ByAnyHpn Case
    void RegisterRumorRegularOnNextTurn(int btMou, int btSea)
    {
        // Last Turn + 1
        int nextTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

        // Rows are picked by week and columns by that camp's battle count; column 0 is used when
        // the camp fought no battles.
        string[,] weakCase_Sea =
        {
            {"", "hpn_rumorS_01W", "hpn_rumorS_02W", "hpn_rumorS_03W" },
            {"", "hpn_rumorS_01S", "hpn_rumorS_02S", "hpn_rumorS_03S" },
        };

        string[,] weakCase_Mou =
        {
            {"", "hpn_rumorM_01W", "hpn_rumorM_02W", "hpn_rumorM_03W" },
            {"", "hpn_rumorM_01S", "hpn_rumorM_02S", "hpn_rumorM_03S" },
        };

        // Free mode always uses row 1; story mode uses row 0 while CurThemeNum is below 2, and row
        // 1 otherwise.
        int week = StageView.Instance.IsFreeMode ? 1 : ((RecordDataManager.Instance.CurThemeNum < 2) ? 0 : 1);

        // A count of 3 is a valid column; larger values are logged and wrapped modulo 3, so 4
        // becomes 1.
        if (btSea > 3 || btMou > 3)
        {
            Debug.Log($"###[CountEvent] (BattleCount) Rumor Error? / (Cur) M{btMou:D2}-S{btSea:D2}");
            btSea %= 3;
            btMou %= 3;
        }

        // Each camp registers exactly one entry, both for turn nextTurn + 1.
        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable(weakCase_Sea[week, btSea], nextTurn + 1);
        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable(weakCase_Mou[week, btMou], nextTurn + 1);

    }

}

/*
 * Counts deaths of non-NPC adventurers in the seaside and mountain camps toward a regular
 * black-market event, and the shared tick count is the sum of both camps' deaths. When the tick
 * reaches MAX_NUMBER, the controller fires the max callback, copies the per-camp counts into the
 * previous-count fields, queues the event for the next turn and zeroes every count. From
 * MIN_NUMBER ticks the player can start the event manually through TryToOccurBlackMarketRegular,
 * which also copies and zeroes the counts. Count changes reach listeners as a string through
 * onCountChanged.
 */
using UnityEngine;

public class BlackMarketEventController : CountEventController
{
    private int _deadAdvsCount_sea;
    private int _deadAdvsCount_mou;
    private int _prevDeadAdvsCount_sea;
    private int _prevDeadAdvsCount_mou;

    public override int MAX_NUMBER => 10;
    public override int MIN_NUMBER => 3;
    public int DeadAdvsCount_Sea => _deadAdvsCount_sea;
    public int DeadAdvsCount_Mou => _deadAdvsCount_mou;
    public int PrevDeadAdvsCount_SEA => _prevDeadAdvsCount_sea;
    public int PrevDeadAdvsCount_MOU => _prevDeadAdvsCount_mou;
    public string nPercent
    {
        get
        {
            // The text is the raw tick count, not a percentage: seven counted deaths give "7".
            return _tickCount.ToString();
        }
    }

    public void Init(int deadCountMou, int deadCountSea, int intDiff)
    {
        _difficulty = (DifficultyType)intDiff;
        _deadAdvsCount_mou = deadCountMou;
        _deadAdvsCount_sea = deadCountSea;
        // Example: 2 mountain deaths plus 3 seaside deaths start the tick at 5.
        _tickCount = deadCountMou + deadCountSea;

        if (onCountChanged != null)
        {
            onCountChanged(nPercent);
        }
    }

    public void InitOnQuickLoad(int savedTickCount, int deathCountMou, int deathCountSea)
    {
        // The saved tick is restored as it was, not rebuilt from the camp counts, so the two can
        // differ after a quick load.
        _tickCount = savedTickCount;
        _deadAdvsCount_mou = deathCountMou;
        _deadAdvsCount_sea = deathCountSea;

        if (onCountChanged != null)
        {
            onCountChanged(nPercent);
        }
    }

    public void CountDeath(CharacterForBattle dead)
    {
        // NPCs, and characters of any camp other than seaside or mountain, leave every count
        // unchanged and fire no callback.
        if (dead.IsNPC) return;
        
        if (dead.Camp == CampType.SEASIDE) _deadAdvsCount_sea++;
        else if(dead.Camp == CampType.MOUNTAIN) _deadAdvsCount_mou++;
        else return;

        _tickCount++;
        Debug.Log($"###[CountEvent] (DeathCount) BM-{_deadAdvsCount_mou}/{_deadAdvsCount_sea} ({_tickCount})");

        // Example: at 9 ticks a tenth death reaches MAX_NUMBER 10, so the max callback runs before
        // the counts are reset.
        if (_tickCount >= MAX_NUMBER)
        {
            if (onCountReachedToMax != null) onCountReachedToMax();
            
            // 이벤트 종료 시 카운트부터 초기화
            _prevDeadAdvsCount_mou = _deadAdvsCount_mou;
            _prevDeadAdvsCount_sea = _deadAdvsCount_sea;
            // The previous counts are copied first because this call logs them. The event is
            // queued for the current turn plus one.
            RegisterBlackMarketRegularOnNextTurn();
            _tickCount = 0;
            _deadAdvsCount_sea = 0;
            _deadAdvsCount_mou = 0;
        }

        // After a reset this reports "0", because it runs after the counts are zeroed.
        if (onCountChanged != null) onCountChanged(nPercent);
    }

    public override void UpdateUI()
    {
        if (onCountChanged != null) onCountChanged(nPercent);
    }

    public void ResetAll()
    {
        // Only the subscribers are dropped; the counts keep their values.
        onCountChanged = null;
        onCountReachedToMax = null;
    }



    private void RegisterBlackMarketRegularOnNextTurn()
    {
        Debug.Log($"OccurBlackMarket - 산 사망자 {_prevDeadAdvsCount_mou} / 바다 사망자 {_prevDeadAdvsCount_sea}");
        int curTurn = StageView.Instance.IsFreeMode ?
                            FM_StageManager.Instance.TurnCountOnWeek :
                            StageManager.Instance.TurnCount;
        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable("hpn_reg_blackMarket", curTurn + 1);
    }
    public bool TryToOccurBlackMarketRegular()
    {
        // Example: with MIN_NUMBER 3, a tick of 2 returns false and changes nothing.
        if (!CanOccurBlackMarketRegByManual) return false;
        
        _prevDeadAdvsCount_mou = _deadAdvsCount_mou;
        _prevDeadAdvsCount_sea = _deadAdvsCount_sea;
        bool result = HappeningCaseManager.Instance.DirectCreateRegularHpn("hpn_reg_blackMarket");
        // The counts are zeroed whether or not creation succeeded, and no change callback is
        // raised here.
        _deadAdvsCount_mou = 0;
        _deadAdvsCount_sea = 0;
        _tickCount = 0;
        return result;
    }

    // <ui>
    public string DescInfo => string.Format(Localization.Get("STRSYS_UI_REGULAR_BLACKMARKET", true), MIN_NUMBER, MAX_NUMBER);
    public bool CanOccurBlackMarketRegByManual => _tickCount >= MIN_NUMBER;
}

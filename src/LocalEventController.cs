/*
 * Tracks whether the regular local event may occur again by storing, in the inherited _tickCount,
 * the week in free mode or the stage number in story mode at which it last fired.
 * CanOccurLocalEvent compares that value with the current week or theme.
 * TryToOccurLocalEventRegular fires the event and keeps the prior count in _refCountForInit, so
 * ResetParamForLocalEveltRegular can roll it back. Each state change pushes CurValueForInfo to
 * onCountChanged listeners.
 */
using UnityEngine;

public class LocalEventController : CountEventController {
    private int _refCountForInit;
    public int RefCountForInit { get { return _refCountForInit; } }

    public int CurUseWeekCount { get { return _tickCount; } }


    public void Init(int useWeekCount, int intDiff) {
        _difficulty = (DifficultyType)intDiff;
        _tickCount = useWeekCount;

        _refCountForInit = 0;

        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public void InitOnQuickLoad(int refCountForInit, int savedUseWeekCount) {
        _tickCount = savedUseWeekCount;
        _refCountForInit = refCountForInit;

        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public override void UpdateUI() {
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public bool TryToOccurLocalEventRegular() {
        if (!CanOccurLocalEvent)
            return false;

        // Saves the old count first so a rollback can restore it; the count is then updated before
        // the event is created, whether or not creation succeeds.
        _refCountForInit = _tickCount;
        _tickCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurWeek : RecordDataManager.Instance.CurStageNum;

        bool success = HappeningCaseManager.Instance.DirectCreateRegularHpn("hpn_reg_volunteer");

        if (onCountChanged != null) onCountChanged(CurValueForInfo);
        return success;
    }

    public void ResetParamForLocalEveltRegular() {
        _tickCount = _refCountForInit;
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public bool CanOccurLocalEvent {
        get {
            bool isFirstLocalThisWeek;
            if (StageView.Instance.IsFreeMode) {
                // Example: if the event last fired in week 3, this is false while CurWeek is 3 and
                // true from week 4 on.
                isFirstLocalThisWeek = _tickCount < FM_StageManager.Instance.CurWeek;
            }
            else {
                int curTheme = RecordDataManager.Instance.CurThemeNum;
                // Each theme spans four weeks: theme 2 gives weeks 5 to 8, so a stored count of 6
                // blocks the event while 4 or 9 allows it.
                int firstLocalWeek = (curTheme * 4) - 3;
                int lastLocalWeek = firstLocalWeek + 3;
                if (_tickCount >= firstLocalWeek && _tickCount <= lastLocalWeek)
                    isFirstLocalThisWeek = false;
                else
                    isFirstLocalThisWeek = true;
            }

            if (!isFirstLocalThisWeek) return false;

            return true;
        }
    }

    public string CurValueForInfo {
        get {
            if (!CanOccurLocalEvent) return Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED");
            return "";
        }
    }

    public string DescInfo {
        get { return Localization.Get(StageView.Instance.IsFreeMode ? "STRSYS_UI_REGULAR_LOCALEVENT_FM" : "STRSYS_UI_REGULAR_LOCALEVENT_STORY"); }
    }

}

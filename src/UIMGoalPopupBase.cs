/*
 * Fills the monthly-goal popup header. It initialises the goal group, sets the month and week
 * labels, and passes the current income, the income target and the tuple's second value to the
 * income slider. In free mode everything is read from the free-mode stage manager and its theme.
 * Otherwise the values come from the saved record, except the current gold, which comes from the
 * live stage while the stage view is showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIMGoalPopupBase : MonoBehaviour
{
    [SerializeField] private UIMGoalGroup _uIMGoalGroup;
    [SerializeField] private UIMonthIncomeSlider _incomeSlider;
    [SerializeField] private UILabel _label_CurMonth;
    [SerializeField] private UILabel _label_CurWeek;

    public void Init()
    {
        _uIMGoalGroup.Init();

        int _curTodayIncome;
        int _requiredIncome;
        int _requiredRank;

        if (IsFreeMode)
        {
            _curTodayIncome = InnManagerOnStage.Instance.FM_curGoldSum;
            // MonthlyIncomeGoals supplies the target income as Item1 and, as Item2, the value
            // passed on as the required rank.
            _requiredIncome = FM_StageManager.Instance.CurFmThemeInfo.MonthlyIncomeGoals.Item1;
            _requiredRank = FM_StageManager.Instance.CurFmThemeInfo.MonthlyIncomeGoals.Item2;
            _label_CurMonth.text = FM_StageManager.Instance.CurFmThemeInfo.L10N_MonthName;
            // The week number is inserted into the localized week-count format string.
            _label_CurWeek.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), FM_StageManager.Instance.CurWeek);
        }
        else
        {
            // On the stage view the gold of the running stage is used; in other views the saved
            // record's gold is used.
            _curTodayIncome = ViewLoader.Instance.CurrentViewType == ViewType.StageView ? InnManagerOnStage.Instance.CurGold : RecordDataManager.Instance.RecordData.gold;
            _requiredIncome = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
            _requiredRank = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;
            _label_CurMonth.text = RecordDataManager.Instance.CurThemeInfo.L10N_MonthName;
            _label_CurWeek.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), RecordDataManager.Instance.CurWeekNum);
        }
        _incomeSlider.SetSliderInfo(_curTodayIncome, _requiredIncome, _requiredRank);
    }

    /// <summary>
    /// Same view-based mode check as the other monthly-goal components.
    /// </summary>
    private bool IsFreeMode
    {
        get
        {
            switch (ViewLoader.Instance.CurrentViewType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    return true;
                case ViewType.InnLobbyView:
                case ViewType.MonthlyResultView:
                default:
                    return false;

            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Quick load panel of the game over and result popups: one slot per day of the stage's
/// autosave. A saved day up to today can be loaded; clicking it reloads the stage at that day.
/// </summary>
public class UIQuickLoad : MonoBehaviour
{
    [SerializeField] private UIButton[] _slotButtons;
    [SerializeField] private UILabel[] _slotLabels;

    /// <summary>
    /// Wires each slot to its day: slot 0 is day 1, which QuickLoadStage takes as day index 0.
    /// </summary>
    public void GetSPList()
    {
        for (int i = 0; i < _slotButtons.Length; i++)
        {
            int dayIndex = i;
            EventDelegate.Set(_slotButtons[i].onClick, () => StageView.Instance.QuickLoadStage(dayIndex));
        }
    }

    public void InitQuickLoadSlots()
    {
        StageDailyRecordData[] saves = RecordDataManager.Instance.AutosaveData;
        int today = StageManager.Instance.DayCount;

        for (int i = 0; i < _slotButtons.Length && i < _slotLabels.Length; i++)
        {
            int dayCount = i + 1;
            bool isSaved = saves != null && i < saves.Length && saves[i].isSaved;

            _slotButtons[i].isEnabled = isSaved && dayCount <= today;
            _slotLabels[i].text = isSaved
                ? $"{dayCount} ({saves[i].savedTime:HH:mm})"
                : dayCount.ToString();
        }
    }
}

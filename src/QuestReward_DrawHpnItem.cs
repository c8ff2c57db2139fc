/*
 * Adds a happening case named by _value01 to the drawn table, timed one turn after the current
 * turn.
 */
using UnityEngine;

public class QuestReward_DrawHpnItem : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        string drawHpnItemUName = ConvertLowDataToValue(_value01).Item1;
        int remainTurn = CurTurn + 1;

        // A null name leaves the reward Ready, so a later call can try again.
        if (drawHpnItemUName == null) return; // ERROR

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(drawHpnItemUName, remainTurn);

        _state = QuestRewardState.Done;
    }

}

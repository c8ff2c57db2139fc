/*
 * Adds a converted integer from _value01 to the doubt value of the reward's target camp and marks
 * the reward Done.
 */
using UnityEngine;

public class QuestReward_DoubtValue : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        int doubtVarible = int.Parse(ConvertLowDataToValue(_value01).Item1);

        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(doubtVarible, _targetCamp);

        _state = QuestRewardState.Done;
    }
}

/*
 * Adds a converted integer from _value01 to the fame of the reward's target camp and marks the
 * reward Done.
 */
using UnityEngine;

public class QuestReward_Fame : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        int fameVarible = int.Parse(ConvertLowDataToValue(_value01).Item1);

        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(fameVarible, _targetCamp);

        _state = QuestRewardState.Done;
    }
}

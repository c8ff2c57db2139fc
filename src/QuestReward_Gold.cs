/*
 * While the reward is still ready, parses the converted first value as a gold count, adds it to
 * the inn and marks the reward done.
 */
using UnityEngine;

public class QuestReward_Gold : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        int goldCnt = int.Parse(ConvertLowDataToValue(_value01).Item1);
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(goldCnt, CampType.INN, true);

        _state = QuestRewardState.Done;
    }
}

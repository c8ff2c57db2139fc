/*
 * Restores portal durability by a converted integer from _value01, always passed as healing, and
 * marks the reward Done.
 */
using UnityEngine;

public class QuestReward_Durability : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        int durabilityVarible = int.Parse(ConvertLowDataToValue(_value01).Item1);
        bool isHeal = true;

        InnManagerOnStage.Instance.AddPortalHP(durabilityVarible, isHeal);

        _state = QuestRewardState.Done;
    }
}

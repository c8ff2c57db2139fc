/*
 * While the reward is still ready, marks it done and shows the game-over popup for the failed
 * quest; later calls do nothing.
 */
using UnityEngine;

public class QuestReward_GameOver : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        _state = QuestRewardState.Done;

        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - QuestReward GameOver");
        GameOverPopup.Instance.ShowWhenQuestFails(_refQuest);
    }
}

/*
 * Adds ability experience to the inn: one of three abilities or all three, chosen by the reward
 * type. The amount comes from _value01 after the "(s)" conversion and must parse as an integer,
 * otherwise int.Parse throws.
 */
using UnityEngine;

public class QuestReward_Abil : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        int expUpAmount = int.Parse(ConvertLowDataToValue(_value01).Item1);

        switch(_qRewardType)
        {
            // Indexes 0, 1 and 2 stand for the OPER, SERV and FOOD abilities. ABIL_ALL gives the
            // full amount to each, so 10 becomes 30 in total.
            case QuestRewardType.ABIL_OPER:
                {
                    InnManagerOnStage.Instance.AddAbilityEXP(0, expUpAmount);
                    break;
                }
            case QuestRewardType.ABIL_SERV:
                {
                    InnManagerOnStage.Instance.AddAbilityEXP(1, expUpAmount);
                    break;
                }
            case QuestRewardType.ABIL_FOOD:
                {
                    InnManagerOnStage.Instance.AddAbilityEXP(2, expUpAmount);
                    break;
                }
            case QuestRewardType.ABIL_ALL:
                {
                    InnManagerOnStage.Instance.AddAbilityEXP(0, expUpAmount);
                    InnManagerOnStage.Instance.AddAbilityEXP(1, expUpAmount);
                    InnManagerOnStage.Instance.AddAbilityEXP(2, expUpAmount);
                    break;
                }
        }

        // Reward types not listed above add nothing but are still marked Done.
        _state = QuestRewardState.Done;
    }
}

/*
 * Builds a token reward from table data. It chooses the target camp from the reward type and works
 * out the token amount once at init; executing then adds those tokens only while the reward is
 * still ready.
 */
using UnityEngine;

public class QuestReward_Tokens : QuestReward
{
    public override QuestReward Init(QuestRewardData baseData, Quest refQuest)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _qRewardType = baseData.qRewardType;
        _value01 = baseData.value01;
        _value02 = baseData.value02;
        _iconName = baseData.icon;
        _descForToolTip = baseData.descForToolTip;

        _state = QuestRewardState.Ready;
        _refQuest = refQuest;

        // Mountain and sea tokens target their own camp; TOKEN_FM and any other type use
        // ALL_OnlyForSpawn.
        switch (_qRewardType)
        {
            case QuestRewardType.TOKEN_MOU:
                _targetCamp = CampType.MOUNTAIN;
                break;
            case QuestRewardType.TOKEN_SEA:
                _targetCamp = CampType.SEASIDE;
                break;
            case QuestRewardType.TOKEN_FM:
            default:
                _targetCamp = CampType.ALL_OnlyForSpawn;
                break;
        }

        SetRewardValue();

        return this;
    }

    private void SetRewardValue()
    {
        // Free-mode tokens hold one amount per difficulty, joined by the separator. Outside free
        // mode the method returns and leaves _resultParam as it was.
        if (_qRewardType == QuestRewardType.TOKEN_FM)
        {
            if (StageView.Instance.IsFreeMode == false)
            {
                Debug.Log("Only Avaiable On Freemode");
                return;
            }

            string[] divideValue = _value01.Split(DIConstants.SeparatorChar);
            if (divideValue.Length > 1)
            {
                // With parts 10, 20 and 30, NORMAL reads 20 and an unlisted difficulty falls back
                // to the first part.
                switch (FM_StageManager.Instance.Difficulty)
                {
                    case DifficultyType.EASY:
                        int.TryParse(divideValue[0], out _resultParam);
                        break;
                    case DifficultyType.NORMAL:
                        int.TryParse(divideValue[1], out _resultParam);
                        break;
                    case DifficultyType.HARD:
                        int.TryParse(divideValue[2], out _resultParam);
                        break;
                    default:
                        int.TryParse(divideValue[0], out _resultParam);
                        break;
                }
            }
            else
            {
                int.TryParse(divideValue[0], out _resultParam);
            }
        }
        else
        {
            // A value that does not parse sets _resultParam to 0.
            int.TryParse(_value01, out _resultParam);
        }
    }

    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(_resultParam, _targetCamp);

        _state = QuestRewardState.Done;
    }
}

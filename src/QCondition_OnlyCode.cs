/*
 * Has no generic rule. Progress checks return the quest's current state, except for the quest
 * named "goal_t05s01_4", which fails once one of the listed happening outcomes is seen.
 * JudgeResult turns a pending state into SUCCESS.
 */
using UnityEngine;

public class QCondition_OnlyCode : QuestCondition
{
    public override string RefProgressInfo
    {
        get
        {
            return base.RefProgressInfo;
        }
    }

    /// <summary>
    /// Reset by both Init overloads and not restored from the save record.
    /// </summary>
    int _checkCount;
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _checkCount = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        _checkCount = 0;
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        QuestDoneType outType = _refQuest.QDoneType;
        if (_refQuest.UName == "goal_t05s01_4")
        {
            // extraStrParam identifies the happening; both the item name and whether result B
            // occurred are looked up from it.
            string hpnCase = HappeningCaseManager.Instance.FindCopedItemName(extraStrParam, true);
            bool isGoodCase = HappeningCaseManager.Instance.IsOccurResultB(extraStrParam, true);
            if (hpnCase == "hpnS_t05w1_choteh2_choice2")
            {
                _checkCount++;
            }
            else if (hpnCase == "hpnS_t05w1_choteh3_choice2")
            {
                // For this happening, only an outcome with result B counts.
                if (isGoodCase)
                {
                    _checkCount++;
                }
            }
            if (_checkCount > 0)
            {
                return QuestDoneType.FAILED;
            }
            return outType;
        }

        return outType;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.SUCCESS;
        }
        return curDoneType;
    }
}

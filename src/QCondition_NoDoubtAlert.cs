/*
 * Fails the quest once either camp's doubt reaches its maximum during a progress check;
 * JudgeResult turns a pending state into SUCCESS.
 */
using UnityEngine;

public class QCondition_NoDoubtAlert : QuestCondition
{
    public override string RefProgressInfo
    {
        get
        {
            return base.RefProgressInfo;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Both camps must stay strictly below MaxDoubt; reaching it exactly already fails.
        if (InnManagerOnStage.Instance.CampStat_Mou.CurDoubt < InnManagerOnStage.Instance.CampStat_Mou.MaxDoubt 
                        && InnManagerOnStage.Instance.CampStat_Sea.CurDoubt < InnManagerOnStage.Instance.CampStat_Sea.MaxDoubt)
        {
            return QuestDoneType.NOT_YET;
        }
        return QuestDoneType.FAILED;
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

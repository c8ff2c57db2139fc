/*
 * Every progress check reports FAILED; JudgeResult returns SUCCESS only when the state it receives
 * is still NOT_YET.
 */
using UnityEngine;

public class QCondition_NotMissedFB : QuestCondition
{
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

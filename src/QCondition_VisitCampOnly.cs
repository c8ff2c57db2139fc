/*
 * Fails the quest when an arriving character goes to the wrong camp. With a success parameter of
 * "0", the rule becomes avoiding the camp hit by this turn's portal accident. Otherwise the
 * character must be in the quest's camp. JudgeResult turns a pending state into SUCCESS.
 */
using UnityEngine;

public class QCondition_VisitCampOnly : QuestCondition
{
    bool _needForChkPortalAccident;
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _needForChkPortalAccident = (_orgParam_success == "0") ? true : false;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage getValue = (CharacterInStage)refObjParam;
        if (_needForChkPortalAccident)
        {
            // In this mode only the victim camp fails; the quest-camp check below is skipped.
            if (getValue.Camp == InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident)
            {
                return QuestDoneType.FAILED;
            }

            return QuestDoneType.NOT_YET;
        }

        if (getValue.Camp != _refQuest.Camp)
        {
            return QuestDoneType.FAILED;
        }
        return QuestDoneType.NOT_YET;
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

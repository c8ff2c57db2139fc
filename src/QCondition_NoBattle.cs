/*
 * Fails the quest when a progress check runs while a battle is under way. The exception is outside
 * free mode on the week whose init data is named "theme01_stage02". JudgeResult turns a
 * still-pending state into SUCCESS and passes FAILED through.
 */
using UnityEngine;

public class QCondition_NoBattle : QuestCondition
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
        bool isFailed = false;

        // Any other week, and every week in free mode, counts a battle as a failure.
        if (CharacterManager.Instance.BeInBattle)
        {
            if (StageView.Instance.IsFreeMode)
            {
                isFailed = true;
            }
            else if (StageManager.Instance.CurWeekInitData.uName != "theme01_stage02")
            {
                isFailed = true;
            }
            else
            {
                isFailed = false;
            }
        }
        else
        {
            isFailed = false;
        }

        if (isFailed == false)
        {
            return QuestDoneType.NOT_YET;
        }
        return QuestDoneType.FAILED;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.SUCCESS;
        }

        return curDoneType;
    }
}

/*
 * Counts NPCs with full fame in the quest's camp, uncollected ones included, against a target from
 * the success parameter. The count is re-read from InnManagerOnStage on each progress check and
 * again at judgement, where a shortfall becomes FAILED instead of NOT_YET.
 */
using UnityEngine;

public class QCondition_FameFullExp : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    // === "명성 Full한 NPC [ParamN1]명 방문" 조건이라면..
    int _criterion;
    /// <summary>
    /// Last count read; it is also what ParamForCheck saves.
    /// </summary>
    int _curFullExpCount;
    string _paramSforDesc = "";

    public override string RefProgressInfo
    {
        get { return string.Format("{0}/{1}", _curFullExpCount, _criterion); }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curFullExpCount); }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _paramSforDesc = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);
        _curFullExpCount = GetCurFameFullCountWithUncollected;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        // The saved count is restored after Init, so it replaces the live value until the next
        // check re-reads it.
        int.TryParse(saveInfo.paramForCheck, out _curFullExpCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        _curFullExpCount = GetCurFameFullCountWithUncollected;
        if (_criterion <= _curFullExpCount)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        _curFullExpCount = GetCurFameFullCountWithUncollected;
        if (_criterion <= _curFullExpCount)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }

    int GetCurFameFullCountWithUncollected => InnManagerOnStage.Instance.FindCurFullExpFameCountWithUncollected(_refQuest.Camp);
}

/*
 * Counts unit events for the quest camp, or for any camp when the quest belongs to the inn, and
 * succeeds once the count reaches a fixed target from the success parameter. Only the count is
 * saved. A quest still NOT_YET at the end fails.
 */
using UnityEngine;

public class QCondition_VisitSum : QuestCondition
{
    private string _paramSforDesc = "";

    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }
    public override string RefProgressInfo
    {
        get
        {
            return string.Format("{0}/{1}", _curVisitorNum, _criterion);
        }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curVisitorNum); }
    }

    private int _criterion;
    private int _curVisitorNum;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;

        int.TryParse(_orgParam_success, out _criterion);
        _curVisitorNum = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Init(refQuest) resets the count first, then the saved value replaces it.
        Init(refQuest);

        int.TryParse(saveInfo.paramForCheck, out _curVisitorNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;

        // The event string is not checked, so every unit event for a matching camp counts,
        // whatever its kind.
        if (_refQuest.Camp == CampType.INN)
        {
            _curVisitorNum++;
        }
        else if (_refQuest.Camp == tmpCis.Camp)
        {
            _curVisitorNum++;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }

        // Inclusive: with a target of 4, the fourth counted event returns SUCCESS.
        if (_criterion <= _curVisitorNum)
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
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }
        else
        {
            return curDoneType;
        }
    }
}

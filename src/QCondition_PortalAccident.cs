/*
 * Counts portal accidents and fails the quest once their number exceeds the allowed count from the
 * success parameter. Each progress check that sees a victim camp for this turn adds one. The count
 * is saved through ParamForCheck, and JudgeResult turns a pending state into SUCCESS.
 */
using UnityEngine;

public class QCondition_PortalAccident : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    public override string RefProgressInfo
    {
        // The localized format receives only the count, not the allowed number.
        get { return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), _curPaCounts); }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curPaCounts); }
    }

    int _criterion;
    int _curPaCounts;
    string _paramSforDesc = "";
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _paramSforDesc = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);
        _curPaCounts = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        int.TryParse(saveInfo.paramForCheck, out _curPaCounts);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident != CampType.NONE)
        { // 하루 동안 포탈사고가 발생했다.
            _curPaCounts++;
            // The comparison is strict: with an allowed count of 2, the third accident fails the
            // quest.
            if (_curPaCounts > _criterion)
            {
                return QuestDoneType.FAILED;
            }
            else
            {
                return QuestDoneType.NOT_YET;
            }
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }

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

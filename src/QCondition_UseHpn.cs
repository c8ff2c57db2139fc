/*
 * Counts uses of a happening identified by extraStrParam and succeeds once the count reaches the
 * target. For HPN_DO_BLACK quests the success parameter holds only the target, and the matched
 * name is fixed. For other quests it holds the name and the target, separated by
 * DIConstants.SeperatorForSlash. The count is saved through ParamForCheck; JudgeResult turns a
 * pending state into FAILED.
 */
using System;
using UnityEngine;

public class QCondition_UseHpn : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    public override string RefProgressInfo
    {
        get
        {
            // A target of one shows no progress text.
            if (_criterion == 1)
            {
                return "";
            }
            else
            {
                return string.Format("{0}/{1}", _curUsingNum, _criterion);
            }
        }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curUsingNum); }
    }

    int _criterion;
    int _curUsingNum;
    string _paramSforDesc = "";
    string _checkInfo;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        // Other quests need two parts, name then target; e.g. "X/3" gives name "X" and target 3.
        string[] parse0 = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        if (_refQuest.ConditionType == QConditionType.HPN_DO_BLACK)
        {
            _checkInfo = "";
            int.TryParse(parse0[0], out _criterion);
        }
        else
        {
            _checkInfo = parse0[0];
            int.TryParse(parse0[1], out _criterion);
        }
        _paramSforDesc = _criterion.ToString();
        _curUsingNum = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        int.TryParse(saveInfo.paramForCheck, out _curUsingNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        bool chkOk = false;
        if (_refQuest.ConditionType == QConditionType.HPN_DO_BLACK)
        {
            chkOk = extraStrParam == "hpn_reg_blackMarket";
        }
        else
        {
            // Exact, case-sensitive string match.
            chkOk = extraStrParam == _checkInfo;
        }
        if (chkOk)
        {
            _curUsingNum++;
        }

        if (_curUsingNum >= _criterion)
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
        Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }

        return curDoneType;
    }
}

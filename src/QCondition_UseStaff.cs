/*
 * Adds up staff counts for a worker type and succeeds once the total reaches the target. The
 * success parameter holds a worker type number, or -1 for any type but NONE, followed by the
 * target, joined by DIConstants.SeperatorForSlash. Each progress call passes a WorkerType and the
 * staff number as extraStrParam. The total is saved through ParamForCheck; JudgeResult turns a
 * pending state into FAILED.
 */
using System;
using UnityEngine;

public class QCondition_UseStaff : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    public override string RefProgressInfo
    {
        get { return string.Format("{0}/{1}", _curUsingNum, _criterion); }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curUsingNum); }
    }

    int _criterion;
    int _curUsingNum;
    string _paramSforDesc = "";
    int _checkInfo;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        string[] parse0 = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        int.TryParse(parse0[0], out _checkInfo);
        int.TryParse(parse0[1], out _criterion);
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
        if (refObjParam == null)
        {
            return QuestDoneType.NOT_YET;
        }

        // Other object types leave the total unchanged, but it is still compared with the target.
        if (refObjParam.GetType() == typeof(WorkerType))
        {
            WorkerType refP = (WorkerType)refObjParam;
            // A non-numeric extraStrParam adds 0.
            int.TryParse(extraStrParam, out int subStaff);

            // With -1, five staff of any type except NONE add 5; NONE counts only when the
            // parameter names that type directly.
            if (_checkInfo == -1 && refP != WorkerType.NONE)
            {
                _curUsingNum += subStaff;
            }
            else if (_checkInfo == (int)refP)
            {
                _curUsingNum += subStaff;
            }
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

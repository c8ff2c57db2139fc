/*
 * Counts units of rare grade or higher, and the sign of the criterion chooses the mode. A positive
 * criterion counts arrivals to the quest camp, or to any camp for an INN quest, and succeeds on
 * reaching it. A zero or negative criterion counts departures as negative steps and fails once
 * they pass its magnitude. JudgeResult also counts qualifying units still on the field as
 * departures. Only the count is saved, and the criterion is parsed again on load.
 */
using UnityEngine;

public class QCondition_VisitRarePlus : QuestCondition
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
            if(_criterion < 0)
            {
                // Departures are stored as negative numbers, so they are negated for display: -2
                // shows as 2.
                return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), -1 * _curCount);
            }
            else if(_criterion == 0)
            {
                return "";
            }
            else
            {
                return string.Format("{0}/{1}", _curCount, _criterion);
            }
        }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curCount); }
    }

    private int _criterion;
    private int _curCount;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        int.TryParse(_orgParam_success, out _criterion);

        if (_criterion >= 0)
        {
            _paramSforDesc = string.Format("{0}", _criterion);
        }
        else
        {
            // The description always shows the magnitude, so a criterion of -3 is shown as "3".
            _paramSforDesc = string.Format("{0}", -1 * _criterion);
        }

        _curCount = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        int.TryParse(saveInfo.paramForCheck, out _curCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;
        // Relies on CharacterGrade ordering, where grades from RARE upward compare as at least
        // RARE.
        if (tmpCis.Grade < CharacterGrade.RARE)
        {
            return QuestDoneType.NOT_YET;
        }

        if (_criterion <= 0)
        {
            // Only "GoAway" and "Die" count in departure mode. For a non-INN quest, the unit must
            // belong to the quest camp.
            if (extraStrParam == "GoAway" || extraStrParam=="Die")
            {
                if(_refQuest.Camp == CampType.INN)
                {
                    _curCount--;
                }
                else if (_refQuest.Camp == tmpCis.Camp)
                {
                    _curCount--;
                }
            }
            else
            {
                return QuestDoneType.NOT_YET;
            }

            // Example: with a criterion of -2, a count of -2 is still allowed and the third
            // departure (-3) fails. With a criterion of 0, the first departure fails.
            if (_criterion > _curCount) return QuestDoneType.FAILED;

            return QuestDoneType.NOT_YET;
        }
        else
        {
            // In arrival mode, a null event string is the only one that counts.
            if (_refQuest.Camp == CampType.INN && extraStrParam == null)
            {
                _curCount++;
            }
            else if (_refQuest.Camp == tmpCis.Camp && extraStrParam == null)
            {
                _curCount++;
            }
            else
            {
                return QuestDoneType.NOT_YET;
            }

            if (_criterion <= _curCount) return QuestDoneType.SUCCESS;

            return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if(_criterion <= 0)
        {
            if (curDoneType == QuestDoneType.NOT_YET)
            {
                int totalCountOnStage = 0;
                if (_refQuest.Camp == CampType.INN)
                {
                    // This sum checks exactly RARE or UNIQUE, not the ordering check used during
                    // the stage.
                    totalCountOnStage = CharacterManager.Instance.CurCharactersOnField.FindAll(x => x.Grade == CharacterGrade.RARE || x.Grade == CharacterGrade.UNIQUE)?.Count ?? 0;
                }
                else
                {
                    totalCountOnStage = CharacterManager.Instance.CurCharactersOnField.FindAll(x => x.Camp == _refQuest.Camp && (x.Grade == CharacterGrade.RARE || x.Grade == CharacterGrade.UNIQUE))?.Count ?? 0;
                }

                // Units still present count as having left. For example, a criterion of -2 and a
                // count of -1 with 2 such units on the field gives -3, which fails.
                if (_criterion > _curCount - totalCountOnStage) return QuestDoneType.FAILED;

                return QuestDoneType.SUCCESS;
            }

            return curDoneType;
        }
        else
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
}

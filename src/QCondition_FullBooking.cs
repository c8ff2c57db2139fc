/*
 * Counts full bookings in the quest's camp, or in either camp when the quest camp is INN, and
 * succeeds once the count reaches the target. Each progress call receives the arriving character.
 * The count is saved through ParamForCheck and restored by the second Init. JudgeResult turns a
 * still-pending state into FAILED.
 */
using UnityEngine;

public class QCondition_FullBooking : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    int _criterion;
    int _curFBCount;
    string _paramSforDesc = "";
    /// <summary>
    /// Set after a full booking is counted; cleared when an arriving character's camp has zero
    /// current capacity.
    /// </summary>
    bool _incOnThisDay = false;

    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curFBCount); }
    }

    public override string RefProgressInfo
    {
        get
        {
            string refString = string.Format("{0}/{1}", _curFBCount, _criterion);

            return refString;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _paramSforDesc = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);
        _curFBCount = 0;
        _incOnThisDay = false;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        int.TryParse(saveInfo.paramForCheck, out _curFBCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        int subCount = 0;
        // Only CharacterInStage arrivals are counted; any other object leaves the count unchanged.
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage charInfo = (CharacterInStage) refObjParam;
        if (charInfo.Camp == _refQuest.Camp || _refQuest.Camp == CampType.INN)
        {
            // A camp at zero current capacity clears the flag, so the next no-vacancy arrival can
            // be counted again.
            if (charInfo.Camp == CampType.MOUNTAIN && InnManagerOnStage.Instance.CampStat_Mou.CurCapacity == 0)
            {
                _incOnThisDay = false;
            }
            if (charInfo.Camp == CampType.SEASIDE && InnManagerOnStage.Instance.CampStat_Sea.CurCapacity == 0)
            {
                _incOnThisDay = false;
            }

            // _incOnThisDay is set once a full booking is counted, so arrivals while there is no
            // vacancy add one per day, not one each.
            if (InnManagerOnStage.Instance.IsNoVacancy(charInfo.Camp) && !_incOnThisDay)
            {
                subCount = 1;
                _incOnThisDay = true;
            }
        }

        // subCount is 0 or 1, so a single call adds at most one.
        _curFBCount += subCount;

        if (_criterion <= _curFBCount)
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

        return curDoneType;
    }
}

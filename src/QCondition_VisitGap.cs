/*
 * Tracks how many seaside units minus mountain units have been reported, and succeeds at the end
 * only if that gap stays within a tolerance. Init reads the tolerance from the success parameter,
 * and the save overload restores the running gap afterwards. CheckQuestProgressState moves the gap
 * but returns NOT_YET in every branch, so JudgeResult alone decides the outcome.
 */
using UnityEngine;

public class QCondition_VisitGap : QuestCondition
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
            string absString = string.Format("{0}", System.Math.Abs(_curGapCount));

            // The sign picks which side gets the "(+n)" label: a gap of -2 puts "+2" on the
            // mountain side, and a gap of 0 shows equality.
            if(_curGapCount > 0)
            {
                return "[EMBLEM_S](+" + absString + ") > [EMBLEM_M])";
            }
            else if(_curGapCount < 0)
            {
                return "[EMBLEM_S] < [EMBLEM_M](+" + absString + ")";
            }
            else
            {
                return "[EMBLEM_S] = [EMBLEM_M]";
            }
        }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curGapCount); }
    }

    private int _criterion;
    /// <summary>
    /// Running gap: each seaside unit adds one and each mountain unit subtracts one, so 3 seaside
    /// and 1 mountain give 2.
    /// </summary>
    private int _curGapCount;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;
        // If the text does not parse, TryParse leaves the tolerance at 0, which then demands an
        // exact tie.
        int.TryParse(_orgParam_success, out _criterion);

        _curGapCount = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        // Runs after Init(refQuest) has zeroed the gap, so the saved value replaces it.
        int.TryParse(saveInfo.paramForCheck, out _curGapCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if(refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;
        if(tmpCis.Camp == CampType.SEASIDE)
        {
            _curGapCount++;
        }
        else if(tmpCis.Camp == CampType.MOUNTAIN)
        {
            _curGapCount--;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // Inclusive on both sides: with a tolerance of 2, gaps from -2 through 2 succeed and 3 or
        // -3 fail.
        if(_criterion >= System.Math.Abs(_curGapCount))
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }
}

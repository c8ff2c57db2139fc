/*
 * Runs only in free mode: the target is a percentage of the rare-or-higher units queued to spawn
 * plus those already on the field for the quest camp. The target and the count are both saved, so
 * a reload keeps the original target. Any other mode leaves Init early without calling base.Init.
 * Qualifying units raise the count, and the quest succeeds on reaching the target or fails if it
 * is still NOT_YET at the end.
 */
using UnityEngine;

public class QCondition_VisitRarePlus_FM : QuestCondition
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
            return string.Format("{0}/{1}", _curCount, _criterion);
        }
    }
    public override string ParamForCheck
    {
        get { return string.Format("{0}{1}{2}", _criterion, DIConstants.SeparatorChar, _curCount); }
    }

    private int _criterion;
    private int _curCount;

    public override void Init(Quest refQuest)
    {
        if(!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);

        int CheckPercentage;
        int.TryParse(_orgParam_success, out CheckPercentage);

        int totalOnCurTurn = SpawnManager.Instance.GetTotalUnitCount_RarePlus(_refQuest.Camp);
        int totalOnField = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_RarePlus(_refQuest.Camp);
        // The fraction is truncated. For example, 7 queued plus 5 on the field is 12, and 12 × 30%
        // is 3.6, so the target is 3. A percentage that does not parse becomes 0, which makes the
        // target 0.
        _criterion = (int)System.Math.Truncate((double)((totalOnCurTurn + totalOnField) * CheckPercentage * 0.01f));

        _paramSforDesc = _criterion.ToString();
        _curCount = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);

        string[] tmpStr = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);

        // Saved as criterion, separator, count, matching ParamForCheck.
        int.TryParse(tmpStr[0], out _criterion);
        _paramSforDesc = _criterion.ToString();

        int.TryParse(tmpStr[1], out _curCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;

        if (tmpCis.Grade < CharacterGrade.RARE)
        {
            return QuestDoneType.NOT_YET;
        }

        // An INN quest counts every event from a qualifying unit, whatever the event string. Other
        // camps need the same camp and a null event string.
        if (_refQuest.Camp == CampType.INN)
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

        // A target of 0 succeeds on the first qualifying event.
        if (_criterion <= _curCount) return QuestDoneType.SUCCESS;

        return QuestDoneType.NOT_YET;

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

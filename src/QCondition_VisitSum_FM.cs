/*
 * Runs only in free mode and sets a target as a percentage of all units for the quest camp, normal
 * plus rare-or-higher, both queued to spawn and already on the field. Any other mode leaves Init
 * early without calling base.Init. The target and count are saved together, so a reload keeps the
 * target fixed. Each event for a matching unit raises the count until the target is reached, and a
 * quest still NOT_YET at the end fails.
 */
using System;
using UnityEngine;

public class QCondition_VisitSum_FM : QuestCondition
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
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);

        int CheckPercentage;
        int.TryParse(_orgParam_success, out CheckPercentage);

        int totalOnCurTurn = SpawnManager.Instance.GetTotalUnitCount_Normal(_refQuest.Camp)
            + SpawnManager.Instance.GetTotalUnitCount_RarePlus(_refQuest.Camp);
        int totalOnField = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_Normal(_refQuest.Camp)
            + CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_RarePlus(_refQuest.Camp);

        // Example: 10 queued and 8 on the field make 18, and at 50% this is 9.0, so the target is
        // 9. The product is truncated toward zero.
        _criterion = (int)System.Math.Truncate((double)((totalOnCurTurn + totalOnField) * CheckPercentage * 0.01f));

        _paramSforDesc = _criterion.ToString();
        _curCount = 0;

        Debug.Log(string.Format("[VisitSum_FM] beSpawned {0:D2} / curSpawned {1:D2} / ratio {2} / criterion {3:D2}",
            totalOnCurTurn, totalOnField, CheckPercentage, _criterion));
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);

        // Expects the saved text to be criterion, separator, count, as written by ParamForCheck.
        string[] tmpStr = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);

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


        // Neither grade nor event string is checked here, unlike the rare-plus variant.
        if (_refQuest.Camp == CampType.INN)
        {
            _curCount++;
        }
        else if (_refQuest.Camp == tmpCis.Camp)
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

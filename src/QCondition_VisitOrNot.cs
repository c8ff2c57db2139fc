/*
 * Sets up a choice between two seaside units spawned this turn: one must enter the inn and the
 * other must stay out, by dying or leaving. Their spawn IDs and two tri-state results are saved as
 * four separator-joined fields and restored in the same order. A wrong entry or a lost target
 * fails at once. Both goals met gives SUCCESS. At the end, an unresolved quest is judged only on
 * whether the wanted unit entered.
 */
using UnityEngine;

public class QCondition_VisitOrNot : QuestCondition
{
    public override string ParamForCheck
    {
        // Field order is visit ID, not-visit ID, visit result, not-visit result. The load overload
        // reads indexes 0 to 3 in this same order.
        get { return string.Format("{0}{1}{2}{3}{4}{5}{6}", 
            _visitID, DIConstants.SeparatorChar,
            _notVisitID, DIConstants.SeparatorChar,
            _visitResult, DIConstants.SeparatorChar, _notVisitResult); }
    }
    public override string RefProgressInfo
    {
        get
        {
            string tmpVisitResult = "";
            // -1 shows "-" (undecided), 0 shows "X", and 1 shows "O". Any other value shows
            // nothing.
            switch(_visitResult)
            {
                case -1:
                    {
                        tmpVisitResult = "-";
                        break;
                    }
                case 0:
                    {
                        tmpVisitResult = "X";
                        break;
                    }
                case 1:
                    {
                        tmpVisitResult = "O";
                        break;
                    }

            }

            string tmpNotVisitResult = "";
            switch (_notVisitResult)
            {
                case -1:
                    {
                        tmpNotVisitResult = "-";
                        break;
                    }
                case 0:
                    {
                        tmpNotVisitResult = "X";
                        break;
                    }
                case 1:
                    {
                        tmpNotVisitResult = "O";
                        break;
                    }

            }

            return tmpVisitResult + "/" + tmpNotVisitResult;
        }
    }

    private string _visitID;
    private string _notVisitID;

    /// <summary>
    /// Tri-state: -1 means undecided, 0 means the goal was missed, and 1 means it was met.
    /// </summary>
    private sbyte _visitResult;
    private sbyte _notVisitResult;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        string[] targetCisNames = _orgParam_success.Split(DIConstants.SeparatorChar);

        string targetVisitUName = targetCisNames[0];
        string targetNotVisitUName = targetCisNames[1];

        int curSpawnTurn = CurTurnCount;
        CharacterSpawnData newCsd01 = AddQuestMarkOnCharSpawnData(targetVisitUName, curSpawnTurn, CampType.SEASIDE);
        CharacterSpawnData newCsd02 = AddQuestMarkOnCharSpawnData(targetNotVisitUName, curSpawnTurn, CampType.SEASIDE);
        // The two units get different attribute scores, 30 for the unit that should visit and 70
        // for the one that should not.
        newCsd01.SetAttrScore(30);
        newCsd02.SetAttrScore(70);

        _visitID = newCsd01.SpawnID;
        _notVisitID = newCsd02.SpawnID;

        _visitResult = -1;
        _notVisitResult = -1;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        base.Init(refQuest);

        string[] tmpStr = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);

        _visitID = tmpStr[0];
        _notVisitID = tmpStr[1];
        // sbyte.Parse throws if a saved field is not a number in the sbyte range.
        _visitResult = sbyte.Parse(tmpStr[2]);
        _notVisitResult = sbyte.Parse(tmpStr[3]);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;

        // Events about any other unit are ignored.
        if (tmpCis.SpawnID != _visitID && tmpCis.SpawnID != _notVisitID)
        {
            return QuestDoneType.NOT_YET;
        }

        switch (extraStrParam)
        {
            case "EnterInn":
                {
                    // The wanted unit entering sets its result to met. If the unwanted unit enters
                    // instead, that result is marked missed and the quest fails at once.
                    if (tmpCis.SpawnID == _visitID) _visitResult = 1;
                    else
                    {
                        _notVisitResult = 0;
                        return QuestDoneType.FAILED;
                    }

                    break;
                }
            case "Die":
            case "GoAway":
                {
                    // Losing the wanted unit fails the quest, while the unwanted unit leaving or
                    // dying meets the second goal.
                    if (tmpCis.SpawnID == _visitID)
                    {
                        _visitResult = 0;

                        return QuestDoneType.FAILED;
                    }
                    else
                    {
                        _notVisitResult = 1;
                    }

                    break;
                }
            default:
                {
                    break;
                }
        }

        // Both goals must be met: for example, the wanted unit entered and the other one left.
        if (_visitResult == 1 && _notVisitResult == 1)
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
            // The second goal is not required here. If the wanted unit entered while the other is
            // still around (1 and -1), the quest succeeds.
            if(_visitResult == 1)
            {
                return QuestDoneType.SUCCESS;
            }
            else
            {
                return QuestDoneType.FAILED;
            }
        }
        else
        {
            return curDoneType;
        }
    }
}

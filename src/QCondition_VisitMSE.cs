/*
 * Counts units that enter the inn while carrying at least one of a listed set of unit effects, and
 * succeeds once the count reaches a target. Both Init overloads parse the same success parameter:
 * effect names first, then a fixed number or a capacity-relative "CAP" value. Only the visitor
 * count is saved, so the target is recomputed on load. Marked units that die or go away fail the
 * quest. One named quest adds a stricter failure rule for unmarked mountain units. A quest still
 * NOT_YET at the end counts as failed.
 */
using System;
using UnityEngine;

public class QCondition_VisitMSE : QuestCondition
{
    public override string ParamForCheck
    {
        get { return string.Format("{0}", _curVisitorNum); }
    }

    private int _criterion;
    private int _curVisitorNum;

    /// <summary>
    /// Effect names, any one of which qualifies a unit.
    /// </summary>
    private string[] _checkSupFXName;

    public override string RefProgressInfo
    {
        get { return string.Format("{0}/{1}", _curVisitorNum, _criterion); }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        // Needs at least two parts: tmpStr[0] holds the effect names and tmpStr[1] holds the
        // target, so a parameter without the separator throws when tmpStr[1] is read.
        string[] tmpStr = _orgParam_success.Split(DIConstants.SeparatorChar);

        _checkSupFXName = tmpStr[0].Split(DIConstants.SeperatorForOr);
        // A "CAP" target is relative to the quest camp's current inn capacity. For example, "CAP2"
        // with capacity 5 gives 7. A bare "CAP" fails to parse the empty remainder and leaves
        // tmpAdd at 0, giving the capacity itself.
        if(tmpStr[1].Contains("CAP"))
        {
            // Every camp other than MOUNTAIN, INN included, uses the seaside capacity.
            int tmpOrgCap = _refQuest.Camp == CampType.MOUNTAIN
                ? InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity
                : InnManagerOnStage.Instance.CampStat_Sea.MaxCapacity;

            int tmpAdd = 0;
            int.TryParse(tmpStr[1].Replace("CAP", ""), out tmpAdd);

            _criterion = tmpOrgCap + tmpAdd;
        }
        else
        {
            int.TryParse(tmpStr[1], out _criterion);
        }

        _curVisitorNum = 0;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Calls base.Init directly rather than Init(refQuest), so the counter is never zeroed
        // before the saved value is parsed into it.
        base.Init(refQuest);

        string[] tmpStr = _orgParam_success.Split(DIConstants.SeparatorChar);

        _checkSupFXName = tmpStr[0].Split(DIConstants.SeperatorForOr);
        // The capacity is read at load time, so the restored target follows the capacity then, not
        // the one in effect when the quest began.
        if(tmpStr[1].Contains("CAP"))
        {
            int tmpOrgCap = _refQuest.Camp == CampType.MOUNTAIN
                ? InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity
                : InnManagerOnStage.Instance.CampStat_Sea.MaxCapacity;

            int tmpAdd = 0;
            int.TryParse(tmpStr[1].Replace("CAP", ""), out tmpAdd);

            _criterion = tmpOrgCap + tmpAdd;
        }
        else
        {
            int.TryParse(tmpStr[1], out _criterion);
        }
        int.TryParse(saveInfo.paramForCheck, out _curVisitorNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if(refObjParam.GetType() != typeof(CharacterInStage))
        {
            // Non-unit events leave the quest's current state unchanged instead of forcing
            // NOT_YET.
            return _refQuest.QDoneType;
        }

        CharacterInStage tmpCis = (CharacterInStage)refObjParam;

        // A null effect list counts as carrying no effect, which sends the unit down the unmarked
        // branch.
        if((tmpCis.ActionController.SupFXsOnUnit?.Exists(x => Array.Exists<string>(_checkSupFXName, y => y==x.UName)) ?? false)==false)
        {
            #region For goal_t05s04_2
            // Only for this quest, an unmarked mountain unit entering on day 2 fails the quest and
            // swaps the failed-result text, unless it is one of the two exempt unit names. A null
            // or empty event string is treated the same as "EnterInn".
            if (_refQuest.UName == "goal_t05s04_2")
            {
                // NOTE
                // If failed for check, refresh AlterResultDesc_Failed - quest_spcGuest-t05s04-2_4ResultFailed2
                if (string.IsNullOrEmpty(extraStrParam) || extraStrParam == "EnterInn")
                {
                    if (tmpCis.Camp == CampType.MOUNTAIN)
                    {
                        if (CurDayCount == 2)
                        {
                            if (tmpCis.UName != "chestnutU01" && tmpCis.UName != "chestnutR02")
                            {
                                _refQuest.ChangedResultDesc_Failed("quest_spcGuest-t05s04-2_4ResultFailed2");

                                return QuestDoneType.FAILED;
                            }
                        }

                    }
                }
            }
            #endregion

            return _refQuest.QDoneType;
        }
        else
        {
            Debug.Log(string.Format("[Quest][VISIT_MSE] BEFORE {0}, {1:D2} | param({2})"
            , tmpCis.CharName, _curVisitorNum, extraStrParam));

            switch (extraStrParam)
            {
                case "EnterInn":
                    {
                        // Only "EnterInn" advances the count. With a target of 3, the third marked
                        // entry returns SUCCESS.
                        _curVisitorNum++;

                        Debug.Log(string.Format("[Quest][VISIT_MSE] AFTER {0}, {1:D2} | param({2})"
            , tmpCis.CharName, _curVisitorNum, extraStrParam));

                        if (_criterion <= _curVisitorNum)
                        {
                            return QuestDoneType.SUCCESS;
                        }
                        else
                        {
                            return QuestDoneType.NOT_YET;
                        }
                    }
                case "Die":
                case "GoAway":
                    {
                        Debug.Log("[Quest] " + _refQuest.L10N_Title + ": FAILED");
                        return QuestDoneType.FAILED;
                    }
                default:
                    {
                        return _refQuest.QDoneType;
                    }
            }
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // The quest did not reach its target in time, so it fails.
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }
        
        return curDoneType;
    }
}

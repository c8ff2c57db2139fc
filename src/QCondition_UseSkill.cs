/*
 * Counts uses of a skill matched by name and succeeds once the count reaches the target. For
 * MOUNTAIN or SEASIDE quests, a use counts only when made in that camp. The success parameter
 * holds the skill name and the target, joined by DIConstants.SeperatorForSlash. The count is saved
 * through ParamForCheck, and JudgeResult turns a pending state into FAILED.
 */
using System;
using UnityEngine;

public class QCondition_UseSkill : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    public override string RefProgressInfo
    {
        get
        {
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
        string[] parse0 = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        _checkInfo = parse0[0];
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
        // The match works in both directions: a check name "heal" matches "heal_2", and the
        // reverse also holds.
        bool chkSkillOk = extraStrParam.Contains(_checkInfo) || _checkInfo.Contains(extraStrParam); 
        if (chkSkillOk)
        { // 특지을 사용함
            if (_refQuest.Camp == CampType.MOUNTAIN || _refQuest.Camp == CampType.SEASIDE)
            { // 해당 campType의 특지여야 한다.
                // The camp of the use is the skill tile's camp for a MoveSkill and the directly
                // supported camp for a BattleSkill; any other object leaves NONE, which is not
                // counted.
                CampType abInfo = CampType.NONE;
                if (refObjParam.GetType() == typeof(MoveSkill))
                {
                    MoveSkill mS = (MoveSkill)refObjParam;
                    if (StageView.Instance.IsFreeMode)
                    {
                        // Free mode looks the tile up in its own skill tile map.
                        abInfo = FM_StageManager.Instance.fmSkillTileMap.FindSkillTile(mS).Camp;
                    }
                    else
                    {
                        abInfo = StageManager.Instance.skillTileMap.FindSkillTile(mS).Camp;
                    }
                }
                else if (refObjParam.GetType() == typeof(BattleSkill))
                {
                    abInfo = BattleManager.Instance.FriendlyCampByDirectSupport;
                }
                if (abInfo == _refQuest.Camp)
                {
                    _curUsingNum++;
                }
            }
            else
            {
                // Quests with any other camp count every matching use.
                _curUsingNum++;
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

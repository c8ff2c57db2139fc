/*
 * Makes sure specific units, listed by name, visit the inn, and tracks them by spawn ID. Units
 * already on the field get a quest mark. Units that are not yet there get quest-marked spawn data
 * for the current turn and may carry reserved effects. Progress is a remaining-visit counter,
 * saved together with the tracked IDs. Death, leaving, or a battle when battles are forbidden
 * fails the quest.
 */
using UnityEngine;

public class QCondition_VisitMust : QuestCondition
{
    /// <summary>
    /// One spawn ID per target name, in parameter order. An entry stays null when a target passes
    /// the on-field check but cannot be found.
    /// </summary>
    private string[] _checkSpawnIDs;
    private int _checkRemainCount;
    /// <summary>
    /// Set when the third parameter part is exactly "1". A "BattleReady" event then fails the
    /// quest.
    /// </summary>
    private bool _isNoBattle;

    public override string ParamForCheck
    {
        get
        {
            // Saved as the remaining count, a slash, then the IDs joined by commas, e.g.
            // "2/idA,idB". The load overload splits this text with DIConstants separators, so
            // those must match the literal '/' and ','.
            string result = string.Format("{0}/", _checkRemainCount);
            for(int i = 0; i < _checkSpawnIDs.Length; i++)
            {
                if (i==0) result += _checkSpawnIDs[i];
                else result = result + "," + _checkSpawnIDs[i];
            }

            return result;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        string[] mainInfos = _orgParam_success.Split(DIConstants.SeparatorChar);

        string[] targetUnitUNames = mainInfos[0].Split(DIConstants.SeperatorForSlash);
        // Extra effect names are optional and apply only to targets that still have to spawn.
        string[] extraMSedUNames = mainInfos.Length > 1 ? mainInfos[1].Split(DIConstants.SeperatorForSlash) : new string[0];
        _isNoBattle = (mainInfos.Length > 2 ? mainInfos[2] == "1" : false);

        int curSpawnTurn = CurTurnCount;

        _checkSpawnIDs = new string[targetUnitUNames.Length];
        _checkRemainCount = targetUnitUNames.Length;

        for(int i = 0; i < targetUnitUNames?.Length; i++)
        {
            // A unit counts as present only if it has the name and a grade above 0. Otherwise a
            // new spawn entry is queued.
            if (CharacterManager.Instance.CurCharactersOnField.Exists(x => x.UName == targetUnitUNames[i] && x.Grade > 0))
            {
                CharacterInStage findedCis = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == targetUnitUNames[i]);
                if (findedCis != null)
                {
                    findedCis.ActionController.AddMarkedQuest(_refQuest);

                    _checkSpawnIDs[i] = findedCis.SpawnID;
                }
                else
                {
                    Debug.Log("Failed to find character - " + targetUnitUNames[i]);
                }
            }
            else
            {
                CharacterSpawnData newCsd = AddQuestMarkOnCharSpawnData(targetUnitUNames[i], curSpawnTurn);
                for(int j = 0; j < (extraMSedUNames != null ? extraMSedUNames.Length : 0); j++)
                {
                    if(!string.IsNullOrEmpty(extraMSedUNames[j]))
                    {
                        // Blank names are skipped, so empty separators in the parameter list do
                        // nothing.
                        newCsd.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(extraMSedUNames[j]));
                    }
                }

                _checkSpawnIDs[i] = newCsd.SpawnID;
            }
        }
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        base.Init(refQuest);

        string[] valInfos = saveInfo.paramForCheck.Split(DIConstants.SeperatorForSlash);

        // int.Parse throws on a malformed save, unlike the TryParse used in the other conditions.
        _checkRemainCount = int.Parse(valInfos[0]);

        string[] checkIDs = valInfos[1].Split(DIConstants.SeparatorChar);

        _checkSpawnIDs = new string[checkIDs.Length];

        for (int i = 0; i < checkIDs.Length; i++)
        {
            _checkSpawnIDs[i] = checkIDs[i];
        }

        string[] mainInfos = _orgParam_success.Split(DIConstants.SeparatorChar);
        // The no-battle flag is not saved, so it is read again from the success parameter.
        _isNoBattle = (mainInfos.Length > 2 ? mainInfos[2] == "1" : false);

    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Which unit triggered the event is never compared with _checkSpawnIDs. Every "EnterInn"
        // for any unit decrements the counter.
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            return QuestDoneType.NOT_YET;
        }

        switch (extraStrParam)
        {
            case "EnterInn":
                {
                    _checkRemainCount--;

                    // Uses an exact match: with two targets, 2→1 gives NOT_YET and 1→0 gives
                    // SUCCESS. Further decrements below zero give NOT_YET again.
                    if (_checkRemainCount == 0)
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
                    return QuestDoneType.FAILED;
                }
            case "BattleReady":
                {
                    Debug.Log(string.Format("BattleReady - {0}", _isNoBattle));
                    if (_isNoBattle)
                    {
                        return QuestDoneType.FAILED;
                    }

                    // Battles are allowed, so control falls through to the NOT_YET return after
                    // the switch.
                    break;
                }

            default:
                {
                    return QuestDoneType.NOT_YET;
                }
        }

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if(curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }

        return curDoneType;
    }
}

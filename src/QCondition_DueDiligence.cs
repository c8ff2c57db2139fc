/*
 * Requires one named character to reach the inn in a required battle state. The base-data Init
 * splits the parameter into the character name and a clear type. It reserves a quest mark and two
 * move-skill effects on that character's spawn entry, and keeps the entry's spawn ID as
 * ParamForCheck. The save-data Init restores only the clear type and that ID and does not touch
 * spawn data again. Quest forwards the character's EnterInn, BattleReady, Die, BreakAway and
 * GoAway events here. Anything still undecided at the end fails.
 */
using UnityEngine;

public class QCondition_DueDiligence : QuestCondition
{
    private int _clearType = 0;
    private string _checkInfo = null;

    public override string ParamForCheck { get { return _checkInfo; } }
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        string[] param = _orgParam_success.Split(DIConstants.SeparatorChar);

        string uName = param[0];
        int.TryParse(param[1], out _clearType);

        // The spawn entry is searched for or added at the current turn.
        int targetTurn = CurTurnCount;

        Debug.Log($"Quest DueDiligence Init: {targetTurn}");

        // The returned entry is used directly, so uName must name a character in table data,
        // because the helper returns null otherwise.
        CharacterSpawnData chData = AddQuestMarkOnCharSpawnData(uName, targetTurn);
        chData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_wantsToEnter_03"));
        chData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_NoStaying"));
        
        _checkInfo = chData.SpawnID;
    }
    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        base.Init(refQuest);

        string[] param = _orgParam_success.Split(DIConstants.SeparatorChar);
        int.TryParse(param[1], out _clearType);

        _checkInfo = saveInfo.paramForCheck;
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // The type must match CharacterInStage exactly, so any other object, including a subclass,
        // leaves the quest undecided.
        if (refObjParam.GetType() != typeof(CharacterInStage)) { return QuestDoneType.NOT_YET; }
        CharacterInStage chInstance = (CharacterInStage)refObjParam;
        Debug.Log($"{chInstance.CharName} {extraStrParam}");

        switch (extraStrParam)
        {
            case "EnterInn":
                // Clear type 1 needs the character to arrive with no battle, and type 2 needs it
                // to arrive as friendly support. Any other type succeeds on arrival alone.
                if (_clearType == 1)
                {
                    if (chInstance.CurBattleInfo == BattleInfo.NonBattle)
                    {
                        return QuestDoneType.SUCCESS;
                    }
                    return QuestDoneType.FAILED;
                }
                else if (_clearType == 2)
                {
                    if (chInstance.CurBattleInfo == BattleInfo.FriendlySupport)
                    {
                        return QuestDoneType.SUCCESS;
                    }
                    else
                    {
                        return QuestDoneType.FAILED;
                    }
                }

                return QuestDoneType.SUCCESS;

            case "BattleReady":
                // For clear type 1, getting ready for battle already fails the quest. Other types
                // keep waiting.
                if (_clearType == 1)
                {
                    return QuestDoneType.FAILED;
                }
                break;
            case "Die":
                return QuestDoneType.FAILED;
            case "BreakAway":
                return QuestDoneType.FAILED;
            case "GoAway":
                return QuestDoneType.FAILED;
        }

        // 지정된 캐릭터가 와야 완료. 다른 게스트가 오면 스킵.
        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET) // 아직 결정이 되지 않았다!
        {
            return QuestDoneType.FAILED; // 실패로 기록
        }

        return curDoneType; // 결정이 되었다면 결정된 사항을 그대로 리턴
    }
}

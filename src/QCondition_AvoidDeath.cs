/*
 * Tracks how often a death of one configured type happens during the quest and fails the quest
 * once that count passes an allowed limit. Init reads the death type and the limit from the
 * parameter the base Init picked for the current difficulty. Each CheckQuestProgressState call may
 * add one to the count, and JudgeResult turns a quest still undecided at the end into a success.
 * The count is saved through ParamForCheck and read back by the save-data Init.
 */
using UnityEngine;

public class QCondition_AvoidDeath : QuestCondition
{
    private sbyte _criterion = 0;
    private sbyte _curDeathNum = 0;
    private sbyte _deathType = 0;

    private string _paramSforDesc = "";
    
    public override string ParamSforDesc => _paramSforDesc;

    public override string RefProgressInfo
    {
        get
        {
            // With a limit of zero no progress text is shown, since the first matching death
            // already fails the quest.
            return _criterion == 0 ? "" : string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), _curDeathNum);
        }
    }
    public override string ParamForCheck { get { return $"{_curDeathNum}"; } }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        string[] param = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        _paramSforDesc = param[1];

        sbyte.TryParse(param[0], out _deathType);
        // The parameter is split on a slash: the first part is the death type and the second is
        // both the limit and the text shown in the description.
        sbyte.TryParse(param[1], out _criterion);

        _curDeathNum = 0;
    }
    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        // The base-parameter Init resets the count to zero, so the saved count has to be parsed
        // after it.
        sbyte.TryParse(saveInfo.paramForCheck, out _curDeathNum);        
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // 일단 만료되는 것은 실패라서 여기에선 꼭 전제조건이 맞는 경우만 연출 들어간다는 점에 유의
        if (string.IsNullOrEmpty(extraStrParam)) {return QuestDoneType.NOT_YET;}

        sbyte isDeathType;
        if (!sbyte.TryParse(extraStrParam, out isDeathType)) {return QuestDoneType.NOT_YET;} // 숫자 변환 불능!

        if (isDeathType == _deathType)
        {
            _curDeathNum++;
        }

        // With a limit of 2, the first two matching deaths return NOT_YET and the third raises the
        // count to 3, which fails the quest.
        if (_curDeathNum > _criterion)
        {
            return QuestDoneType.FAILED;
        }
        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");
        if (curDoneType == QuestDoneType.NOT_YET) // 아직 결정이 되지 않았다!
        {
            return QuestDoneType.SUCCESS; // FAIL 조건이 맞지 않은 경우 성공 처리
        }

        return curDoneType; // 결정이 되었다면 결정된 사항을 그대로 리턴
    }
}

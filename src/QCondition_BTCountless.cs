/*
 * Counts the checks that arrive while a battle is on and fails the quest once that count passes
 * the limit from the quest parameter. A quest still undecided at the end becomes a success, and
 * IsLastChance tells Quest when one more counted battle would fail it.
 */
using UnityEngine;

public class QCondition_BTCountless : QuestCondition // 전투 없이 전투 로비 X회 이용하기, 현재 원본 파라미터는 데미지를 입히지 않고 전투 로비 X회
{
    private int _criterion = 0;
    private int _curBtCount = 0;

    private string _paramSforDesc = "";

    public override string ParamSforDesc => _paramSforDesc;
    public override string RefProgressInfo
    {
        get { return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), _curBtCount); }
    }
    public override string ParamForCheck { get { return $"{_curBtCount}"; } }
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _paramSforDesc = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);
        _curBtCount = 0;
    }
    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        int.TryParse(saveInfo.paramForCheck, out _curBtCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Every call made during a battle adds one, whatever the arguments. With a limit of 1, the
        // second such call fails the quest.
        if(CharacterManager.Instance.BeInBattle)
        {
            _curBtCount++;
        }

        if (_curBtCount > _criterion)
        {
            return QuestDoneType.FAILED;
        }

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET) // 아직 결정이 되지 않았다!
        {
            return QuestDoneType.SUCCESS; // 성공으로 기록
        }

        return curDoneType; // 결정이 되었다면 결정된 사항을 그대로 리턴
    }

    public bool IsLastChance
    {
        // True when the count has reached the limit exactly. Quest.IsAboutNoBattle reads this for
        // BTCOUNTLESS quests.
        get { return _criterion == _curBtCount; }
    }
}

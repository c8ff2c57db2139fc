/*
 * Holds one quest's table data, live state and rewards, and drives it through its states. The
 * quest is NOT_DRAW after Init and IN_PROGRESS once DrawAndSetReady builds its condition and card.
 * It moves to RESULT when a condition gives a verdict or the turns run out, and to DONE after
 * SupplyQuestReward pays out. Character events registered through AddCheckActionOnUnit feed
 * CheckCondition, which asks the QuestCondition for a verdict and routes it to the matching Be*
 * handler. WrapUpData runs at turn end and forces a verdict through JudgeResult. The save-data
 * Init rebuilds the same state without drawing again.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Quest
{
    // 기본 정보
    private int _uid;
    private string _uName;

    private CampType _campType;
    private QuestGrade _questGrade;
    private QConditionType _conditionType;

    private QuestReward[] _resultsOnGreatSuccess;
    /// <summary>
    /// Both arrays come from MakeQuestRewards and hold three slots each, with null in any slot that
    /// has no reward data.
    /// </summary>
    private QuestReward[] _resultsOnSuccess;
    private QuestReward[] _resultsOnFailed;

    // UI에 쓰이는 표시해야 할 정보
    private string _thumbIconImg;

    private string _strTitle;
    private string _strDesc;
    private string _strDescGreatSuccess;
    private string _strCondition;
    private string _strDescFailed;

    private string _strNoticeDesc;

    private string _strResultDesc_GreatSuccess;
    private string _strResultDesc_Success;
    private string _strResultDesc_Failed;

    private string _illustImg;
    private string _resultImg_GreatSuccess;
    private string _resultImg_Success;
    private string _resultImg_Failed;

    // 게속 변하는 동적 데이터들
    private int _deadline;
    /// <summary>
    /// Counts down once per WrapUpData, and the quest reaches its verdict when the counter drops
    /// below zero. A deadline of 2 goes 2→1→0→-1, so the verdict comes at the third turn end.
    /// </summary>
    private int _remainedTurn;

    private QuestState _state;
    private QuestDoneType _qDoneType;

    // 같이 묶여있는 UI 객체
    private UIQuestCard _questCard;

    // 퀘스트 수행에 매달리는 조건 체크 실행자
    private QuestCondition _checkAction;

    // 캐릭터별로 등록된 조건 체크 핸들러
    private readonly Dictionary<CharacterInStage, System.Action[]> _unitCheckActions = new Dictionary<CharacterInStage, System.Action[]>();

    // 퀘스트 메시지 이벤트
    private string _noticeEventName;
    private string _successEventName;
    private string _failedEventName;

    public int UID => _uid;
    public string UName => _uName;
    public CampType Camp => _campType;
    public QuestGrade QuestGrade => _questGrade;
    public QConditionType ConditionType => _conditionType;
    public string NoticeEventName => _noticeEventName;
    public string SuccessEventName => _successEventName;
    public string FailedEventName => _failedEventName;

    public string ThumbIconImg => _thumbIconImg;

    public string L10N_DescSuccess
    {
        get
        {
            // The condition's parameter fills the localized template, and any progress text is
            // appended in parentheses. The null checks let this run before a condition exists.
            string strOrg = string.Format(Localization.Get(_strCondition), _checkAction?.ParamSforDesc ?? "");
            string strProgress = _checkAction?.RefProgressInfo ?? "";
            return UITextReplacer.ReplaceToRichText(strProgress == ""? strOrg : strOrg + $" ({strProgress })");
        }
    }
    
    public string L10N_DescFailed
    {
        get
        {
            return string.Format(Localization.Get(_strDescFailed), _checkAction.ParamSforDesc);
        }
    }
    public string L10N_NoticeDesc => Localization.Get(_strNoticeDesc);
    public string IllustImg => _illustImg;
    public string L10N_Title => Localization.Get(_strTitle);
    public string L10N_Desc
    {
        get
        {
            // This needs a condition, so it only works once the quest has been drawn or loaded
            // past NOT_DRAW.
            return string.Format(Localization.Get(_strDesc), _checkAction.ParamSforDesc);
        }
    }

    public string StrProgressInfo => UITextReplacer.ReplaceToRichText(_checkAction?.RefProgressInfo ?? "");

    public int Deadline => _deadline;
    public int RemainedTurn => _remainedTurn;
    public QuestState State => _state;
    public QuestDoneType QDoneType => _qDoneType; // NOT_YET / GREAT_SUCCESS / SUCCESS / FAILED
    public UIQuestCard QuestCard => _questCard;

    public QuestCondition CheckAction => _checkAction;

    public bool IsEssential => _questGrade == QuestGrade.ESSENTIAL;
    public bool IsSuccess => _qDoneType == QuestDoneType.SUCCESS;
    public bool IsFailed => _qDoneType == QuestDoneType.FAILED;

    public string StrResultDesc // 퀘스트 완료 결과별 서술
    {
        get
        {
            switch (_qDoneType)
            {
                case QuestDoneType.SUCCESS:
                    return Localization.Get(_strResultDesc_Success);
                case QuestDoneType.GREAT_SUCCESS:
                    return Localization.Get(_strResultDesc_GreatSuccess);
                case QuestDoneType.FAILED:
                    return Localization.Get(_strResultDesc_Failed);
                default:
                    return "";
            }
        }
    }

    public string StrResultDesc_Failed // UI에서 Failed일 때 열어둔 목록들을 덮어씌우는 데에 출력시키기 위해 따로 분리
    {
        get
        {
            return Localization.Get(_strResultDesc_Failed);
        }
    }

    /// <summary>
    /// Null while the verdict is NOT_YET. Otherwise it gives the same arrays as GetRewardsInfo for
    /// the current verdict.
    /// </summary>
    public QuestReward[] RewardsOnResult
    {
        get
        {
            switch (_qDoneType)
            {
                case QuestDoneType.SUCCESS: return _resultsOnSuccess;
                case QuestDoneType.GREAT_SUCCESS: return _resultsOnGreatSuccess;
                case QuestDoneType.FAILED: return _resultsOnFailed;
                default: return null;
            }
        }
    }

    public QuestReward[] GetRewardsInfo(QuestDoneType type)
    {
        switch (type)
        {
            case QuestDoneType.SUCCESS:
                return _resultsOnSuccess;
            case QuestDoneType.GREAT_SUCCESS:
                return _resultsOnGreatSuccess;
            case QuestDoneType.FAILED:
                return _resultsOnFailed;
            default:
                return null;
        }
    }

    public bool IsLimitedTurnQuest { get { return _deadline != 99; } }

    public bool IsAboutNoBattle
    {
        get
        {
            switch (_conditionType)
            {
                case QConditionType.NO_BATTLE: return true;
                // For BTCOUNTLESS the answer depends on progress: it is true only when one more
                // counted battle would fail. The cast holds because MakeQuestActCondition builds a
                // QCondition_BTCountless for this type.
                case QConditionType.BTCOUNTLESS: return ((QCondition_BTCountless)_checkAction).IsLastChance;
                case QConditionType.DUE_DILIGENCE: return true;
                default: return false;
            }
        }
    }

    public bool IsNeedShowingCardWhenQuickLoad
    {
        get
        {
            // A card is rebuilt on quick load for every state from IN_PROGRESS on, so even
            // finished quests keep one.
            QuestState curQState = this.State;
            switch (curQState)
            {
                case QuestState.IN_PROGRESS:
                case QuestState.RESULT:
                case QuestState.DONE:
                    Debug.Log($"NeedShowingCard - {this._uName} {this._state}");
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Copies the static table fields that both Init paths share. The callers set the state, the
    /// verdict, the deadline and the condition.
    /// </summary>
    private void CommonInit(QuestData baseData)
    {
        this._uid = baseData.uid;
        this._uName = baseData.uName;

        this._campType = baseData.campType;
        this._questGrade = baseData.questGrade;
        this._conditionType = baseData.conditionType;

        this._noticeEventName = baseData.noticeEvent;
        this._successEventName = baseData.successEvent;
        this._failedEventName = baseData.failedEvent;

        this._thumbIconImg = baseData.thumbIconImg;
        this._illustImg = baseData.illustImg;

        this._strTitle = baseData.strTitle;
        this._strDesc = baseData.strDesc;
        this._strCondition = baseData.strCondition;

        this._strResultDesc_Success = baseData.strResultDesc_Success;
        this._strResultDesc_Failed = baseData.strResultDesc_Failed;

        // Rewards
        this._resultsOnSuccess = MakeQuestRewards(baseData.questResults_Success);
        this._resultsOnFailed = MakeQuestRewards(baseData.questResults_Failed);
    }

    public void Init(QuestData baseData)
    {
        CommonInit(baseData);

        // A fresh quest starts undrawn with no verdict and no condition, so DrawAndSetReady has to
        // run before any check.
        this._state = QuestState.NOT_DRAW;
        this._qDoneType = QuestDoneType.NOT_YET;
    }

    public void Init(SaveInfo_Quest questSaveData)
    {
        // Save data keeps only the unique name, so the table row is looked up again and the
        // dynamic fields are laid over it.
        QuestData baseData = TableDataManager.Instance.FindQuestData(questSaveData.uName);
        CommonInit(baseData);

        // 동적 데이터
        this._state = (QuestState)questSaveData.questState;
        this._qDoneType = (QuestDoneType)questSaveData.questDoneType;
        _noticeEventName = questSaveData.noticeEventName;

        // An undrawn quest had no deadline or condition yet, so those stay unset. For drawn quests
        // the saved event names override the ones from the table.
        if (_state != QuestState.NOT_DRAW)
        {
            this._deadline = questSaveData.deadline;
            this._remainedTurn = questSaveData.curRemainedTurn;
            _successEventName = questSaveData.successEventName;
            _failedEventName = questSaveData.failedEventName;

            this._checkAction = MakeQuestCondition(questSaveData.qCondition);
        }
    }

    public void OverrideNoticeEventName(string noticeEventName)
    {
        // A name with no inn event data is ignored and the current notice event stays.
        if (TableDataManager.Instance.FindInnEventData(noticeEventName) == null)
        {
            return;
        }

        _noticeEventName = noticeEventName;
    }

    public void DrawAndSetReady()
    {
        // Drawing happens once: only an undrawn quest is set up. Any other state logs and returns.
        if (_state != QuestState.NOT_DRAW)
        {
            Debug.Log("Warning - Quest InitState Error");
            return;
        }

        // SetupQuest runs first so the state, the deadline and the condition exist before the card
        // is created from this quest.
        SetupQuest();
        MakeQuestCardAndInit();
    }

    public void MakeQuestCardAndInit(bool isForQuickLoad = false)
    {
        GameObject obj = StageView.Instance.UIQuestCardList.CreateQuestCardObj(this);
        _questCard = obj.GetComponent<UIQuestCard>();

        if(_questCard == null)
        {
            Debug.Log("퀘스트 완료한 경우 퀵로드했을 때의 문제점을 해결해야 한다.");
        }

        // The card gets true only on a quick load of a quest already past NOT_DRAW. A fresh draw
        // passes false.
        if (isForQuickLoad && _state != QuestState.NOT_DRAW)
        {
            _questCard.Init(this, true);
        }
        else
        { 
            _questCard.Init(this, false);
        }
    }

    private void SetupQuest() // 퀘스트 설정이 되고 실제로 활성화됐을 때 초기 셋팅
    {
        this._state = QuestState.IN_PROGRESS;
        // The table's duration string becomes the turn count, and the countdown starts at that
        // value.
        this._deadline = CommonMethods.ConvertStrTurnInfoToInt(TableDataManager.Instance.FindQuestData(this._uName).duration);
        this._remainedTurn = _deadline;

        this._checkAction = MakeQuestActCondition();
    }

    ////////////////////////////////////////////////////////////////////////////////////////

    public void CheckCondition(object refObjParam, string extraStrParam)
    {
        if (_state != QuestState.IN_PROGRESS) // 완료됐거나 보드에 없는 경우 체크할 필요 없다
        {
            return;
        }

        // Every call overwrites _qDoneType with the condition's verdict. Any decided verdict then
        // moves the state to RESULT through its handler.
        _qDoneType = _checkAction.CheckQuestProgressState(refObjParam, extraStrParam);

        switch (_qDoneType)
        {
            case QuestDoneType.GREAT_SUCCESS: BeGreatSucceeded(); break;
            case QuestDoneType.SUCCESS: BeSucceeded(); break;
            case QuestDoneType.FAILED: BeFailed(); break;
            default: break;
        }

        // The card is refreshed after every check, decided or not.
        _questCard.UpdateCardUI();
    }

    public void WrapUpData() // End Of Turn
    {
        if (_state != QuestState.IN_PROGRESS)
        {
            return;
        }

        // The guard keeps the counter from going below -1.
        if(_remainedTurn >= 0)
        {
            _remainedTurn--;
        }

        // 메이저 스테이지에서 때려질 때는 이 로직이 매번 호출시키면 안되고, 마지막 OneWeek의 턴 말에만 처리되야 된다!
        // FM은 이런 구분 없이 그대로 사용되면 된다.
        bool isLastTurnIfNotFM = false;
        // In free mode only the countdown ends the quest. In stage mode the stage's last turn ends
        // it as well.
        if (!StageView.Instance.IsFreeMode) // 일반 스테이지모드인 경우
        {
            isLastTurnIfNotFM = StageManager.Instance.IsLastTurn;
        }

        if (_remainedTurn < 0 || isLastTurnIfNotFM)
        {
            _state = QuestState.RESULT;
            // JudgeResult lets the condition turn an undecided verdict into a final one.
            // AvoidDeath and BTCountless make NOT_YET a success, and DueDiligence makes it a
            // failure.
            _qDoneType = _checkAction.JudgeResult(_qDoneType);

            ThemeInfo curBasedSManager = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
            curBasedSManager.CheckGoal_QuestClearOrFail(this);
        }
    }

    /// <summary>
    /// 어쌜트 때의 연출 및 조건 충족 여부와는 무관하게
    /// 긴급으로 Foreach 처리되는 부분과 같이 즉각 실패 처리를 해두어야 할 때 사용.
    /// </summary>
    public void WrapUpAndExecuteImmediatelyToFailed()
    {
        if(_state != QuestState.IN_PROGRESS && _qDoneType != QuestDoneType.FAILED)
        {
            return;
        }

        _state = QuestState.RESULT;
    }

    public void RefreshForResetUncollected()
    {
        // Uncollected state is refreshed only at night and only for conditions that report
        // HasUncollected. Every in-progress quest still gets a card update.
        PeriodOfDay curPeriod = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        if (_checkAction.HasUncollected)
        {
            if (curPeriod == PeriodOfDay.NIGHT)
            {
                _checkAction.RefreshAboutUncollected();
            }
        }

        if (_state == QuestState.IN_PROGRESS)
        {
            _questCard.UpdateCardUI();
        }
    }

    public void AddCheckActionOnUnit(CharacterInStage character) // 의뢰 목록에 오르면 행하여진다
    {
        if(character == null) // 상인의 경우 null
        {
            return;
        }

        // Each event is bound to a lambda that passes this character and a fixed event name.
        // Conditions such as DueDiligence switch on that name.
        System.Action onEnterInn = () => { CheckCondition(character, "EnterInn"); };
        System.Action onBattleReady = () => { CheckCondition(character, "BattleReady"); };
        System.Action onDie = () => { CheckCondition(character, "Die"); };
        System.Action onBreakAway = () => { CheckCondition(character, "BreakAway"); };
        System.Action onGoAway = () => { CheckCondition(character, "GoAway"); };

        character.OnEnterInn += onEnterInn;
        character.OnBattleReady += onBattleReady;
        character.OnDie += onDie;
        character.OnBreakAway += onBreakAway;
        character.OnGoAway += onGoAway;

        // The order of this array must match the indices that RemoveCheckActionOnUnit uses to
        // unsubscribe.
        _unitCheckActions[character] = new System.Action[] { onEnterInn, onBattleReady, onDie, onBreakAway, onGoAway };
    }

    public void RemoveCheckActionOnUnit(CharacterInStage character) // 의뢰에서 내려지는 경우 ex) 여관에 돌입할 때 일딴 내리거나 퀘스트를 포기할 때다.
    {
        if (character == null)
        {
            return;
        }

        // A character that was never registered is ignored.
        if (!_unitCheckActions.TryGetValue(character, out System.Action[] actions))
        {
            return;
        }

        character.OnEnterInn -= actions[0];
        character.OnBattleReady -= actions[1];
        character.OnDie -= actions[2];
        character.OnBreakAway -= actions[3];
        character.OnGoAway -= actions[4];

        _unitCheckActions.Remove(character);
    }

    private void BeGreatSucceeded() // 큰 성과를 낸 경우 완료 처리.
    {
        // Each Be* handler acts only when the verdict matches its own kind, so calling it with any
        // other verdict does nothing.
        if (_qDoneType != QuestDoneType.GREAT_SUCCESS)
        {
            return;
        }

        this._state = QuestState.RESULT;

        // Goal progress is reported to the free-mode theme info or to the stage record's theme
        // info, depending on the current mode.
        ThemeInfo curBasedSManager = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        curBasedSManager.CheckGoal_QuestClearOrFail(this);
    }

    private void BeSucceeded() // 퀘스트 완료시 처리
    {
        if (_qDoneType != QuestDoneType.SUCCESS)
        {
            return;
        }

        // Only plain success shows the message. Great success moves to RESULT and reports the
        // goal check without it.
        StageQuestSuccessMsg.Show(this);

        this._state = QuestState.RESULT;

        ThemeInfo curBasedSManager = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        curBasedSManager.CheckGoal_QuestClearOrFail(this);
    }

    private void BeFailed() // 퀘스트 실패시 처리
    {
        if (_qDoneType != QuestDoneType.FAILED)
        {
            return;
        }

        this._state = QuestState.RESULT;

        ThemeInfo curBasedSManager = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        curBasedSManager.CheckGoal_QuestClearOrFail(this);
    }

    public void SupplyQuestReward() // 퀘스트 클리어시 보상 제공
    {
        // 조건 체크
        QuestReward[] rewardsInf;
        string sfxOnEnable = ""; // 사운드 설정
        // The verdict picks the reward set and the sound. NOT_YET or any other value marks the
        // quest ERROR and returns without paying rewards or playing a sound.
        switch (this._qDoneType)
        {
            case QuestDoneType.GREAT_SUCCESS:
                rewardsInf = this._resultsOnGreatSuccess;
                sfxOnEnable = "sfx_questcard_success";
                break;

            case QuestDoneType.SUCCESS:
                rewardsInf = this._resultsOnSuccess;
                sfxOnEnable = "sfx_questcard_success";
                break;

            case QuestDoneType.FAILED:
                rewardsInf = this._resultsOnFailed;
                sfxOnEnable = "sfx_questcard_fail";
                break;

            default:
                _state = QuestState.ERROR;
                sfxOnEnable = "sfx_questcard_fail";
                Debug.Log("Error - Invalid QuestDoneState");
                return;
        }

        // Null slots from MakeQuestRewards are skipped.
        foreach (QuestReward reward in rewardsInf)
        {
            reward?.ExecuteQuestReward();
        }

        // 모든 캐릭터에서 퀘스트 마크 제거
        CharacterManager.Instance.RemoveMarkedQuestFromRelatedCharacters(this);

        // Once the quest is DONE, CheckCondition and WrapUpData ignore it.
        _state = QuestState.DONE;

        if(_questCard == null)
        {
            Debug.Log("아마도 퀵로드 때 발생할 오류로 보인다.");
        }

        _questCard.UpdateCardUI();
        SoundManager.Instance.PlaySoundByName(sfxOnEnable);
    }

    // EventType 및 QConditionType 양쪽에 지정값이 다 있는 것이니, 어쌜트 때의 지정은 QConditionType로 Spawn 한다. 
    // EventType은 가독성용으로만 기록한다.

    private QuestCondition MakeQuestCondition(SaveInfo_QuestCondition saveInfo)
    {
        // The condition is built without its normal Init, so setup such as DueDiligence's spawn
        // reservations is not repeated. Its save-data Init does the restoring.
        QuestCondition createdCondition = MakeQuestActCondition(true);
        createdCondition.Init(this, saveInfo);
        return createdCondition;
    }
    private QuestCondition MakeQuestActCondition(bool forQuickLoad = false)
    {
        QuestCondition act;
        // HPN_DO and HPN_DO_BLACK share QCondition_UseHpn, and a type with no case yields null.
        switch (_conditionType)
        {
            case QConditionType.VISIT_SUM: act = new QCondition_VisitSum(); break;
            case QConditionType.NO_BATTLE: act = new QCondition_NoBattle(); break;
            case QConditionType.BTCOUNTLESS: act = new QCondition_BTCountless(); break;
            case QConditionType.NO_DOUBTALERT: act = new QCondition_NoDoubtAlert(); break;
            case QConditionType.EARNGOLD: act = new QCondition_EarnGold(); break;
            case QConditionType.PORTALACCIDENT: act = new QCondition_PortalAccident(); break;
            case QConditionType.DUE_DILIGENCE: act = new QCondition_DueDiligence(); break;
            case QConditionType.VISIT_MUST: act = new QCondition_VisitMust(); break;
            case QConditionType.INCFAME: act = new QCondition_IncFame(); break;
            case QConditionType.USESKILL: act = new QCondition_UseSkill(); break;
            case QConditionType.VISIT_CAMPONLY: act = new QCondition_VisitCampOnly(); break;
            case QConditionType.FULLBOOKING: act = new QCondition_FullBooking(); break;
            case QConditionType.VISIT_RAREPLUS: act = new QCondition_VisitRarePlus(); break;
            case QConditionType.ONLYCODE: act = new QCondition_OnlyCode(); break;
            case QConditionType.NOTMISSED_FB: act = new QCondition_NotMissedFB(); break;
            case QConditionType.VISIT_OR_NOT: act = new QCondition_VisitOrNot(); break;
            case QConditionType.AVOID_DEATH: act = new QCondition_AvoidDeath(); break;
            case QConditionType.VISIT_MSE: act = new QCondition_VisitMSE(); break;

            case QConditionType.HAVEGOLD_FM: act = new QCondition_HaveGold_FM(); break;
            case QConditionType.STAFF_USE: act = new QCondition_UseStaff(); break;
            case QConditionType.HPN_DO: case QConditionType.HPN_DO_BLACK: act = new QCondition_UseHpn(); break;
            case QConditionType.VISIT_GAP_LESS: act = new QCondition_VisitGap(); break;
            case QConditionType.VISIT_RAREPLUS_FM: act = new QCondition_VisitRarePlus_FM(); break;
            case QConditionType.VISIT_SUM_FM: act = new QCondition_VisitSum_FM(); break;
            default: return null;
        }

        if (!forQuickLoad)
        {
            act.Init(this);
        }

        return act;
    }


    private QuestReward[] MakeQuestRewards(string value)
    {
        // Three slots are returned even for null or empty input, so callers always get an array of
        // length three.
        QuestReward[] rewards = new QuestReward[3];
        if (string.IsNullOrEmpty(value))
        {
            return rewards;
        }

        string[] rewardItemSet = value.Split(DIConstants.SeparatorChar);
        for (int i = 0; i < rewards.Length; i++)
        {
            // Names past the third are ignored. With two names, the third slot looks up a null
            // name and stays null when that lookup finds nothing.
            string itemUName = (i < rewardItemSet.Length) ? rewardItemSet[i] : null;
            QuestRewardData rewardData = TableDataManager.Instance.FindQuestRewardData(itemUName);
            if (rewardData == null)
            {
                rewards[i] = null;
            }
            else
            {
                QuestReward reward;
                // All token types share QuestReward_Tokens and all ability types share
                // QuestReward_Abil. Unmatched types fall back to a plain QuestReward.
                switch (rewardData.qRewardType)
                {
                    case QuestRewardType.DOUBT: reward = new QuestReward_DoubtValue(); break;
                    case QuestRewardType.DRAWHPNI: reward = new QuestReward_DrawHpnItem(); break;
                    case QuestRewardType.DURABILITY: reward = new QuestReward_Durability(); break;
                    case QuestRewardType.ETC: reward = new QuestReward_Etc(); break;
                    case QuestRewardType.FAME: reward = new QuestReward_Fame(); break;
                    case QuestRewardType.GAMEOVER: reward = new QuestReward_GameOver(); break;
                    case QuestRewardType.GOLD: reward = new QuestReward_Gold(); break;
                    case QuestRewardType.TOKEN_MOU: case QuestRewardType.TOKEN_SEA: case QuestRewardType.TOKEN_ALL: case QuestRewardType.TOKEN_FM: reward = new QuestReward_Tokens(); break;
                    case QuestRewardType.ABIL_OPER:case QuestRewardType.ABIL_FOOD: case QuestRewardType.ABIL_SERV:case QuestRewardType.ABIL_ALL: reward = new QuestReward_Abil(); break;
                    default: reward = new QuestReward(); break;
                }

                reward.Init(rewardData, this);
                rewards[i] = reward;
            }
        }
        return rewards;
    }

    public void RemoveQuest() // 캐릭터 대사창에서 포기를 누른 경우에, AbandonQuest 직후에 실행됨
    {
        // 이은 호출 경로 : QuestSelect (캐릭터 대사창에서 포기 누른 경우) -> Quest.RemoveQuest -> UIQuestCard.ClearQuestItem -> StageView.UIQuestCardList.RemoveQuestCard
        // -> _quests.Remove(targetCard) -> Destroy(targetCard.gameObject);
        _questCard.ClearQuestItem();
    }

    public void MakeQuestClearForSpecialEvent()
    {
        Debug.Log($"{L10N_Title} {_conditionType} {_qDoneType}");
        if (_conditionType != QConditionType.ONLYCODE) // 일반 퀘스트는 기술적으로 불가능함
        {
            return;
        }

        // Only an undecided quest can be forced, so a second call after the verdict does nothing.
        if (_qDoneType != QuestDoneType.NOT_YET)
        {
            return;
        }

        // 성공 처리
        _qDoneType = QuestDoneType.SUCCESS;
        BeSucceeded();

        _questCard.UpdateCardUI();
    }

    public void MakeQuestFailForSpecialEvent()
    {
        Debug.Log($"{L10N_Title} {_conditionType} {_qDoneType}");
        if (_conditionType != QConditionType.ONLYCODE)
        {
            return;
        }

        if (_qDoneType != QuestDoneType.NOT_YET)
        {
            return;
        }

        // 실패 처리
        _qDoneType = QuestDoneType.FAILED;
        // BeFailed checks the verdict set just above, moves the quest to RESULT and reports goal
        // progress.
        BeFailed();

        _questCard.UpdateCardUI();
    }

    public void DefinesUndefinedCampInFailedRewards(CampType targetCamp)
    {
        // Only the failed rewards get the camp, and null slots are skipped.
        foreach(QuestReward failedItm in _resultsOnFailed)
        {
            failedItm?.DefinesUndefinedCamp(targetCamp);
        }
    }

    public void ChangedResultDesc_Failed(string nextDesc)
    {
        // This holds a localization key, since StrResultDesc and StrResultDesc_Failed pass it
        // through Localization.Get.
        _strResultDesc_Failed = nextDesc;
    }
}

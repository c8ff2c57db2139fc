/*
 * Tracks a stage's quests by placing each one in a per-turn table, showing a turn's quests when
 * that turn comes, and passing game events to the in-progress quests whose condition type matches.
 * InitForNewStage sizes the table to the stage's turn length, puts goal quests on turn 1 and then
 * adds special-event quests at their target turns. InitQuestItemDrawnTableOnQuickLoad instead
 * rebuilds the table from saved quest state and the per-turn name strings that
 * GetQuestDrawIDsPerTurn writes. _allQuestItems receives every quest added to the table, while
 * _drawedQuestItems holds only those already shown. Stage fail and clear checks look at the shown
 * list, and turn numbers are 1-based throughout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    //------------------------------------------------------//
    // 싱글톤 인스턴스
    //------------------------------------------------------//
    private static QuestManager _instance;
    /// <summary>
    /// Lazy singleton: the first access creates a hidden-named GameObject carrying this component,
    /// so no scene object is required.
    /// </summary>
    public static QuestManager Instance { get {
        if (_instance == null) {
            var obj = new GameObject("~QuestManager");
            _instance = obj.AddComponent<QuestManager>();
            // The free-mode flag is copied once here; table sizing and save lookups use this copy,
            // while CurTurnCount reads StageView each time.
            _instance._isFreeMode = StageView.Instance.IsFreeMode;
        }
        return _instance;
    }}

    //------------------------------------------------------//
    // 사전 정의된 퀘스트들
    //------------------------------------------------------//
    private List<Quest> _allQuestItems = new();
    /// <summary>
    /// Returns the live list, so callers see later additions and removals, but ResetQuestTables
    /// swaps in a new list that older references will not follow.
    /// </summary>
    public List<Quest> AllQuestItems { get { return _allQuestItems; }}

    //------------------------------------------------------//
    // 현 시점까지 드로우된 퀘스트들 (이번 턴 포함)
    //------------------------------------------------------//
    private List<Quest> _drawedQuestItems = new();
    public List<Quest> DrawedQuestItems { get { return _drawedQuestItems; }}

    //------------------------------------------------------//
    // 게임 시작 시 퀘스트 드로우 표
    //------------------------------------------------------//
    // 턴 수에 따른 퀘스트 드로우

    private List<Quest>[] _questDrawnTable;
    /// <summary>
    /// Slot i holds the quests for turn i+1; a slot stays null until AddQuestItemToDrawnTable puts
    /// its first quest there.
    /// </summary>
    public List<Quest>[] QuestDrawnTable { get { return _questDrawnTable; }}

    private bool _isFreeMode;

    //------------------------------------------------------//

    void Start(){
        // Quest cards start hidden; drawing or quick load is what brings them into view.
        var questCards = StageView.Instance.UIQuestCardList;
        questCards.EnableQuestCards(false);
    }

    /// <summary>
    /// Order matters: the reset must run first because the next two steps index the new table, and
    /// goals are added before special events, so they come first in turn 1's list.
    /// </summary>
    public void InitForNewStage(){
        ResetQuestTables();
        InitializeStageGoals();
        InitNewQuestItemDrawnTable();
    } 
    
    /// <summary>
    /// Rebuilds state for a reloaded day: quest objects come from saved quest data, and their turn
    /// placement comes from the saved per-turn name strings.
    /// </summary>
    public void InitQuestItemDrawnTableOnQuickLoad(int dayIndex){
        var questCards = StageView.Instance.UIQuestCardList;
        questCards.ClearUIQuestCards();

        // 기존 Table, List 초기화
        ResetQuestTables();
        // 기존 저장데이터 확인
        var savedIds = _isFreeMode ?
            StageSaveManager.Instance.QuickLoadStageData_questDrawIds(dayIndex) :
            RecordDataManager.Instance.QuickLoadStageData_questDrawIds(dayIndex);  
        // Free mode and normal mode read their saves from different managers, chosen by the flag
        // copied at creation.
        var savedQuests = _isFreeMode ?
            StageSaveManager.Instance.QuickLoadStageData_Quests(dayIndex) :
            RecordDataManager.Instance.QuickLoadStageData_Quests(dayIndex);  
        // Each saved entry becomes a new Quest through the saved-data Init overload, so progress
        // is restored with the quest.
        var loadedQuests = new List<Quest>();
        for (int i = 0; i < savedQuests.Length; i++){
            var savedInfo = savedQuests[i];
            var quest = new Quest();
            quest.Init(savedInfo);
            loadedQuests.Add(quest);
        }
        Debug.Log($"[Quest] 퀵로드 후: 만들어진 퀘스트 {loadedQuests.Count}개");
        // 드로우 한 퀘스트들 다시 분류하기
        for (int setIdx = 0; setIdx < _questDrawnTable.Length; setIdx++){ 
            // Slots are 0-based and turns 1-based, so slot 0 holds turn 1's quests.
            var targetTurn = setIdx + 1;
            // Splits one saved string per turn, the same format GetQuestDrawIDsPerTurn joins; an
            // empty saved string still gives one empty name, which is looked up like any other.
            var totalDrawList = savedIds.questUNames[setIdx].Split(DIConstants.SeparatorChar).ToList();
            if (totalDrawList != null){
                for (int drawIdx = 0; drawIdx < totalDrawList.Count; drawIdx++){
                    // Matching is by name only, taking the first loaded quest with that name.
                    var loadedQuest = loadedQuests.Find(x => x.UName == totalDrawList[drawIdx]);
                    if (loadedQuest == null) {Debug.Log("Failed to Find Quest: "+totalDrawList[drawIdx]); continue;}
                    AddQuestItemToDrawnTable(loadedQuest, targetTurn); 
                    // Only turns before the current one count as already shown: with CurTurnCount
                    // 3, turns 1 and 2 go to the shown list, and turn 3 stays in the table for
                    // DrawQuestItemAndCreateQuestCardOnThisTurn to pick up.
                    if (targetTurn < CurTurnCount){
                        _drawedQuestItems.Add(loadedQuest);
                        // Cards are rebuilt only for quests that ask for it on quick load; other
                        // restored quests stay without a card.
                        if (loadedQuest.IsNeedShowingCardWhenQuickLoad){
                            loadedQuest.MakeQuestCardAndInit(true);
                        }
                    }
                }
            }
        }
        Debug.Log($"[Quest] 퀵로드 후: 드로우된 퀘스트 {_drawedQuestItems.Count}개");
    }

    /// <summary>
    /// The table length is the whole stage's turn count, or the week's turn count in free mode, and
    /// every slot starts null.
    /// </summary>
    private void ResetQuestTables(){
        _questDrawnTable = new List<Quest>[_isFreeMode ? 
            FM_StageManager.Instance.TurnLenOnWeek : 
            StageManager.Instance.WholeTurnLength];
        _allQuestItems = new();
        _drawedQuestItems = new();
    }

    /// <summary>
    /// Goal quest names come from the stage's week data, or from the free-mode manager, and are all
    /// placed on turn 1.
    /// </summary>
    private void InitializeStageGoals(){
        string goalQuestUNames;
        if (_isFreeMode){
           goalQuestUNames = FM_StageManager.Instance.GetGoal;
        } else {
            goalQuestUNames = StageManager.Instance.CurWeekInitData.goals;
        }
        MakeQuestItemsAndAddToDrawnTable(goalQuestUNames, 1);
    }
    
    /// <summary>
    /// Returns one fixed quest name whatever the state.
    /// </summary>
    private string DrawQuestNames_FM(){
        return "goal_fm_gold";
    }

    // 드로우가 아닌, 스토리 영향으로 인해 주어지는 퀘스트들
    public List<Quest> MakeQuestItemsAndAddToDrawnTable(string questUNames, int targetTurn){
        var resultList = new List<Quest>();
        // Both null and empty strings stop here before any split.
        if (string.IsNullOrEmpty(questUNames)) {  
            Debug.Log("Error - Invalid QuestInfo"); 
            return null; 
        }
        var questInfos = questUNames.Split(DIConstants.SeparatorChar);
        if (questInfos == null) { return null; }
        if (questInfos.Length == 0) { return null; }
        for (int i = 0; i < questInfos.Length; i++){
            // An unknown name gives null data and is skipped silently.
            var qData = TableDataManager.Instance.FindQuestData(questInfos[i]);
            if (qData != null){
                var quest = new Quest();
                quest.Init(qData);
                AddQuestItemToDrawnTable(quest, targetTurn);
                resultList.Add(quest);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Adds quests from the stage's special events to their target turns; nothing is added when the
    /// week data does not use special events.
    /// </summary>
    private void InitNewQuestItemDrawnTable(){
        // 퀘스트 아이템 드로우 테이블 만들기 
        if (_isFreeMode){
            Debug.Log("### FreeMode ### [SpecEvent] InitNewQuestItem");
        }
        WeekInitData initData = _isFreeMode ? 
            FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;

        if (initData.useSpecEvent) {
            // 스토리에 끼워 이벤트 넣기
            int targetTurn;
            // Events are looked up by the week data's name, and only QUEST-type events add quests.
            var targetEventDatas = TableDataManager.Instance.FindStageSpecEventDatas(initData.uName);
            for (int i = 0; i < targetEventDatas.Count; i++){
                if (targetEventDatas[i].eventType == StageEventType.QUEST){
                    targetTurn = targetEventDatas[i].TargetTurn;
                    var questUNames = targetEventDatas[i].TargetObjNames;
                    // One event can list several quest names, and all of them go to the same turn.
                    for (int j = 0; j < questUNames.Length; j++){
                        var qData = TableDataManager.Instance.FindQuestData(questUNames[j]);
                        if (qData != null){
                            var quest = new Quest();
                            quest.Init(qData);
                            // The event's notice name replaces the quest's own only when the event
                            // gives one.
                            if (!string.IsNullOrEmpty(targetEventDatas[i].noticeEvent)){
                                quest.OverrideNoticeEventName(targetEventDatas[i].noticeEvent);                            
                            }
                            AddQuestItemToDrawnTable(quest, targetTurn);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the first quest with this name from both lists and lets the quest clean itself up;
    /// _questDrawnTable is not changed here.
    /// </summary>
    public void RemoveQuestItemByInnEvent(string qUName){
        if (qUName == null) {return;}
        var targetQuest = _allQuestItems.Find(x => x.UName == qUName);
        if (targetQuest == null) {return;}
        // A quest may be known without being shown yet, so it is removed from the shown list only
        // if it is there.
        if (_drawedQuestItems.Exists(x => x == targetQuest)){
            _drawedQuestItems.Remove(targetQuest);
        }
        _allQuestItems.Remove(targetQuest);
        targetQuest.RemoveQuest();
    }

    //------------------------------------------------------//
    // QuestItem
    //------------------------------------------------------//

    public void DrawQuestItemAndCreateQuestCardOnThisTurn(){
        // Turn count is 1-based, so turn 1 reads slot 0; each call marks that slot's quests ready
        // and appends them to the shown list, so a second call in the same turn adds them again.
        int curTurnIndex = CurTurnCount - 1;
        var targetList = _questDrawnTable[curTurnIndex];
        if (targetList != null){
            for (int i = 0; i < targetList.Count; i++){
                targetList[i].DrawAndSetReady();
                _drawedQuestItems.Add(targetList[i]);
            }
        }
    }

    //------------------------------------------------------//
    // 기타 내부
    //------------------------------------------------------//

    //<< 지정된 턴에 퀘스트를 추가 
    private void AddQuestItemToDrawnTable(Quest targetQuest, int targetTurn){
        // Every added quest also joins _allQuestItems, so all event checks see it from now on,
        // even before its turn is drawn.
        if (targetQuest == null) {  Debug.Log("Error - Invalid Quest"); return; }
        _allQuestItems.Add(targetQuest);
        // targetTurn 1 maps to slot 0; a turn outside 1 to table length throws.
        int index = targetTurn - 1;
        var targetList = _questDrawnTable[index];
        if (targetList != null){
            targetList.Add(targetQuest);
            _questDrawnTable[index] = targetList;
        } else {
            // The first quest for a turn creates that slot's list.
            List<Quest> newList = new();
            newList.Add(targetQuest);
            _questDrawnTable[index] = newList;
        }
    } 

    //------------------------------------------------------//
    // CheckTargetQuest- Universal
    //------------------------------------------------------//

    // 해당 종류의 Condition을 확인하는 때는 모두 여기서 불러서 체크하게 하자

    //<< By Event - Inn
    public void Check_ByAfterEnterInn(CharacterInStage visitor){
        // Quest types that react once a visitor has entered the inn.
        QConditionType[] questTypes = {
            QConditionType.VISIT_SUM, //<< TargetVal & PlusInfo = 가계도 한정 58신규 100 - 우리집 추측 even적용X fm
            QConditionType.VISIT_CAMPONLY, //<< TargetVal & PlusInfo = 야외
            QConditionType.VISIT_RAREPLUS,
            QConditionType.FULLBOOKING,  //<< PlusInfo = sold
            QConditionType.EARNGOLD,  //<< TargetVal & PlusInfo = 낮(5까지) 밤
            QConditionType.INCFAME,
            QConditionType.VISIT_MSE,
            QConditionType.HAVEGOLD_FM,
            QConditionType.VISIT_GAP_LESS,
            QConditionType.VISIT_RAREPLUS_FM,
            QConditionType.VISIT_SUM_FM,
        };
        // FindAll returns a new list, so a quest whose state changes inside CheckCondition does
        // not disturb this loop.
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                // Only quests whose condition type is in the array are checked, and each gets the
                // visitor with no extra string.
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(visitor, null);
                }
            }
        }
    }
    /// <summary>
    /// VISIT_CAMPONLY is also in the after-entry list, so such a quest is checked both before and
    /// after entry.
    /// </summary>
    public void Check_ByBeforeEnterInn(CharacterInStage visitor){
        QConditionType[] questTypes = {
            QConditionType.VISIT_CAMPONLY, //<< TargetVal & PlusInfo = 야외
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(visitor, null);
                }
            }
        }
    }
    /// <summary>
    /// A capacity rejection passes the optional param through to each matching quest.
    /// </summary>
    public void Check_RejectInnByCapacity(CharacterInStage visitor, string param = null){
        QConditionType[] questTypes = {
            QConditionType.VISIT_OR_NOT,
            QConditionType.NOTMISSED_FB,
            QConditionType.VISIT_MSE,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(visitor, param);
                }
            }
        }
    }
    /// <summary>
    /// A visitor leaving passes its extra string to visit-related quests.
    /// </summary>
    public void Check_GoAway(CharacterInStage visitor, string extraStrParam = null){
        QConditionType[] questTypes = {
            QConditionType.VISIT_OR_NOT,
            QConditionType.VISIT_MSE,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(visitor, extraStrParam);
                }
            }
        }
    }
    /// <summary>
    /// Only VISIT_RAREPLUS quests are told about a visitor that did not enter.
    /// </summary>
    public void Check_NotEnterInnForUnspecifiedUnit(CharacterInStage visitor, string extraStrParam = null){
        QConditionType[] questTypes = {
            QConditionType.VISIT_RAREPLUS,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(visitor, extraStrParam);
                }
            }
        }
    }
    // FreeMode 미지원
    public void Check_AvoidDeath(sbyte deathType){
        // No object is passed; the death type goes as its decimal string, so a death type of 2
        // arrives as "2".
        QConditionType[] questTypes = {
            QConditionType.AVOID_DEATH,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, deathType.ToString());
                }
            }
        }
    }

    //<< By Event - Facility
    public void Check_ByUsingFacility(CharacterInStage visitor, string facilBuildID){
        // The facility ID is not passed on; matching quests re-check with null arguments,
        // presumably reading their totals elsewhere.
        QConditionType[] questTypes = {
            QConditionType.EARNGOLD, //<< TargetVal & PlusInfo = 낮(5까지) 밤
            QConditionType.INCFAME,
            QConditionType.HAVEGOLD_FM,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, null);
                }
            }
        }
    }

    //<< By Event - Firm, Trading Skill
    public void Check_ByFirmUpSkill(object refSkill, string skillUName){
        // The skill object and its name go to USESKILL quests unchanged.
        QConditionType[] questTypes = {
            QConditionType.USESKILL,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(refSkill, skillUName);
                }
            }
        }
    }
    // FreeMode 미지원
    public void Check_ByFirmUpHappening(object happeningCase, string hpnCaseUName){
        // Both happening condition types get the case object and its name.
        QConditionType[] questTypes = {
            QConditionType.HPN_DO,
            QConditionType.HPN_DO_BLACK,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(happeningCase, hpnCaseUName);
                }
            }
        }
    }
    public void Check_BeforeBattle(){
        // Types that are tested before a battle.
        QConditionType[] dueDiligenceTypes = {
            QConditionType.NO_BATTLE,
            QConditionType.BTCOUNTLESS,
            QConditionType.DUE_DILIGENCE,
        };        
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                // DUE_DILIGENCE is listed but skipped here, so only NO_BATTLE and BTCOUNTLESS
                // quests are checked at this point.
                if (item.ConditionType == QConditionType.DUE_DILIGENCE){
                    continue;
                }
                if (System.Array.Exists(dueDiligenceTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, null);
                }
            }
        }
    }
    /// <summary>
    /// Searches all known quests, shown or not, for an essential pre-battle quest that has failed.
    /// </summary>
    public bool HasFailedEssentialQuestAboutPreBattle {
        get {
            QConditionType[] targetConditions = {
                QConditionType.NO_BATTLE,
                QConditionType.BTCOUNTLESS,
                QConditionType.DUE_DILIGENCE,
            };
            return _allQuestItems.Exists(x => System.Array.Exists(targetConditions, y => x.ConditionType == y) && x.IsFailed && x.IsEssential);
        }
    }
    /// <summary>
    /// The list form of the check above, built each time it is read.
    /// </summary>
    public List<Quest> GetFailedEssentialQuestAboutPreBattle {
        get {
            QConditionType[] targetConditions = {
                QConditionType.NO_BATTLE,
                QConditionType.BTCOUNTLESS,
                QConditionType.DUE_DILIGENCE,
            };
            return _allQuestItems.FindAll(x => System.Array.Exists(targetConditions, y => x.ConditionType == y) && x.IsFailed && x.IsEssential);
        }
    }
    /// <summary>
    /// Looks only at DUE_DILIGENCE, while the list getter below also includes VISIT_MUST, so this
    /// can be false while that list is not empty.
    /// </summary>
    public bool HasFailedEssentialQuestAboutOnBattleReady {
        get {
            Debug.Log("HasFailedEssentialQuestAboutOnBattleReady");
            QConditionType[] targetConditions = {
                QConditionType.DUE_DILIGENCE,
            };
            return _allQuestItems.Exists(x => System.Array.Exists(targetConditions, y => x.ConditionType == y) && x.IsFailed && x.IsEssential);
        }
    }

    public List<Quest> GetFailedEssentialQuestAboutOnBattleReady {
        get {
            QConditionType[] targetConditions = {
                QConditionType.DUE_DILIGENCE,
                QConditionType.VISIT_MUST,
            };
            return _allQuestItems.FindAll(x => System.Array.Exists(targetConditions, y => x.ConditionType == y) && x.IsFailed && x.IsEssential);
        }
    }

    /// <summary>
    /// Only NO_DOUBTALERT quests react, each re-checking with null arguments.
    /// </summary>
    public void Check_Doubt(){
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (item.ConditionType == QConditionType.NO_DOUBTALERT){
                    item.CheckCondition(null, null);
                }
            }
        }
   }
    
    /// <summary>
    /// Any income event re-checks the two gold-related quest types.
    /// </summary>
    public void Check_AllTypeIncome(){
        QConditionType[] questTypes = {
            QConditionType.EARNGOLD,
            QConditionType.HAVEGOLD_FM,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, null);
                }
            }
        }
    }

    /// <summary>
    /// Any fame change re-checks INCFAME quests.
    /// </summary>
    public void Check_AllTypeFame(){
        QConditionType[] questTypes = {
            QConditionType.INCFAME,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, null);
                }
            }
        }
    }

    /// <summary>
    /// End-of-phase checks that include portal accidents along with the gold and fame types.
    /// </summary>
    public void Check_WrapupOnEnter(){
        QConditionType[] questTypes = {
            QConditionType.PORTALACCIDENT,
            QConditionType.EARNGOLD,
            QConditionType.INCFAME,
            QConditionType.HAVEGOLD_FM,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(null, null);
                }
            }
        }
    }

    // 턴이 지나는 때(여관인트로까지 끝난 후 가치판단)
    public bool CheckStageFailedDuringStage(){
        // Counts only shown quests: true once any shown essential quest has failed.
        if (!_drawedQuestItems.Exists(x => x.IsEssential && x.IsFailed)) { return false; }
        return true;
    }
    public bool CheckStageClearAtLastTurn(){
        // True when no shown essential quest is unfinished, including when no essential quest has
        // been shown at all.
        if (!_drawedQuestItems.Exists(x => x.IsEssential && !x.IsSuccess)) { return true; }
        return false;
    }

    /// <summary>
    /// The worker type is passed as the object and the count as its decimal string.
    /// </summary>
    public void Check_UseCharToken(WorkerType workerType, int workerCount){
        QConditionType[] questTypes = {
            QConditionType.STAFF_USE,
        };
        var checkList = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS);
        if (checkList != null){
            foreach(var item in checkList){
                if (System.Array.Exists(questTypes, x => x == item.ConditionType)){
                    item.CheckCondition(workerType, $"{workerCount}");
                }
            }
        }
    }

    /// <summary>
    /// Searches all known quests, not only shown ones, and acts only on the first name match when
    /// it is an ONLYCODE quest.
    /// </summary>
    public void Check_OnlyCode(string targetQuestUName, object refObjParam, string extraStrParam){
        var targetQuest = _allQuestItems.Find(x => x.UName == targetQuestUName);
        if (targetQuest == null) {return;}
        if (targetQuest.ConditionType != QConditionType.ONLYCODE) {return;}
        targetQuest.CheckCondition(refObjParam, extraStrParam);
    }

    /// <summary>
    /// Only shown quests write their data to the game data.
    /// </summary>
    public void WrapupQuestItemsInGameData(){
        foreach(var item in _drawedQuestItems){
            item.WrapUpData();
        }
    }

    /// <summary>
    /// Only shown quests are refreshed.
    /// </summary>
    public void RefreshQuestItems(){
        foreach(var item in _drawedQuestItems){
            item.RefreshForResetUncollected();
        }
    }

    /// <summary>
    /// Goes through all known quests: each one in RESULT state gets its reward and its card starts
    /// moving to DONE.
    /// </summary>
    public void ExecuteQuestItem(){
        foreach(var item in _allQuestItems){
            if (item.State == QuestState.RESULT){
                item.SupplyQuestReward();
                item.QuestCard.StartMoving(QuestState.DONE);
            }
        }
    }
    /// <summary>
    /// Builds one string per turn by joining that turn's quest names with the separator, for
    /// example two quests become the first name, the separator, then the second; a null or empty
    /// slot gives an empty string.
    /// </summary>
    public string[] GetQuestDrawIDsPerTurn(){
        var resultIDs = new string[_questDrawnTable.Length];
        for (int i = 0; i < _questDrawnTable.Length; i++){
            var list = _questDrawnTable[i];
            string resultStr = "";
            int resultCount = list?.Count ?? 0;
            if (resultCount > 0){
                for (int j = 0; j < resultCount; j++){
                    if (j != 0){ resultStr += DIConstants.SeparatorChar; }
                    resultStr += list[j].UName;
                }
            }
            resultIDs[i] = resultStr;
        }
        return resultIDs;
    }
    //------------------------------------------------------//
    // 특수 케이스 대응 
    //------------------------------------------------------//

    // 특수 이벤트에 쓰이는 onlyCode 타입의 Quest
    public void MakeQuestClearForSpecialEvent(string uName){
        // Null and empty names are rejected before any lookup.
        if (string.IsNullOrEmpty(uName)){
            Debug.Log("Error: Not Vaild uName");
            return;
        }
        // Unlike Check_OnlyCode, this only affects quests that are already shown.
        var target = _drawedQuestItems.Find(x => x.UName == uName);
        if (target == null){
            Debug.Log("Error: Not Drawed Item");
            return;
        }
        if (target.ConditionType != QConditionType.ONLYCODE){
            Debug.Log("Error: Invalid ConType");
            return;
        }
        // Only an ONLYCODE quest gets here, and it forces its own clear.
        target.MakeQuestClearForSpecialEvent();
    }
    // 특수 이벤트에 쓰이는 onlyCode 타입의 Quest
    public void MakeQuestFailedForSpecialEvent(string uName){
        // Mirrors the clear method above, but forces failure instead.
        if (string.IsNullOrEmpty(uName)){
            Debug.Log("Error: Not Vaild uName");
            return;
        }
        var target = _drawedQuestItems.Find(x => x.UName == uName);
        if (target == null){
            Debug.Log("Error: Not Drawed Item");
            return;
        }
        if (target.ConditionType != QConditionType.ONLYCODE){
            Debug.Log("Error: Invalid ConType");
            return;
        }
        target.MakeQuestFailForSpecialEvent();
    }
    //------------------------------------------------------//
    // for Outer Methods
    //------------------------------------------------------//

    public bool NeedsNoticeOnThisTurn{
        get{
            // Uses the 1-based turn count; true only when this turn's slot exists and holds at
            // least one quest.
            int turnIndex = CurTurnCount - 1;
            if (_questDrawnTable[turnIndex] == null) {return false;}
            if (_questDrawnTable[turnIndex].Count == 0) {return false;}
            return true;
        }
    }

    public List<Quest> JustDrawedQuests {
        get {
            int turnIndex = CurTurnCount - 1;
            // Returns this turn's live slot list, which is null when no quest was placed on this
            // turn.
            return _questDrawnTable[turnIndex];
        }
    }
    public List<Quest> NeedExecuteQuestItems {
        get {
            // Built fresh on each read from shown quests in RESULT state.
            var resultList = new List<Quest>();
            foreach(var item in _drawedQuestItems){
                if (item.State == QuestState.RESULT){
                    resultList.Add(item);
                }
            }
            return resultList;
        }
    }

    public bool IsClearedQuest(string questUName){
        // Unknown or not-yet-shown names count as not cleared.
        if (!_drawedQuestItems.Exists(x => x.UName == questUName)){
            return false;
        }
        // Uses the first shown quest with that name, and only SUCCESS counts.
        if (_drawedQuestItems.Find(x => x.UName == questUName).QDoneType != QuestDoneType.SUCCESS){
            return false;
        }
        return true;
    }
    public bool IsInProgressQuest(string questName){
        // Only shown quests can be in progress here.
        if (!_drawedQuestItems.Exists(x => x.UName == questName)){
            return false;
        }
        if (_drawedQuestItems.Find(x => x.UName == questName).State == QuestState.IN_PROGRESS){
            return true;
        }
        return false;
    }

    private int CurTurnCount{
        get{
            // Reads the mode from StageView on every call rather than from the cached _isFreeMode,
            // and picks the stage-wide or weekly 1-based turn count.
            if (!StageView.Instance.IsFreeMode){
                return StageManager.Instance.TurnCount;
            } else {
                return FM_StageManager.Instance.TurnCountOnWeek;
            }
        }
    }
}

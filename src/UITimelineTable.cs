/*
 * Keeps the per-turn timeline data and the row of turn cells in the stage HUD in step. Init builds
 * 27 TimelineData entries indexed by turn number, adds the drawn happening events to them, and
 * then links every UITimelineTurn found in the day objects, where cell i shows data entry i + 1.
 * The Select, Reserve, Cancel and FirmUp calls work out the turn in which a skill or happening
 * comes back, change that turn's data and redraw the matching cell. Turns past 20 are gathered
 * into one overflow cell. PlayMovingTimeline moves the highlight forward and plays worker return
 * particles for the current turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITimelineTable : MonoBehaviour
{
    [SerializeField]
    private UIGrid TableGrid;

    public TimelineData[] TimeLineDataList { get { return _timeLineDataList; } }
    [SerializeField]
    private List<UITimelineDay> _timeLineDays = new List<UITimelineDay>();

    private List<UITimelineTurn> _wholeUITimeLineTurns = new List<UITimelineTurn>();
    public List<UITimelineTurn> WholeUITimeLineTurns { get { return _wholeUITimeLineTurns; } }
    /// <summary>
    /// Lets the first PlayMovingTimeline call skip marking a previous cell as passed.
    /// </summary>
    private bool _firstTurn = true;

    /// <summary>
    /// Data indices therefore run from 0 to 26.
    /// </summary>
    private int _totalTurnCount = 27;

    private TimelineData[] _timeLineDataList;
    /// <summary>
    /// This is false from the start of PlayMovingTimeline until FinishStartTurnEffect completes.
    /// </summary>
    private bool _isEndAction = false;
    public bool IsEndAction { get { return _isEndAction; } }

    [SerializeField]
    private ParticleSystem _refReturnWispAnim;
    [SerializeField]
    private ParticleSystem _refReturnSaraAnim;
    [SerializeField]
    private ParticleSystem _refReturnButterAnim;
    [SerializeField]
    private ParticleSystem _refReturnBamiAnim;
    [SerializeField]
    private ParticleSystem _refReturnMayAnim;

    /// <summary>
    /// A single cell that collects the returning workers of every turn from 21 onward.
    /// </summary>
    [SerializeField]
    private UITimelineCellReturnWorkers _returnWispInOverTurn;

    public void Init()
    {
        // The order matters: the data must exist before events are added, and both must be ready
        // before the cells read them.
        InitTimelineData();
        SetTimelineDataEvents();
        LinkTimelineTurns();

        HideAllSimpleEvent();  // 확정 되기 전에는 보이지 않는다.
    }

    private void InitTimelineData()
    {
        _timeLineDataList = new TimelineData[_totalTurnCount];
        for (int i = 0; i < _totalTurnCount; ++i)
        {
            TimelineData data = new TimelineData();
            data.InitTurn(i);

            _timeLineDataList[i] = data;
        }
    }

    private void SetTimelineDataEvents()
    {
        for (int i = 0; i < _totalTurnCount; ++i)
        {
            _timeLineDataList[i].AddEventInfosFromDrawnHpnCases();
        }
    }

    private void LinkTimelineTurns()
    {
        for(int i = 0; i < _timeLineDays.Count; ++i)
        {
            // The cells are appended day by day, so the list order is the on-screen turn order,
            // and each day is numbered from 1.
            var times = _timeLineDays[i].GetTimelineTurns();
            for(int j = 0; j < times.Length; ++j)
            {
                _wholeUITimeLineTurns.Add(times[j]);
            }
            _timeLineDays[i].InitDay(i + 1);
        }

        // There must be fewer cells than _totalTurnCount, because cell i reads data entry i + 1.
        for (int turnCount = 0; turnCount < _wholeUITimeLineTurns.Count; ++turnCount)
        {
            int turn = turnCount + 1;   // 첫턴 TimelineData = 1
            var eventInfos = _timeLineDataList[turn].TlcEvents;
            _wholeUITimeLineTurns[turnCount].RefreshEventsList(eventInfos);
            _wholeUITimeLineTurns[turnCount].InitTurn(turn);
        }
    }
    
    public void InitTimelineWhenNextWeek_FM()
    {
        // The days are numbered again after the reset, so the week restarts at day 1.
        ResetTimelineToTargetTurn(1);
        for (int i = 0; i < _timeLineDays.Count; ++i)
        {
            _timeLineDays[i].InitDay(i + 1);
        }
    }

    public void ResetTimelineToTargetTurn(int targetTurn)
    {
        // Every TimelineData is replaced with a fresh one.
        InitTimelineData();
        var dayCount = CurDayCount;
        
        for (int i = 0; i < _timeLineDays.Count; ++i)
        {
            // Days before the current day get state 1, the current day gets state 2, and later
            // days get state 0.
            if (i < dayCount - 1)
            {
                _timeLineDays[i].SetState(1);
            }
            else if (i == dayCount - 1)
            {
                _timeLineDays[i].SetState(2);
            }
            else
            {
                _timeLineDays[i].SetState(0);
            }
        }

        // Cells below targetTurn get state 1 and the rest get state 0. Every cell, including the
        // earlier ones, is emptied with ResetTurn.
        for (int i = 0; i < _wholeUITimeLineTurns.Count; ++i)
        {
            if (i < targetTurn)
                _wholeUITimeLineTurns[i].SetState(1);
            else
                _wholeUITimeLineTurns[i].SetState(0);

            _wholeUITimeLineTurns[i].ResetTurn();
        }
        _returnWispInOverTurn.ResetTlcReturnWispItems();

        HideAllSimpleEvent(); // 확정 되기 전에는 보이지 않는다.
    }

    public void SetTimelineDrawnEventWhenQuickLoad(int targetTurn)
    {
        SetTimelineDataEvents();

        // Cell i shows turn i + 1, so starting at index targetTurn redraws turns targetTurn + 1
        // onward. Earlier cells are left as they are.
        for (int i = targetTurn; i < _wholeUITimeLineTurns.Count; ++i)
        {
            UITimelineTurn turn = _wholeUITimeLineTurns[i];
            var eventInfos = _timeLineDataList[i + 1].TlcEvents;   // 타임라인의 첫턴은 timelineData 1로 시작한다.
            turn.RefreshEventsList(eventInfos);
        }
    }

    private void ReflectDataToTurn(int targetCount)
    {
        // This returns for any index outside the array, for example 27 or above.
        if (_timeLineDataList.Length <= targetCount)
        {
            Debug.Log("No Timeline Data.");
            return;
        }

        var events = _timeLineDataList[targetCount].TlcEvents;
        var workers = _timeLineDataList[targetCount].TlcWorkers;
        // For turns 21 to 26, the workers of all those turns are merged and sent to the overflow
        // cell, and no events are drawn for them.
        if (targetCount > 20)
        {
            // over turn 21
            List<TlcWorkerInfo> workerInfos = new();
            for (int i = 21; i < _timeLineDataList.Length; ++i)
            {
                workerInfos.AddRange(_timeLineDataList[i].TlcWorkers);
            }
            _returnWispInOverTurn.UpdateTlcReturnWorkerItem(workerInfos);
        }
        else
        {
            _wholeUITimeLineTurns[targetCount - 1].RefreshEventsList(events);
            _wholeUITimeLineTurns[targetCount - 1].UpdateTimelineCellReturnWorkers(workers);
        }
    }

    public void PlayMovingTimeline(int targetTurnCount)
    {
        // On the first call or on turn 1 there is no earlier cell to mark, so only the flag is
        // cleared.
        if(_firstTurn || targetTurnCount == 1)
        {
            _firstTurn = false;
        }
        else
        {
            _wholeUITimeLineTurns[targetTurnCount - 2].SetState(1);
        }

        // State 3 holds until the coroutine switches the cell to 2.
        _wholeUITimeLineTurns[targetTurnCount - 1].SetState(3);
        _wholeUITimeLineTurns[targetTurnCount - 1].ResetTurn();

        _isEndAction = false;
        StartCoroutine(FinishStartTurnEffect(targetTurnCount));

        // Return particles must play before the reset below clears this turn's worker info.
        if(_timeLineDataList[CurTurnCount].TlcWorkers.Count > 0)
        {
            PlayReturnWorkerAnim(targetTurnCount);
        }

        _timeLineDataList[CurTurnCount].ResetEventAndWispInfo();
        _timeLineDataList[CurTurnCount].ResetRefObjects();

        // Turns 1, 5, 9 and so on start a new day, so the previous day gets state 1 and the
        // current day gets state 2.
        if (targetTurnCount % 4 == 1)   // 턴부터 다음턴으로
        {
            if (CurDayCount - 2 >= 0)   // curDayCount(1) - 2 =(-1) < 0 예외처리
            {
                _timeLineDays[CurDayCount - 2].SetState(1);
            }
            _timeLineDays[CurDayCount - 1].SetState(2);
        }
    }

    private void PlayReturnWorkerAnim(int turnCount)
    {
        var rewards = _timeLineDataList[CurTurnCount].TlcWorkers;
        Dictionary<WorkerType, int> cntsTable = new();  // type, cnt
        // Sums the costs for each worker type across the four type and cost pairs of every entry,
        // skipping NONE. For example, SARA with cost 2 in one entry and SARA with cost 1 in
        // another give SARA a total of 3.
        for (int i = 0; i < rewards.Count; ++i)
        {
            if (rewards[i].workerType1 != WorkerType.NONE)
            {
                if (cntsTable.ContainsKey(rewards[i].workerType1))
                {
                    cntsTable[rewards[i].workerType1] += rewards[i].workerCost1;
                }
                else
                {
                    cntsTable.Add(rewards[i].workerType1, rewards[i].workerCost1);
                }
            }
            if (rewards[i].workerType2 != WorkerType.NONE)
            {
                if (cntsTable.ContainsKey(rewards[i].workerType2))
                {
                    cntsTable[rewards[i].workerType2] += rewards[i].workerCost2;
                }
                else
                {
                    cntsTable.Add(rewards[i].workerType2, rewards[i].workerCost2);
                }
            }
            if (rewards[i].workerType3 != WorkerType.NONE)
            {
                if (cntsTable.ContainsKey(rewards[i].workerType3))
                {
                    cntsTable[rewards[i].workerType3] += rewards[i].workerCost3;
                }
                else
                {
                    cntsTable.Add(rewards[i].workerType3, rewards[i].workerCost3);
                }
            }
            if (rewards[i].workerType4 != WorkerType.NONE)
            {
                if (cntsTable.ContainsKey(rewards[i].workerType4))
                {
                    cntsTable[rewards[i].workerType4] += rewards[i].workerCost4;
                }
                else
                {
                    cntsTable.Add(rewards[i].workerType4, rewards[i].workerCost4);
                }
            }
        }

        // A type whose total is 0 plays nothing.
        foreach (var reward in cntsTable)
        {
            if (reward.Value == 0)
            {
                continue;
            }

            ParticleSystem targetAnim;
            // SARA, BUTTER, BAMI and MAY each have their own particle system. Any other type uses
            // the wisp one.
            switch (reward.Key)
            {
                case WorkerType.SARA:
                    targetAnim = _refReturnSaraAnim;
                    break;
                case WorkerType.BUTTER:
                    targetAnim = _refReturnButterAnim;
                    break;
                case WorkerType.BAMI:
                    targetAnim = _refReturnBamiAnim;
                    break;
                case WorkerType.MAY:
                    targetAnim = _refReturnMayAnim;
                    break;
                default:
                    targetAnim = _refReturnWispAnim;
                    break;
            }
            var wispCnt = reward.Key == WorkerType.NONE ? reward.Value : 1;
            var emitCnt = targetAnim.emission;
            emitCnt.enabled = true;
            emitCnt.SetBursts(new ParticleSystem.Burst[] { new(0, wispCnt) });

            // Only x is moved, to the cell of the given turn, so the effect keeps its height and
            // depth.
            targetAnim.transform.position = new Vector3(_wholeUITimeLineTurns[turnCount - 1].transform.position.x,
                targetAnim.transform.position.y, targetAnim.transform.position.z);
            targetAnim.gameObject.SetActive(true);
            targetAnim.Play();
        }
    }

    IEnumerator FinishStartTurnEffect(int turnCount)
    {
        // This yields once, so IsEndAction stays false for at least that wait.
        yield return new WaitForSeconds(0.0f);
        _isEndAction = true;
        _wholeUITimeLineTurns[turnCount - 1].SetState(2);   // Index and Turn
    }

    /// <summary>
    /// select, reserve, firm up 로직만 호출합니다.
    /// </summary>
    public void SelectEvents(object refObject, int diff = 0)
    {
        // diff shifts the result. A -1 returned by CalculateTargetTurnCount stays -1, so it is
        // skipped.
        var baseTurnCount = CalculateTargetTurnCount(refObject);
        var targetTurnCount = baseTurnCount == -1 ? -1 : baseTurnCount + diff;
        if (targetTurnCount >= _timeLineDataList.Length)
        {
            Debug.Log("Warn: targetTurnCount > _timeLindDataList.Length");
            targetTurnCount = _timeLineDataList.Length - 1;
        }
        if (targetTurnCount != -1)
        {
            _timeLineDataList[targetTurnCount].AddEventToSelect(refObject);
            ReflectDataToTurn(targetTurnCount);
        }
    }

    public void ReserveEvents(object refObject, int diff = 0)
    {
        // A result past the last index is clamped to the last turn. For example, 30 becomes 26.
        var targetTurnCount = CalculateTargetTurnCount(refObject) + diff;
        if (targetTurnCount >= _timeLineDataList.Length)
        {
            Debug.Log("Warn: targetTurnCount > _timeLindDataList.Length");
            targetTurnCount = _timeLineDataList.Length - 1;
        }
        if (targetTurnCount != -1)
        {
            _timeLineDataList[targetTurnCount].ReserveSelectedEvent(refObject);
            ReflectDataToTurn(targetTurnCount);
        }
    }

    public void CancelSelectedEvents(object refObject, int diff = 0)
    {
        var targetTurnCount = CalculateTargetTurnCount(refObject) + diff;
        if (targetTurnCount >= _timeLineDataList.Length)
        {
            Debug.Log("Warn: targetTurnCount > _timeLindDataList.Length");
            targetTurnCount = _timeLineDataList.Length - 1;
        }
        if (targetTurnCount != -1)
        {
            _timeLineDataList[targetTurnCount].RemoveSelectedEvent(refObject);
            ReflectDataToTurn(targetTurnCount);
        }
    }

    public void CancelReservedEvents(object refObject, int diff = 0)
    {
        var targetTurnCount = CalculateTargetTurnCount(refObject) + diff;
        if (targetTurnCount >= _timeLineDataList.Length)
        {
            Debug.Log("Warn: targetTurnCount > _timeLindDataList.Length");
            targetTurnCount = _timeLineDataList.Length - 1;
        }
        if (targetTurnCount != -1)
        {
            // remove selectEvents, reserveEvents， firmEvents는 각각 다른 List를 가지기 때문에 같은 함수를 사용해도 된다.
            _timeLineDataList[targetTurnCount].RemoveSelectedEvent(refObject);
            ReflectDataToTurn(targetTurnCount);
        }
    }

    public void FirmUpEvents(object refObject, int diff = 0)
    {
        var baseTurnCount = CalculateTargetTurnCount(refObject);
        var targetTurnCount = baseTurnCount == -1 ? -1 : baseTurnCount + diff;
        if (targetTurnCount >= _timeLineDataList.Length)
        {
            Debug.Log("Warn: targetTurnCount > _timeLindDataList.Length");
            targetTurnCount = _timeLineDataList.Length - 1;
        }
        if (targetTurnCount != -1)
        {
            _timeLineDataList[targetTurnCount].FirmUpEvent(refObject);
            ReflectDataToTurn(targetTurnCount);
        }
    }

    // 해당 turnCount 돌아왔을 때 일꾼이 있으면 타임라인에 보이기 위한 계산.
    private int CalculateTargetTurnCount(object refObject)
    {
        // The exact type is tested, so subclasses of these types fall through to the error return.
        var refSkill = refObject as MoveSkill;
        if (refSkill != null && refObject.GetType() == typeof(MoveSkill))
        {
            // If the current turn is 3, RemainedTurnForArea is 2 and the wispie increase is 1,
            // this returns 6. A total of 0 returns -1.
            int remainDuration = refSkill.RemainedTurnForArea;
            if (refSkill.CostType == CostType.WISPIE)
            {
                remainDuration += InnManagerOnStage.Instance.GetWispieCoondownIncValue;
            }

            if (remainDuration == 0)
            {
                return -1; // Duration이 0인 이동기술만 예외처리- 로컬 기술내에 이동 기술 추가에 따름
            }

            return CurTurnCount + remainDuration;
        }

        var refBattleSkill = refObject as BattleSkill;
        if (refBattleSkill != null && refObject.GetType() == typeof(BattleSkill))
        {
            int remainDuration = refBattleSkill.CostDuration;
            if (refBattleSkill.CostType == CostType.WISPIE)
            {
                remainDuration += InnManagerOnStage.Instance.GetWispieCoondownIncValue;
            }
            if (remainDuration == 0)
            {
                return -1;
            }
            return CurTurnCount + remainDuration;
        }

        var refHappening = refObject as HappeningItem;
        if (refHappening != null && refObject.GetType() == typeof(HappeningItem))
        {
            // Unlike the skills, this always adds 1 and has no zero check. For example, turn 3
            // with RemainTurn 0 gives 4.
            int remainDuration = refHappening.RemainTurn;
            if (refHappening.GetTargetCostValue(CostType.WISPIE) > 0 && refHappening.NeedTrip)
            {
                remainDuration += InnManagerOnStage.Instance.GetWispieCoondownIncValue;
            }
            // The wispie increase is added only when the happening needs a trip and costs wispie.
            return CurTurnCount + (remainDuration) + 1;
        }

        Debug.Log("Data Type Error");
        return -1;    // invalid
    }

    public void SetSimpleEventToday()
    {
        // Day d maps to element d - 1, and days beyond the list are ignored.
        var index = CurDayCount - 1;
        if (index < _timeLineDays.Count)
        {
            _timeLineDays[index].SetSimpleEvent(true);
        }
    }

    public void HideAllSimpleEvent()
    {
        foreach (var day in _timeLineDays)
        {
            day.SetSimpleEvent(false);
        }
    }

    void OnDestroy()
    {
        ClearTimelineDatas();
        _wholeUITimeLineTurns.Clear();
    }

    public void ClearTimelineDatas()
    {
        // A null array counts as length 0. The array itself is kept, and only its entries become
        // null, starting from the last.
        var cnt = _timeLineDataList?.Length ?? 0;
        while (cnt > 0) 
        { 
            _timeLineDataList[--cnt] = null; 
        }
    }

    /// <summary>
    /// Free mode reads the counts within the week from FM_StageManager, while the normal mode reads
    /// StageManager.
    /// </summary>
    private int CurDayCount => (StageView.Instance.IsFreeMode) ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
    private int CurTurnCount => (StageView.Instance.IsFreeMode) ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
}

/*
 * Holds one turn's timeline contents: a list of raw event objects (happening cases, happening
 * items, move and battle skills, weather) and two display lists derived from them, one of cell
 * event entries and one of returned-worker entries. Each add, reserve, firm-up or remove call
 * takes a raw object and re-extracts its entries through ExtractEventInfo and
 * ExtractReturnWorkerInfo. It then adds, overwrites or removes the display entry whose eventName
 * matches. InitTurn must run first, because the stored turn count chooses which drawn happening
 * cases are fetched and is printed in error logs. GetEventNameAndWorkerInfoList turns the raw list
 * into slash-separated strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimelineData
{
    // 턴 정보 저장
    private int _refTurnCount; // 시간대 등 정보 반환 시 필요

    /// <summary>
    /// Mixed-type list checked with List.Contains, so AddEventToSelect refuses an object already
    /// held, while AddEventInfosFromDrawnHpnCases appends without that check.
    /// </summary>
    private List<object> _refEvents = new List<object>(); // 계절, 날씨, 이벤트 등 발생한 이벤트를 레퍼런스로 저장.
    public List<object> RefEvents { get { return _refEvents; } }

    // 타임라인 셀에 필요한 이벤트 정보 정리
    private List<TlcEventInfo> _tlcEvents = new List<TlcEventInfo>();
    /// <summary>
    /// Entries are later found by eventName alone, so when two events share a name, lookups resolve
    /// to the first matching entry.
    /// </summary>
    public List<TlcEventInfo> TlcEvents { get { return _tlcEvents; } }

    // 타임라인 셀에 필요한 반환 노력 정보 정리
    private List<TlcWorkerInfo> _tlcWorkers = new List<TlcWorkerInfo>();
    /// <summary>
    /// Worker entries use a different name source than event entries for the same object (UName
    /// instead of a localized title), so the two lists are keyed independently.
    /// </summary>
    public List<TlcWorkerInfo> TlcWorkers { get { return _tlcWorkers; } }



    /// <summary>
    /// Only stores the turn number; nothing is cleared here, so the reset methods must be called
    /// separately when a data object is reused for another turn.
    /// </summary>
    public void InitTurn(int turnCount)
    {
        _refTurnCount = turnCount;
    }

    // Fill Event in TimelineData with HappeningCase
    public void AddEventInfosFromDrawnHpnCases()
    {
        // The turn count is the query key; a null list is tolerated and null entries inside it are
        // skipped.
        List<HappeningCase> drawnHpnCases = HappeningCaseManager.Instance.GetHpnCasesBeDrawnForTimeline(_refTurnCount);
        if (drawnHpnCases != null)
        {
            foreach (var hpnCase in drawnHpnCases)
            {
                if (hpnCase == null)
                {
                    continue;
                }
                AddEventInfos(hpnCase);
            }
        }
    }

    /// <summary>
    /// Appends the raw object and derives both display entries from it. A new event entry always
    /// starts in the Using UI state, while a worker entry takes its state from the object's own
    /// State. An entry is skipped when the object's type yields none: a HappeningCase or weather
    /// object gives only an event entry, and a skill gives only a worker entry.
    /// </summary>
    private void AddEventInfos(object refEvent)
    {
        if (refEvent == null)
        {
            return;
        }
        _refEvents.Add(refEvent);
        SortEventInfos();

        TlcEventInfo? newTlcEventInfo     = ExtractEventInfo(refEvent, CommonUIState.Using);
        TlcWorkerInfo? newTlcReturnWorker = ExtractReturnWorkerInfo(refEvent);

        if (newTlcEventInfo.HasValue && _tlcEvents != null)
        {
            _tlcEvents.Add(newTlcEventInfo.Value);
        }
        if (newTlcReturnWorker.HasValue)
        {
            _tlcWorkers.Add(newTlcReturnWorker.Value);
        }

    }

    /// <summary>
    /// Rejects null and objects already held, logging only, before delegating to AddEventInfos.
    /// </summary>
    public void AddEventToSelect(object refEvent)
    {
        if (refEvent == null)
        {
            Debug.Log("Event Error: null");
            return;
        }
        if (_refEvents.Contains(refEvent))
        {
            Debug.Log("Event Error: duplicate");
            return;
        }
        AddEventInfos(refEvent);
    }

    /// <summary>
    /// Rewrites the matching display entries in place. The event entry is rebuilt with the Reserved
    /// UI state, but the worker entry is rebuilt from the object's current State, so that State has
    /// to be changed before this call for the worker icon to follow.
    /// </summary>
    public void ReserveSelectedEvent(object refEvent)
    {
        if (refEvent == null)
        {
            Debug.Log("Event Error: null");
            return;
        }
        if (_refEvents.Contains(refEvent))
        {
            //Cell Event
            TlcEventInfo? modifyTlcEventInfo = ExtractEventInfo(refEvent, CommonUIState.Reserved);

            // Update TlcEventInfo
            if(modifyTlcEventInfo != null)
            {
                // The key is the name ExtractEventInfo just produced from the same object, the
                // same source used when the entry was added.
                int modifyIdx = _tlcEvents.FindIndex(x => x.eventName == modifyTlcEventInfo.Value.eventName);
                _tlcEvents[modifyIdx] = modifyTlcEventInfo.Value;
            }

            // Cell Wisp
            TlcWorkerInfo? modifyReturnWorkerInfo = ExtractReturnWorkerInfo(refEvent);
            if(modifyReturnWorkerInfo != null)
            {
                int modifyIdx = _tlcWorkers.FindIndex(x => x.eventName == modifyReturnWorkerInfo.Value.eventName);
                _tlcWorkers[modifyIdx] = modifyReturnWorkerInfo.Value;
            }
        }
        else
        {
            Debug.Log("Event Error: This event doesn't exist in timeline data no. : " + _refTurnCount);
        }
    }

    /// <summary>
    /// Drops both display entries and then the raw object; the None state passed below does not
    /// matter, since the built entry is used only for its name.
    /// </summary>
    public void RemoveSelectedEvent(object refEvent)
    {
        if (refEvent == null)
        {
            Debug.Log("Event Error: null");
            return;
        }
        if (_refEvents.Contains(refEvent))
        {
            // Cell Event
            TlcEventInfo? removeTlcEventInfo = ExtractEventInfo(refEvent, CommonUIState.None);

            // Update TlcEventInfo
            if(removeTlcEventInfo != null)
            {
                int removeIdx = _tlcEvents.FindIndex(x => x.eventName == removeTlcEventInfo.Value.eventName);
                _tlcEvents.RemoveAt(removeIdx);
            }

            // Cell Wisp
            TlcWorkerInfo? removeReturnWorkerInfo = ExtractReturnWorkerInfo(refEvent);
            if(removeReturnWorkerInfo != null)
            {
                int removeIdx = _tlcWorkers.FindIndex(x => x.eventName == removeReturnWorkerInfo.Value.eventName);
                _tlcWorkers.RemoveAt(removeIdx);
            }

            _refEvents.Remove(refEvent);
        }
        else
        {
            Debug.Log("Event Error: This event doesn't exist in timeline data no. : " + _refTurnCount);
        }
    }

    /// <summary>
    /// Builds a cell event entry by runtime type: HappeningCase uses L10N_Title, HappeningItem uses
    /// L10N_ButtonTitle, and WeatherData uses its localized strName with the weatherType name as
    /// icon. Any other type, both skill types included, returns null.
    /// </summary>
    private TlcEventInfo? ExtractEventInfo(object refEvent, CommonUIState _uiState)
    {
        TlcEventInfo eventInfo = new TlcEventInfo();

        if (refEvent.GetType() == typeof(HappeningCase))
        {
            HappeningCase hpnCase = (HappeningCase)refEvent;
            eventInfo.eventType = TlcEventType.HpnCase;
            eventInfo.uiState = _uiState;
            eventInfo.eventName = hpnCase.L10N_Title;
            eventInfo.iconName = "";
        }
        else if (refEvent.GetType() == typeof(HappeningItem) || refEvent.GetType().BaseType == typeof(HappeningItem))  // 하위 타입으로 처리
        {
            HappeningItem hpnItem = (HappeningItem)refEvent;
            eventInfo.eventType = TlcEventType.HpnItem;
            eventInfo.uiState = _uiState;
            eventInfo.eventName = hpnItem.L10N_ButtonTitle;
            eventInfo.iconName = "";
            Debug.Log("ExEventInfoHE: " + eventInfo.uiState.ToString());
        }
        else if (refEvent.GetType() == typeof(WeatherData))
        {
            WeatherData weather = (WeatherData)refEvent;
            // The weather branch never assigns uiState, so the passed state is ignored and the
            // field keeps the struct default.
            eventInfo.eventType = TlcEventType.Weather;
            eventInfo.eventName = Localization.Get(weather.strName, true);
            // The icon is the enum member's name as text, e.g. an enum value named Rain becomes
            // "Rain".
            eventInfo.iconName = weather.weatherType.ToString();
        }
        else
        {
            return null;
        }
        return eventInfo;
    }

    /// <summary>
    /// Skills fill a single cost slot and set the others to NONE; happening items fill all four.
    /// </summary>
    private TlcWorkerInfo? ExtractReturnWorkerInfo(object refEvent)
    {
        // Types are compared exactly, so a HappeningItem subclass that ExtractEventInfo accepts
        // gets no worker entry here; HappeningCase, WeatherData and any other type return null.
        if (refEvent.GetType() == typeof(MoveSkill))
        {
            MoveSkill skill = (MoveSkill)refEvent;
            // workerCost3 and workerCost4 are not set and keep their defaults;
            // UITimelineCellReturnWorkers skips those slots because their types are NONE.
            TlcWorkerInfo returnWorkerInfo = new TlcWorkerInfo()
            {
                eventType = TlcEventType.Skill,
                eventName = skill.UName,
                tlcWorkerState = CastTlcWispState(skill.State),
                workerType1 = CommonMethods.ConvertCostTypeToWorkerType(skill.CostType),
                workerCost1 = skill.CostValue,
                workerType2 = WorkerType.NONE,
                workerCost2 = 0,
                workerType3 = WorkerType.NONE,
                workerType4 = WorkerType.NONE,
            };
            return returnWorkerInfo;
        }
        else if (refEvent.GetType() == typeof(BattleSkill))
        {
            BattleSkill skill = (BattleSkill)refEvent;
            TlcWorkerInfo returnWorkerInfo = new TlcWorkerInfo()
            {
                eventType = TlcEventType.Skill,
                eventName = skill.UName,
                tlcWorkerState = CastTlcWispState(skill.State),
                workerType1 = CommonMethods.ConvertCostTypeToWorkerType(skill.CostType),
                workerCost1 = skill.CostValue,
                workerType2 = WorkerType.NONE,
                workerCost2 = 0,
                workerType3 = WorkerType.NONE,
                workerType4 = WorkerType.NONE,
            };
            return returnWorkerInfo;
        }
        else if (refEvent.GetType() == typeof(HappeningItem))
        {
            HappeningItem hpnItem = (HappeningItem)refEvent;
            TlcWorkerInfo returnWorkerInfo = new TlcWorkerInfo()
            {
                eventType = TlcEventType.HpnItem,
                eventName = hpnItem.UName,
                tlcWorkerState = CastTlcWispState(hpnItem.State),
                workerType1 = CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType1),
                workerCost1 = hpnItem.CostValue1,
                workerType2 = CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType2),
                workerCost2 = hpnItem.CostValue2,
                workerType3 = CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType3),
                workerCost3 = hpnItem.CostValue3,
                workerType4 = CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType4),
                workerCost4 = hpnItem.CostValue4,
            };
            return returnWorkerInfo;
        }

        return null;
    }

    /// <summary>
    /// Sets the event entry back to Using and refreshes the worker entry from the object's State.
    /// An object not yet held is added through AddEventToSelect, which also creates its entries in
    /// the Using state, so both branches end the same way.
    /// </summary>
    public void FirmUpEvent(object refEvent)
    {
        if (refEvent == null)
        {
            Debug.Log("Event Error: null");
            return;
        }
        if (_refEvents.Contains(refEvent))
        {
            //Cell Event
            TlcEventInfo? modifyTlcEventInfo = ExtractEventInfo(refEvent, CommonUIState.Using);

            // Update TlcEventInfo
            if(modifyTlcEventInfo != null)
            {
                int modifyIdx = _tlcEvents.FindIndex(x => x.eventName == modifyTlcEventInfo.Value.eventName);
                _tlcEvents[modifyIdx] = modifyTlcEventInfo.Value;
            }


            // Cell Wisp
            TlcWorkerInfo? modifyReturnWorkerInfo = ExtractReturnWorkerInfo(refEvent);
            if(modifyReturnWorkerInfo != null)
            {
                int modifyIdx = _tlcWorkers.FindIndex(x => x.eventName == modifyReturnWorkerInfo.Value.eventName);
                _tlcWorkers[modifyIdx] = modifyReturnWorkerInfo.Value;
            }
        }
        else
        {
            Debug.Log("Event Warning: This event doesn't exist in timeline data no. : " + _refTurnCount);
            AddEventToSelect(refEvent);
        }
    }

    private void SortEventInfos()
    {

    }

    /// <summary>
    /// Clears only the derived display lists and keeps the raw objects; ResetRefObjects does the
    /// reverse, so a full clear needs both calls.
    /// </summary>
    public void ResetEventAndWispInfo()
    {
        _tlcEvents.Clear();
        _tlcWorkers.Clear();
    }
    /// <summary>
    /// Nulls every slot from the last index down, then empties the list; the display lists are left
    /// as they are.
    /// </summary>
    public void ResetRefObjects()
    {
        int i = _refEvents.Count;
        while(i > 0)
        {
            _refEvents[--i] = null;
        }
        _refEvents.Clear();
    }

    // 지표 용도
    // Create EventInfo as string
    public List<string> GetEventNameAndWorkerInfoList()
    {
        // A happening item yields its parent case title followed by "/type/cost" for each cost
        // slot whose type counts as a worker: title "T" with only slot 1 a worker of type value 2
        // and cost 3 gives "T/2/3". A case gives just its title and a skill gives
        // "name/type/cost". Weather data and HappeningItem subclasses add nothing, because the
        // checks match exact types.
        List<string> EventNameAndWorkerInfo = new List<string>();
        foreach (var item in _refEvents)
        {
            if (item.GetType() == typeof(HappeningItem))
            {
                HappeningItem hpnItem = (HappeningItem) item;
                // The parent case title is used, not the item's own button title; a null title
                // becomes an empty string.
                string itemString = hpnItem.ParentHpnCase.L10N_Title ?? "";

                if (CommonMethods.IsWorker(hpnItem.CostType1))
                {
                    itemString += string.Format("/{0}/{1}",(int)CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType1),hpnItem.CostValue1);
                }
                if (CommonMethods.IsWorker(hpnItem.CostType2))
                {
                    itemString += string.Format("/{0}/{1}",(int)CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType2),hpnItem.CostValue2);
                }
                if (CommonMethods.IsWorker(hpnItem.CostType3))
                {
                    itemString += string.Format("/{0}/{1}",(int)CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType3),hpnItem.CostValue3);
                }
                if (CommonMethods.IsWorker(hpnItem.CostType4))
                {
                    itemString += string.Format("/{0}/{1}",(int)CommonMethods.ConvertCostTypeToWorkerType(hpnItem.CostType4),hpnItem.CostValue4);
                }
                EventNameAndWorkerInfo.Add(itemString);
            }
            else if (item.GetType() == typeof(HappeningCase))
            {
                HappeningCase hpnCase = (HappeningCase) item;
                EventNameAndWorkerInfo.Add(hpnCase.L10N_Title ?? "");
            }
            else if (item.GetType() == typeof(MoveSkill))
            {
                MoveSkill moveSkill = (MoveSkill)item;
                // Move skills generated by weather are left out of the list entirely.
                if(moveSkill.GeneratorType != SkillGeneratorType.Weather)
                {
                    WorkerType workerType = CommonMethods.ConvertCostTypeToWorkerType(moveSkill.CostType);
                    EventNameAndWorkerInfo.Add(string.Format("{0}/{1}/{2}", moveSkill.L10N_Name, (int)workerType, moveSkill.CostValue));
                }
            }
            else if (item.GetType() == typeof(BattleSkill))
            {
                BattleSkill battleSkill = (BattleSkill)item;
                WorkerType workerType = CommonMethods.ConvertCostTypeToWorkerType(battleSkill.CostType);
                EventNameAndWorkerInfo.Add(string.Format("{0}/{1}/{2}", battleSkill.L10N_Name, (int) workerType, battleSkill.CostValue));
            }
        }

        return EventNameAndWorkerInfo;
    }

    /// <summary>
    /// Maps each skill state to its namesake, with ON_USING shown as USING; any other value becomes
    /// NONE, so the NORMAL start value is always overwritten.
    /// </summary>
    private TlcWorkerState CastTlcWispState(SkillState skillState)
    {
        TlcWorkerState tlcWispState = TlcWorkerState.NORMAL;
		switch (skillState)
		{
			case SkillState.NORMAL:
                tlcWispState = TlcWorkerState.NORMAL;
				break;
			case SkillState.SELECTED:
                tlcWispState = TlcWorkerState.SELECTED;
				break;
			case SkillState.RESERVED:
                tlcWispState = TlcWorkerState.RESERVED;
				break;
			case SkillState.ON_USING:
                tlcWispState = TlcWorkerState.USING;
				break;
			default:
                tlcWispState = TlcWorkerState.NONE;
				break;
		}
        return tlcWispState;
	}

    /// <summary>
    /// Item states have no SELECTED counterpart, so an item's worker entry is only ever NORMAL,
    /// RESERVED, USING or NONE, with IN_PROGRESS mapped to USING.
    /// </summary>
    private TlcWorkerState CastTlcWispState(HpnItemState hpnItemState)
    {
        TlcWorkerState tlcWispState = TlcWorkerState.NORMAL;
		switch (hpnItemState)
		{
			case HpnItemState.NORMAL:
                tlcWispState = TlcWorkerState.NORMAL;
				break;
			case HpnItemState.RESERVED:
                tlcWispState = TlcWorkerState.RESERVED;
				break;
			case HpnItemState.IN_PROGRESS:
                tlcWispState = TlcWorkerState.USING;
				break;
			default:
                tlcWispState = TlcWorkerState.NONE;
				break;
		}
        return tlcWispState;
	}
}

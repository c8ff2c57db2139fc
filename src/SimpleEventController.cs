/*
 * Counts visits, and every MAX_NUMBER (10) visits it draws a random simple event whose camp
 * matches the visitor's camp or INN, taken from the event data drawable this stage. Drawn events
 * pile up until SupplySimpleEventResult runs each one's Result and clears them. Init or
 * InitOnQuickLoad must run first, because it builds the pool and the empty happening case shared
 * by drawn events. Listeners receive the tick count as text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Count Character Count who visited at LawState Zone.
/// </summary>
public class SimpleEventController : CountEventController
{
    /// <summary>
    /// Rebuilt on every init call from the items drawable in the current stage.
    /// </summary>
    List<SimpleEventItemData> _sePools;
    public override int MAX_NUMBER => 10;

    /// <summary>
    /// This is incremented with each list add and zeroed with every clear, so it matches the number
    /// of drawn events since the last clear.
    /// </summary>
    private int _nDrawedEventsCount = 0;

    private HappeningCase _emptyCaseForSE;
    private List<SimpleEventItem> _drawedSimpleEvents = new List<SimpleEventItem>();
    public List<SimpleEventItem> DrawedSimpleEvents => _drawedSimpleEvents;

    public void Init(sbyte curWeekCount, sbyte byteCurDiff)
    {
        _difficulty = (DifficultyType)byteCurDiff;

        // One instance is built per init and shared by every event drawn afterward.
        _emptyCaseForSE = EmptyHpnCaseForSimpleEvent;

        // Initiate SE Pool Datas which had been drawable. 
        InitSimpleEventPoolsForThisStage(curWeekCount);

        // Test - UI - Update     
        if (onCountChanged != null)
            onCountChanged(CurTickCount.ToString());
    }

    public void InitOnQuickLoad(sbyte curWeekCount, int savedTickCount)
    {
        // The saved tick is restored, so the next draw comes after the remaining visits up to 10.
        _tickCount = savedTickCount;
        _emptyCaseForSE = EmptyHpnCaseForSimpleEvent;

        InitSimpleEventPoolsForThisStage(curWeekCount);

        // Test - UI - Update     
        if (onCountChanged != null)
            onCountChanged(CurTickCount.ToString());

        // Events drawn before a quick load are discarded, and the timeline's simple events are
        // hidden.
        _nDrawedEventsCount = 0;
        ClearDrawdSeItems();
    }

    public bool NeedDrawSimpleEvent => _nDrawedEventsCount > 0;

    public List<SimpleEventItem> GetCurrentSimpleEventsToday()
    {
        List<SimpleEventItem> dss = new List<SimpleEventItem>();

        // The walk starts at the list's end, so the result is newest first: with A, B, C drawn it
        // returns C, B, A.
        for (int i = 0; i < _nDrawedEventsCount; i++)
        {
            dss.Add(_drawedSimpleEvents[_drawedSimpleEvents.Count - i - 1]);
        }
        return dss;
    }

    public void IncreaseTickCountAndDrawSimpleEvent(CharacterInStage visitor)
    {
        _tickCount++;        

        // Tick count Reached to MAX -> Event Fire.
        if (_tickCount >= MAX_NUMBER)
        {
            // The tick is zeroed before the callbacks, so listeners then see 0.
            _tickCount = 0;

            // UI Slider is Right Bound
            if (onCountReachedToMax != null)
                onCountReachedToMax();

            // DO FIRE
            SimpleEventItem theEvent = DrawSimpleEvent(visitor.Camp);

            // A null draw, when no data matches, still uses up the ten-visit cycle but adds
            // nothing.
            if (theEvent != null)
            {
                _drawedSimpleEvents.Add(theEvent);

                _nDrawedEventsCount++;

            }

        }

        // Test - UI - Update    
        if (onCountChanged != null)
            onCountChanged(CurTickCount.ToString());
    }

    // Init all items which are drawable in this stage
    void InitSimpleEventPoolsForThisStage(sbyte curWeekCount)
    {
        // The list is reused and cleared so that items from an earlier stage don't remain.
        if (_sePools == null) _sePools = new List<SimpleEventItemData>();
        _sePools.Clear();

        // Add Satisfied Cases
        foreach (var seItem in TableDataManager.Instance.GetAllSimpleEventCaseDatas())
        {

            // Free mode takes every item; story mode keeps only the items drawable for the given
            // week count.
            if (StageView.Instance.IsFreeMode)
                _sePools.Add(seItem);
            else if (seItem.IsDrawble(curWeekCount))
                _sePools.Add(seItem);
        }
    }

    // Random Select
    private SimpleEventItem DrawSimpleEvent(CampType campOfLastVisitor)
    {
        // Find Only Matched with LastVisitor
        List<SimpleEventItemData> matchedItem = _sePools.FindAll(x => (x.campType == campOfLastVisitor || x.campType == CampType.INN));

        // Having no item for this camp or INN yields null.
        if (matchedItem == null || matchedItem.Count == 0)
        {
            Debug.Log("There isn't Simple Event Data at all.");
            return null;
        }

        // Random.Range with int bounds excludes the maximum, so ranNum is always a valid index
        // from 0 to Count-1.
        int ranNum = matchedItem.Count == 1 ? 0 : Random.Range(0, matchedItem.Count);

        SimpleEventItem seItem = new SimpleEventItem();
        seItem.Init(_emptyCaseForSE, matchedItem[ranNum]);

        return seItem;
    }

    private HappeningCase EmptyHpnCaseForSimpleEvent
    {
        get
        {
            // It looks up a fixed happening id and wraps the result in a new HappeningCase on each
            // access.
            var emptyHpnItem = TableDataManager.Instance.FindHappeningCaseData("hpn_emptyForSimpleEvent");

            HappeningCase emptyHpnCase = new HappeningCase();
            emptyHpnCase.Init(emptyHpnItem);
            return emptyHpnCase;
        }

    }

    public void SupplySimpleEventResult()
    {
        // Even with nothing drawn it still clears, so the timeline is hidden.
        if(_drawedSimpleEvents.Count == 0)
        {
            Debug.Log("Not Available Supply SE Reward");
            ClearDrawdSeItems();
            return;
        }

        // Results are applied in draw order, oldest first.
        foreach( var se in _drawedSimpleEvents)
        {
            se.Result();            
        }
        ClearDrawdSeItems();
    }

    public override void UpdateUI()
    {
        if (onCountChanged != null)
            onCountChanged(CurTickCount.ToString());
    }

    public void ClearDrawdSeItems()
    {
        _nDrawedEventsCount = 0;
        _drawedSimpleEvents.Clear();

        // This also hides every simple event in the stage view's timeline table.
        StageView.Instance.uiTimelineTable.HideAllSimpleEvent();
    }

    public void ResetAll()
    {
        onCountChanged = null;
        onCountReachedToMax = null;

        _nDrawedEventsCount = 0;
        // The list is emptied from the end without calling ClearDrawdSeItems, so the timeline UI
        // is left as it is.
        if (_drawedSimpleEvents.Count != 0)
        {
            for (int i = _drawedSimpleEvents.Count - 1; i >= 0; i--)
            {
                var se = _drawedSimpleEvents[i];
                _drawedSimpleEvents.RemoveAt(i);
            }

        }

    }
}

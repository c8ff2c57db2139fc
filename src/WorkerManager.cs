/*
 * Owns the stage's list of workers: wispies created in bulk and one staff worker per type from
 * SARA to MAY. Skill and happening costs move workers through SELECTED and RESERVED states, tagged
 * with the object that claimed them. Move and Battle phase actions firm up every reserved worker.
 * Cancellations release workers by that same object reference. Nearly every change ends by pushing
 * wisp and staff figures to StageView's UI panels. The free-mode flag decides where staff counts
 * and saved worker data come from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorkerManager : MonoBehaviour
{
	private static WorkerManager _instance;
	public static WorkerManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("~WorkerManager");
				_instance = go.AddComponent<WorkerManager>();
				// _isFreeMode is set only here. A WorkerManager made any other way keeps false,
				// and StageView.Instance must exist on first access.
				_instance._isFreeMode = StageView.Instance.IsFreeMode;
			}
			return _instance;
		}
	}

	private List<Worker> _workers = new List<Worker>();
	private bool _isFreeMode = false;

	public List<Worker> Workers { get { return _workers; } }
	/// <summary>
	/// Builds a new filtered list on every read, so each counter that uses it rescans _workers.
	/// </summary>
	public List<Worker> WispieWorkers { get { return _workers.FindAll(x => x.WorkerType == WorkerType.WISPIE); } }
	public int NumOfUsableWispie { get { return WispieWorkers.Where(x => x.WorkerState == WorkerState.NORMAL).Count(); } }
	public int NumOfAllTypeWorkers { get { return _workers.Count; } }

	void Awake()
	{
		// PhaseManager.Instance must be available when this component wakes.
		PhaseManager.Instance.OnExecuteAction += OnExecuteAction;
	}

	public void CreateWispiesOnStage(int numOfWispie)
	{
		// Replaces the whole list and drops any staff already added, so this must run before
		// CreateStaffsOnStage. Each wispie gets 2 as its Init argument.
		_workers = new List<Worker>();
		for (int i = 0; i < numOfWispie; i++)
		{
			var worker = new Worker().Init(WorkerType.WISPIE, 2);
			_workers.Add(worker);
		}
		UpdateUIWispInfo(false);
	}

	public void CreateStaffsOnStage()
	{
		// defaultSum is used only outside free mode; in free mode the counts come from
		// FM_StageManager.
		var defaultSum = _isFreeMode ? 1 : 2;
		{
			// Steps through every integer value from SARA to MAY, so it relies on the staff types
			// being consecutive in WorkerType.
			for (WorkerType workerType = WorkerType.SARA; workerType <= WorkerType.MAY; ++workerType)
			{
               	if(!_isFreeMode)
               	{
               	    // Outside free mode, MAY is left out while the current theme number is below
               	    // 4.
               	    if(workerType == WorkerType.MAY && RecordDataManager.Instance.CurThemeNum < 4)
               	        continue;

               	    // Example: a tile bonus of 1 gives that staff an Init value of 3 (2 + 1).
               	    var bonusWorkerValue = InnTileManager.Instance.GetSumOfTileSpaceIncludedBonusWorker((int)workerType);
               	    _workers.Add(new Worker().Init(workerType, defaultSum + bonusWorkerValue));
               	}
               	else
               	{
               		_workers.Add(new Worker().Init(workerType, FM_StageManager.Instance.GetCurWorkerCount((int)workerType)));
               	}
                   
            }
        }
        UpdateUIStaffInfo(false);
    }

    public void RecoverStaffsCondition()
    {
        var staffs = _workers.FindAll(x=>x.IsStaff);
        foreach (var worker in staffs)
            worker.RecoverActionPointAll();

        UpdateUIAllWorkerInfo();
    }

    public void UpgradeStaffsActionPointOnFM(int intWorkerType, int targetAP)
    {
        if (!_isFreeMode)
            return;

        // Matches the first worker whose type number equals intWorkerType; this does anything only
        // in free mode.
        var worker = _workers.Find( x => (int)x.WorkerType == intWorkerType);
        worker.ChangeMaxActionPoint_FM(targetAP);
        UpdateUIAllWorkerInfo();
    }

    public bool RecoverStaffsActionPoint(int intWorkerType, int value)
    {
        var worker = _workers.Find( x => (int)x.WorkerType == intWorkerType);
        // Returns false for unknown types and for wispies, without refreshing the UI.
        if (worker == null || !worker.IsStaff)
            return false;

        worker.RecoverActionPoint(value);
        UpdateUIAllWorkerInfo();
        return true;
    }

    public void UpdateUIAllWorkerInfo()
    {
        UpdateUIWispInfo(false);
        UpdateUIStaffInfo(false);
    }

    private void UpdateUIWispInfo(bool isReturningWorker)
    {
        // The first count covers NORMAL and SELECTED wispies, the second covers RESERVED wispies,
        // and the third covers all wispies.
        var numOfNormalWorkers = WispieWorkers?.Count(x => x.WorkerState == WorkerState.NORMAL || x.WorkerState == WorkerState.SELECTED) ?? 0;
        var numOfReturnedWorkers = WispieWorkers?.Count(x => x.WorkerType == WorkerType.WISPIE && x.WorkerState == WorkerState.RESERVED) ?? 0;
        var numOfAllWorkers = WispieWorkers?.Count ?? 0;

        StageView.Instance.UIWispInfo.SetTextNumberOfWisps(numOfNormalWorkers, numOfReturnedWorkers, numOfAllWorkers, isReturningWorker);
    }

    private void UpdateUIStaffInfo(bool isReturningWorker)
    {
        // Index 3 and above map to MAY through the default case. Types with no worker, such as MAY
        // before theme 4, are skipped.
        for (int i = 0; i < (int)WorkerType.MAY-(int)WorkerType.SARA + 1; i++)
        {
            WorkerType targetType;
            switch (i)
            {
                case 0: targetType = WorkerType.SARA; break;
                case 1: targetType = WorkerType.BUTTER; break;
                case 2: targetType = WorkerType.BAMI; break;
                default: targetType = WorkerType.MAY; break;
            }

            var tempWorker = _workers.Find(x=>x.WorkerType == targetType);
            if(tempWorker != null)
            {
                StageView.Instance.UIStaffInfo.SetWorker(targetType, tempWorker.WorkerState, tempWorker.CurAP);                
            }
        }
    }

    void OnExecuteAction(PhaseType type)
    {
        // Only Move and Battle phase actions firm up reserved workers; other phase types are
        // ignored.
        if (type == PhaseType.Move || type == PhaseType.Battle)
            FirmUpWorkers();
    }

    public bool HasEnoughWorkerCost(WorkerType workerType, int workerCost)
    {
        // Counts workers of the type for which IsCanWork holds. Example: a cost of 2 with two
        // workable wispies returns true.
        if ((_workers.FindAll(x=>x.WorkerType == workerType && x.IsCanWork)?.Count ?? 0) >= workerCost)
            return true;

        return false;
    }

    public void SelectWorker(object refObject, WorkerType workerType, int workerCost)
    {
        if (!HasEnoughWorkerCost(workerType, workerCost))
            return;

        var counter = 0;
        // Takes NORMAL workers of the type in list order and stops once workerCost have been
        // selected. A cost of 0 selects none but still refreshes the UI.
        for (int i=0; i<_workers.Count; i++)
        {
            if (_workers[i].WorkerType == workerType && _workers[i].WorkerState == WorkerState.NORMAL)
            {
                if (counter >= workerCost)
                    break;
                _workers[i].Select(refObject);
                ++counter;
            }
        }
        UpdateUIAllWorkerInfo();
    }

    public void CancelSelectedWorker(object refObject)
    {
        if (refObject == null)
            return;

        // Only workers selected for this exact object reference are released.
        var workersSelected = _workers.FindAll(x => x.WorkerState == WorkerState.SELECTED && x.RefObject == refObject);
        if (workersSelected == null || workersSelected.Count == 0)
            return;

        for (int i=0; i<workersSelected.Count; i++)
        {
            workersSelected[i].Cancel();
        }
        UpdateUIAllWorkerInfo();
    }

    /// <summary>
    /// Both overloads turn the skill's SELECTED workers into RESERVED, and the UI refreshes only if
    /// at least one was found.
    /// </summary>
    public void ReserveWorker(MoveSkill mSkill)
    {
        if (ReserveWorkerForSkill(mSkill))
            UpdateUIAllWorkerInfo();
    }
    public void ReserveWorker(BattleSkill bSkill)
    {
        if (ReserveWorkerForSkill(bSkill))
            UpdateUIAllWorkerInfo();
    }

    private bool ReserveWorkerForSkill(object refObject)
    {
        var workersSelected = _workers.FindAll(x => x.WorkerState == WorkerState.SELECTED && x.RefObject == refObject);
        if (workersSelected == null || workersSelected.Count == 0)
            return false;

        for (int i = 0; i < workersSelected.Count; i++)
        {
            workersSelected[i].Reserve(refObject);
        }
        return true;
    }

    private void ReserveWorker(HappeningItem refHpnItem, WorkerType workerType, int workerCost, HpnEnforceType enforceType)
    {
        if (refHpnItem == null)
            return;
        // The cost check applies only to NOT_ENFORCE. Other enforce types reserve whatever NORMAL
        // workers exist, up to the cost, even when there are fewer.
        if(enforceType == HpnEnforceType.NOT_ENFORCE)
            if (!HasEnoughWorkerCost(workerType, workerCost))
                return;

        var counter = 0;
        for (int i = 0; i < _workers.Count; i++)
        {
            if (_workers[i].WorkerType == workerType && _workers[i].WorkerState == WorkerState.NORMAL)
            {
                if (counter >= workerCost)
                    break;

                _workers[i].Reserve(refHpnItem);
                // DIRECT_FIRMUP firms each worker up at once instead of waiting for a Move or
                // Battle action.
                if (enforceType == HpnEnforceType.DIRECT_FIRMUP)
                    _workers[i].FirmUpUsing();

                ++counter;
            }
        }
        UpdateUIAllWorkerInfo();
    }

    public void ReserveWorkerForHpnItem(HappeningItem refHpnItem, int costTypeNo, HpnEnforceType enforceType = HpnEnforceType.NOT_ENFORCE)
    {
        // The happening item picks the cost type and amount for costTypeNo, and the cost type is
        // then mapped to a worker type.
        var (costType, costValue) = refHpnItem.SelectCostTypeAndValue(costTypeNo);
        ReserveWorker(refHpnItem, CommonMethods.ConvertCostTypeToWorkerType(costType), costValue, enforceType);
    }

    public void CancelReservedWorker(object refObject)
    {
        if (refObject == null)
            return;

        var workersReserved = _workers.FindAll(x => x.WorkerState == WorkerState.RESERVED && x.RefObject == refObject);
        if (workersReserved == null || workersReserved.Count == 0)
            return;

        for (int i = 0; i < workersReserved.Count; i++)
        {
            workersReserved[i].Cancel();
        }
        UpdateUIAllWorkerInfo();
    }

    private void FirmUpWorkers()
    {
        // Firms up every RESERVED worker, whatever object reserved it.
        var workersReserved = _workers.FindAll(x => x.WorkerState == WorkerState.RESERVED);
        if (workersReserved == null || workersReserved.Count == 0)
            return;

        for (int i = 0; i < workersReserved.Count; i++)
        {
            workersReserved[i].FirmUpUsing();
        }
        UpdateUIAllWorkerInfo();
    }

    public void WrapupWispsData(PhaseType phaseType)
    {
        // Runs only in the WrapupData phase; any other phase logs and returns.
        if (phaseType != PhaseType.WrapupData)
        {
            Debug.Log("Error - Invalid Phase For Wisps");
            return;
        }

        var numOfReturnInNextTurn = 0;
        for (int i = 0; i < _workers.Count; i++)
        {
            // BeReturnInNextTurn is called on every worker in the list.
            if(_workers[i].BeReturnInNextTurn())
            {
                ++numOfReturnInNextTurn;
            }
        }

        UpdateUIAllWorkerInfo();
    }

    public void SetUsingStateStaff(WorkerType workerType, int duration)
    {
        if (!CommonMethods.IsStaffWorker(workerType))
            return;

        // Acts on the first worker of this staff type.
        FindStaff(workerType).InforceSetUsingAtStaff(duration: duration);
        UpdateUIAllWorkerInfo();
    }

    public void Init(int dayIndex)
    {
        // Saved data come from StageSaveManager in free mode and from RecordDataManager otherwise.
        var tempData = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_Workers(dayIndex) : RecordDataManager.Instance.QuickLoadStageData_Workers(dayIndex);
        if (tempData == null)
            return;

        for(int i =0; i<_workers.Count; i++)
        {
            // Entries are applied by index, so tempData must hold at least as many entries as
            // _workers, in the same order.
            _workers[i].Init(tempData[i]);
        }

        UpdateUIAllWorkerInfo();
    }

    public Worker FindStaff(CostType costType)
    {
        if (!CommonMethods.IsStaffWorker(costType))
            return null;
        // The cost type is converted to a worker type for each worker checked during the search.
        return _workers.Find(x => x.WorkerType == CommonMethods.ConvertCostTypeToWorkerType(costType));
    }

    public Worker FindStaff(WorkerType workerType)
    {
        if (!CommonMethods.IsStaffWorker(workerType))
            return null;
        return _workers.Find(x => x.WorkerType == workerType);
    }
}

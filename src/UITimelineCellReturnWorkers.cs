/*
 * Keeps the pooled worker icons of one timeline cell in step with a list of TlcWorkerInfo entries.
 * UpdateTlcReturnWorkerItem compares by event name: events not yet shown get one icon per worker
 * cost, icons whose event is gone are despawned, and every remaining icon is driven to its entry's
 * state. Icons come from UILoader.SpawnByPath and go back through UILoader.Despawn rather than
 * being created and destroyed. Changes end with a grid reposition.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(UIGrid))]
public class UITimelineCellReturnWorkers : MonoBehaviour
{
    private List<TimelineCellReturnWorkerItem> _tlcReturnWorkerItems = new List<TimelineCellReturnWorkerItem>();

    protected Transform mTrans;
    protected UIGrid mGrid;

    public void Awake()
    {
        mTrans = transform;
        mGrid = GetComponent<UIGrid>();
    }

    public void UpdateTlcReturnWorkerItem(List<TlcWorkerInfo> infos)
    {
        // 남아 있는 Worker 오브젝트을 파악하는 리스트
        List<int> idxForRemaining = new List<int>();
        // Every current index starts marked for removal; indices whose icon name is found below
        // are struck off.
        for (int i = 0; i < _tlcReturnWorkerItems.Count; i++)
        {
            idxForRemaining.Add(i);
        }

        // 이미 있으면 패스, 없던 이벤트 추가
        for (int i = 0; i < infos.Count; i++)
        {
            bool isAlreadyInList = false;
            TlcWorkerInfo info = infos[i];

            for (int j = 0; j < _tlcReturnWorkerItems.Count; j++)
            {
                // One event owns several icons with the same name, and all of them are kept: icons
                // [A, A, B] with infos [A, C] keep indices 0 and 1, add C's icons, and leave index
                // 2 (B) for removal.
                if (_tlcReturnWorkerItems[j].eventName == info.eventName)
                {
                    isAlreadyInList = true;
                    // Icons added earlier in this loop have indices beyond the starting range, so
                    // removing them from the list does nothing.
                    idxForRemaining.Remove(j);
                }
            }

            // TlcReturnWorkerItem 리스트에 없는 EventName에 한하여 안에 있는 WorkerType/ WorkerCost 수에 맞게 Worker 오브젝트를 리스트에 Add해 줌.
            if (!isAlreadyInList)
            {
                AddTlcReturnWispItems(info);
            }
        }


        // 브레이크 격인 정보가 있어 중간 인덱스부터 삭제하거나 하면 인덱스에 문제가 생김
        // 지워야 할 것: TlcReturnWorkerItem, TlcWispState

        // 우선은 idxForRemaining이라는 맞춰둔 리스트를 이용하여 지워질 요소에 대한 idx를 내림차순으로 찾아둔다.
        // 내림차순으로 찾은 idx를 이용하여 지우기
        if (idxForRemaining.Count != 0)
        {
            for (int i = idxForRemaining.Count - 1; i >= 0; i--)
            {
                int removeIdx = idxForRemaining[i];
                RemoveTlcReturnWorkerItem(_tlcReturnWorkerItems[removeIdx]);
            }
        }
        // With no icons left there is no state to apply and no delayed reposition.
        if (_tlcReturnWorkerItems.Count == 0)
        {
            return;
        }


        // 요소별 WispState 업데이트
        for (int i = 0; i < infos.Count; i++)
        {
            TlcWorkerInfo info = infos[i];
            foreach (var returnWorkerItem in _tlcReturnWorkerItems)
            {
                if (returnWorkerItem.eventName == info.eventName)
                {
                    // NORMAL and USING both end in RefreshForNormal; NONE matches no case, but the
                    // icon is still activated below.
                    switch (info.tlcWorkerState)
                    {
                        case TlcWorkerState.NORMAL:
                            returnWorkerItem.RefreshForNormal();
                            break;
                        case TlcWorkerState.RESERVED:
                            returnWorkerItem.Reserve();
                            break;
                        case TlcWorkerState.SELECTED:
                            returnWorkerItem.Select();
                            break;
                        case TlcWorkerState.USING:
                            returnWorkerItem.RefreshForNormal();
                            break;
                    }
                    returnWorkerItem.gameObject.SetActive(true);
                }
            }
        }

        Invoke("GridReposition", 0.01f);
    }

    // WorkerType별 WorkerCost수 만큼 WorkerItem 오브젝트 리스트에 Add 해 줌.
    public void AddTlcReturnWispItems(TlcWorkerInfo info)
    {
        if (info.workerType1 != WorkerType.NONE)
        {
            AddTlcReturnWispItem(info.workerType1, info.workerCost1, info.eventName, info.tlcWorkerState);
        }
        if (info.workerType2 != WorkerType.NONE)
        {
            AddTlcReturnWispItem(info.workerType2, info.workerCost2, info.eventName, info.tlcWorkerState);
        }
        if (info.workerType3 != WorkerType.NONE)
        {
            AddTlcReturnWispItem(info.workerType3, info.workerCost3, info.eventName, info.tlcWorkerState);
        }
        if (info.workerType4 != WorkerType.NONE)
        {
            AddTlcReturnWispItem(info.workerType4, info.workerCost4, info.eventName, info.tlcWorkerState);
        }

        // Being public, this schedules its own reposition, so a call from
        // UpdateTlcReturnWorkerItem queues one more alongside the final one.
        Invoke("GridReposition", 0.01f);
    }

    // SpawnPool을 이용하여 WorkerTypel/Cost나 WispState 바뀔때마다 오브젝트 매번 생성되지 않게 함.
    private void AddTlcReturnWispItem(WorkerType wType, int wCost, string eName, TlcWorkerState tlcWkState)
    {
        // Worker 타입이 브레이킹 우발 사건일 경우에는 Cost 자리에 리턴할 Worker 수만큼 int형으로 전달해준다는 것으로 약속하고 반영.
        int loopSum = wCost;
        // A cost of zero or less spawns nothing; cost 3 spawns three icons, all tagged with the
        // same event name and state.
        for (int i = 0; i < loopSum; i++)
        {
            Component com = UILoader.SpawnByPath("Prefabs/UI/InGame/UITimelineCellReturnWorkerItem");
            com.transform.SetParent(mGrid.transform);
            com.transform.localScale = Vector3.one;
            com.transform.localPosition = Vector3.zero;
            com.gameObject.SetActive(true);
            com.gameObject.name = "worker" + _tlcReturnWorkerItems.Count;
            TimelineCellReturnWorkerItem _tlcReturnWorkerItem = com.GetComponent<TimelineCellReturnWorkerItem>();
            _tlcReturnWorkerItem.Init(wType);
            _tlcReturnWorkerItem.eventName = eName;
            // NORMAL and NONE make no call after Init.
            switch (tlcWkState)
            {
                case TlcWorkerState.SELECTED:
                    _tlcReturnWorkerItem.Select();
                    break;
                case TlcWorkerState.RESERVED:
                    _tlcReturnWorkerItem.Reserve();
                    break;
                case TlcWorkerState.USING:
                    _tlcReturnWorkerItem.RefreshForNormal();
                    break;
            }
            _tlcReturnWorkerItems.Add(_tlcReturnWorkerItem);
        }
    }

    private void GridReposition() {
        mGrid.Reposition();
    }

    /// <summary>
    /// Resets each icon before returning it to the pool, then repositions at once instead of after
    /// a delay.
    /// </summary>
    public void ResetTlcReturnWispItems()
    {
        foreach (var item in _tlcReturnWorkerItems)
        {
            item.Reset();
            UILoader.Despawn(item.transform);
        }
        _tlcReturnWorkerItems.Clear();
        mGrid.Reposition();
    }

    private void RemoveTlcReturnWorkerItem(TimelineCellReturnWorkerItem item)
    {
        // The icon leaves the list before Reset and Despawn, matching what ResetTlcReturnWispItems
        // does for every icon.
        _tlcReturnWorkerItems.Remove(item);
        item.Reset();
        UILoader.Despawn(item.transform);
    }

    public int GetTlcReturnWispItemCount()
    {
        if(_tlcReturnWorkerItems != null)
        {
            return _tlcReturnWorkerItems.Count;
        }

        return 0;
    }
}

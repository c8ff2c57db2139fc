/*
 * Keeps one UITimelineCellEventItem per event name inside a UIGrid, cloning a hidden template for
 * new names and reusing the existing item for a known one. Items are destroyed only all at once by
 * ResetTlcEventItems, while SetVisibleFalse hides the tail of the list instead of removing it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UITimelineCellEvents : MonoBehaviour
{
    // Prefab
    [SerializeField] private UITimelineCellEventItem _refTlcEventItem;

    // 신규 생성되는 이벤트 오브젝트 수를 파악하는 리스트형 UI
    private List<UITimelineCellEventItem> _tlcEventItems = new List<UITimelineCellEventItem>();

    protected Transform mTrans;
	protected UIGrid mGrid;

    private void Start() {
        // Hides the template so only clones appear; AddTlcEventItem therefore activates each clone
        // itself.
        _refTlcEventItem.gameObject.SetActive(false);
    }

    public void Awake()
    {
        mTrans = transform;
        mGrid = GetComponent<UIGrid>();
    }

    public void UpdateTlcEventItem(TlcEventInfo info)
    {
        foreach (var eventItem in _tlcEventItems)
        {
            // A match re-activates an item that SetVisibleFalse may have hidden and refreshes its
            // icon; no new object is made.
            if (eventItem.EventName == info.eventName)
            {
                eventItem.gameObject.SetActive(true);
                eventItem.SetEventIcon(info);
                return;
            }
        }
        AddTlcEventItem(info);
    }

    private void AddTlcEventItem(TlcEventInfo info)
    {
        UITimelineCellEventItem eventItem = Instantiate(_refTlcEventItem);
        eventItem.transform.SetParent(mGrid.transform);
        eventItem.transform.localScale = Vector3.one;
        eventItem.transform.localPosition = Vector3.zero;
        eventItem.gameObject.SetActive(true);
        // The name uses the count before this item is added, so the first clone is "event0".
        eventItem.gameObject.name = "event" + _tlcEventItems.Count;
        eventItem.SetEventIcon(info);
        _tlcEventItems.Add(eventItem);
        // The grid is laid out after a short delay instead of at once; Invoke finds the method by
        // name, so renaming GridReposition silently stops the relayout.
        Invoke("GridReposition", 0.05f);
    }

    private void GridReposition()
    {
        mGrid.Reposition();
    }

    public void ResetTlcEventItems()
    {
        // MonoBehaviour를 상속한 스크립트만 넣을 수 있기 때문에..
        foreach (var eventItem in _tlcEventItems)
        {
            Destroy(eventItem.gameObject);
        }
        _tlcEventItems.Clear();
        mGrid.Reposition();
    }

    public int GetTlcEventItemCount()
    {
        if (_tlcEventItems != null)
        {
            return _tlcEventItems.Count;
        }
        return 0;
    }

    public void SetVisibleFalse(int num)
    {
        // Hides items from index num to the end: num 2 with 5 items hides indices 2 to 4, and a
        // num at or above the count hides nothing.
        for (int i = num; i <  _tlcEventItems.Count ; i++)
        {
            _tlcEventItems[i].gameObject.SetActive(false);
        }
    }
}

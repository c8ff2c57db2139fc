/*
 * Tracks the state of one returning-worker entry and pushes each change to the
 * UITimelineCellReturnWorkerItem on the same object. Init must run first, because it fetches that
 * component and every other method calls ReflectWispState on it.
 */
using UnityEngine;

//* 귀환(일꾼) 항목으로서 사용된다.
public class TimelineCellReturnWorkerItem : MonoBehaviour
{
    #region Fields
    TlcWorkerState _tlcWispState;
    UITimelineCellReturnWorkerItem _uiWispItem;
    #endregion

    #region Properties

    public TlcWorkerState TlcWispState
    {
        get { return _tlcWispState; }
    }
    #endregion

    #region Method

    #region Control Event
    public string eventName = "";
    public void Init(WorkerType workerType)
    {
        // Init starts an item at NORMAL, while Reset drops it to NONE and clears eventName.
        _tlcWispState = TlcWorkerState.NORMAL;

        _uiWispItem = transform.GetComponent<UITimelineCellReturnWorkerItem>();
        _uiWispItem.Init(workerType);
    }

    public void Select()
    {
        _tlcWispState = TlcWorkerState.SELECTED;
        _uiWispItem.ReflectWispState();
    }

    public void Reserve()
    {
        _tlcWispState = TlcWorkerState.RESERVED;
        _uiWispItem.ReflectWispState();
    }

    public void RefreshForNormal()
    {
        _tlcWispState = TlcWorkerState.NORMAL;
        _uiWispItem.ReflectWispState();
    }

    public void Reset()
    {
        eventName = "";
        _tlcWispState = TlcWorkerState.NONE;
        _uiWispItem.ReflectWispState();
    }
    #endregion

    #endregion
}

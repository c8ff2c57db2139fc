/*
 * Keeps the list of returning-worker infos for a timeline cell. Adding appends and then calls
 * SortTlcWispInfos, removing drops a matching entry if present, and resetting clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

//* 귀환(일꾼) 목록으로서 사용된다.
public class TimelineCellReturnWorkers : MonoBehaviour
{
    #region Fields
    List<TlcWorkerInfo> _tlcWispInfos = new List<TlcWorkerInfo>();
    #endregion

    #region Properties
    public List<TlcWorkerInfo> TlcWispInfos
    {
        get { return _tlcWispInfos; }
    }
    #endregion

    #region Method

    #region Unity Event
    void Awake()
    {
    }
    #endregion

    #region Control Event
    public void AddTlcReturnWisp(TlcWorkerInfo eventInfo)
    {
        _tlcWispInfos.Add(eventInfo);

        SortTlcWispInfos();
    }

    public void RemoveTlcReturnWisp(TlcWorkerInfo eventInfo)
    {
        // Absent entries are ignored, and only the first equal entry goes, so an info added twice
        // needs two removals.
        if (_tlcWispInfos.Contains(eventInfo))
        {
            _tlcWispInfos.Remove(eventInfo);
        }
    }

    public void ResetTlcReturnWisps()
    {
        _tlcWispInfos.Clear();
    }
    #endregion

    #region
    public void SortTlcWispInfos()
    {
    }
    #endregion

    #endregion
}

/*
 * Keeps the list of event infos for a timeline cell. Adding appends and then calls
 * SortTlcEventInfos, removing drops one matching entry if present, and resetting empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

//* 이벤트 목록 표시 터치 리스트로서 사용된다.
public class TimelineCellEvents : MonoBehaviour
{
    #region Fields
    List<TlcEventInfo> _tlcEventInfos = new List<TlcEventInfo>();
    #endregion

    #region Properties
    /// <summary>
    /// Returns the live list, so a caller's changes alter this component's contents.
    /// </summary>
    public List<TlcEventInfo> TlcEventInfos
    {
        get { return _tlcEventInfos; }
    }
    #endregion

    #region Method

    #region Unity Event
    void Awake()
    {
    }
    #endregion

    #region Control Event
    public void AddTlcEvent(TlcEventInfo eventInfo)
    {
        // Duplicates are not checked, so the same info can be appended twice.
        _tlcEventInfos.Add(eventInfo);

        SortTlcEventInfos();
    }

    public void RemoveTlcEvent(TlcEventInfo eventInfo)
    {
        if( _tlcEventInfos.Contains(eventInfo) )
        {
            _tlcEventInfos.Remove(eventInfo);
        }
    }

    public void ResetTlcEvents()
    {
        _tlcEventInfos.Clear();
    }
    #endregion

    #region
    public void SortTlcEventInfos()
    {
    }
    #endregion

    #endregion
}

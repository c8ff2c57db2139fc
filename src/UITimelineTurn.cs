/*
 * Draws one turn cell of the timeline. It holds the turn number set by InitTurn, swaps the cell
 * sprite by state, and forwards event and worker info to its two optional sub-cells, each of which
 * is skipped when null. On hover, it reads its own turn's TimelineData through the table on
 * StageView, using _currentTurn as the index, and shows a tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITimelineTurn : MonoBehaviour
{
    [SerializeField]
    private UISprite _imgTurn;
    [SerializeField]
    private UISprite _imgCurTurn;
    [SerializeField]
    private UITimelineCellEvents _uiTlcEvents;    // 턴 배경에 포함된 셀에 이벤트 내용 업데이트 
    [SerializeField]
    private UITimelineCellReturnWorkers _uiTlcWisps;

    private int _currentTurn;   // 현재 턴을 직접 관리 (StageManager에서 참조하지 않고 시작되는 턴에 설정)
    public int CurrentTurn { get { return _currentTurn; } }

    public void InitTurn(int turnCount)
    {
        _currentTurn = turnCount;
        // A freshly initialised cell always starts dimmed.
        SetState(nState: 0);
    }

    public void UpdateTimelineCellEvents(TlcEventInfo info)
    {
        if (_uiTlcEvents != null)
        {
            _uiTlcEvents.UpdateTlcEventItem(info);
        }
    }

    public void RefreshEventsList(List<TlcEventInfo> infos)
    {
        // A null list leaves the cell untouched.
        if (infos == null)
            return;
        if (_uiTlcEvents != null)
        {
            if (infos.Count != 0)
            {
                foreach (var info in infos)
                {
                    _uiTlcEvents.UpdateTlcEventItem(info);
                }
            }

            // With an empty list, no item is updated, and SetVisibleFalse is called with 0
            // whenever the cell holds any items.
            if (infos.Count < _uiTlcEvents.GetTlcEventItemCount())
            {
                _uiTlcEvents.SetVisibleFalse(infos.Count);  // 전부 꺼버림.
            }
        }
    }

    public void UpdateTimelineCellReturnWorkers(List<TlcWorkerInfo> infos)
    {
        if (_uiTlcWisps != null)
        {
            _uiTlcWisps.UpdateTlcReturnWorkerItem(infos);
        }
    }

    public void SetState(int nState)
    {
        // States 0 and 1 differ only in sprite and both hide the current-turn marker. States 2 and
        // 3 look identical, so the table tells them apart only by call order. Any other value
        // changes nothing.
        switch (nState)
        {
            case 0:
                _imgTurn.spriteName = "hud_timeline_turn_dimmed";
                _imgCurTurn.gameObject.SetActive(false);
                break;
            case 1:
                _imgTurn.spriteName = "hud_timeline_turn_passed";
                _imgCurTurn.gameObject.SetActive(false);
                break;
            case 2:
                _imgTurn.spriteName = "hud_timeline_turn_current";
                _imgCurTurn.gameObject.SetActive(true);
                break;
            case 3: // case for Transition between 1 and 2
                _imgTurn.spriteName = "hud_timeline_turn_current";
                _imgCurTurn.gameObject.SetActive(true);
                break;
        }
    }

    public void ResetTurn()
    {
        if (_uiTlcEvents != null)
        {
            _uiTlcEvents.ResetTlcEventItems();
        }
        if (_uiTlcWisps != null)
        {
            _uiTlcWisps.ResetTlcReturnWispItems();
        }
    }

    public void OnHover(bool isOver)
    {
        if (isOver)
        {
            // Turns without a data entry show no tooltip.
            if (_currentTurn > StageView.Instance.uiTimelineTable.TimeLineDataList.Length - 1)
                return;
            var values = StageView.Instance.uiTimelineTable.TimeLineDataList[_currentTurn].GetEventNameAndWorkerInfoList();
            // Only a non-empty list opens the tooltip, while hovering out always hides it.
            if(values.Count > 0)
            {
                TimelineToolTip.Instance.Show(values, this.gameObject.transform.position);
            }
        }
        else
        {
            TimelineToolTip.Instance.Hide();
        }
    }
}

/*
 * Fills a fixed list of monthly-goal items from the current theme's goals. The goals come from
 * free-mode data or from the saved record, depending on the view being shown. Items past the end
 * of the goal list are hidden. Goals with a nonzero GroupIndex are marked through SetOrGroup, and
 * once the grid is laid out a bracket sprite is stretched from the first grouped item to the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMGoalItemList: MonoBehaviour
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private List<UIMGoalItem> _mGoalLists;
    [SerializeField] private UISprite _imgOrGroup;

    public void InitMGoalItemList()
    {
        InitMGoalItems();
    }

    /// <summary>
    /// 매달 설정된 월간 목표를 띄워준다
    /// </summary>
    private void InitMGoalItems()
    {
        int[] groupOrInfo = { -1, -1 };
        var monthMGoalList = IsFreeMode? FM_StageManager.Instance.CurFmThemeInfo.CurMonGoals : RecordDataManager.Instance.CurThemeInfo.CurMonGoals;

        for (int i = 0; i < _mGoalLists.Count; i++)
        {
            if (i >= monthMGoalList.Count)
            {
                _mGoalLists[i].HideItem();
            }
            else
            {
                _mGoalLists[i].InitMGoalItem(monthMGoalList[i]);
                // The first grouped goal is flagged as the group's start. Each later one
                // overwrites groupOrInfo[1], which ends up holding the last grouped index.
                if (monthMGoalList[i].GroupIndex != 0)
                {
                    if (groupOrInfo[0] == -1)
                    {
                        groupOrInfo[0] = i;
                        _mGoalLists[i].SetOrGroup(true, true);

                    }
                    else
                    {
                        groupOrInfo[1] = i;
                        _mGoalLists[i].SetOrGroup(true, false);
                    }
                }
                else
                    _mGoalLists[i].SetOrGroup(false, true);
            }
        }
        // Repositioning comes first so the item positions read below reflect the new layout.
        _grid.Reposition();

        if (groupOrInfo[0] != -1 && groupOrInfo[1] != -1 && _imgOrGroup != null)
        {
            _imgOrGroup.gameObject.SetActive(true);
            // The bracket is centred between the first and last grouped items with its local X
            // forced to 0. It spans one cell per item plus 4, so items 1 to 3 with a cell height
            // of 80 give 3 * 80 + 4 = 244.
            float centerPositionY = (_mGoalLists[groupOrInfo[0]].transform.position.y + _mGoalLists[groupOrInfo[1]].transform.position.y) * 0.5f;
            _imgOrGroup.transform.position = new Vector3(0, centerPositionY, 0);
            _imgOrGroup.transform.localPosition = new Vector3(0, _imgOrGroup.transform.localPosition.y, 0);
            _imgOrGroup.height = (int)((groupOrInfo[1] - groupOrInfo[0] + 1) * _grid.cellHeight + 4);
        }
        else if (_imgOrGroup != null)
            _imgOrGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// The stage view follows StageView's own flag, the free-mode result view is always free mode,
    /// and every other view is not.
    /// </summary>
    private bool IsFreeMode
    {
        get
        {
            switch (ViewLoader.Instance.CurrentViewType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    return true;
                case ViewType.InnLobbyView:
                case ViewType.MonthlyResultView:
                default:
                    return false;

            }
        }
    }
}

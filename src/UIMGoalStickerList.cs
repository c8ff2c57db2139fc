/*
 * Lays out the month's reward stickers sorted by goal state and places rank lines on the sticker
 * grid. InitMGoalStickerList first fills the stickers, counting rewards per state and filling
 * slots state by state. It then positions the B, A and S lines from the theme's rank thresholds
 * and sets their tooltips. HideAllStickers and SetStickerActiveByIndex let other code hide every
 * sticker and then reveal them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMGoalStickerList : MonoBehaviour
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject[] _objLineRanks;
    [SerializeField] private UIShowToolip[] _rankTooltips;

    [SerializeField] private List<UIMGoalSticker> _mGoalStickers;
    public List<UIMGoalSticker> MGoalStickers => _mGoalStickers;

    public void InitMGoalStickerList()
    {
        InitMGoalStickers();
        InitRankLines();
    }

    /// <summary>
    /// 원하는 순서에 맞게 스티커 정렬
    /// </summary>
    private void InitMGoalStickers()
    {
        // 이 달의 목표들
        var monthMGoalList = IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo.CurMonGoals : RecordDataManager.Instance.CurThemeInfo.CurMonGoals;
        // One slot for each goal state whose enum value is 1 to 8; slot i holds the summed
        // RewardNum of goals in the state with value i + 1.
        int[] stickerCounts = new int[8];

        // 각 스티커별로 몇 개의 목표를 달성했는지 계산
        for (int i = 0; i < stickerCounts.Length; i++)
        {
            var key = i;
            stickerCounts[i] = monthMGoalList.FindAll(x => (int)x.CurUImGoalState == key + 1)?.Sum(y => y.RewardNum) ?? 0;
        }

        // 별 개수만큼 스티커를 현재 날짜의 최대값으로 초기화한다
        var curMaxStickers = 0;
        // Stickers are filled in order of state value, each state taking the next run of slots.
        // For example, 2 rewards in state 1 and 1 in state 3 give stickers 0 and 1 state 1,
        // sticker 2 state 3, and the rest HIDE. The total number of rewards must not exceed the
        // number of stickers.
        for (int i = 0; i < stickerCounts.Length; ++i)
        {
            if (stickerCounts[i] != 0)
            {
                for (int j = 0; j < stickerCounts[i]; j++)
                {
                    _mGoalStickers[j + curMaxStickers].InitSticker((UIMgState)i + 1);
                }
                curMaxStickers += stickerCounts[i];
            }
        }

        // 별에 해당하는 개수만큼 되지 않으면 hide로 설정한다
        if (curMaxStickers < _mGoalStickers.Count)
        {
            for (int i = curMaxStickers; i < _mGoalStickers.Count; i++)
            {
                _mGoalStickers[i].InitSticker(UIMgState.HIDE);
            }
        }

        _grid.Reposition();
    }

    public void HideAllStickers()
    {
        foreach (var item in _mGoalStickers)
        {
            item.Set(false);
        }
    }

    /// <summary>
    /// Returns the state the sticker was initialised with, even when hiding it.
    /// </summary>
    public UIMgState SetStickerActiveByIndex(int nIndex, bool isActive, bool mTween = false)
    {
        return _mGoalStickers[nIndex].Set(isActive, mTween);
    }

    /// <summary>
    /// 특정 갯수 이상일 시에 선을 보여준다.
    /// B, A, S 순
    /// </summary>
    private void InitRankLines()
    {
        // Indexes 0, 1 and 2 are the B, A and S thresholds, in the same order as the lines and
        // tooltips. There must be at least as many thresholds as lines.
        int[] critRanks = IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo.CritRanks : RecordDataManager.Instance.CurThemeInfo.CritRanks;

        for (int i = 0; i < _objLineRanks.Length; i++)
        {
            var calcPos = CalculatePositionForRankLies(critRanks[i]);
            _objLineRanks[i].transform.localPosition = new Vector3(calcPos.Item1, calcPos.Item2, 0);
        }

        _rankTooltips[0].tooltipDesc = UITextReplacer.ReplaceToRichText($"{Localization.Get("tooltip_mGoalNumRankB")}: {critRanks[0]}", false);
        _rankTooltips[1].tooltipDesc = UITextReplacer.ReplaceToRichText($"{Localization.Get("tooltip_mGoalNumRankA")}: {critRanks[1]}", false);
        _rankTooltips[2].tooltipDesc = UITextReplacer.ReplaceToRichText($"{Localization.Get("tooltip_mGoalNumRankS")}: {critRanks[2]}", false);
    }

    /// <summary>
    /// 스티커 grid는 10 * 2; 따라서 10개 이하, Y는 0, 10개 이상: Y 값 변경 필요
    /// 현재 UIGrid 설정값 의존하여 연산 중
    /// </summary>
    private (float, float) CalculatePositionForRankLies(int count)
    {
        // A line sits on the left edge of the count-th cell. The first row holds 10 stickers, and
        // counts of 10 and above move to the second row, one cell height down. With the first
        // sticker at X 0 and cells 40 wide, the edge is -20, so count 7 gives (260, 0) and count
        // 13 gives (100, -cellHeight).
        float cellWidth = _grid.cellWidth;
        float cellHeight = _grid.cellHeight;
        float startPosX = _mGoalStickers[0].gameObject.transform.localPosition.x - cellWidth * 0.5f;
        if (count < 10)
        {
            return (startPosX + (cellWidth * count), 0);
        }
        else
        {
            return (startPosX + (cellWidth * (count - 10)), -cellHeight);
        }

    }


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

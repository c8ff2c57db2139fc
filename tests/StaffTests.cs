using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Workers given work: wispies sent with a skill and back on their turn of the timeline; the staff's action points.</summary>
public class StaffTests : GameTest
{
    static Worker[] Wispies => WorkerManager.Instance.WispieWorkers.ToArray();
    static Worker Sara => WorkerManager.Instance.FindStaff(WorkerType.SARA);
    static string WispLabel => GetField<UILabel>(StageView.Instance.UIWispInfo, "labelNum").text;

    /// <summary>The wispie icons on the return cell of that turn of the timeline.</summary>
    static List<TimelineCellReturnWorkerItem> ReturnCell(int turn) => GetField<List<TimelineCellReturnWorkerItem>>(
        GetField<UITimelineCellReturnWorkers>(StageView.Instance.uiTimelineTable.WholeUITimeLineTurns[turn - 1], "_uiTlcWisps"), "_tlcReturnWorkerItems");

    [Fact]
    public void WispiesSentWithASkillShowOnTheTimelineAndComeBackOnTheirTurn()
    {
        EnterMovePhase();
        MoveSkill slow = SkillManager.Instance.MoveSkills.Single();
        SkillManager.Instance.UnlockSkillAndSetReady(slow.UName);   // as the week's story unlocks it
        Assert.Equal("4/4", WispLabel);
        Assert.Equal(new[] { WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI }, WorkerManager.Instance.Workers.Where(w => w.IsStaff).Select(w => w.WorkerType));
        Assert.Equal(new[] { "2", "2", "2" }, GetField<UILabel[]>(StageView.Instance.UIStaffInfo, "_labelAPs").Take(3).Select(l => l.text));

        // Picked with the card: one wispie is held for the skill, still counted free; the timeline shows it coming
        // back when the skill's area ends (turn 1 + 2).
        slow.SkillCard.ClickSkillCard();
        RunUntil(() => slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        Assert.Equal(new[] { WorkerState.SELECTED, WorkerState.NORMAL, WorkerState.NORMAL, WorkerState.NORMAL }, Wispies.Select(w => w.WorkerState));
        Assert.Same(slow, Wispies[0].RefObject);
        Assert.Equal("4/4", WispLabel);
        int back = 1 + slow.RemainedTurnForArea;
        Assert.Equal(TlcWorkerState.SELECTED, StageView.Instance.uiTimelineTable.TimeLineDataList[back].TlcWorkers.Single().tlcWorkerState);
        Assert.Equal(new[] { TlcWorkerState.SELECTED }, ReturnCell(back).Select(i => i.TlcWispState));

        // Placed in a row slot: reserved, no longer free.
        StageManager.Instance.skillTileMap.AdvSkillTiles.First(t => t.SkillTileType == UsableTileType.NormalTile).TryToReserveInnMoveSkillOnRow();
        RunUntil(() => !StageView.Instance.IsOnSkillMode, "skill mode did not end", 120);
        Assert.Equal((WorkerState.RESERVED, 2, "3/4"), (Wispies[0].WorkerState, Wispies[0].RemainedTurnToReturn, WispLabel));
        Assert.Equal(new[] { TlcWorkerState.RESERVED }, ReturnCell(back).Select(i => i.TlcWispState));

        // More wispies than are free: none is taken.
        WorkerManager.Instance.SelectWorker(new object(), WorkerType.WISPIE, 4);
        Assert.Equal(3, Wispies.Count(w => w.WorkerState == WorkerState.NORMAL));

        NextMovePhase();
        Assert.Equal((WorkerState.USING, 1, "3/4"), (Wispies[0].WorkerState, Wispies[0].RemainedTurnToReturn, WispLabel));
        NextMovePhase();
        Assert.Equal(back, StageManager.Instance.TurnCount);
        Assert.All(Wispies, w => Assert.Equal(WorkerState.NORMAL, w.WorkerState));
        Assert.Equal("4/4", WispLabel);
        Assert.Empty(ReturnCell(back));
    }

    /// <summary>In free mode a staff starts with the AP its rewards gave: Sara's skill bought from the wispies gives
    /// her one. Sent with her skill she spends it, is back after the skill's turns but cannot work with none left,
    /// and the next week restores it.</summary>
    [Fact]
    public void AStaffSpendsAnAPPerJobAndTheNextWeekRestoresIt()
    {
        ForgetLoadedAssets();
        EnterFreeMode();
        Assert.Equal((0, 0), (Sara.CurAP, Sara.MaxAP));
        RunUntil(() => WispiesHelpPopup.Instance.IsOpened, "the wispies' shop did not open", 600);
        int sara = System.Array.FindIndex(FM_StageManager.Instance.GetFmWispieItemInfos, i => i.itemUid == 120201);
        GetField<UIWispiesHelpItem[]>(WispiesHelpPopup.Instance, "_shopItemList")[sara].ClickToBuy();
        Assert.Equal((1, 1), (Sara.CurAP, Sara.MaxAP));

        PlayFm(() => PhaseManager.Instance.CurrentType == PhaseType.Move, "the move phase did not start");
        MoveSkill promote = SkillManager.Instance.MoveSkills.Find(s => s.UName == "mSkill_Sara_Promote");
        promote.SkillCard.ClickSkillCard();
        RunUntil(() => promote.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        FM_StageManager.Instance.fmSkillTileMap.AdvSkillTiles.First(t => t.SkillTileType == UsableTileType.NormalTile).TryToReserveInnMoveSkillOnRow();
        RunUntil(() => !StageView.Instance.IsOnSkillMode, "skill mode did not end", 120);
        Assert.Equal(WorkerState.RESERVED, Sara.WorkerState);
        StageView.Instance.ExecutePhaseAction();
        Assert.Equal((WorkerState.USING, 0), (Sara.WorkerState, Sara.CurAP));
        Assert.Equal("0", GetField<UILabel[]>(StageView.Instance.UIStaffInfo, "_labelAPs")[0].text);

        int back = 1 + promote.AreaDuration;
        PlayFm(() => FM_StageManager.Instance.TurnCountOnWeek == back && PhaseManager.Instance.CurrentType == PhaseType.Move, "the skill's turns did not pass");
        Assert.Equal((WorkerState.NORMAL, 0), (Sara.WorkerState, Sara.CurAP));
        Assert.False(WorkerManager.Instance.HasEnoughWorkerCost(WorkerType.SARA, 1));

        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(650, CampType.MOUNTAIN);
        PlayFm(() => GameResultPopup_FM.Instance.IsOpened, "the week's result did not show");
        GameResultPopup_FM.Instance.ClickToNext();
        PlayFm(() => FM_StageManager.Instance.CurWeek == 2, "the second week did not begin");
        Assert.Equal((1, 1), (Sara.CurAP, Sara.MaxAP));
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Move skills on the stage's rows and their effects on the visitors.</summary>
public class MoveSkillTests : GameTest
{
    static SkillTile RowSlot(CampType camp, int row) => (camp == CampType.MOUNTAIN ? StageManager.Instance.skillTileMap.AdvSkillTiles
        : StageManager.Instance.skillTileMap.PilSkillTiles).Single(t => t.CloseTileRow == row);

    /// <summary>The slow skill set in the row ahead of a visitor: as it walks into the row it is slowed by the
    /// effect's one step for the effect's two turns, so it ends its move a row short; the other camp's visitor is not.</summary>
    [Fact]
    public void SlowInTheRowAheadSlowsTheVisitorThatWalksIntoIt()
    {
        EnterMovePhase();
        MoveSkill slow = SkillManager.Instance.MoveSkills.Single();
        SkillManager.Instance.UnlockSkillAndSetReady(slow.UName);
        // The two visitors the week's table places on the lanes (rows 3-5), one a camp.
        CharacterInStage slowed = CharacterManager.Instance.Characters.First(c => c.Camp == CampType.MOUNTAIN && c.TilePosition.row >= 3);
        CharacterInStage other = CharacterManager.Instance.Characters.First(c => c.Camp == CampType.SEASIDE && c.TilePosition.row >= 3);
        int row = slowed.TilePosition.row, power = slowed.CurMovPower, otherRow = other.TilePosition.row, otherPower = other.CurMovPower;
        SkillTile slot = RowSlot(CampType.MOUNTAIN, row + 1);

        slow.SkillCard.ClickSkillCard();
        RunUntil(() => slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        slot.TryToReserveInnMoveSkillOnRow();
        RunUntil(() => !StageView.Instance.IsOnSkillMode, "skill mode did not end", 120);
        Assert.Same(slow, slot.RefSkillOnTile);

        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.EnterInn, "the move did not end");
        Assert.Equal(row + power - 1, slowed.TilePosition.row);
        Assert.Equal(otherRow + otherPower, other.TilePosition.row);
        Assert.Equal(SupFxState.ACTIVED, slowed.ActionController.SupFXsOnUnit.Single(f => f.SupType == SupportType.U_SPEED_DOWN).State);
        Assert.Equal(power - 1, slowed.CurMovPower);

        // The effect's two turns: still slowed in the next move, then it wears off.
        PlayTurn();
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.EnterInn, "the second move did not end");
        Assert.Equal(row + power - 1 + power - 1, slowed.TilePosition.row);
        PlayTurn();
        Assert.DoesNotContain(slowed.ActionController.SupFXsOnUnit, f => f.SupType == SupportType.U_SPEED_DOWN);
        Assert.Equal(power, slowed.CurMovPower);
    }

    /// <summary>A move skill set on a row, taken back and set there again shows its reserved effect on the row's icon
    /// once, not once for each time it was set.</summary>
    [Fact]
    public void ASkillSetAgainOnARowShowsOneReservedEffect()
    {
        EnterMovePhase();
        MoveSkill slow = SkillManager.Instance.MoveSkills.Single();
        SkillManager.Instance.UnlockSkillAndSetReady(slow.UName);
        SkillTile slot = RowSlot(CampType.MOUNTAIN, 6);
        GameObject icon = GetField<GameObject>(GetField<SkillInfoType>(slot.RefInfoTile, "_skillTypeInfo"), "_objSkillIcon");
        for (int i = 0; i < 2; i++)
        {
            slow.SkillCard.ClickSkillCard();
            RunUntil(() => slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
            slot.TryToReserveInnMoveSkillOnRow();
            RunUntil(() => !StageView.Instance.IsOnSkillMode, "skill mode did not end", 120);
            EngineLoop.Run(30);     // the skill mode's closing clip, whose end shows the row's icon
            if (i == 0) slot.RefInfoTile.TryToCancelReserving();
        }
        Assert.Same(slow, slot.RefSkillOnTile);
        Assert.True(icon.activeSelf);
        Assert.Equal(1, Enumerable.Range(0, icon.transform.childCount).Count(i => icon.transform.GetChild(i).name.StartsWith("VfxSkillReserved")));
    }

    /// <summary>Rain (week 3's second day) lays a muddy road: on its first rainy turn a weather skill stands on one normal
    /// row's skill tile, and its move-cost effect makes that row cost a step more, for immune visitors too.</summary>
    [Fact]
    public void RainLaysAMuddyRoadThatCostsAStepMore()
    {
        EnterStage(3);
        PlayUntil(() => WeatherManager.Instance.WeatherTypeOnThisTurn == WeatherType.RAINY && PhaseManager.Instance.CurrentType == PhaseType.Move,
            "no rainy turn came", 60 * 300);
        var tiles = StageManager.Instance.skillTileMap.AdvSkillTiles.Concat(StageManager.Instance.skillTileMap.PilSkillTiles);
        SkillTile mud = tiles.Single(t => t.RefSkillOnTile != null);
        Assert.Equal(("mSkill_Wea_MuddyRoad", SkillGeneratorType.Weather), (mud.RefSkillOnTile.UName, mud.RefSkillOnTile.GeneratorType));
        Assert.Equal(UsableTileType.NormalTile, mud.SkillTileType);
        Assert.Equal((2, 2), (mud.MoveCost(false), mud.MoveCost(true)));
    }
}

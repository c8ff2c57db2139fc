using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Visitors spawned and moving over the stage's lane map.</summary>
public class VisitorTests : GameTest
{
    static Tile TileOf(CharacterInStage c) => StageManager.Instance.tileMap.GetTile(c.Camp, c.TilePosition);

    /// <summary>The week's first visitors stand where its table places them; the turn's spawns come out of their camp's
    /// spawn row to its waypoint; in the move phase each walks up its lane by its move power, tile by tile.</summary>
    [Fact]
    public void VisitorsSpawnAndWalkUpTheirLanesByTheirMovePower()
    {
        EnterStage();
        // The week's table places one visitor a camp on rows 3-5; the first turn's spawns wait on their spawn row.
        List<CharacterInStage> placed = CharacterManager.Instance.Characters.Where(c => TileOf(c).type == TileType.Normal).ToList();
        List<CharacterInStage> spawned = CharacterManager.Instance.Characters.Except(placed).ToList();
        Assert.Equal(new[] { CampType.MOUNTAIN, CampType.SEASIDE }, placed.Select(c => c.Camp).OrderBy(c => c));
        Assert.All(placed, c => Assert.InRange(c.TilePosition.row, 3, 5));
        Assert.All(placed, c => Assert.True(c.AnimationController.SkeletonAnimation.state.GetCurrent(0).Loop, "a standing visitor's idle loops"));
        Assert.All(CharacterManager.Instance.Characters, c => Assert.Same(c, TileOf(c).CurCharacterOnTile));
        Assert.Equal(SpawnManager.Instance.SpawnTimeTable_Forest[0].Count, spawned.Count(c => c.Camp == CampType.MOUNTAIN));
        Assert.Equal(SpawnManager.Instance.SpawnTimeTable_Seaside[0].Count, spawned.Count(c => c.Camp == CampType.SEASIDE));
        Assert.All(spawned, c => Assert.Equal(TileType.Spawn, TileOf(c).type));

        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move, "the move phase did not come");
        RunUntil(() => CharacterManager.Instance.Characters.All(c => c.ActionController.IsEndAction), "the spawns did not settle", 600);
        List<CharacterInStage> all = CharacterManager.Instance.Characters.ToList();
        Assert.Equal(placed.Count + spawned.Count, all.Count);
        Assert.All(spawned, c => Assert.Equal(TileType.SpawnWP, TileOf(c).type));
        var before = all.ToDictionary(c => c, c => (c.TilePosition.row, c.CurMovPower));

        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.EnterInn, "the move phase did not end");
        foreach (CharacterInStage c in all)
        {
            Assert.Equal(before[c].row + before[c].CurMovPower, c.TilePosition.row);
            Assert.Same(c, TileOf(c).CurCharacterOnTile);
        }
    }

    /// <summary>A visitor with the power to cross the crossroad (row 12) but without the wish to stay (attraction under
    /// the inn's 50) goes on past the inn and leaves the map, its tile freed.</summary>
    [Fact]
    public void AVisitorWithoutTheWishToStayGoesPastTheInn()
    {
        EnterStage();
        CharacterInStage passer = null;
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move && !PhaseManager.Instance.CurrentPhase.HasExecuted && (passer = CharacterManager.Instance.Characters.FirstOrDefault(c =>
            c.TilePosition.row + c.CurMovPower >= 13 && c.CurAttrScore < 50)) != null, "no visitor came near the crossroad", 60 * 300);
        Assert.False(passer.WantToEnter);
        Tile from = TileOf(passer);
        PlayTurn();
        Assert.Equal(TileType.GoAway, TileOf(passer).type);
        Assert.True(passer.IsUseless);
        Assert.DoesNotContain(passer, CharacterManager.Instance.Characters);
        Assert.Null(from.CurCharacterOnTile);
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Move and battle skills drawn as cards in the stage's dock and placed in its skill slots.</summary>
public class SkillTests : GameTest
{
    static MoveSkill Slow => SkillManager.Instance.MoveSkills.Single();

    /// <summary>A card click selects the skill in skill mode, as the card's button does; then the given slot is clicked.</summary>
    static void PlaceSlow(SkillTile slot)
    {
        Slow.SkillCard.ClickSkillCard();
        RunUntil(() => Slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        slot.TryToReserveInnMoveSkillOnRow();
        EngineLoop.Run(30);
    }

    static SkillTile Slot(UsableTileType type) => StageManager.Instance.skillTileMap.AdvSkillTiles.First(t => t.SkillTileType == type);

    [Fact]
    public void MoveSkillCardPlacedInARowSlotIsUsedThenComesBack()
    {
        EnterMovePhase();
        UISkillCardList dock = StageView.Instance.skillCardListForMoveAndBattle;
        Assert.Equal(RecordDataManager.Instance.EquippedMoveSkillUNames, SkillManager.Instance.MoveSkills.Select(s => s.UName));
        Assert.Equal(SkillManager.Instance.MoveSkills, dock.MoveSkillCards.Select(c => c.RefSkill));
        Assert.Equal(new[] { "bSkill_Inn_Guard", "bSkill_cheer_lv1" }, SkillManager.Instance.BattleSkills.Select(s => s.UName));
        Assert.Equal(SkillManager.Instance.BattleSkills, dock.BattleSkillCards.Select(c => c.RefSkill));
        // Before stage 4 the draw cards sit behind their lock; with no count yet, a click on one draws nothing.
        Assert.True(GetField<GameObject>(dock, "_lockedPanelForDrawSkill").activeSelf);
        Assert.All(dock.DrawSkillCards, c => Assert.False(c.gameObject.activeSelf));
        dock.DrawSkillCards[0].ClickDrawCard();
        Assert.Empty(HappeningCaseManager.Instance.DrawnHpnCases);

        // Week 1 opens with its skills locked: the card refuses the click.
        Assert.Equal(SkillState.LOCKED, Slow.State);
        Slow.SkillCard.ClickSkillCard();
        EngineLoop.Run(30);
        Assert.Equal(SkillState.LOCKED, Slow.State);
        Assert.False(StageView.Instance.IsOnSkillMode);

        SkillManager.Instance.UnlockSkillAndSetReady(Slow.UName);   // as the week's story unlocks it
        int wispies = WorkerManager.Instance.NumOfUsableWispie;
        SkillTile crossroad = Slot(UsableTileType.CROSSROAD), row = Slot(UsableTileType.NormalTile);
        PlaceSlow(crossroad);   // a row skill does not go on the crossroad slot
        Assert.Equal(SkillState.SELECTED, Slow.State);
        Assert.Null(crossroad.RefSkillOnTile);
        Assert.True(StageView.Instance.IsOnSkillMode);

        row.TryToReserveInnMoveSkillOnRow();
        RunUntil(() => !StageView.Instance.IsOnSkillMode, "skill mode did not end", 120);
        Assert.Equal(SkillState.RESERVED, Slow.State);
        Assert.Same(Slow, row.RefSkillOnTile);
        Assert.Equal(wispies - Slow.CostValue, WorkerManager.Instance.NumOfUsableWispie);

        NextMovePhase();    // installed when the move runs; its area lasts two turns
        Assert.Equal(SkillState.ON_USING, Slow.State);
        Assert.Same(Slow, row.RefSkillOnTile);
        NextMovePhase();
        Assert.Equal(SkillState.ON_COOLDOWN, Slow.State);
        Assert.Null(row.RefSkillOnTile);
        Assert.Equal(wispies, WorkerManager.Instance.NumOfUsableWispie);
        NextMovePhase();
        Assert.Equal(SkillState.NORMAL, Slow.State);
    }

    [Fact]
    public void SelectionIsCancelledFromItsCardAndAPlacementFromItsSlot()
    {
        EnterMovePhase();
        SkillManager.Instance.UnlockSkillAndSetReady(Slow.UName);
        int wispies = WorkerManager.Instance.NumOfUsableWispie;
        Slow.SkillCard.ClickSkillCard();
        RunUntil(() => Slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        Assert.Equal(wispies - Slow.CostValue, WorkerManager.Instance.NumOfUsableWispie);

        Slow.SkillCard.ClickSkillCard();    // the selected card clicked again
        RunUntil(() => !StageView.Instance.IsOnSkillMode && !SkillManager.Instance.IsCardInProgress, "skill mode did not end", 120);
        Assert.Equal(SkillState.NORMAL, Slow.State);
        Assert.Equal(wispies, WorkerManager.Instance.NumOfUsableWispie);

        SkillTile row = Slot(UsableTileType.NormalTile);
        PlaceSlow(row);
        Assert.Equal(SkillState.RESERVED, Slow.State);
        row.TryToCancelReservedInnMoveSkillOnRow();     // the slot's cancel click
        Assert.Equal(SkillState.NORMAL, Slow.State);
        Assert.Null(row.RefSkillOnTile);
        Assert.Equal(wispies, WorkerManager.Instance.NumOfUsableWispie);

        NextMovePhase();    // nothing is installed
        Assert.Equal(SkillState.NORMAL, Slow.State);
        Assert.Null(row.RefSkillOnTile);
    }

    /// <summary>In week 4's first battle (PlayToBattle) a battle skill is placed on a camp from the battle window; placing
    /// another replaces it, holding one wispie; the placed one is used in the battle, rests the next turn, then is back.</summary>
    [Fact]
    public void BattleSkillPlacedOnACampReplacesTheOneBeforeIsUsedAndComesBack()
    {
        ForgetLoadedAssets();
        BattleWindow window = PlayToBattle();
        BattleSkill guard = SkillManager.Instance.BattleSkills[0], cheer = SkillManager.Instance.BattleSkills[1];
        int wispies = WorkerManager.Instance.NumOfUsableWispie;
        ClickCard(guard);
        window.ClickToSelectPilCampForReservingSkill();
        EngineLoop.Run(30);
        Assert.Equal((SkillState.RESERVED, CampType.SEASIDE), (guard.State, guard.RelatedCamp));

        ClickCard(cheer);
        window.ClickToSelectAdvCampForReservingSkill();
        EngineLoop.Run(30);
        Assert.Equal((SkillState.NORMAL, SkillState.RESERVED), (guard.State, cheer.State));
        Assert.Equal(CampType.MOUNTAIN, cheer.RelatedCamp);
        Assert.Same(cheer, SkillManager.Instance.CurReservedPlayerBattleSkill);
        Assert.Equal(wispies - cheer.CostValue, WorkerManager.Instance.NumOfUsableWispie);

        FightBattle();
        Assert.Equal(SkillState.ON_USING, cheer.State);
        PlayTurn();
        Assert.Equal(SkillState.ON_COOLDOWN, cheer.State);
        Assert.Equal(wispies, WorkerManager.Instance.NumOfUsableWispie);
        PlayTurn();
        Assert.Equal((SkillState.NORMAL, SkillState.NORMAL), (guard.State, cheer.State));
    }
}

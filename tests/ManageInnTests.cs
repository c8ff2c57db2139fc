using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Managing the inn: tiles bought and refunded on the board's spaces, the board's totals, the weeks' openings,
/// upgrades from month 2, the dormitories closed in month 5.</summary>
public class ManageInnTests : GameTest
{
    static TileSpace Space(int pos, CampType camp) => InnTileManager.Instance.FindTileSpaceForUIInnBoard(pos, camp);

    /// <summary>The facility tile on that space of the camp's board in room management, pressed as the player does; returns
    /// the tile detail it shows.</summary>
    static BoardTileDetail PressTile(int pos, CampType camp)
    {
        var board = GetField<List<InnLobbyTileGroup>>(InnLobbyView.Instance.manageInn, "_innBoards")[camp == CampType.SEASIDE ? 0 : 1];
        UIBoardTile tile = System.Array.Find(GetField<UIBoardTile[]>(board, "_arrayfacilTiles"), t => t.PosIndex == pos);
        tile.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Assert.True(tile.IsSelected);
        return InnLobbyView.Instance.manageInn.BoardTileDetail;
    }

    /// <summary>The facility offered on that space, bought with the tile detail's expand button.</summary>
    static FacilTile Buy(int pos, CampType camp)
    {
        BoardTileDetail detail = PressTile(pos, camp);
        FacilTile tile = Space(pos, camp).PurchasableFacilTile;
        Assert.True(detail.IsAvailableToExpand);
        detail.ClickExpandButton();
        return tile;
    }

    [Fact]
    public void FacilitiesAreBoughtAndRefundedOnTheBoardAndOnlyThisWeeksAreRefundable()
    {
        InnLobbyView lobby = LobbyOfWeek(4);
        Assert.True(InnTileManager.Instance.HasPurchasableTileInLobby);
        Assert.False(InnTileManager.Instance.HasRefundableTileInLobby);
        lobby.ShowManageInnMenu();

        FacilTile tavern = Buy(1, CampType.SEASIDE);
        FacilTile fountain = Buy(12, CampType.MOUNTAIN);
        Assert.Equal(new[] { "cafeM_Normal_lv1", "fountainM_Normal_lv1" }, LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.FacilTiles.Select(t => t.UName));
        Assert.Same(tavern, Space(1, CampType.SEASIDE).CurSetFacilTile);
        Assert.True(InnTileManager.Instance.IsOwnedOrBought("tavernS_Normal_lv1") && PressTile(1, CampType.SEASIDE).IsAvailableToRefund);

        PressTile(12, CampType.MOUNTAIN).ClickRefundButton();
        Assert.Null(Space(12, CampType.MOUNTAIN).CurSetFacilTile);
        Assert.Same(fountain, Space(12, CampType.MOUNTAIN).PurchasableFacilTile);

        FacilTile cafe = Space(0, CampType.SEASIDE).CurSetFacilTile;
        BoardTileDetail detail = PressTile(0, CampType.SEASIDE);
        Assert.False(detail.IsAvailableToRefund);   // owned before this week
        detail.ClickRefundButton();
        Assert.Same(cafe, Space(0, CampType.SEASIDE).CurSetFacilTile);

        lobby.GoBack();   // leaving room management records the board for the stage
        var record = RecordDataManager.Instance.PurchaseInfoOnSpaces;
        Assert.Equal((0, 1), ((int)record["tileLocSea01"].Item1, (int)record["tileLocSea01"].Item2));
        Assert.Equal((0, 0), ((int)record["tileLocMou12"].Item1, (int)record["tileLocMou12"].Item2));
        Assert.DoesNotContain("Exception", ErrorLog);
    }

    /// <summary>A space pressed on the board shows the camp's totals with its offer bought, and the change from now.</summary>
    [Fact]
    public void TheBoardsPredictionForASelectedSpaceIsItsTotalAfterBuying()
    {
        LobbyOfWeek(2);
        AllFacilityInfoForInnBoard before = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.SEASIDE);
        InnLobbyView.Instance.ShowManageInnMenu();
        PressTile(1, CampType.SEASIDE);
        string Shown(string label) => GetField<UILabel>(InnLobbyView.Instance.manageInn, label).text;
        var predicted = (Shown("_capacityNumber"), Shown("_totalGoldCharge"), Shown("_totalFameBonus"), Shown("_varFameBonus"));

        Buy(1, CampType.SEASIDE);
        AllFacilityInfoForInnBoard after = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.SEASIDE);

        Assert.Equal(2, after.TotalBedNum);
        Assert.True(after.TotalFameInDay > before.TotalFameInDay);
        Assert.Equal((after.TotalBedNum.ToString(), after.TotalIncomeInDay.ToString(), after.TotalFameInDay.ToString(),
            TextEffect.AddPlusSign(after.TotalFameInDay - before.TotalFameInDay)), predicted);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void TheFountainOpensInWeekTwoAndTilesStayAtLevelOneInTheTutorialMonth(int week, bool fountainOpen)
    {
        LobbyOfWeek(week);
        Assert.Equal(fountainOpen, Space(12, CampType.SEASIDE).HasPurchasableThisWeek);
        Assert.Equal(fountainOpen, InnTileManager.Instance.GetNewUnlockedFacilTiles(CampType.SEASIDE).Any(t => t.UName == "fountainS_Normal_lv1"));

        TileSpace cafe = Space(0, CampType.SEASIDE);
        cafe.BuyInnTile();
        Assert.Equal((1, 1), cafe.GetTierAndLevelOfSet);
        Assert.Null(cafe.PurchasableFacilTile);
    }

    /// <summary>From month 2 a tile owned at level 1 takes its next level (the tile's next uid) for its camp tokens.</summary>
    [Fact]
    public void FromMonthTwoAnOwnedTileIsUpgradedToItsNextLevelForItsCampTokens()
    {
        LobbyOfWeek(6);
        TileSpace cafe = Space(0, CampType.SEASIDE);
        FacilTile next = cafe.PurchasableFacilTile;
        Assert.Equal("cafeS_Normal_lv2", next.UName);
        int tokens = LobbyManager.Instance.InnStatus.CurTokenSea;

        InnTileManager.Instance.BuyFacilityTileInHand(next);
        Assert.Equal((1, 2), cafe.GetTierAndLevelOfSet);
        Assert.Same(next, cafe.CurSetFacilTile);
        Assert.Equal(tokens - 2, LobbyManager.Instance.InnStatus.CurTokenSea);
        Assert.Null(cafe.PurchasableFacilTile);   // the third level waits for week 10
    }

    /// <summary>From month 5 the rooms are split out of the dormitories: a week's lobby closes them and gives back
    /// the camp tokens of the levels owned.</summary>
    [Fact]
    public void InMonthFiveTheDormitoriesCloseAndTheirLevelsTokensComeBack()
    {
        int sea = 0, mou = 0;
        LobbyOfWeek(18, r =>
        {
            (sea, mou) = (r.token_SEA, r.token_MOU);
            r.purchaseInfoOnSpaces["tileLocSea13"] = (2, 2);   // bought last month, to its second level
        });
        Assert.Equal((sea + 2 + 2, mou), (LobbyManager.Instance.InnStatus.CurTokenSea, LobbyManager.Instance.InnStatus.CurTokenMou));
        var record = RecordDataManager.Instance.PurchaseInfoOnSpaces["tileLocSea13"];
        Assert.Equal((0, 0), ((int)record.Item1, (int)record.Item2));
        Assert.Equal(0, Space(13, CampType.SEASIDE).OwnedStep);
    }
}

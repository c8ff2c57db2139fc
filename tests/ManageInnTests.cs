using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 5: managing the inn: tiles bought and refunded on the board's spaces, the board's totals, the weeks' openings,
/// upgrades from month 2, the dormitories closed in month 5.
/// A purchase or refund through InnTileManager ends in UIManageInn.UpdateTokenNumbers, which needs the three token
/// labels of the scene; with the one label of the placeholder it stops there, so purchases are made one step below,
/// on the tile space, as InnTileManager.BuyFacilityTileInHand does after its token refresh (level-1 tiles cost no tokens),
/// or the labels are dressed (DressTokenLabels) where tokens are spent or given back.
/// </summary>
public class ManageInnTests : GameTest
{
    static TileSpace Space(int pos, CampType camp) => InnTileManager.Instance.FindTileSpaceForUIInnBoard(pos, camp);

    static FacilTile Buy(TileSpace space)
    {
        FacilTile tile = space.PurchasableFacilTile;
        Assert.True(InnTileManager.Instance.CheckEnoughToBuy(tile));
        tile.PlaceTileOnBoard(tile.PossibleCamp);
        space.BuyInnTile();
        return tile;
    }

    [Fact]
    public void FacilitiesAreBoughtOnTheirSpacesAndOnlyThisWeeksAreRefunded()
    {
        LobbyOfWeek(2);
        Assert.True(InnTileManager.Instance.HasPurchasableTileInLobby);
        Assert.False(InnTileManager.Instance.HasRefundableTileInLobby);

        FacilTile tavern = Buy(Space(1, CampType.SEASIDE));
        FacilTile fountain = Buy(Space(12, CampType.MOUNTAIN));
        LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshFacilTilesList();
        Assert.Equal(new[] { "cafeM_Normal_lv1", "fountainM_Normal_lv1" }, LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.FacilTiles.Select(t => t.UName));
        Assert.Same(tavern, Space(1, CampType.SEASIDE).CurSetFacilTile);
        Assert.True(InnTileManager.Instance.IsOwnedOrBought("tavernS_Normal_lv1") && InnTileManager.Instance.HasRefundableTileInLobby);

        Space(12, CampType.MOUNTAIN).RefundInnTile();
        fountain.ReturnTileToHand();
        Assert.Null(Space(12, CampType.MOUNTAIN).CurSetFacilTile);
        Assert.Same(fountain, Space(12, CampType.MOUNTAIN).PurchasableFacilTile);

        FacilTile cafe = Space(0, CampType.SEASIDE).CurSetFacilTile;
        InnTileManager.Instance.RefundFacilityTileInHand(cafe);   // owned before this week: refused
        Assert.Same(cafe, Space(0, CampType.SEASIDE).CurSetFacilTile);
        Assert.Equal(CampType.SEASIDE, cafe.BelongingCamp);

        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        var record = RecordDataManager.Instance.PurchaseInfoOnSpaces;
        Assert.Equal((0, 1), ((int)record["tileLocSea01"].Item1, (int)record["tileLocSea01"].Item2));
        Assert.Equal((0, 0), ((int)record["tileLocMou12"].Item1, (int)record["tileLocMou12"].Item2));
    }

    [Fact]
    public void TheBoardsPredictionForASelectedSpaceIsItsTotalAfterBuying()
    {
        LobbyOfWeek(2);
        AllFacilityInfoForInnBoard before = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.SEASIDE);
        AllFacilityInfoForInnBoard predicted = InnTileManager.Instance.GetFacilityInfoStruct("tileLocSea01", CampType.SEASIDE);

        Buy(Space(1, CampType.SEASIDE));
        AllFacilityInfoForInnBoard after = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.SEASIDE);

        Assert.Equal(2, after.TotalBedNum);
        Assert.True(after.TotalFameInDay > before.TotalFameInDay);
        Assert.Equal((predicted.TotalFameInDay, predicted.TotalIncomeInDay, predicted.AllHpnCaseDataInfos),
            (after.TotalFameInDay, after.TotalIncomeInDay, after.AllHpnCaseDataInfos));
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

    /// <summary>Scene content the placeholder lacks: the board's three token labels (sea, mountain, all), which a
    /// purchase or refund through InnTileManager and LobbyManager refreshes.</summary>
    static void DressTokenLabels() =>
        Fill<UILabel>(Resources.Load<InnLobbyView>("Prefabs/UI/Views/InnLobbyView").manageInn, "_labelTokenNum", 3);

    /// <summary>From month 2 a tile owned at level 1 takes its next level (the tile's next uid) for its camp tokens.</summary>
    [Fact]
    public void FromMonthTwoAnOwnedTileIsUpgradedToItsNextLevelForItsCampTokens()
    {
        DressTokenLabels();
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
        DressTokenLabels();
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

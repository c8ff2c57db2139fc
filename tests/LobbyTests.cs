using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 4: the lobby's week: both camps' status from the record, the lobby menu, leaving for the stage.</summary>
public class LobbyTests : GameTest
{
    static InnStatusInLobby Status => LobbyManager.Instance.InnStatus;
    static RecordData Saved(int slot) => ES3.Load<RecordDataManager>($"mainData{slot:D2}", DIConstants.SaveFilePath).RecordData;

    [Fact]
    public void NewWeekBuildsBothCampsFromTheRecordAndAutosaves()
    {
        LobbyOfWeek(2, r => { r.gold = 150; r.token_SEA = 3; r.token_MOU = 1; r.doubt_SEA = 30; r.doubt_MOU = 45; });

        Assert.Equal("theme01_stage02", LobbyManager.Instance.CurWeekInitData.uName);
        Assert.Equal((150, 3, 1), (Status.CurGold, Status.CurTokenSea, Status.CurTokenMou));
        CampStatInLobby sea = Status.CampStatInLobby_Sea, mou = Status.CampStatInLobby_Mou;
        Assert.Equal((30, 45), (sea.CurDoubt, mou.CurDoubt));
        Assert.Equal(DIConstants.DefaultDoubtMAX + mou.FameInfos.GetBonusDoubtMaxValue, mou.CurMaxDoubt);
        Assert.Equal(RecordDataManager.Instance.RecordData.fame_SEA, sea.CurFameValue);
        Assert.Equal(new[] { "roomS_lv1" }, sea.RoomTiles.Select(t => t.UName));
        Assert.Equal(new[] { "cafeS_Normal_lv1" }, sea.FacilTiles.Select(t => t.UName));
        Assert.Equal(new[] { "roomM_lv1" }, mou.RoomTiles.Select(t => t.UName));
        Assert.Equal(new[] { "cafeM_Normal_lv1" }, mou.FacilTiles.Select(t => t.UName));
        Assert.False(RecordDataManager.Instance.RecordData.isNewGame);
        Assert.Equal((150, 2), (Saved(0).gold, Saved(0).curThemeInfo.WeeklyNum));
    }

    [Fact]
    public void PreparationsOpenTheLobbyMenuAndBackReturnsToTheAttic()
    {
        DressDialoguePopup();
        InnLobbyView lobby = LobbyOfWeek(2);
        lobby.ClickToPreparations();
        ReadDialogue();   // week 2's first visit to the lobby menu tells of it
        lobby.GoBack();
        Assert.False(lobby.lobbyUI.activeSelf || lobby.intermissionPreparingPopup.gameObject.activeSelf);
        Assert.True(InnAtticManager.Instance.gameObject.activeSelf);

        lobby.ClickToPreparations();
        Assert.True(lobby.lobbyUI.activeSelf && lobby.intermissionPreparingPopup.gameObject.activeSelf);
        Assert.False(InnAtticManager.Instance.gameObject.activeSelf);

        OkCancelPopup popup = OkCancelPopup.ShowOnlyConfirmBtn("t", "d", "ok");
        lobby.GoBack();
        Assert.True(lobby.lobbyUI.activeSelf, "back is ignored while a popup is open");
        popup.Ok();
    }

    [Fact]
    public void LeavingForTheStageSavesTheLobbyAndLoadsTheStage()
    {
        LobbyOfWeek(2, r => r.token_SEA = 3);
        Status.SpendDirectlyToken(CampType.SEASIDE, 2);

        LobbyManager.Instance.EnterStageView();

        Assert.False(RecordDataManager.Instance.IsNewInitForLobby);
        Assert.Equal(1, Saved(0).token_SEA);
        Assert.False(Saved(0).isNewWeekInitForLobby);
        RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView, "the stage view was not loaded", 120);
    }

    [Fact]
    public void TokensCannotBeOverspent()
    {
        LobbyOfWeek(2, r => { r.token_ALL = 2; r.token_MOU = 1; });

        Status.SpendDirectlySpecialToken(3);
        Status.SpendDirectlyToken(CampType.MOUNTAIN, 4);

        Assert.Equal((2, 0), (Status.CurTokenAll, Status.CurTokenMou));
        Assert.Equal((2, 0), (RecordDataManager.Instance.RecordData.token_ALL, RecordDataManager.Instance.RecordData.token_MOU));
    }

    [Fact]
    public void ALobbySaveLoadedBackKeepsTheWeeksPurchaseRefundable()
    {
        LobbyOfWeek(2);
        TileSpace tavern = InnTileManager.Instance.FindTileSpaceForUIInnBoard(1, CampType.SEASIDE);
        tavern.BuyInnTile();
        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        CommonMethods.SaveGame(1, false);
        tavern.RefundInnTile();

        CommonMethods.LoadGame(1);
        LobbyManager.Instance.InitForLoadWeek();

        tavern = InnTileManager.Instance.FindTileSpaceForUIInnBoard(1, CampType.SEASIDE);
        Assert.Equal("tavernS_Normal_lv1", tavern.CurSetFacilTile?.UName);
        Assert.True(tavern.IsRefundable);
        Assert.Contains(Status.CampStatInLobby_Sea.FacilTiles, t => t.UName == "tavernS_Normal_lv1");
    }

    /// <summary>Week 2's tutorial: before the manage view has told of the two tiles to buy, starting the week only plays
    /// its reminder, and the lobby stays. Scene content the placeholder lacks: the preparing popup's two dev toggles.</summary>
    [Fact]
    public void WeekTwosStartIsHeldByItsTutorialsReminder()
    {
        DressDialoguePopup();
        Fill<UIToggle>(Resources.Load<InnLobbyView>("Prefabs/UI/Views/InnLobbyView").intermissionPreparingPopup, "_toggleActivePossibleUniqueAdv", 2);
        InnLobbyView lobby = LobbyOfWeek(2);
        lobby.ClickToPreparations();
        ReadDialogue();   // the lobby menu's own
        lobby.intermissionPreparingPopup.EnterGame();
        Assert.Equal(new[] { "TBL_DIAG_W02_LOBBY_02" }, ReadDialogue());
        EngineLoop.Run(60);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal("InnLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}

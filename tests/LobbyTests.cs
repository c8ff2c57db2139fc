/*
 * Each test builds the lobby for a given week through LobbyOfWeek, with the record edited first,
 * then checks InnStatusInLobby, the lobby's labels read by reflection, and what was written to the
 * save file. The menu tests drive the lobby by its methods and the Execute key, reading any
 * tutorial or event dialogue with ReadDialogue before a key can act again. Spending, buying,
 * saving and loading are checked against both the live status and the record, which must agree.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The lobby's week: both camps' status from the record and on the lobby's labels, the lobby menu and its
/// keys, the week's event, leaving for the stage.</summary>
public class LobbyTests : GameTest
{
    static InnStatusInLobby Status => LobbyManager.Instance.InnStatus;
    /// <summary>
    /// Loads the saved manager straight from the save file under a two-digit key, mainData00 for
    /// slot 0, so the assertions see what reached disk and not the live record.
    /// </summary>
    static RecordData Saved(int slot) => ES3.Load<RecordDataManager>($"mainData{slot:D2}", DIConstants.SaveFilePath).RecordData;

    /// <summary>
    /// Week 3 with set gold, tokens and doubt: each figure is checked on the status, on the lobby's
    /// labels and in the autosave.
    /// </summary>
    [Fact]
    public void NewWeekBuildsBothCampsFromTheRecordAndAutosaves()
    {
        InnLobbyView lobby = LobbyOfWeek(3, r => { r.gold = 150; r.token_SEA = 3; r.token_MOU = 1; r.doubt_SEA = 30; r.doubt_MOU = 45; });

        Assert.Equal("theme01_stage03", LobbyManager.Instance.CurWeekInitData.uName);
        Assert.Equal((150, 3, 1), (Status.CurGold, Status.CurTokenSea, Status.CurTokenMou));
        CampStatInLobby sea = Status.CampStatInLobby_Sea, mou = Status.CampStatInLobby_Mou;
        Assert.Equal((30, 45), (sea.CurDoubt, mou.CurDoubt));
        // The mountain's doubt cap is the default maximum plus the bonus its fame gives.
        Assert.Equal(DIConstants.DefaultDoubtMAX + mou.FameInfos.GetBonusDoubtMaxValue, mou.CurMaxDoubt);
        Assert.Equal(RecordDataManager.Instance.RecordData.fame_SEA, sea.CurFameValue);
        Assert.Equal(new[] { "roomS_lv1" }, sea.RoomTiles.Select(t => t.UName));
        Assert.Equal(new[] { "cafeS_Normal_lv1" }, sea.FacilTiles.Select(t => t.UName));
        Assert.Equal(new[] { "roomM_lv1" }, mou.RoomTiles.Select(t => t.UName));
        Assert.Equal(new[] { "cafeM_Normal_lv1" }, mou.FacilTiles.Select(t => t.UName));
        Assert.Equal("150", GetField<UILabel>(lobby, "_text_totalGold").text);
        // Index 1 of _campFames and _labelDoubts is the mountain's, as the tooltip's doubt of 45
        // shows.
        Assert.Equal(DICommonResourceNames.GetSpriteFameTierIconName(mou.CurFameTier, CampType.MOUNTAIN),
            GetField<UISprite>(GetField<UICampStatusFame[]>(lobby, "_campFames")[1], "fameIcon").spriteName);
        Assert.Equal($"45 / {mou.CurMaxDoubt}", GetField<UILabel[]>(lobby, "_labelDoubts")[1].GetComponent<UIShowToolip>().tooltipDesc);
        // Building the week clears isNewGame and writes slot 0, whose weekly number is 3.
        Assert.False(RecordDataManager.Instance.RecordData.isNewGame);
        Assert.Equal((150, 3), (Saved(0).gold, Saved(0).curThemeInfo.WeeklyNum));
    }

    /// <summary>
    /// Back from the lobby menu hides it and the preparing popup and shows the attic; preparations
    /// reverse all three.
    /// </summary>
    [Fact]
    public void PreparationsOpenTheLobbyMenuAndBackReturnsToTheAttic()
    {
        InnLobbyView lobby = LobbyOfWeek(2);
        Press("Execute");   // in the attic, as the preparations button
        ReadDialogue();   // week 2's first visit to the lobby menu tells of it
        Assert.True(lobby.lobbyUI.activeSelf);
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

    /// <summary>Week 1's lobby event (weekInit: ie_lobby_intro) talks as the lobby is entered; the start key waits for
    /// it, then saves the lobby and loads the stage.</summary>
    [Fact]
    public void TheStartKeyWaitsForTheWeeksEventThenSavesTheLobbyAndLoadsTheStage()
    {
        InnLobbyView lobby = LobbyOfWeek(1, r => r.token_SEA = 3);
        // Three seaside tokens less two spent leave 1, the value slot 0 must hold once the start
        // has saved.
        Status.SpendDirectlyToken(CampType.SEASIDE, 2);
        lobby.ClickToPreparations();
        UnityEngine.EngineLoop.Run(30);   // the ready button's blink
        Press("Execute");
        Assert.True(RecordDataManager.Instance.IsNewInitForLobby, "the start did not wait for the week's event");

        // Reading the dialogue marks ie_lobby_intro as occurred; the second Execute then clears
        // the new-week flag, saves slot 0 and loads the stage view.
        Assert.NotEmpty(ReadDialogue());
        Assert.True(RecordDataManager.Instance.IsOccuredEvent("ie_lobby_intro"));
        Press("Execute");

        Assert.False(RecordDataManager.Instance.IsNewInitForLobby);
        Assert.Equal(1, Saved(0).token_SEA);
        Assert.False(Saved(0).isNewWeekInitForLobby);
        RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView, "the stage view was not loaded", 120);
    }

    /// <summary>
    /// Spending 3 special tokens of 2 leaves all 2 untouched, while spending 4 mountain tokens of 1
    /// stops at 0; the record matches the status in both cases.
    /// </summary>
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
        // The tiles are recorded into the record before SaveGame, so slot 1 holds the bought
        // tavern.
        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        CommonMethods.SaveGame(1, false);
        // The refund after the save changes only the live state; loading slot 1 and
        // InitForLoadWeek bring the purchase back, still refundable and listed among the seaside
        // facilities.
        tavern.RefundInnTile();

        CommonMethods.LoadGame(1);
        LobbyManager.Instance.InitForLoadWeek();

        tavern = InnTileManager.Instance.FindTileSpaceForUIInnBoard(1, CampType.SEASIDE);
        Assert.Equal("tavernS_Normal_lv1", tavern.CurSetFacilTile?.UName);
        Assert.True(tavern.IsRefundable);
        Assert.Contains(Status.CampStatInLobby_Sea.FacilTiles, t => t.UName == "tavernS_Normal_lv1");
    }

    /// <summary>Week 2's tutorial: before the manage view has told of the two tiles to buy, starting the week only plays
    /// its reminder, and the lobby stays. </summary>
    [Fact]
    public void WeekTwosStartIsHeldByItsTutorialsReminder()
    {
        InnLobbyView lobby = LobbyOfWeek(2);
        lobby.ClickToPreparations();
        ReadDialogue();   // the lobby menu's own
        lobby.intermissionPreparingPopup.EnterGame();
        Assert.Equal(new[] { "TBL_DIAG_W02_LOBBY_02" }, ReadDialogue());
        EngineLoop.Run(60);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        // The active scene's name is still InnLobby, so no stage scene was loaded by the held
        // start.
        Assert.Equal("InnLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}

using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract partial class GameTest
{
    /// <summary>
    /// The inn lobby of a new game started at the given week: week 1 through its prologue (NewGameToLobby); any
    /// other week set as the title's own starting week (startingWeekNoForTest), which the title's new-game entry
    /// takes to the lobby, through the theme's prologue in a month's first week. setup may change the fresh record before the lobby sets up the week. Runs
    /// until the lobby's OnEnter has set up the week (LobbyManager.InnStatus).
    /// </summary>
    protected static InnLobbyView LobbyOfWeek(int week, Action<RecordData> setup = null)
    {
        if (week == 1) return NewGameToLobby(DifficultyType.NORMAL, setup);
        TitleView title = TitleWithMenu();
        title.startingWeekNoForTest = week;
        title.StartNewGame();
        TopPopup<OkCancelPopup>().Ok();
        ChooseDifficulty(DifficultyType.NORMAL);
        Xunit.Assert.Equal(week, RecordDataManager.Instance.CurStageNum);
        setup?.Invoke(RecordDataManager.Instance.RecordData);
        if (week % 4 == 1) EnterPrologue().EndPrologue();   // a month's first week opens with its theme's prologue (skipped)
        return EnterLobbyScene();
    }

    /// <summary>The InnLobby scene's root objects (scene content): each opening of the scene holds a LobbyManager and a UI
    /// resource pool. Made at the frame the scene opens, as the engine would, for every test (the frame loop's Ticked).</summary>
    static void OpenLobbyScene()
    {
        if (SceneManager.GetActiveScene().name != "InnLobby" || UnityEngine.Object.FindObjectOfType<LobbyManager>() != null) return;
        new GameObject("LobbyManager", typeof(LobbyManager));
        new GameObject("UIResourcePool", typeof(UIResourcePool));
    }

    /// <summary>Scene content the inn lobby view's prefab has and its placeholder lacks: the story dialogue popup that its
    /// week's event talks in (DressDialoguePopup), the keepsakes' two counters, a fame gauge, doubt gauge and doubt label per
    /// camp (the fame gauges and doubt labels with their tooltips), the month's goal stickers and two income tips, the
    /// preparing window's two dev toggles; room management's two camp tabs and boards (BoardTiles), three token labels,
    /// its fame gauge's tooltip, its tile detail's two cards and levels, six values with their changes and icons and
    /// three ability conditions; the fame and tile-expansion effects' prefabs.</summary>
    protected static void DressLobbyView()
    {
        var lobby = Resources.Load<InnLobbyView>("Prefabs/UI/Views/InnLobbyView");
        if (GetField<UILabel[]>(lobby, "_labelDoubts").Length == 2) return;
        DressDialoguePopup();
        Fill<UILabel>(Resources.Load<UICollectionPopup>("Prefabs/UI/Popups/CollectionPopup").tabMementos, "_textItemNumbers", 2);
        Fill<UICampStatusFame>(lobby, "_campFames", 2);
        Fill<UISprite>(lobby, "_gaugeDoubts", 2);
        Fill<UILabel>(lobby, "_labelDoubts", 2);
        foreach (UICampStatusFame fame in GetField<UICampStatusFame[]>(lobby, "_campFames")) fame.gameObject.AddComponent<UIShowToolip>();
        foreach (UILabel label in GetField<UILabel[]>(lobby, "_labelDoubts")) label.gameObject.AddComponent<UIShowToolip>();
        Carry<GetFameEffect>("Prefabs/Effects/VfxGetFame");
        Carry<TileExpandEffect>("Prefabs/Effects/VfxTileExpand");
        Fill<UIToggle>(lobby.intermissionPreparingPopup, "_toggleActivePossibleUniqueAdv", 2);
        Fill<InnLobbyTileGroup>(lobby.manageInn, "_innBoards", 2);
        Fill<UIManageInnCampTab>(lobby.manageInn, "_campTab", 2);
        Fill<UILabel>(lobby.manageInn, "_labelTokenNum", 3);
        SetField(lobby.manageInn, "_zoomInXPos", new float[2]);
        GetField<UISprite>(GetField<UIInnBoardFameTier>(lobby.manageInn, "_campFame"), "gaugeFame").gameObject.AddComponent<UIShowToolip>();
        BoardTileDetail detail = lobby.manageInn.BoardTileDetail;
        Fill<BoardTileDetailCard>(detail, "_tileCards", 2);
        Fill<UISprite>(detail, "_tileLvl", 2);
        foreach (string values in new[] { "_labelValues", "_labelValueVars" }) Fill<UILabel>(detail, values, 6);
        Fill<UISprite>(detail, "_imgValueIcons", 6);
        Fill<UISprite>(detail, "_imgAbilConditions", 3);
        Fill<UILabel>(detail, "_labelAbilConditions", 3);
        foreach (InnLobbyTileGroup board in GetField<System.Collections.Generic.List<InnLobbyTileGroup>>(lobby.manageInn, "_innBoards"))
        {
            SetField(board, "_arrayRoomTiles", BoardTiles(board, 4, 5, 6, 7, 8, 9, 10, 11));
            SetField(board, "_arrayfacilTiles", BoardTiles(board, 0, 1, 2, 3, 12));
        }
        FillStickers(GetField<UIMGoalStickerList>(lobby, "_mGoalSticker"));
        Fill<UIShowToolip>(GetField<UIMonthIncomeSlider>(lobby, "_incomeSlider"), "_earnGoldTooltip", 2);
    }

    /// <summary>A board's tiles on the spaces of those positions (the tileLoc rows: facilities 0-3 and 12, rooms 4-11), each
    /// with its key navigation, two prices (camp and gold tokens) and three condition icons (fame tier and two abilities).</summary>
    static UIBoardTile[] BoardTiles(Component board, params int[] positions) => Array.ConvertAll(positions, pos =>
    {
        GameObject tile = Part("UIBoardTile", board.transform);
        tile.AddComponent<UIKeyNavigationToClick>();
        var ui = tile.GetComponent<UIBoardTile>();
        SetField(ui, "_posIndex", pos);
        Fill<UILabel>(ui, "_price", 2);
        Fill<UISprite>(ui, "_priceIcon", 2);
        Fill<UISprite>(ui, "_conditionIcons", 3);
        return ui;
    });

    /// <summary>A month's goal stickers as the prefabs lay them out: two rows of ten, three rank lines and their tips.</summary>
    protected static void FillStickers(UIMGoalStickerList stickers)
    {
        Fill<UIMGoalSticker>(stickers, "_mGoalStickers", 20);
        Fill<GameObject>(stickers, "_objLineRanks", 3);
        Fill<UIShowToolip>(stickers, "_rankTooltips", 3);
    }
}

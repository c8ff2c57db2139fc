using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Save, continue and load: slots saved and read back, versions migrated.</summary>
public class SaveLoadTests : GameTest
{
    /// <summary>Scene content the placeholder lacks: the save/load view's grid holds its slot entries
    /// (the continue and autosave slots, then ten numbered ones).</summary>
    static void GiveSaveLoadViewItsSlots()
    {
        UIGrid grid = Resources.Load<GameObject>("Prefabs/UI/Views/SaveLoadView").GetComponentInChildren<UIGrid>(true);
        UISaveSlot slot = Resources.Load<UISaveSlot>("UISaveSlot");
        for (int i = 0; i < DIConstants.SaveSlotCountMAX + 2; i++)
            Object.Instantiate(slot.gameObject, grid.transform).name = $"slot{i:D2}";
    }

    static SaveLoadView EnterSaveLoad()
    {
        RunUntil(() => ViewLoader.Instance.CurrentViewBase is SaveLoadView v && v.IsEntered, "the save/load view did not enter", 600);
        return (SaveLoadView)ViewLoader.Instance.CurrentViewBase;
    }

    static UISaveSlot[] Slots(SaveLoadView view) => view.GetComponentsInChildren<UISaveSlot>(true);

    [Fact]
    public void ASaveMadeInTheLobbyLoadsBackFromTheTitle()
    {
        GiveSaveLoadViewItsSlots();
        NewGameToLobby(DifficultyType.HARD);
        InnLobbyView.Instance.systemMenu.ShowSavePopup();
        SaveLoadView view = EnterSaveLoad();
        Assert.True(view.IsForSave);
        Slots(view)[0].ClickBtn();
        TopPopup<OkCancelPopup>().Ok();
        TopPopup<OkCancelPopup>().Ok();
        RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView, "the save view did not go back", 600);
        RecordData saved = RecordDataManager.Instance.RecordData;
        Assert.False(saved.isNewWeekInitForLobby);
        var (names, spaces, gold) = (saved.characters.Select(c => c.UName).ToArray(), saved.purchaseInfoOnSpaces.ToArray(), saved.gold);
        SaveSlotInfo info = ES3.Load<SaveSlotInfo>("slotInfo01", DIConstants.SaveFilePath);
        Assert.Equal((1, "TBL_WEEK_T01W01_TITLE", false), (info.curWeek, info.curWeekTitleKey, info.isInterimClear));

        // The game is started again: the title's Load opens the view, and slot 1 (after the autosave) loads into the lobby.
        EngineLoop.Reset();
        GiveSaveLoadViewItsSlots();
        TitleWithMenu().PopupSaveLoad();
        view = EnterSaveLoad();
        Assert.False(view.IsForSave);
        Slots(view)[1].ClickBtn();
        TopPopup<OkCancelPopup>().Ok();
        EnterLobbyScene();
        RecordData loaded = RecordDataManager.Instance.RecordData;
        Assert.NotSame(saved, loaded);
        Assert.Equal((DifficultyType.HARD, 1, "theme01_stage01"), (loaded.curDifficulty, loaded.CurStageNum, loaded.CurWeekCode));
        Assert.Equal(names, loaded.characters.Select(c => c.UName));
        Assert.Equal(spaces, loaded.purchaseInfoOnSpaces);
        Assert.Equal(gold, loaded.gold);
        Assert.False(CommonMethods.HasContinuableStage);
    }

    /// <summary>The save view's first slot is a new save one past the saved ones; once all ten are used it is slot 1,
    /// overwritten. The saves already there are marked week 9, the new save is week 1.</summary>
    [Theory]
    [InlineData(1, 2)]
    [InlineData(10, 1)]
    public void TheFirstSaveSlotIsTheNextFreeOneUntilAllAreUsed(int savedBefore, int written)
    {
        GiveSaveLoadViewItsSlots();
        NewGameToLobby();
        for (int i = 1; i <= savedBefore; i++)
        {
            CommonMethods.SaveGame(i, false);
            ES3.Save($"slotInfo{i:D2}", new SaveSlotInfo { curWeek = 9 }, DIConstants.SaveFilePath);
        }
        InnLobbyView.Instance.systemMenu.ShowSavePopup();
        Slots(EnterSaveLoad())[0].ClickBtn();
        TopPopup<OkCancelPopup>().Ok();
        TopPopup<OkCancelPopup>().Ok();
        var weeks = Enumerable.Range(1, DIConstants.SaveSlotCountMAX + 1).Select(n => $"slotInfo{n:D2}")
            .Where(k => ES3.KeyExists(k, DIConstants.SaveFilePath)).Select(k => ES3.Load<SaveSlotInfo>(k, DIConstants.SaveFilePath).curWeek).ToArray();
        Assert.Equal(System.Math.Min(savedBefore + 1, DIConstants.SaveSlotCountMAX), weeks.Length);
        Assert.Equal(1, weeks[written - 1]);
        Assert.Equal(weeks.Length - 1, weeks.Count(w => w == 9));
    }

    [Fact]
    public void NothingLoadsFromAnEmptySlot()
    {
        NewGameToLobby();
        RecordData record = RecordDataManager.Instance.RecordData;
        CommonMethods.LoadGame(5);
        Assert.Same(record, RecordDataManager.Instance.RecordData);

        // With saves but no stage in progress, the title's Continue opens nothing.
        EngineLoop.Reset();
        TitleWithMenu().PopupContinue();
        Assert.Empty(PopupBase.Popups);
        EngineLoop.Run(60);
        Assert.Equal(ViewType.TitleView, ViewLoader.Instance.CurrentViewType);
    }

    /// <summary>A save written by an older version is brought up to the current one when loaded: each step past the
    /// save's version runs (Oct25 B: fame rebuilt from the week, Nov25: rumor counts above 3 reduced), later ones don't.</summary>
    [Theory]
    [InlineData(VerInfoMigration.OCT25_A, 40, 1, 1)]
    [InlineData(VerInfoMigration.OCT25_C, 999, 1, 1)]
    [InlineData(VerInfoMigration.NOV25_A, 999, 5, 1)]
    public void AnOlderSaveIsMigratedOnLoad(VerInfoMigration version, int fame, int rumorM, int rumorS)
    {
        NewGameToLobby();
        RecordData record = RecordDataManager.Instance.RecordData;
        record.curVerInfo = version;
        record.fame_MOU = 999;
        record.countEventValues.regCount_Rumor_M = 5;
        record.countEventValues.regCount_Rumor_S = 1;
        CommonMethods.SaveGame(1, false);

        CommonMethods.LoadGame(1);
        RecordData loaded = RecordDataManager.Instance.RecordData;
        Assert.NotSame(record, loaded);
        Assert.Equal(DIConstants.CurVerInfoM, loaded.curVerInfo);
        Assert.Equal((fame, rumorM, rumorS), (loaded.fame_MOU, loaded.countEventValues.regCount_Rumor_M, loaded.countEventValues.regCount_Rumor_S));
    }

    /// <summary>A stage left for the title (its menu's entry) is saved to the continue slot, with the record as it was.</summary>
    static TitleView LeaveStageForTheTitle(VerInfoMigration version)
    {
        ForgetLoadedAssets();
        EnterStage();
        RecordDataManager.Instance.RecordData.curVerInfo = version;
        CommonMethods.ReturnToTitleView(true);
        TopPopup<OkCancelPopup>().Ok();
        return TitleWithMenu(started: true);
    }

    [Fact]
    public void AStageLeftForTheTitleContinuesFromIt()
    {
        TitleView title = LeaveStageForTheTitle(DIConstants.CurVerInfoM);
        Assert.True(MenuShows(title, "_continueGame"));
        Assert.Equal(1, ES3.Load<SaveSlotInfo>("slotInfo99", DIConstants.SaveFilePath).curWeek);
        Assert.Null(RecordDataManager.Instance.RecordData);
        title.PopupContinue();
        TopPopup<OkCancelPopup>().Ok();
        Assert.Equal(("theme01_stage01", DifficultyType.NORMAL), (RecordDataManager.Instance.CurWeekCode, RecordDataManager.Instance.GetCurDifficulty));
        RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView, "the stage did not load", 600);
    }

    /// <summary>A continue save from an older version can't be continued: the title turns its flag off and hides Continue.</summary>
    [Fact]
    public void AnOlderContinueSaveIsNotOffered()
    {
        TitleView title = LeaveStageForTheTitle(VerInfoMigration.OCT25_C);
        Assert.False(MenuShows(title, "_continueGame"));
        Assert.True(MenuShows(title, "_loadGame"));
        Assert.False(ES3.Load<bool>(DIConstants.SaveKeyForContinueStage, DIConstants.SaveFilePath));
    }
}

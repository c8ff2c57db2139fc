using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A new game from the title: difficulty chosen, prologue shown, the lobby entered with a fresh record.</summary>
public class NewGameTests : GameTest
{
    [Theory]
    [InlineData(DifficultyType.EASY)]
    public void NewGameEntersTheLobbyWithAFreshRecordAtTheChosenDifficulty(DifficultyType difficulty)
    {
        TitleView title = TitleWithMenu();
        StartNewGame(title, difficulty);
        Assert.False(ES3.Load<bool>(DIConstants.SaveKeyForContinueStage, DIConstants.SaveFilePath));
        PrologueViewBase prologue = EnterPrologue();
        Assert.IsType<Theme01PrologueView>(prologue);
        Assert.Equal("Prologue", SceneManager.GetActiveScene().name);
        // The skip button's long press (its onLongPress is set in the scene) ends the prologue.
        prologue.EndPrologue();
        EnterLobbyScene();

        RecordData record = RecordDataManager.Instance.RecordData;
        Assert.Equal(difficulty, RecordDataManager.Instance.GetCurDifficulty);
        Assert.All(record.themeProgressInfos, t => Assert.Equal(new[] { difficulty, difficulty, difficulty, difficulty }, t.diffcultiesEachWeek));
        Assert.Equal((1, 1, 1), (record.curThemeNum, RecordDataManager.Instance.CurWeekNum, RecordDataManager.Instance.CurStageNum));
        Assert.Equal("theme01_stage01", RecordDataManager.Instance.CurWeekCode);
        Assert.Equal(DIConstants.CurVerInfoM, record.curVerInfo);
        Assert.False(record.isNewGame);
        Assert.True(ES3.KeyExists("mainData00", DIConstants.SaveFilePath), "the lobby's autosave did not write slot 0");
        Assert.NotEmpty(record.characters);
    }

    [Fact]
    public void CancellingTheDifficultyLeavesTheTitleWithNoGameStarted()
    {
        TitleView title = TitleWithMenu();
        title.StartNewGame();
        TopPopup<OkCancelPopup>().Ok();
        TopPopup<DifficultyPopup>().Cancel();
        EngineLoop.Run(120);
        Assert.Empty(PopupBase.Popups);
        Assert.Equal(ViewType.TitleView, ViewLoader.Instance.CurrentViewType);
        Assert.False(ES3.FileExists(DIConstants.SaveFilePath));
    }

    /// <summary>The title's test entry for the starting week: week 1 opens the first theme's prologue, a week the
    /// tables lack falls back to week 1, a week inside a theme goes straight to the inn lobby.</summary>
    [Theory]
    [InlineData("999", ViewType.Theme01PrologueView, 1)]
    [InlineData("2", ViewType.InnLobbyView, 2)]
    public void TheStartingWeekPicksTheFirstView(string week, ViewType first, int stage)
    {
        TitleView title = TitleWithMenu();
        title._inputfield.value = week;
        title.GetTitleNumber();
        StartNewGame(title, DifficultyType.NORMAL);
        RunUntil(() => ViewLoader.Instance.CurrentViewType != ViewType.TitleView, "the title did not leave", 600);
        Assert.Equal(first, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(stage, RecordDataManager.Instance.CurStageNum);
        Assert.Equal($"theme01_stage0{stage}", RecordDataManager.Instance.CurWeekCode);
    }
}

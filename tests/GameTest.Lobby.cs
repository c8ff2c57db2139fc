using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract partial class GameTest
{
    /// <summary>
    /// The inn lobby of a new game started at the given week: week 1 through its prologue (NewGameToLobby); any
    /// other week set as the title's own starting week (startingWeekNoForTest), which the title's new-game entry
    /// takes straight to the lobby. setup may change the fresh record before the lobby sets up the week. Runs
    /// until the lobby's OnEnter has set up the week (LobbyManager.InnStatus).
    /// </summary>
    protected static InnLobbyView LobbyOfWeek(int week, Action<RecordData> setup = null)
    {
        if (week == 1 && setup == null) return NewGameToLobby();
        TitleView title = TitleWithMenu();
        title.startingWeekNoForTest = week;
        title.StartNewGame();
        TopPopup<OkCancelPopup>().Ok();
        ChooseDifficulty(DifficultyType.NORMAL);
        Xunit.Assert.Equal(week, RecordDataManager.Instance.CurStageNum);
        setup?.Invoke(RecordDataManager.Instance.RecordData);
        // The InnLobby scene's LobbyManager object (scene content) is made when the scene opens.
        RunUntil(() => SceneManager.GetActiveScene().name == "InnLobby", "the InnLobby scene did not open", 600);
        new GameObject("LobbyManager", typeof(LobbyManager));
        RunUntil(() => LobbyManager.Instance.InnStatus != null, "the lobby did not set up the week", 600);
        return InnLobbyView.Instance;
    }
}

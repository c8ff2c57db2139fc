using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>The new-game flow: the title's menu, its two popups, the prologue, the inn lobby.</summary>
public abstract partial class GameTest
{
    /// <summary>Presses and releases a UI action as the device would (AnyKey, Submit, Cancel...).</summary>
    protected static void Press(string action)
    {
        InputAction a = Managers.Instance.InputActions.FindActionMap("UI").FindAction(action);
        a.Trigger();
        EngineLoop.Step();
        a.Release();
        EngineLoop.Step();
    }

    /// <summary>The title after its opening (the start's, or the one a load has entered), with the menu opened by a key.</summary>
    protected static TitleView TitleWithMenu(bool started = false)
    {
        if (started)
            RunUntil(() => ViewLoader.Instance.CurrentViewBase is TitleView t && t.IsEntered, "the title did not enter", 600);
        TitleView title = started ? (TitleView)ViewLoader.Instance.CurrentViewBase : StartToTitle();
        // Scene content the placeholder lacks: the menu set is a widget, and its labels carry their title-menu
        // button with its hover mark.
        if (title.titleMenuSet.GetComponent<UIWidget>() == null) title.titleMenuSet.AddComponent<UIWidget>();
        foreach (UILabel entry in title.GetComponentsInChildren<UILabel>(true))
            if (entry.name is "_newGame" or "_loadGame" or "_continueGame" && entry.GetComponent<UIButtonTitleMenu>() == null)
                typeof(UIButtonTitleMenu).GetField("_objHoverMark", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(entry.gameObject.AddComponent<UIButtonTitleMenu>(), new GameObject("hover mark"));
        RunUntil(() => title.titleUISet.activeSelf, "the title's opening did not finish", 600);
        Press("AnyKey");
        Assert.True(title.titleMenuSet.activeSelf, "the title menu did not open");
        EngineLoop.Run(5);
        return title;
    }

    /// <summary>Whether the title's menu shows that entry (_newGame, _loadGame, _continueGame).</summary>
    protected static bool MenuShows(TitleView title, string entry) =>
        System.Array.Find(title.GetComponentsInChildren<UILabel>(true), l => l.name == entry).gameObject.activeSelf;

    /// <summary>The popup on top, of that type.</summary>
    protected static T TopPopup<T>() where T : PopupBase
    {
        Assert.IsType<T>(PopupBase.LastPopup);
        return (T)PopupBase.LastPopup;
    }

    /// <summary>Picks a difficulty on the open popup as the player clicks its toggle, then confirms it.
    /// Scene content the placeholder lacks: the popup's three toggles (easy, normal, hard) in one radio group.</summary>
    protected static void ChooseDifficulty(DifficultyType difficulty)
    {
        DifficultyPopup popup = TopPopup<DifficultyPopup>();
        UIToggle first = popup._difficultyToggles[0];
        popup._difficultyToggles = new[] { first, NewToggle(first), NewToggle(first) };
        foreach (UIToggle t in popup._difficultyToggles) t.group = 1;
        EngineLoop.Step();
        UIToggle chosen = popup._difficultyToggles[(int)difficulty];
        if (!chosen.value) chosen.OnClick();
        popup.Ok();
    }

    static UIToggle NewToggle(UIToggle like)
    {
        var go = new GameObject("toggle");
        go.transform.SetParent(like.transform.parent);
        return go.AddComponent<UIToggle>();
    }

    /// <summary>Title → any key → New Game → start → difficulty → prologue (skipped) → the inn lobby, run until its
    /// OnEnter has set up the week (LobbyManager.InnStatus). setup may change the fresh record first.</summary>
    protected static InnLobbyView NewGameToLobby(DifficultyType difficulty = DifficultyType.NORMAL, System.Action<RecordData> setup = null)
    {
        StartNewGame(TitleWithMenu(), difficulty);
        setup?.Invoke(RecordDataManager.Instance.RecordData);
        // The skip button's long press (its onLongPress is set in the scene) ends the prologue.
        EnterPrologue().EndPrologue();
        return EnterLobbyScene();
    }

    /// <summary>The title's New Game answered with Ok, then the difficulty chosen and confirmed.</summary>
    protected static void StartNewGame(TitleView title, DifficultyType difficulty)
    {
        title.StartNewGame();
        TopPopup<OkCancelPopup>().Ok();
        ChooseDifficulty(difficulty);
    }

    protected static PrologueViewBase EnterPrologue()
    {
        RunUntil(() => ViewLoader.Instance.CurrentViewBase is PrologueViewBase p && p.IsEntered, "the prologue did not enter", 600);
        NoSetUpFaults();
        return (PrologueViewBase)ViewLoader.Instance.CurrentViewBase;
    }

    /// <summary>Runs a load of the inn lobby until it has entered, its OnEnter having set up the week; its view's
    /// placeholder dressed first (DressLobbyView).</summary>
    protected static InnLobbyView EnterLobbyScene()
    {
        DressLobbyView();
        RunUntil(() => ViewLoader.Instance.CurrentViewBase is InnLobbyView lobby && lobby.IsEntered && LobbyManager.Instance.InnStatus != null,
            "the inn lobby did not set up the week", 1200);
        NoSetUpFaults();
        return InnLobbyView.Instance;
    }
}

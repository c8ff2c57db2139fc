using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the job tests: a fresh engine and save folder for each test, and the start as the player
/// makes it (the first scene, the logo, then the title view).
/// </summary>
public abstract partial class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineLoop.Reset();
        ForgetLoadedAssets();
        TipManager.ClearTips();
        // Popups left open when the last test's objects went (a scene load would have closed them): a fresh process has none.
        PopupBase.Popups.Clear();
        FunctionPopupBase.Popups.Clear();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>Runs the start to the title view and returns it.</summary>
    protected static TitleView StartToTitle()
    {
        // The lobby opens the collection popup from its prefab, which carries the popup (prefab content).
        Carry<UICollectionPopup>("Prefabs/UI/Popups/CollectionPopup");
        Assert.True(Program.OpenFirstScene(), "the title view was not reached");
        return (TitleView)ViewLoader.Instance.CurrentViewBase;
    }

    /// <summary>Steps the frame loop until done() holds; fails the test if it never does.</summary>
    protected static void RunUntil(Func<bool> done, string what, int maxFrames = 60 * 60)
    {
        Assert.True(EngineLoop.RunUntil(done, maxFrames), what);
    }

    /// <summary>Loads a view the way the game does and runs until it has entered.</summary>
    protected static T EnterView<T>(ViewType type) where T : ViewBase
    {
        ViewLoader.Instance.LoadView(type);
        RunUntil(() => ViewLoader.Instance.CurrentViewType == type && ViewLoader.Instance.CurrentViewBase != null
            && ViewLoader.Instance.CurrentViewBase.IsEntered, type + " did not enter");
        return (T)ViewLoader.Instance.CurrentViewBase;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the job tests: a fresh engine and save folder for each test, and the start as the player
/// makes it (the first scene, the logo, then the title view).
/// </summary>
public abstract partial class GameTest : IDisposable
{
    static GameTest()
    {
        EngineLoop.Ticked += OpenLobbyScene;
        EngineLoop.Ticked += () => _errors?.Sample();
    }

    protected GameTest()
    {
        EngineLoop.Reset();
        ForgetLoadedAssets();
        TipManager.ClearTips();
        // Popups and language listeners left by the last test's objects (a scene load or a view's quit would have dropped them): a fresh process has none.
        PopupBase.Popups.Clear();
        FunctionPopupBase.Popups.Clear();
        Localization.onLocalize = null;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Console.SetError(_errors = new SetUpFaults(Console.Error));
    }

    public void Dispose()
    {
        Console.SetError(_errors.Inner);
        EngineLoop.Reset();
        Directory.Delete(Application.persistentDataPath, true);
        NoSetUpFaults();
    }

    static SetUpFaults _errors;

    /// <summary>What the engine has logged to standard error (errors, exceptions, failed asserts) in this test.</summary>
    protected static string ErrorLog => _errors.Text.ToString();

    /// <summary>Fails the test if the engine logged an exception while a view was loading or entering (a set-up cut short).</summary>
    protected static void NoSetUpFaults()
    {
        string faults = string.Join("\n", _errors.Faults);
        _errors.Faults.Clear();
        Assert.True(faults == "", "a view's set-up threw: " + faults);
    }

    /// <summary>The engine's error log (standard error), passed on; it keeps the exceptions (Debug.LogException writes
    /// "Error: " and the exception) logged while a view loads or enters: from the push of a view on ViewLoader's stack,
    /// once its scene is open, until it has entered. Those thrown while the last scene is torn down are left out: while
    /// objects are disabled or destroyed, after the entered view has quit and before the next is pushed, and before the
    /// next view's scene has opened.</summary>
    sealed class SetUpFaults : TextWriter
    {
        static readonly FieldInfo Loader = typeof(ViewLoader).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
        static readonly Regex Exception = new Regex(@"^Error: [\w.`]+Exception: ");
        static readonly Regex TearDown = new Regex(@"\.(OnDestroy|OnDisable)\(\)");
        public readonly TextWriter Inner;
        public readonly List<string> Faults = new List<string>();
        public readonly StringBuilder Text = new StringBuilder();
        ViewBase _entered;
        public SetUpFaults(TextWriter inner) => Inner = inner;
        public override Encoding Encoding => Inner.Encoding;
        public override void Write(char value) => Inner.Write(value);

        /// <summary>Whether the view on top of ViewLoader's stack is loading or entering; notes the view last seen entered.</summary>
        bool Loading()
        {
            var loader = (ViewLoader)Loader.GetValue(null);
            if (loader == null || loader.CurrentViewType == ViewType.None) return false;
            ViewBase view = loader.CurrentViewBase;
            if (view != null && view.IsEntered) _entered = view;
            if (view != null) return !view.IsEntered && view != _entered;
            string scene = ViewSceneTable.GetSceneName(loader.CurrentViewType);
            return scene == "" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene;
        }

        /// <summary>Called once a frame (the frame loop's Ticked), so that the last entered view is known.</summary>
        public void Sample() => Loading();

        public override void WriteLine(string value)
        {
            if (value != null && Exception.IsMatch(value) && !TearDown.IsMatch(value) && Loading()) Faults.Add(value);
            Text.AppendLine(value);
            Inner.WriteLine(value);
        }
    }

    /// <summary>Runs the start to the title view and returns it.</summary>
    protected static TitleView StartToTitle()
    {
        // The lobby opens the collection popup from its prefab, which carries the popup (prefab content).
        Carry<UICollectionPopup>("Prefabs/UI/Popups/CollectionPopup");
        Assert.True(Program.OpenFirstScene(), "the title view was not reached");
        NoSetUpFaults();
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
        NoSetUpFaults();
        return (T)ViewLoader.Instance.CurrentViewBase;
    }
}

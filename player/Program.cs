using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Does what the engine does when the player opens the game: makes the first scene's root objects
/// (the UI root, Managers with its PlayerInput, LogoScene with its camera and renderers), gives the title view's
/// placeholder the scene content its code indexes (DressTitleView), steps the frame loop,
/// and calls LogoScene.OnFinish once the logo has played, as the scene's timeline does. From there
/// on the game's own code runs: the title view loads and enters.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool atTitle = OpenFirstScene();
        Debug.Log(atTitle ? "Title view entered." : "The title view was not reached.");
        return atTitle ? 0 : 1;
    }

    /// <summary>Opens the first scene and runs until the title view has entered (false if it never does).</summary>
    public static bool OpenFirstScene(int maxFrames = 60 * 60)
    {
        // Every scene of the game draws its NGUI views through a UI Root with its UICamera; one stands for them all.
        var uiRoot = new GameObject("UI Root", typeof(UIRoot), typeof(Camera), typeof(UICamera));
        Object.DontDestroyOnLoad(uiRoot);
        GameObject managers = Object.Instantiate(Resources.Load<GameObject>("Managers"));
        managers.AddComponent<PlayerInput>();
        LogoScene logo = Object.Instantiate(Resources.Load<GameObject>("LogoScene")).GetComponent<LogoScene>();
        DressTitleView();

        // The timeline calls OnFinish after the logo's animation has completed and the publisher logo has shown.
        EngineLoop.RunUntil(() => logo._logoAnimation.state.GetCurrent(0)?.IsComplete == true, maxFrames);
        EngineLoop.Run(60);
        logo.OnFinish();

        return EngineLoop.RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.TitleView
            && ViewLoader.Instance.CurrentViewBase?.IsEntered == true, maxFrames);
    }

    /// <summary>Scene content the title view's prefab has and its blank placeholder lacks: the seven SNS buttons on their grid.</summary>
    static void DressTitleView()
    {
        var title = Resources.Load<TitleView>("Prefabs/UI/Views/TitleView");
        FieldInfo field = typeof(TitleView).GetField("_snsButtons", BindingFlags.Instance | BindingFlags.NonPublic);
        var grid = (UIGrid)typeof(TitleView).GetField("_snsGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(title);
        var buttons = new GameObject[7];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = new GameObject("snsButton" + i);
            buttons[i].transform.SetParent(grid.transform);
        }
        field.SetValue(title, buttons);
    }
}

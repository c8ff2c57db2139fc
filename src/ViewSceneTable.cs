/// <summary>
/// The scene each view runs in. An empty name means the view opens over the current scene
/// (save/load and credits, and the free-mode result over its stage). The epilogue shares the
/// month-end results scene, where SaveLoadView stores clear data (SaveDataAtEpilogue).
/// </summary>
public static class ViewSceneTable
{
    public static string GetSceneName(ViewType viewType)
    {
        switch (viewType)
        {
            case ViewType.TitleView:
                return "Title";
            case ViewType.InnLobbyView:
                return "InnLobby";
            case ViewType.InnAtticView:
                return "InnAttic";
            case ViewType.StageView:
                return "Stage";
            case ViewType.MonthlyResultView:
            case ViewType.EpilogueView:
            case ViewType.EpilogueTrialView:
                return "MonthlyResult";
            default:
                // Every theme prologue shares one scene; opened from another scene's view on the
                // same scene, it goes back there when it ends.
                if (viewType >= ViewType.Theme01PrologueView && viewType <= ViewType.Theme12PrologueView)
                    return "Prologue";
                return "";
        }
    }
}

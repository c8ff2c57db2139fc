using UnityEngine;

/// <summary>The free-mode flow: the title's free-mode entry, its preparing popup and the difficulty, into the stage.</summary>
public abstract partial class GameTest
{
    /// <summary>
    /// Title → Free Mode → New Game → difficulty → the stage: runs until the StageView has entered in free mode and
    /// the first turn's SetupTurn phase has run.
    /// </summary>
    protected static StageView EnterFreeMode(DifficultyType difficulty = DifficultyType.EASY) =>
        OpenFreeMode(TitleWithMenu(), preparing => { preparing.ClickNewGame(); ChooseDifficulty(difficulty); });

    /// <summary>Plays the free-mode stage (PlayUntil); the wispies' shop, when it opens, is left with its close button.</summary>
    protected static void PlayFm(System.Func<bool> done, string what) => PlayUntil(() =>
    {
        if (WispiesHelpPopup.Instance.IsOpened) WispiesHelpPopup.Instance.ClickToNext();
        return done();
    }, what, 60 * 600);

    /// <summary>The title's Free Mode entry, then choose on its preparing popup (new game or continue), into the stage
    /// as EnterFreeMode.</summary>
    protected static StageView OpenFreeMode(TitleView title, System.Action<FM_PreparingPopup> choose)
    {
        title.StartFreeMode();
        FM_PreparingPopup preparing = Object.FindObjectOfType<FM_PreparingPopup>();
        Xunit.Assert.True(preparing.IsOpened, "the free-mode popup did not open");
        GameObject stageView = Resources.Load<GameObject>("Prefabs/UI/Views/StageView");
        bool dressed = stageView.GetComponentInChildren<UISkillTilePool>(true) != null;
        if (!dressed)
        {
            DressStageView();
            // Scene content the placeholders lack: the wispies' shop has a card for each of its four items, the turn
            // result's close button is a button, the week's result has a card for each of its three rewards;
            // the gold counters' gain labels show only while a gain plays.
            Fill<UIWispiesHelpItem>(Resources.Load<WispiesHelpPopup>("Prefabs/UI/Popups/WispiesHelpPopup"), "_shopItemList", 4);
            GameObject close = GetField<GameObject>(Resources.Load<HappeningResultPopup>("Prefabs/UI/Popups/HappeningResultPopup"), "closeButton");
            if (close.GetComponent<UIButton>() == null) close.AddComponent<UIButton>();
            Fill<UIGameResultShopItem_FM>(Resources.Load<GameResultPopup_FM>("Prefabs/UI/Popups/GameResultPopup_FM"), "_shopItems", 3);
            foreach (var gold in stageView.GetComponentsInChildren<UIStatusGold>(true))
                GetField<UILabel>(gold, "_varGoldText").gameObject.SetActive(false);
        }
        choose(preparing);
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage", "the stage scene did not open", 600);
        if (dressed) ReopenStageScene(); else { OpenStageScene(); OpenFreeModeManager(); }
        RunToFirstTurn();
        Xunit.Assert.True(StageView.Instance.IsFreeMode);
        return StageView.Instance;
    }

    /// <summary>The stage scene's root objects again, from the prefabs the first opening laid out (OpenStageScene and
    /// OpenFreeModeManager), with a new main camera.</summary>
    static void ReopenStageScene()
    {
        GameObject camera = Part("CameraControl", null);
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        Resources.Load<StageManager>("StageManager").weatherEffect._mainCamera = camera.GetComponent<Camera>();
        Resources.Load<FM_StageManager>("FM_StageManager").weatherEffect._mainCamera = camera.GetComponent<Camera>();
        foreach (string name in new[] { "StageManager", "InnManagerOnStage", "ArrivalIndicatorManager", "PostProcessingController", "StageTileConfig", "FM_StageManager" })
            Object.Instantiate(Resources.Load<GameObject>(name)).name = name;
    }

    /// <summary>The stage scene's free-mode manager (scene content, beside the story one): its lane map, weather and
    /// entrance signs laid out as the story manager's.</summary>
    static void OpenFreeModeManager()
    {
        var fm = Resources.Load<GameObject>("FM_StageManager").GetComponent<FM_StageManager>();
        LayLaneMap(fm.fmTileMap, fm.fmSkillTileMap);
        fm.signCapacityInfo = EntranceSigns(fm.transform);
        fm.weatherEffect.cloudFlowEffect = Resources.Load<GameObject>("CloudFlowEffect");
        fm.weatherEffect.birdFlyingEffect = Part("BirdFlyingEffect", fm.weatherEffect.transform);
        fm.weatherEffect.lighteningObj.AddComponent<TweenAlpha>();
        fm.weatherEffect.lighteningObj.SetActive(false);
        fm.weatherEffect._mainCamera = Camera.main;
        Object.Instantiate(fm.gameObject).name = "FM_StageManager";
    }

    /// <summary>Scene content the free-mode result view's prefab has and its placeholder lacks: its goal stickers
    /// (two rows of ten, three rank lines and tips), three rank stamps, two camps' visitor counts, four staff's
    /// AP labels and three character images.</summary>
    protected static void DressFreeModeResult()
    {
        var view = Resources.Load<FM_ResultView>("Prefabs/UI/Views/FM_ResultView");
        var stickers = GetField<UIMGoalStickerList>(view, "_objStickers");
        FillStickers(stickers);
        Fill<GameObject>(view, "_objRanks", 3);
        Fill<UILabel>(view, "_text_visitorsCount", 2);
        Fill<UILabel>(view, "_text_maxAPs", 4);
        Fill<SpriteRenderer>(view, "_charactersSeq", 3);
    }
}

/*
 * Checks tutorials and loading tips by reading private UI fields through GetField after the
 * GameTest helpers reach a week's lobby. The first test pages a dialogue tutorial through its
 * sprite, Spine-animation and video steps. It checks that a right click is ignored while a step
 * loads, and that paging back restores the earlier step. After the last page it checks the
 * recorded event and the bouncing pointer. The second test checks the loading screen's tip label
 * for two weeks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

/// <summary>Tutorials (a dialogue's tutorial steps, the pointer after them) and the loading screen's tips.</summary>
public class TutorialTests : GameTest
{
    [Fact]
    public void WeekThreesTutorialShowsImageAnimationAndVideoGoesBackAPageThenPointsAtPreparations()
    {
        LobbyOfWeek(3);
        // The preparations button's place in the layout (scene content).
        GetField<UIButton>(InnLobbyView.Instance, "_btn_preparations").transform.position = new Vector3(0.4f, -0.3f, 0f);
        var panel = GetField<DialogueTutorialPanel>(DialoguePortraitPopup.Instance, "_dialoguePanel");
        GameObject arrow = GetField<UIButton>(panel, "_btnArrow").gameObject;
        var desc = GetField<TMPro.TextMeshProUGUI>(panel, "_labelDesc");
        RunUntil(() => panel.gameObject.activeSelf, "the tutorial did not show", 120);

        Assert.Equal(("TBL_TUTO_PREPARE_TITLE", "TBL_TUTO_PREPARE_01"), (GetField<UILabel>(panel, "_labelTitle").text, desc.text));
        Assert.True(panel.IsLoading && !arrow.activeSelf);
        panel.ClickRight();   // while the step loads: ignored
        EngineLoop.Run(30);
        // The text is still step 1 after the loop has run, so the click made during loading did
        // not advance the page.
        Assert.Equal("TBL_TUTO_PREPARE_01", desc.text);
        Assert.Equal("tuto_prepare_01", GetField<UI2DSprite>(panel, "_tutorialSprite").sprite2D.name);
        Assert.True(!panel.IsLoading && arrow.activeSelf);

        panel.ClickRight();
        EngineLoop.Run(30);
        var spine = GetField<Spine.Unity.SkeletonAnimation>(panel, "_tutorialAnimation");
        Assert.Equal(("TBL_TUTO_PREPARE_02", "idle", "tuto_prepare_SkeletonData"), (desc.text, spine.AnimationName, spine.skeletonDataAsset.name));
        // The animation step hides the previous step's sprite, so only one media object is active.
        Assert.True(spine.gameObject.activeSelf && !GetField<UI2DSprite>(panel, "_tutorialSprite").gameObject.activeSelf);

        panel.ClickRight();
        EngineLoop.Run(30);
        var video = GetField<VideoPlayer>(panel, "_videoPlayer");
        Assert.Equal(("TBL_TUTO_PREPARE_03", "tuto_prepare_03", true), (desc.text, video.clip.name, video.isPlaying));

        // Back one page, then forward again.
        panel.ClickLeft();
        EngineLoop.Run(30);
        Assert.Equal(("TBL_TUTO_PREPARE_02", "idle"), (desc.text, spine.AnimationName));
        panel.ClickRight();
        EngineLoop.Run(30);
        Assert.Equal(("TBL_TUTO_PREPARE_03", "tuto_prepare_03"), (desc.text, video.clip.name));

        panel.ClickRight();
        // The last right click records the event with no loop run in between.
        Assert.True(RecordDataManager.Instance.IsOccuredEvent("ie_lobby_tuto"));
        var pointer = Object.FindObjectOfType<CommonTutorialEffect>();
        var bounce = GetField<TweenPosition>(pointer, "_arrowTwPos");
        Assert.Equal(new Vector3(0.4f, -0.3f, 0f), pointer.transform.position);
        Assert.Equal((new Vector3(0, 72, 0), new Vector3(0, 60, 0), 180f), (bounce.from, bounce.to, bounce.transform.localEulerAngles.z));
        RunUntil(() => !pointer.gameObject.activeSelf, "the pointer did not fade out", 600);
    }

    [Theory]
    [InlineData(2, "TBL_TIP_03")]
    [InlineData(4, "")]
    public void LoadingTheStageShowsATipOnlyInTheWeeksItCovers(int week, string tip)
    {
        LobbyOfWeek(week);
        var label = GetField<TMPro.TextMeshProUGUI>(ViewLoader.Instance, "_labelTip");
        Assert.Equal("", label.text);   // leaving the title shows none, though that route has a tip for every week

        LobbyManager.Instance.EnterStageView();
        RunUntil(() => SceneManager.GetActiveScene().name == "Stage", "the stage scene did not open", 120);
        // Week 2 expects a tip key and week 4 an empty label.
        Assert.Equal(tip, label.text);
    }
}

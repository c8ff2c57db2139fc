using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The week's end on the stage: game over when its goal fails, the result when it is met.</summary>
public class StageResultTests : GameTest
{
    static int Turn => StageManager.Instance.TurnCount;

    static void PlayToTheWeeksEnd() =>
        PlayUntil(() => GameOverPopup.Instance.IsOpened || GameResultPopup.Instance.IsOpened, "the week did not end", 60 * 600);

    /// <summary>A week played without enough visitors (no drawn arrival comes in) fails its essential goal on the last turn: the game-over popup
    /// types the goal's failure, lists it, then offers the quick load; giving up is asked first and can be called off;
    /// the day-1 slot turns the stage back to its first turn.</summary>
    [Fact]
    public void AFailedGoalEndsTheWeekInGameOverAndItsQuickLoadRestartsDayOne()
    {
        EnterStage();
        NoArrivalWantsToVisit();
        PlayToTheWeeksEnd();
        GameOverPopup popup = GameOverPopup.Instance;
        Assert.True(popup.IsOpened);
        Quest goal = QuestManager.Instance.AllQuestItems.Single();
        Assert.True(goal.IsEssential && goal.IsFailed);
        Assert.Equal((20, PhaseType.Result), (Turn, PhaseManager.Instance.CurrentType));
        Assert.Equal("STRSYS_UI_GAMEOVER_TITLE", popup.titleText.text);
        Assert.Same(goal, GetField<UIQuestCard[]>(popup, "uIQuestCard")[0].RefQuestItem);
        Assert.Equal("STRSYS_UI_STAGERESULT_QUEST_FAILED", GetField<UILabel[]>(popup, "labelSuccess")[0].text);
        GameObject panel = GetField<GameObject>(popup, "_quickLoadPanel");
        Assert.False(panel.activeSelf);
        RunUntil(() => panel.activeSelf, "the quick load was not offered", 600);
        Assert.Equal(goal.StrResultDesc_Failed, popup.descText.text);

        popup.GoToLobby();
        TopPopup<OkCancelPopup>().Cancel();
        Assert.True(popup.IsOpened);

        UIButton day1 = GetField<UIButton[]>(GetField<UIQuickLoad>(popup, "_uiQuickLoad"), "_slotButtons")[0];
        Assert.True(day1.isEnabled);
        day1.OnClick();
        RunUntil(() => Turn == 1 && PhaseManager.Instance.CurrentType == PhaseType.SetupTurn && PhaseManager.Instance.CurrentPhase.HasExecuted,
            "the stage did not go back to its first turn", 600);
        Assert.False(popup.IsOpened);
        Assert.False(QuestManager.Instance.AllQuestItems.Single().IsFailed);
        PlayTurn();
        Assert.Equal(2, Turn);
    }

    /// <summary>Giving up a failed week (the game over's return to the lobby, confirmed) reloads the lobby's save of
    /// the week: no stage left to continue, the same week again, and the lobby opens.</summary>
    [Fact]
    public void GivingUpAFailedWeekReloadsItsLobbySave()
    {
        EnterStage();
        NoArrivalWantsToVisit();
        Assert.True(CommonMethods.HasContinuableStage);
        PlayToTheWeeksEnd();
        GameOverPopup.Instance.GoToLobby();
        TopPopup<OkCancelPopup>().Ok();
        Assert.False(CommonMethods.HasContinuableStage);
        Assert.Equal(1, RecordDataManager.Instance.CurStageNum);
        Assert.False(GameOverPopup.Instance.IsOpened);
        EnterLobbyScene();
    }

    /// <summary>Week 2 on easy, whose table places four mountain guests, enough for the goal (no drawn arrival comes in): on the last turn's result the
    /// success banner plays, then the week's closing story; the result popup shows the week's guests, income and goal;
    /// going on records the week (gold, the stage's story events), ends the stage's continue and opens the lobby.</summary>
    [Fact]
    public void AMetGoalEndsTheWeekWithItsBannerStoryAndResultThenTheLobby()
    {
        EnterStage(2, r => r.SetCurDifficultyInLobby(DifficultyType.EASY));
        NoArrivalWantsToVisit();
        PlayReading(() => Object.FindObjectOfType<StageSuccessMsg>() != null, "the success banner did not show", 60 * 600);
        Assert.Equal((20, PhaseType.Result), (Turn, PhaseManager.Instance.CurrentType));
        Quest goal = QuestManager.Instance.AllQuestItems.Single();
        Assert.True(goal.IsSuccess);
        Assert.False(DialogueManager.isActive);
        Assert.Equal(new[] { "TBL_DIAG_END_01" }, ReadDialogue());
        RunUntil(() => GameResultPopup.Instance.IsOpened, "the result did not show", 600);
        Assert.True(StageManager.Instance.IsOccuredEvent("ie_stage_end"));

        GameResultPopup popup = GameResultPopup.Instance;
        CampStatOnStage mou = InnManagerOnStage.Instance.CampStat_Mou, sea = InnManagerOnStage.Instance.CampStat_Sea;
        int guests = mou.TotalVisit + sea.TotalVisit;
        Assert.True(guests >= 4);
        Assert.Equal((mou.TotalVisit.ToString(), sea.TotalVisit.ToString()),
            (GetField<UILabel[]>(popup, "forestGuestCount")[0].text, GetField<UILabel[]>(popup, "seasideGuestCount")[0].text));
        Assert.Equal("STRSYS_UI_STAGERESULT_QUEST_SUCCESS", GetField<UILabel[]>(popup, "labelSuccess")[0].text);
        GameObject footer = GetField<GameObject>(popup, "_objFooter");
        RunUntil(() => footer.activeSelf, "the result's figures did not finish", 60 * 60);
        int gold = InnManagerOnStage.Instance.CurGold;
        Assert.Equal(guests.ToString(), GetField<UILabel>(popup, "totalGuestCount").text);
        Assert.Equal(TextEffect.AddPlusSign(InnManagerOnStage.Instance.ThisWeekIncome), GetField<UILabel>(popup, "totalEarnedGold").text);

        Press("Submit");
        RecordData record = RecordDataManager.Instance.RecordData;
        Assert.Equal(gold, record.gold);
        Assert.True(RecordDataManager.Instance.IsOccuredEvent("ie_stage_talk"));
        Assert.True(RecordDataManager.Instance.IsOccuredEvent("ie_stage_end"));
        Assert.False(CommonMethods.HasContinuableStage);
        EnterLobbyScene();
    }
}

using System.Linq;
using Xunit;

/// <summary>Quests taken on their turn, their conditions checked, their rewards given at the turn's result.</summary>
public class QuestTests : GameTest
{
    /// <summary>Week 1's move phase with a quest the story gives for the next turn (goal_w_useSlow: use the slow skill
    /// once within a turn; success gives 50 gold and 10 mountain fame, failure 5 mountain doubt).</summary>
    static Quest StageWithStoryQuest()
    {
        EnterMovePhase();
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_slow_lv1");
        return QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_w_useSlow", StageManager.Instance.TurnCount + 1).Single();
    }

    /// <summary>The move runs, on to the turn's result popup, which is then closed as its button does.</summary>
    static void RunToResultAndClose()
    {
        StageView.Instance.ExecutePhaseAction();
        RunUntil(() => HappeningResultPopup.Instance.IsOpened, "the turn's result did not show", 1200);
        HappeningResultPopup.Instance.Close();
    }

    [Fact]
    public void StoryQuestIsTakenOnItsTurnCheckedOnSkillUseAndRewarded()
    {
        Quest useSlow = StageWithStoryQuest();
        QuestManager quests = QuestManager.Instance;
        Quest goal = quests.DrawedQuestItems.Single();
        Assert.Equal("goal_w_visit", goal.UName);
        Assert.Equal(QuestState.IN_PROGRESS, goal.State);
        Assert.Equal(new[] { goal }, StageView.Instance.UIQuestCardList.Items.Select(c => c.RefQuestItem));
        Assert.Equal(QuestState.NOT_DRAW, useSlow.State);

        // Only a code-cleared quest may be cleared by the story: the visit goal is left as it was.
        quests.MakeQuestClearForSpecialEvent(goal.UName);
        Assert.Equal(QuestDoneType.NOT_YET, goal.QDoneType);

        NextMovePhase();
        Assert.Equal(new[] { useSlow }, quests.JustDrawedQuests);
        Assert.Equal(QuestState.IN_PROGRESS, useSlow.State);
        Assert.Equal(new[] { goal, useSlow }, StageView.Instance.UIQuestCardList.Items.Select(c => c.RefQuestItem));

        MoveSkill slow = SkillManager.Instance.MoveSkills.Single();
        slow.SkillCard.ClickSkillCard();
        RunUntil(() => slow.State == SkillState.SELECTED && !SkillManager.Instance.IsCardInProgress, "the card was not selected", 120);
        StageManager.Instance.skillTileMap.AdvSkillTiles[2].TryToReserveInnMoveSkillOnRow();
        int gold = InnManagerOnStage.Instance.ThisWeekIncome, fame = InnManagerOnStage.Instance.CampStat_Mou.CurFameSum;
        StageView.Instance.ExecutePhaseAction();
        RunUntil(() => HappeningResultPopup.Instance.IsOpened, "the turn's result did not show", 1200);
        Assert.Equal((QuestState.RESULT, QuestDoneType.SUCCESS), (useSlow.State, useSlow.QDoneType));
        Assert.Equal((QuestState.IN_PROGRESS, QuestDoneType.NOT_YET), (goal.State, goal.QDoneType));
        Assert.Equal(gold, InnManagerOnStage.Instance.ThisWeekIncome);

        HappeningResultPopup.Instance.Close();
        Assert.Equal(QuestState.DONE, useSlow.State);
        Assert.Equal(gold + 50, InnManagerOnStage.Instance.ThisWeekIncome);
        Assert.Equal(fame + 10, InnManagerOnStage.Instance.CampStat_Mou.CurFameSum);
        Assert.True(quests.IsClearedQuest(useSlow.UName));
    }

    [Fact]
    public void QuestNotMetByItsDeadlineFailsWithItsPenalty()
    {
        Quest useSlow = StageWithStoryQuest();
        NextMovePhase();
        NextMovePhase();    // its one turn has passed unmet, but it is judged only once the deadline turn ends
        Assert.Equal((QuestState.IN_PROGRESS, QuestDoneType.NOT_YET), (useSlow.State, useSlow.QDoneType));
        int gold = InnManagerOnStage.Instance.ThisWeekIncome, doubt = InnManagerOnStage.Instance.CampStat_Mou.CurDoubt;

        RunToResultAndClose();
        Assert.Equal((QuestState.DONE, QuestDoneType.FAILED), (useSlow.State, useSlow.QDoneType));
        Assert.Equal(doubt + 5, InnManagerOnStage.Instance.CampStat_Mou.CurDoubt);
        Assert.Equal(gold, InnManagerOnStage.Instance.ThisWeekIncome);
        Assert.False(QuestManager.Instance.IsClearedQuest(useSlow.UName));
    }
}

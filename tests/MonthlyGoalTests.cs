using System.Linq;
using Xunit;

/// <summary>The month's goals (theme 1: clear the month, earn gold, guests' visits) tracked as the stage plays,
/// and judged with the month's rank when its last week ends.</summary>
public class MonthlyGoalTests : GameTest
{
    static MonthlyGoal Goal(string name) => RecordDataManager.Instance.CurThemeInfo.CurMonGoals.Single(x => x.UName == name);
    static int Visits => InnManagerOnStage.Instance.CampStat_Mou.TotalVisit + InnManagerOnStage.Instance.CampStat_Sea.TotalVisit;

    /// <summary>Set to easy in the lobby, the month's goals take the easy criteria (300 gold, 10 visits; income
    /// 200-400). In the stage the gold goal follows the gold in hand, a provisional verdict kept open until the month
    /// ends, and the visit goal counts each guest who comes in.</summary>
    [Fact]
    public void GoalsFollowTheStageByTheCriteriaOfTheDifficultyChosenInTheLobby()
    {
        DressTurnResult();
        EnterStage(4, record => record.SetCurDifficultyInLobby(DifficultyType.EASY));
        Assert.Equal((200, 400), RecordDataManager.Instance.CurThemeInfo.MonthlyIncomeGoals);
        MonthlyGoal gold = Goal("mg_earn_gold"), visit = Goal("mg_visit");
        Assert.Equal("0/10", visit.StrProgressInfo);

        PlayUntil(() => Visits > 0, "no guest came in", 60 * 300);
        int inHand = InnManagerOnStage.Instance.CurGold;
        Assert.Equal($"{inHand}/300", gold.StrProgressInfo);
        Assert.Equal((MgState.IN_PROGRESS, inHand >= 300 ? MgCondState.SUCCESS : MgCondState.FAILED), (gold.State, gold.MgCondState));
        Assert.Equal(inHand >= 300 ? UIMgState.SUCCESS_ING : UIMgState.FAIL_ING, gold.CurUImGoalState);
        Assert.Equal(($"{Visits}/10", MgState.IN_PROGRESS, MgCondState.NOT_YET), (visit.StrProgressInfo, visit.State, visit.MgCondState));
        Assert.Equal(UIMgState.ALWAYS, Goal("mg_clear_chap").CurUImGoalState);
    }

    /// <summary>Week 4 played to its end (battles fought, its happening coped), then passed on with the week result's
    /// next button: the
    /// goals are judged (the month cleared; visits short of 15 fail; the gold goal keeps its verdict), the rank is the
    /// one their stickers reach (B from 10, A from 13, S from 16), the record keeps it with its trophy, and the
    /// monthly result shows the verdicts. A second press of next judges nothing again.</summary>
    [Fact]
    public void TheMonthEndsWithItsGoalsJudgedAndTheRankTheyReach()
    {
        DressTurnResult();
        EnterStage(4);
        ThemeInfo month = RecordDataManager.Instance.CurThemeInfo;
        PlayUntil(() => PlayerAnswers() && StageManager.Instance.IsLastTurn && PhaseManager.Instance.CurrentType == PhaseType.SetupTurn,
            "the last turn did not come", 60 * 1200);
        PlayUntil(() => PlayerAnswers() && (GameResultPopup.Instance.IsOpened || GameOverPopup.Instance.IsOpened), "the week did not end");
        MonthlyGoal clear = Goal("mg_clear_chap"), gold = Goal("mg_earn_gold"), visit = Goal("mg_visit");
        int inHand = InnManagerOnStage.Instance.CurGold, visits = Visits;
        MgCondState goldVerdict = inHand >= 500 ? MgCondState.SUCCESS : MgCondState.FAILED;
        Assert.True(visits < 15);
        Assert.Equal(($"{visits}/15", MgCondState.NOT_YET), (visit.StrProgressInfo, visit.MgCondState));
        Assert.Equal(goldVerdict, gold.MgCondState);

        GameResultPopup.Instance.ClickToNext();
        Assert.True(RecordDataManager.Instance.IsCurThemeDone);
        Assert.All(month.CurMonGoals, x => Assert.Equal(MgState.DONE, x.State));
        Assert.Equal((MgCondState.SUCCESS, MgCondState.FAILED, goldVerdict), (clear.MgCondState, visit.MgCondState, gold.MgCondState));
        int stickers = 10 + (goldVerdict == MgCondState.SUCCESS ? 3 : 0);
        ThemeRank rank = stickers >= 16 ? ThemeRank.RANK_S : stickers >= 13 ? ThemeRank.RANK_A : ThemeRank.RANK_B;
        Assert.Equal((stickers, rank), (month.CurSmileCount_2_DoneSuccess, month.ThemeRank));
        RecordData record = RecordDataManager.Instance.RecordData;
        Assert.Equal(rank, record.themeProgressInfos[0].themeRank);
        Assert.Equal(goldVerdict == MgCondState.SUCCESS, record.themeProgressInfos[0].monthlyGoals[gold.UID]);
        Assert.True(RecordDataManager.Instance.HasUnlockedMemento(rank == ThemeRank.RANK_B ? 700001 : rank == ThemeRank.RANK_A ? 700002 : 700003));

        RunUntil(() => ViewLoader.Instance.CurrentViewType == ViewType.MonthlyResultView, "the monthly result did not load", 600);
        Assert.Equal((UIMgState.SUCCESSED, UIMgState.FAILED), (clear.CurUImGoalState, visit.CurUImGoalState));
        Assert.Equal(goldVerdict == MgCondState.SUCCESS ? UIMgState.SUCCESSED : UIMgState.FAILED, gold.CurUImGoalState);

        int goldSum = record.goldSum;
        GameResultPopup.Instance.ClickToNext();
        Assert.Equal((5, goldSum), (month.WeeklyNum, record.goldSum));
    }

    /// <summary>A week's goal met by play: with the wood tier's visitor bonus, open from no fame on, every drawn ordinary
    /// arrival is minded to come in (an attraction of 50 or more), and the week played through (battles fought, weeks 2's and
    /// 9's first with the skill their tutorial asks for; happenings coped) meets its goal of guests on that difficulty: the week
    /// ends in its result, not a game over.</summary>
    [Theory]
    [InlineData(3, DifficultyType.NORMAL, 6)]
    [InlineData(2, DifficultyType.HARD, 7)]
    [InlineData(9, DifficultyType.EASY, 4)]
    public void DrawnArrivalsComeInSoTheWeeksGoalIsMetByPlay(int week, DifficultyType difficulty, int guests)
    {
        DressTurnResult();
        EnterStage(week, r => r.SetCurDifficultyInLobby(difficulty));
        var drawn = SpawnManager.Instance.SpawnTimeTable_Forest.Concat(SpawnManager.Instance.SpawnTimeTable_Seaside).Where(x => x != null).SelectMany(x => x).ToList();
        Assert.NotEmpty(drawn);
        Assert.All(drawn.Where(x => x.Grade == CharacterGrade.Normal), x => Assert.InRange(x.AttrScore, 50, 60));
        Quest goal = QuestManager.Instance.AllQuestItems.Single(x => x.IsEssential);
        PlayReading(() => PlayerAnswers() && (GameResultPopup.Instance.IsOpened || GameOverPopup.Instance.IsOpened), "the week did not end", 60 * 1200);
        Assert.True(GameResultPopup.Instance.IsOpened);
        Assert.True(goal.IsSuccess);
        Assert.True(Visits >= guests, $"{Visits} guests");
    }
}

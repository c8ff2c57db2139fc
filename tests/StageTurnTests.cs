using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>A stage's turns — a week runs through its phases, day by day, with weather.</summary>
public class StageTurnTests : GameTest
{
    static string TimelineCell(StageView view, int turn) =>
        GetField<UISprite>(view.uiTimelineTable.WholeUITimeLineTurns[turn - 1], "_imgTurn").spriteName;

    /// <summary>A day's four turns each run setup, notice, move, entering, staying, wrap-up and result; the night's
    /// result checks the day out; the fifth turn is the second day's morning, on the view and its timeline.</summary>
    [Fact]
    public void ADayRunsItsFourTurnsThroughTheirPhases()
    {
        StageView view = EnterStage();
        Assert.Equal((1, 1, PeriodOfDay.MORNING), (StageManager.Instance.TurnCount, StageManager.Instance.DayCount, StageManager.Instance.CurPeriodOfDay));
        var phases = new List<PhaseType>();
        PhaseManager.Instance.OnPhaseChanged += phases.Add;

        PlayTurn();
        Assert.Equal(new[] { PhaseType.PreNotice, PhaseType.Move, PhaseType.EnterInn, PhaseType.StayingInn,
            PhaseType.WrapupData, PhaseType.Result, PhaseType.SetupTurn }, phases);
        Assert.Equal(PeriodOfDay.MIDDAY, StageManager.Instance.CurPeriodOfDay);
        PlayTurn();
        PlayTurn();
        Assert.Equal((4, PeriodOfDay.NIGHT), (StageManager.Instance.TurnCount, StageManager.Instance.CurPeriodOfDay));
        PlayUntil(() => InnCheckoutPopup.Instance.IsOpened, "the night's result did not check the day out");
        Assert.Equal(PhaseType.Result, PhaseManager.Instance.CurrentType);
        PlayTurn();

        Assert.Equal((5, 2, PeriodOfDay.MORNING), (StageManager.Instance.TurnCount, StageManager.Instance.DayCount, StageManager.Instance.CurPeriodOfDay));
        Assert.Equal(("5", "2", "/20"), (view.turnNumberText.text, view.dayNumberText.text, view.maxTurnNumberText.text));
        Assert.Equal("hud_timeline_turn_passed", TimelineCell(view, 4));
        Assert.Equal("hud_timeline_turn_current", TimelineCell(view, 5));
        Assert.Equal("hud_timeline_turn_dimmed", TimelineCell(view, 6));
        Assert.Equal(4 * 7, phases.Count);
    }

    /// <summary>The execute button pressed while the turn's notice is still open does nothing but tell the player;
    /// the notice's own button goes on to the move phase.</summary>
    [Fact]
    public void ExecuteWhileANoticeIsOpenLeavesThePhase()
    {
        StageView view = EnterStage();
        RunUntil(() => HappeningNoticePopup.Instance.IsOpened, "the first turn's notice did not open", 600);
        Assert.False(view.executeActionButton.IsEnabled);
        view.ExecutePhaseAction();
        UnityEngine.EngineLoop.Run(30);
        Assert.Equal(PhaseType.PreNotice, PhaseManager.Instance.CurrentType);
        Assert.False(PhaseManager.Instance.CurrentPhase.HasExecuted);
        HappeningNoticePopup.Instance.OnClickNext();
        RunUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move, "the notice did not lead on to the move phase", 600);
    }

    /// <summary>After its twentieth turn the week ends: no twenty-first turn, the week's result shows (no drawn arrival
    /// comes in to battle on the way).</summary>
    [Fact]
    public void TheWeekEndsAfterItsTwentiethTurn()
    {
        EnterStage();
        NoArrivalWantsToVisit();
        PlayUntil(() => StageManager.Instance.IsLastTurn && PhaseManager.Instance.CurrentType == PhaseType.SetupTurn, "the last turn did not come", 60 * 600);
        PlayUntil(() => GameResultPopup.Instance.IsOpened || GameOverPopup.Instance.IsOpened, "the week did not end", 60 * 120);
        Assert.Equal(20, StageManager.Instance.TurnCount);
        Assert.Equal(5, StageManager.Instance.DayCount);
        Assert.Equal(PhaseType.Result, PhaseManager.Instance.CurrentType);
    }

    /// <summary>Each day has the week's weather (week 3: sunny, then rain on day 2): its icon on the view, and the
    /// weather effect's clouds and birds for sun, rain and its ripples for rain. No drawn arrival comes in to battle on
    /// the way (NoArrivalWantsToVisit).</summary>
    [Fact]
    public void EachDayShowsAndPlaysItsWeather()
    {
        StageView view = EnterStage(3);
        NoArrivalWantsToVisit();
        StageManager stage = StageManager.Instance;
        Assert.Equal(WeatherType.SUNNY, WeatherManager.Instance.WeatherTypeOnThisTurn);
        Assert.Equal("icon_weather_sunny", view.weatherIconImg.spriteName);
        Assert.True(stage.weatherEffect.birdFlyingEffect.activeSelf);
        Assert.False(stage.weatherEffect.rain.activeSelf);

        for (int turn = 0; turn < 4; turn++) PlayTurn();
        Assert.Equal(2, stage.DayCount);
        Assert.Equal(WeatherType.RAINY, WeatherManager.Instance.WeatherTypeOnThisTurn);
        Assert.Equal("icon_weather_rain", view.weatherIconImg.spriteName);
        RunUntil(() => stage.weatherEffect.rain.activeSelf, "the rain did not start", 120);
        Assert.True(stage.weatherEffect.rainRippleEffect.activeSelf);
        Assert.False(stage.weatherEffect.birdFlyingEffect.activeSelf);
        Assert.False(stage.weatherEffect.lighteningObj.activeSelf);

        for (int turn = 0; turn < 4; turn++) PlayTurn();
        Assert.Equal("icon_weather_sunny", view.weatherIconImg.spriteName);
        Assert.False(stage.weatherEffect.rain.activeSelf);
        Assert.True(stage.weatherEffect.birdFlyingEffect.activeSelf);
    }
}

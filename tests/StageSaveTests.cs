using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage's autosave at the start of each day, and quick load back to a saved day.</summary>
public class StageSaveTests : GameTest
{
    static int Turn => StageManager.Instance.TurnCount;
    static StageSaveData SavedStage() => ES3.Load<StageSaveData>($"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}", DIConstants.SaveFilePath);

    /// <summary>The stage's start saves day 1 and each morning saves its day, in the record and the stage's save file;
    /// quick load turns a day-3 stage back to day 2's morning as saved: its gold and visitors, without day 3's events.</summary>
    [Fact]
    public void EachDayIsAutosavedAndQuickLoadTurnsTheStageBackToASavedDay()
    {
        EnterStage();
        RecordDataManager record = RecordDataManager.Instance;
        Assert.True(record.IsSavedIndex(1));
        Assert.False(record.IsSavedIndex(2));
        Assert.Equal(1, SavedStage().curDay);

        while (Turn < 5) PlayTurn();
        Assert.True(record.IsSavedIndex(2));
        Assert.False(record.IsSavedIndex(3));
        Assert.Equal(2, SavedStage().curDay);
        Assert.True(SavedStage().dailyRecordData[1].isSaved);
        int day2Gold = InnManagerOnStage.Instance.CurGold, day2Visitors = CharacterManager.Instance.Characters.Count;
        Assert.Equal(day2Gold, record.QuickLoadStageData_innStat(1).curGold);

        while (Turn < 9) PlayTurn();
        Assert.Equal(3, SavedStage().curDay);
        // Day 3: a story event plays on the stage.
        Assert.True(InnEventManager.Instance.ApplyInnEventsOnStage("ie_stage_talk"));
        ReadDialogue();
        Assert.True(StageManager.Instance.IsOccuredEvent("ie_stage_talk"));

        // The quick-load panel's day-2 slot: the effect slides in, the day is restored while it covers the stage.
        StageView.Instance.QuickLoadStage(1);
        StageQuickLoad effect = Object.FindObjectOfType<StageQuickLoad>();
        Assert.Equal("STRSYS_UI_STAGE_VIEW_COMMENTINQUICKLOAD", GetField<UILabel>(effect, "_textLoadMsg").text);
        RunUntil(() => Turn == 5, "the saved day was not restored", 120);
        Assert.NotNull(Object.FindObjectOfType<StageQuickLoad>());
        RunUntil(() => Object.FindObjectOfType<StageQuickLoad>() == null, "the quick-load effect did not end", 240);
        RunUntil(() => PhaseManager.Instance.CurrentType == PhaseType.SetupTurn && PhaseManager.Instance.CurrentPhase.HasExecuted,
            "the restored day's turn did not start", 600);

        Assert.Equal((5, 2, PeriodOfDay.MORNING), (Turn, StageManager.Instance.DayCount, StageManager.Instance.CurPeriodOfDay));
        Assert.Equal(day2Gold, InnManagerOnStage.Instance.CurGold);
        Assert.Equal(day2Visitors, CharacterManager.Instance.Characters.Count);
        Assert.False(StageManager.Instance.IsOccuredEvent("ie_stage_talk"));
        // The stage plays on from the restored day.
        PlayTurn();
        Assert.Equal(6, Turn);
    }

    /// <summary>Free mode keeps two autosaves: the first day's and the latest day's, which each new day overwrites;
    /// quick load is refused there.</summary>
    [Fact]
    public void FreeModeKeepsTheFirstAndTheLatestDayAndRefusesQuickLoad()
    {
        FreeModeAutosaves();
    }

    static void FreeModeAutosaves()
    {
        EnterFreeMode();
        StageDailyRecordData[] saves = StageSaveManager.Instance.AutosaveData;
        Assert.Equal(2, saves.Length);
        Assert.True(saves[0].isSaved);
        Assert.False(saves[1].isSaved);
        // The first day also writes the free-mode save file.
        Assert.True(ES3.KeyExists($"{DIConstants.SaveKeyPrefix_stageDataFM}{DIConstants.FreemodeSlotNumber:D2}", DIConstants.SaveFilePath));
        System.DateTime day1Time = saves[0].savedTime;

        PlayFreeModeTo(5);
        Assert.True(saves[1].isSaved);
        int day2Remained = saves[1].questInfos.Single().curRemainedTurn;
        Assert.Equal(QuestManager.Instance.AllQuestItems.Single().RemainedTurn, day2Remained);

        PlayFreeModeTo(9);
        Assert.Equal(QuestManager.Instance.AllQuestItems.Single().RemainedTurn, saves[1].questInfos.Single().curRemainedTurn);
        Assert.True(saves[1].questInfos.Single().curRemainedTurn < day2Remained);
        Assert.Equal(day1Time, saves[0].savedTime);

        StageView.Instance.QuickLoadStage(0);
        EngineLoop.Run(120);
        Assert.Equal(9, FM_StageManager.Instance.TurnCountOnWeek);
        Assert.Null(Object.FindObjectOfType<StageQuickLoad>());
    }

    /// <summary>Plays a free-mode week to the given turn's start (PlayUntil, the wispies' shop passed by).</summary>
    static void PlayFreeModeTo(int turn)
    {
        PlayUntil(() =>
        {
            if (WispiesHelpPopup.Instance.IsOpened) WispiesHelpPopup.Instance.ClickToNext();
            return FM_StageManager.Instance.TurnCountOnWeek == turn && PhaseManager.Instance.CurrentType == PhaseType.SetupTurn
                && PhaseManager.Instance.CurrentPhase.HasExecuted;
        }, "the free-mode week did not reach turn " + turn);
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Inn events and story dialogues, in the lobby and on the stage.</summary>
public class InnEventTests : GameTest
{
    /// <summary>The week's lobby event plays its dialogue line by line as the lobby is entered and is recorded; being
    /// recorded and not repeatable, it does not play again, nor does an event the table lacks.</summary>
    [Fact]
    public void LobbyIntroEventPlaysItsDialogueOnceAndIsRecorded()
    {
        NewGameToLobby();
        // The week's pre-intermission event (weekInit: ie_lobby_intro) began as the lobby entered, and is recorded.
        Assert.True(RecordDataManager.Instance.IsOccuredEvent("ie_lobby_intro"));
        Assert.Equal(new[] { "TBL_DIAG_INTRO_01", "TBL_DIAG_INTRO_02", "TBL_DIAG_INTRO_03" }, ReadDialogue());

        // Played again (the lobby's entry calls it once a week): a recorded, non-repeatable event stays silent.
        LobbyManager.Instance.PlayInnEventsOnEnterIntermission();
        Assert.False(InnEventManager.Instance.ApplyInnEventsOnIntermission("ie_lobby_intro"));
        Assert.False(InnEventManager.Instance.ApplyInnEventsOnIntermission("ie_no_such_event"));
        EngineLoop.Run(30);
        Assert.False(DialogueManager.isActive);
        Assert.True(DialoguePortraitPopup.Instance.isEnd);
    }

    /// <summary>A story dialogue begun while another is open waits for it: the open one still reads line by line to
    /// its end, then the second plays.</summary>
    [Fact]
    public void ADialogueBegunWhileAnotherIsOpenPlaysAfterIt()
    {
        NewGameToLobby();
        Assert.Equal(new[] { "TBL_DIAG_INTRO_01" }, ReadDialogue(1));
        Assert.True(InnEventManager.Instance.ApplyInnEventsOnIntermission("ie_stage_talk"));
        Assert.Equal(new[] { "TBL_DIAG_INTRO_02", "TBL_DIAG_INTRO_03" }, ReadDialogue(2));
        Assert.Equal(new[] { "TBL_DIAG_STAGE_01" }, ReadDialogue());
    }

    /// <summary>The dialogue test scene's tester plays a table dialogue: a line, then the player's answers, the one
    /// clicked leading to its own reply, then the end callback; pressed again while playing, it stops the dialogue.</summary>
    [Fact]
    public void DialogueTesterPlaysTheAnswerChosenAndStopsWhenPressedAgain()
    {
        DressDialoguePopup();
        StartToTitle();
        var tester = Object.Instantiate(Resources.Load<GameObject>("DialogueTester")).GetComponent<DialogueTester>();
        tester.dialogueName = "diag_test_choice";
        EngineLoop.Step();
        tester.ButtonInteract();
        Assert.Equal(new[] { "TBL_DIAG_CHOICE_Q" }, ReadDialogue(1));
        var answers = GetField<List<DialogueChoiceButton>>(DialoguePortraitPopup.Instance, "currentChoices");
        Assert.Equal(new[] { "TBL_DIAG_CHOICE_A", "TBL_DIAG_CHOICE_B" }, answers.Select(x => GetField<UILabel>(x, "_labelChoice").text));
        answers[1].gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(new[] { "TBL_DIAG_CHOICE_B_REPLY" }, ReadDialogue());
        Assert.Equal("대화 시작", tester.buttonLabel.text);   // FinishDialogue, the end callback

        tester.ButtonInteract();
        RunUntil(() => DialogueManager.isActive, "the dialogue did not begin again", 120);
        tester.ButtonInteract();
        Assert.False(DialogueManager.isActive);
        Assert.Equal("대화 시작", tester.buttonLabel.text);
        RunUntil(() => DialoguePortraitPopup.Instance.isEnd, "the popup did not close", 120);
    }

    /// <summary>Week 2's table places a story talk on its second turn: the turn's move phase plays its dialogue, and the
    /// stage flags the event; as it does not repeat, it does not play again.</summary>
    [Fact]
    public void TheStagesSpecialEventPlaysItsDialogueOnItsTurn()
    {
        EnterStage(2);
        string[] timeTable = StageManager.Instance.SpecDiagEventTimeTable;
        Assert.Equal("ie_stage_talk", timeTable[1]);
        Assert.Equal(19, timeTable.Count(string.IsNullOrEmpty));
        PlayUntil(() => DialogueManager.isActive, "the turn's story did not begin", 60 * 60);
        Assert.Equal((2, PhaseType.Move), (StageManager.Instance.TurnCount, PhaseManager.Instance.CurrentType));
        Assert.True(StageManager.Instance.IsOccuredEvent("ie_stage_talk"));
        Assert.Equal(new[] { "TBL_DIAG_STAGE_01" }, ReadDialogue());

        Assert.False(InnEventManager.Instance.ApplyInnEventsOnStage("ie_stage_talk"));
        PlayTurn();
        Assert.Equal(3, StageManager.Instance.TurnCount);
        Assert.False(DialogueManager.isActive);
    }

    /// <summary>The stage's count events start from the record's counts: each guest's check-in ticks the simple
    /// adventures; the third counted battle (rumors) starts the count again, keeping the counts it had; the black market
    /// opens by hand only from three deaths; the local event once a theme.</summary>
    [Fact]
    public void TheStagesCountEventsStartFromTheRecordAndCountOnTheStage()
    {
        EnterStage(2, r => { r.countEventValues.regCount_BlackMarket_M = 1; r.countEventValues.regCount_Rumor_S = 2; });
        InnManagerOnStage inn = InnManagerOnStage.Instance;
        Assert.Equal((1, 2, 0), (inn.BlackMarketEventCon.CurTickCount, inn.RumorEventCon.CurTickCount, inn.SimpleEventCon.CurTickCount));

        PlayUntil(() => StageManager.Instance.TurnCount == 2, "the first turn did not end", 60 * 60);
        Assert.Equal(2, inn.CampStat_Mou.TotalVisit);
        Assert.Equal(2, inn.SimpleEventCon.CurTickCount);

        inn.AddRumorEventCount(CampType.MOUNTAIN);
        Assert.Equal(0, inn.RumorEventCon.CurTickCount);
        Assert.Equal((1, 2), (inn.RumorEventCon.PrevBtCount_MOU, inn.RumorEventCon.PrevBtCount_SEA));

        Assert.False(inn.BlackMarketEventCon.TryToOccurBlackMarketRegular());
        Assert.Equal(1, inn.BlackMarketEventCon.CurTickCount);

        Assert.True(inn.LocalEventCon.CanOccurLocalEvent);
        inn.LocalEventCon.TryToOccurLocalEventRegular();
        Assert.False(inn.LocalEventCon.CanOccurLocalEvent);
        Assert.Equal("STRSYS_UI_SKILLCARD_EXHAUSTED", inn.LocalEventCon.CurValueForInfo);
    }

    /// <summary>A unique guest's story (its narrative): its first story waits at its camp's cafe, which the inn has;
    /// favor opens the story up to its rank's limit, while the rank itself waits for the story to be cleared; a
    /// normal guest takes no favor.</summary>
    [Fact]
    public void AUniqueGuestsFavorOpensItsStoryButNotItsRank()
    {
        EnterStage(2);
        CharacterInStage unique = CharacterManager.Instance.Characters.First(c => c.UName == "mouU01");
        Assert.True(unique.HasUniqueHpn);
        Assert.Equal((false, true), unique.FindUnlockStoryProgressInfo(FavorRank.NORMAL));
        Assert.Equal(PsUnlockLV.NONE, unique.GetCurUnlockedPsStoryLevel);

        unique.AddFavorScore(10, true);
        Assert.Equal(DIConstants.UnlockInfos_FavorScore_Story[0, 1], unique.FavorScore);
        Assert.Equal(PsUnlockLV.PS1, unique.GetCurUnlockedPsStoryLevel);
        Assert.Equal(FavorRank.NORMAL, unique.CurFavorRank);

        CharacterInStage normal = CharacterManager.Instance.Characters.First(c => c.Grade == CharacterGrade.NORMAL);
        normal.AddFavorScore(10, true);
        Assert.Equal(0, normal.FavorScore);
        Assert.False(normal.HasUniqueHpn);
    }
}

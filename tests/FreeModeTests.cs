using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Free mode from the title: a week with the wispies' shop, its result, the weekly rewards and the next week.</summary>
public class FreeModeTests : GameTest
{
    static FM_StageManager Fm => FM_StageManager.Instance;
    static int Tokens => InnManagerOnStage.Instance.FM_curToken;

    /// <summary>A new normal run: the wispies' shop of the first turn; the week's gold turned into tokens at its end,
    /// with the goal's tokens; rewards bought (one refused for want of tokens); the next week begun.</summary>
    [Fact]
    public void AWeekEndsInTokensAWeeklyRewardBoughtAndTheNextWeek()
    {
        EnterFreeMode(DifficultyType.NORMAL);
        Assert.Equal((1, 1, DifficultyType.NORMAL, 0, 0), (Fm.CurWeek, Fm.TurnCountOnWeek, Fm.Difficulty, Tokens, InnManagerOnStage.Instance.FM_curGold));

        // The first turn opens the wispies' shop: the four leaders' skills, still locked; Sara's is bought.
        RunUntil(() => WispiesHelpPopup.Instance.IsOpened, "the wispies' shop did not open", 600);
        var items = Fm.GetFmWispieItemInfos;
        var skills = items.Select(i => SkillManager.Instance.MoveSkills.Find(s => s.UID == i.itemUid)).ToArray();
        Assert.Equal(new[] { "mSkill_Bami_WaitMoment", "mSkill_Butter_Ambush", "mSkill_May_SimplePortal", "mSkill_Sara_Promote" }, skills.Select(s => s.UName).OrderBy(n => n));
        Assert.All(skills, s => Assert.Equal(SkillState.LOCKED, s.State));
        int sara = Array.FindIndex(skills, s => s.UName == "mSkill_Sara_Promote");
        int saraAP = WorkerManager.Instance.FindStaff(WorkerType.SARA).MaxAP;
        GetField<UIWispiesHelpItem[]>(WispiesHelpPopup.Instance, "_shopItemList")[sara].ClickToBuy();
        Assert.NotEqual(SkillState.LOCKED, skills[sara].State);
        Assert.Equal(saraAP + 1, WorkerManager.Instance.FindStaff(WorkerType.SARA).MaxAP);

        // The week's guests pay 750 gold (as a stay pays its camp), over the week's goal of 700; the week is played out.
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(750, CampType.MOUNTAIN);
        PlayFm(() => GameResultPopup_FM.Instance.IsOpened, "the week's result did not show");
        GameResultPopup_FM result = GameResultPopup_FM.Instance;
        int questTokens = int.Parse(TableDataManager.Instance.FindQuestRewardData("qr_token_fm").value01.Split(',')[1]);
        Assert.Equal((7 + questTokens, 50), (Tokens, InnManagerOnStage.Instance.FM_curGold));
        Assert.Equal(("+750", "+7"), (GetField<UILabel>(result, "_labelEarnedGold").text, GetField<UILabel>(result, "_labelEarnedToken").text));

        // Its three rewards: the two camps' rooms, then a skill or a staff; each purchase raises the others' price by one.
        var rewards = Fm.GetThisWeeklyRewardInfos;
        Assert.Equal(new[] { WrCompoType.ROOM, WrCompoType.ROOM }, rewards.Take(2).Select(r => r.wrType));
        Assert.Contains(rewards[2].wrType, new[] { WrCompoType.SKILL, WrCompoType.STAFF });
        var cards = GetField<UIGameResultShopItem_FM[]>(result, "_shopItems");
        int before = Tokens;
        cards[0].ClickToBuy();
        Assert.Equal(before - rewards[0].tokenCost, Tokens);
        Assert.Equal(1, InnTileManager.Instance.FindFmTileSpace(11, rewards[0].camp).OwnedStep);
        Assert.Equal(rewards[1].tokenCost + 1, Fm.GetThisWeeklyRewardInfos[1].tokenCost);
        cards[2].ClickToBuy();
        // Not enough tokens left for the other room: refused, nothing spent.
        before = Tokens;
        Assert.True(before < Fm.GetThisWeeklyRewardInfos[1].tokenCost);
        cards[1].ClickToBuy();
        Assert.Equal((before, false), (Tokens, Fm.GetThisWeeklyRewardInfos[1].isBought));

        result.ClickToNext();
        PlayFm(() => Fm.CurWeek == 2 && PhaseManager.Instance.CurrentType == PhaseType.SetupTurn && PhaseManager.Instance.CurrentPhase.HasExecuted,
            "the second week did not begin");
        Assert.Equal((1, 20), (Fm.TurnCountOnWeek, Fm.TurnLenOnWeek));
        Assert.Equal(new[] { rewards[0].camp }, new[] { CampType.MOUNTAIN, CampType.SEASIDE }.Where(c => InnTileManager.Instance.FindFmTileSpace(11, c).OwnedStep == 1));
    }

    /// <summary>A week short of its gold goal ends the run: game over, then the run's result (its week, the gold
    /// earned, the staff's AP), which can no longer be continued; its close button goes back to the title.</summary>
    [Fact]
    public void AWeekShortOfItsGoldGoalEndsTheRunInItsResult()
    {
        DressFreeModeResult();
        EnterFreeMode(DifficultyType.HARD);
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(300, CampType.SEASIDE);
        PlayFm(() => GameOverPopup.Instance.IsOpened, "the run did not end");
        Assert.Equal((1, 20, false), (Fm.CurWeek, Fm.TurnCountOnWeek, GameResultPopup_FM.Instance.IsOpened));

        // The popup's next button (its onClick is set in the scene) closes it.
        EngineLoop.Run(120);
        GameOverPopup.Instance.Close();
        RunUntil(() => ViewLoader.Instance.CurrentViewBase is FM_ResultView v && v.IsEntered
            && GetField<GameObject>(v, "_objButtons").activeSelf, "the run's result did not play", 600);
        var result = FM_ResultView.Instance;
        Assert.Equal(string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), 1), GetField<UILabel>(result, "_text_weekCount").text);
        Assert.Equal("+300", GetField<UILabel>(result, "_text_EarnGold").text);
        Assert.Equal(Localization.Get("STRSYS_UI_DIFFICULTY_HARD_NAME"), GetField<UILabel>(result, "_text_difficulty").text);
        Assert.Equal(new[] { WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI, WorkerType.MAY }.Select(t => "x" + WorkerManager.Instance.FindStaff(t).MaxAP),
            GetField<UILabel[]>(result, "_text_maxAPs").Select(l => l.text));
        Assert.False(CommonMethods.HasContinuableFreemode);

        result.ClickButtonClose();
        RunUntil(() => ViewLoader.Instance.CurrentViewBase is TitleView t && t.IsEntered, "the title did not come back", 600);
    }

    /// <summary>With no run saved the preparing popup hides Continue, and a click on it does nothing. A run left for
    /// the title in its second week continues there: its week, difficulty, tokens and the room it bought.</summary>
    [Fact]
    public void ARunLeftForTheTitleContinuesInItsWeek()
    {
        TitleView title = TitleWithMenu();
        title.StartFreeMode();
        var preparing = UnityEngine.Object.FindObjectOfType<FM_PreparingPopup>();
        Assert.False(GetField<UIButton>(preparing, "_btnContinue").gameObject.activeSelf);
        preparing.ClickContinue();
        EngineLoop.Run(60);
        Assert.Equal(ViewType.TitleView, ViewLoader.Instance.CurrentViewType);
        preparing.ClickClose();

        OpenFreeMode(title, p => { p.ClickNewGame(); ChooseDifficulty(DifficultyType.HARD); });
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(900, CampType.SEASIDE);
        PlayFm(() => GameResultPopup_FM.Instance.IsOpened, "the week's result did not show");
        GetField<UIGameResultShopItem_FM[]>(GameResultPopup_FM.Instance, "_shopItems")[0].ClickToBuy();
        CampType roomCamp = Fm.GetThisWeeklyRewardInfos[0].camp;
        int tokens = Tokens;
        GameResultPopup_FM.Instance.ClickToNext();
        PlayFm(() => Fm.CurWeek == 2 && PhaseManager.Instance.CurrentType == PhaseType.Move, "the second week did not begin");

        // The system menu's way back to the title, confirmed.
        GetField<UISystemMenu>(StageMenuPopup.Instance, "_systemMenu").BacktoTitleView();
        TopPopup<OkCancelPopup>().Ok();
        title = TitleWithMenu(true);
        OpenFreeMode(title, p =>
        {
            Assert.True(GetField<UIButton>(p, "_btnContinue").gameObject.activeSelf);
            p.ClickContinue();
        });
        Assert.Equal((2, 1, DifficultyType.HARD, tokens), (Fm.CurWeek, Fm.TurnCountOnWeek, Fm.Difficulty, Tokens));
        Assert.Equal(1, InnTileManager.Instance.FindFmTileSpace(11, roomCamp).OwnedStep);
    }

    /// <summary>A new run's inn: each plot's tile of level 1 is the one its table row names (the cafe on the
    /// mountain's plot 0, the rooms on plot 11), not another level.</summary>
    [Fact]
    public void ANewRunsInnTilesAreTheLevelsTheTableNames()
    {
        EnterFreeMode();
        var cafe = InnTileManager.Instance.FindFmTileSpace(0, CampType.MOUNTAIN);
        Assert.Equal((1, "cafeM_Normal_lv1"), ((int)cafe.OwnedStep, cafe.CurSetFacilTile.UName));
        Assert.Equal("roomM_lv1", InnTileManager.Instance.FindFmTileSpace(11, CampType.MOUNTAIN).NextRoomTile.UName);
    }

    /// <summary>A new run's first week: each camp's guest count is the week's table range (4 to 6) raised by the
    /// week-1 curve of 3, so 7 or 8.</summary>
    [Fact]
    public void ANewRunsFirstWeekRaisesItsGuestsByTheWeekOneCurve()
    {
        EnterFreeMode();
        Assert.Equal(1, Fm.CurWeek);
        Assert.InRange(Fm.GetSpawnNumOnWeek(CampType.MOUNTAIN), 7, 8);
        Assert.InRange(Fm.GetSpawnNumOnWeek(CampType.SEASIDE), 7, 8);
    }
}

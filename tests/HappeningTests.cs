using System;
using System.Linq;
using Xunit;

/// <summary>Happenings — a case drawn on its turn, a choice made for it, its effect applied at the result.
/// A choice is made with HappeningCase.Reserve, the call the decision popup's option makes (ClickHpnItem): the popup
/// cannot lay out its options here, its option and cost-icon arrays being scene content.</summary>
public class HappeningTests : GameTest
{
    /// <summary>Week 1's stage (its early pool holds one case, hpn_case_01, drawn for a turn from 3 to 6) played to the
    /// move phase of that turn.</summary>
    static HappeningCase PlayToDrawnCase(Action<RecordData> setup = null)
    {
        DressTurnResult();
        EnterStage(1, setup);
        int turn = Array.FindIndex(HappeningCaseManager.Instance.HpnCaseDrawnTable, x => x != null) + 1;
        Assert.InRange(turn, 3, 6);
        PlayUntil(() => StageManager.Instance.TurnCount == turn && PhaseManager.Instance.CurrentType == PhaseType.Move, "the case's turn did not come");
        return HappeningCaseManager.Instance.DrawnHpnCases.Single();
    }

    /// <summary>The case's card shows on its turn with its four turns' deadline; a paid choice (10 gold, fame +5) is
    /// made, firmed up when the turn is executed (the other choice and the expiry closed), and its fame comes at the
    /// next turn's result, when the result popup closes.</summary>
    [Fact]
    public void ADrawnCaseCopedByAChoiceGivesItsEffectAtTheNextResult()
    {
        HappeningCase hpn = PlayToDrawnCase();
        int turn = StageManager.Instance.TurnCount;
        Assert.Equal(("hpn_case_01", HpnCaseState.NORMAL, 4), (hpn.UName, hpn.State, hpn.RemainedTurn));
        Assert.Contains(StageView.Instance.UIHpnCardList.Items, c => c.RefHpnCase == hpn);
        HappeningItem paid = hpn.HpnWhenCoped.Single(x => x.UName == "hpn_item_01a"), free = hpn.HpnWhenCoped.Single(x => x != paid);
        int gold = InnManagerOnStage.Instance.CurGold;

        hpn.Reserve(paid);
        Assert.Equal((HpnCaseState.RESERVED, HpnItemState.RESERVED, gold - 10), (hpn.State, paid.State, InnManagerOnStage.Instance.CurGold));

        PlayUntil(() => HappeningResultPopup.Instance.IsOpened, "no result popup came");
        CampStatOnStage mou = InnManagerOnStage.Instance.CampStat_Mou;
        int fame = mou.CurFameSum, doubt = mou.CurDoubt;
        Assert.Equal(turn + 1, StageManager.Instance.TurnCount);
        Assert.Equal((HpnCaseState.COPED, HpnItemState.RESULT, HpnItemState.CLOSED, HpnItemState.CLOSED),
            (hpn.State, paid.State, free.State, hpn.HpnAtExpiration.State));
        Assert.Equal(paid.L10N_ResultDesc, GetField<UILabel>(HappeningResultPopup.Instance, "descText").text);

        HappeningResultPopup.Instance.Close();
        Assert.Equal((HpnItemState.DONE, fame + 5, doubt), (paid.State, mou.CurFameSum, mou.CurDoubt));
        Assert.False(HappeningResultPopup.Instance.IsOpened);
    }

    /// <summary>A case whose table names a choice the item table lacks is drawn with its card on its turn, offering
    /// the known choice alone. The table outlives the test, so its row is put back.</summary>
    [Fact]
    public void ACaseNamingAnUnknownChoiceIsDrawnWithTheKnownOne()
    {
        string copeItems = null;
        try
        {
            HappeningCase hpn = PlayToDrawnCase(_ =>
            {
                var data = TableDataManager.Instance.FindHappeningCaseData("hpn_case_01");
                copeItems = data.copeItems;
                data.copeItems = "hpn_item_01a,no_such_item";
            });
            Assert.Equal(("hpn_case_01", HpnCaseState.NORMAL), (hpn.UName, hpn.State));
            Assert.Equal("hpn_item_01a", hpn.HpnWhenCoped.Single().UName);
            Assert.Contains(StageView.Instance.UIHpnCardList.Items, c => c.RefHpnCase == hpn);
        }
        finally
        {
            if (copeItems != null) TableDataManager.Instance.FindHappeningCaseData("hpn_case_01").copeItems = copeItems;
        }
    }

    /// <summary>A choice firmed up when its turn is executed shows on the timeline, as an event of the turn its result
    /// comes on.</summary>
    [Fact]
    public void AChoiceMadeForACaseShowsOnTheTimeline()
    {
        HappeningCase hpn = PlayToDrawnCase();
        HappeningItem paid = hpn.HpnWhenCoped.Single(x => x.UName == "hpn_item_01a");
        hpn.Reserve(paid);
        StageView.Instance.ExecutePhaseAction();
        RunUntil(() => paid.State == HpnItemState.IN_PROGRESS, "the choice was not firmed up");

        int turn = Array.FindIndex(StageView.Instance.uiTimelineTable.TimeLineDataList, x => x != null && x.RefEvents.Contains(paid));
        var cell = GetField<UITimelineCellEvents>(StageView.Instance.uiTimelineTable.WholeUITimeLineTurns[turn - 1], "_uiTlcEvents");
        Assert.Contains(GetField<System.Collections.Generic.List<UITimelineCellEventItem>>(cell, "_tlcEventItems"), x => x.EventName == paid.L10N_ButtonTitle);
    }

    /// <summary>A case not coped by its last turn holds the turn: executing it only tells the player. Switching the
    /// choice gives the first one's gold back; the free choice made then lets the turn go on, and its doubt (+3) comes
    /// at the next result.</summary>
    [Fact]
    public void ACaseLeftToItsLastTurnHoldsTheTurnUntilAChoiceIsMade()
    {
        HappeningCase hpn = PlayToDrawnCase();
        int turn = StageManager.Instance.TurnCount;
        PlayUntil(() => hpn.RemainedTurn == 0 && PhaseManager.Instance.CurrentType == PhaseType.Move, "the case's last turn did not come");
        Assert.Equal(turn + 4, StageManager.Instance.TurnCount);

        StageView.Instance.ExecutePhaseAction();
        UnityEngine.EngineLoop.Run(5);
        Assert.Equal((PhaseType.Move, false), (PhaseManager.Instance.CurrentType, PhaseManager.Instance.CurrentPhase.HasExecuted));
        Assert.Equal(Localization.Get("STRSYS_UI_TOASTMSG_STAGE_ERROR_NOTCOPEDHPNS"), UnityEngine.Object.FindObjectOfType<CommonToastMsg>().msgLabel.text);

        HappeningItem paid = hpn.HpnWhenCoped.Single(x => x.UName == "hpn_item_01a"), free = hpn.HpnWhenCoped.Single(x => x != paid);
        int gold = InnManagerOnStage.Instance.CurGold;
        hpn.Reserve(paid);
        hpn.Reserve(free);
        Assert.Equal((HpnItemState.NORMAL, HpnItemState.RESERVED, gold), (paid.State, free.State, InnManagerOnStage.Instance.CurGold));

        PlayUntil(() => HappeningResultPopup.Instance.IsOpened, "no result popup came");
        CampStatOnStage mou = InnManagerOnStage.Instance.CampStat_Mou;
        int fame = mou.CurFameSum, doubt = mou.CurDoubt;
        HappeningResultPopup.Instance.Close();
        Assert.Equal((HpnItemState.DONE, HpnItemState.CLOSED, doubt + 3, fame), (free.State, paid.State, mou.CurDoubt, mou.CurFameSum));
    }

    /// <summary>Two results of one turn, a story quest failed at its deadline (5 mountain doubt) and the case's paid
    /// choice (5 mountain fame), are paged by the result popup: the first close shows the next page, and both take
    /// effect only when the last page closes.</summary>
    [Fact]
    public void ResultsOfOneTurnArePagedAndTakeEffectWhenTheLastCloses()
    {
        HappeningCase hpn = PlayToDrawnCase();
        int turn = StageManager.Instance.TurnCount;
        Quest quest = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_w_useSlow", turn + 1).Single();
        PlayUntil(() => StageManager.Instance.TurnCount == turn + 1 && PhaseManager.Instance.CurrentType == PhaseType.Move, "the next turn did not come");
        HappeningItem paid = hpn.HpnWhenCoped.Single(x => x.HasCost);
        hpn.Reserve(paid);

        PlayUntil(() => HappeningResultPopup.Instance.IsOpened, "no result popup came");
        HappeningResultPopup popup = HappeningResultPopup.Instance;
        CampStatOnStage mou = InnManagerOnStage.Instance.CampStat_Mou;
        int fame = mou.CurFameSum, doubt = mou.CurDoubt;
        Assert.Equal((turn + 2, QuestDoneType.FAILED), (StageManager.Instance.TurnCount, quest.QDoneType));
        Assert.Equal(Localization.Get("STRSYS_UI_COMMON_NEXT"), GetField<UILabel>(popup, "closeText").text);

        popup.Close();
        Assert.True(popup.IsOpened);
        Assert.Equal(paid.L10N_ResultDesc, GetField<UILabel>(popup, "descText").text);
        Assert.Equal(Localization.Get("STRSYS_UI_COMMON_CONFIRM"), GetField<UILabel>(popup, "closeText").text);
        Assert.Equal((fame, doubt, HpnItemState.RESULT), (mou.CurFameSum, mou.CurDoubt, paid.State));

        popup.Close();
        Assert.False(popup.IsOpened);
        Assert.Equal((fame + 5, doubt + 5, HpnItemState.DONE), (mou.CurFameSum, mou.CurDoubt, paid.State));
    }

    static InnManagerOnStage Inn => InnManagerOnStage.Instance;

    /// <summary>The stage view's draw cards as its prefab holds them: the black market's and the local event's (the
    /// placeholder list holds one card, of the first type).</summary>
    static void DressDrawCards()
    {
        foreach (var list in UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/UI/Views/StageView").GetComponentsInChildren<UISkillCardList>(true))
        {
            var cards = GetField<System.Collections.Generic.List<UIDrawSkillCard>>(list, "_drawSkillCards");
            var local = UnityEngine.Object.Instantiate(cards[0], cards[0].transform.parent);
            SetField(local, "_drawHappeningType", DrawHappeningType.LOCAL_EVENT);
            cards.Add(local);
        }
    }

    static UIDrawSkillCard DrawCard(DrawHappeningType type) =>
        StageView.Instance.skillCardListForMoveAndBattle.DrawSkillCards.Single(x => GetField<DrawHappeningType>(x, "_drawHappeningType") == type);

    static HappeningCase Drawn(string name) => HappeningCaseManager.Instance.DrawnHpnCases.Single(x => x.UName == name);

    /// <summary>Week 4, where the draw cards unlock: the local event's card, clicked in the move phase, draws the
    /// volunteer case at once with its card and reads exhausted for the rest of the week (a second click draws nothing);
    /// the volunteer choice lowers seaside doubt by the wood tier's 10 (one either way) at the next result.</summary>
    [Fact]
    public void TheLocalEventCardDrawsTheVolunteerCaseOnceAWeek()
    {
        DressTurnResult();
        DressDrawCards();
        EnterStage(4);
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move, "no move phase came");
        UIDrawSkillCard card = DrawCard(DrawHappeningType.LOCAL_EVENT);
        card.ClickDrawCard();
        card.ClickDrawCard();
        HappeningCase hpn = Drawn("hpn_reg_volunteer");
        Assert.Equal((HpnCaseState.NORMAL, 1), (hpn.State, hpn.RemainedTurn));
        Assert.Contains(StageView.Instance.UIHpnCardList.Items, c => c.RefHpnCase == hpn);
        Assert.False(Inn.LocalEventCon.CanOccurLocalEvent);
        Assert.Equal(Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED"), GetField<UILabel>(card, "_labelCost").text);

        HappeningItem volunteer = hpn.HpnWhenCoped.Single(x => x.UName == "hpn_item_volunteer");
        int value = int.Parse(volunteer.HpnEffects.Single().HpnEffectResultParam(true));
        Assert.InRange(value, -11, -9);
        hpn.Reserve(volunteer);
        PlayUntil(() => HappeningResultPopup.Instance.IsOpened, "no result popup came");
        int doubt = Inn.CampStat_Sea.CurDoubt;
        HappeningResultPopup.Instance.Close();
        Assert.Equal(System.Math.Max(doubt + value, 0), Inn.CampStat_Sea.CurDoubt);
    }

    /// <summary>Three guests dead or more (two carried in the record from earlier weeks, the rest in week 4's first
    /// battle, fought with no skill: a battle kills one guest at least) open the black market's card: clicked in the move phase it draws the black market at once and sets
    /// the count of the dead back to 0; its sale pays 5-10 gold for each of them at the next result.</summary>
    [Fact]
    public void TheBlackMarketOpensAfterThreeDeathsAndPaysForEachOfThem()
    {
        DressTurnResult();
        EnterStage(4, record => record.countEventValues.regCount_BlackMarket_M = 2);
        BlackMarketEventController market = Inn.BlackMarketEventCon;
        Assert.False(market.CanOccurBlackMarketRegByManual);
        PlayUntil(() => FightWhenReady() && market.CanOccurBlackMarketRegByManual && PhaseManager.Instance.CurrentType == PhaseType.Move
            && !PhaseManager.Instance.CurrentPhase.HasExecuted, "three guests did not die", 60 * 300);
        int dead = market.DeadAdvsCount_Mou + market.DeadAdvsCount_Sea;
        Assert.InRange(dead, 3, 9);

        DrawCard(DrawHappeningType.BLACK_MARKET).ClickDrawCard();
        HappeningCase hpn = Drawn("hpn_reg_blackMarket");
        Assert.Equal((0, dead), (market.DeadAdvsCount_Mou + market.DeadAdvsCount_Sea, market.PrevDeadAdvsCount_MOU + market.PrevDeadAdvsCount_SEA));
        Assert.False(market.CanOccurBlackMarketRegByManual);
        HappeningItem sell = hpn.HpnWhenCoped.Single(x => x.UName == "hpn_item_bm_sell");
        int pay = int.Parse(sell.HpnEffects.Single().HpnEffectResultParam(true));
        Assert.InRange(pay, 5 * dead, 10 * dead);

        hpn.Reserve(sell);
        PlayUntil(() => FightWhenReady() && HappeningResultPopup.Instance.IsOpened && sell.State == HpnItemState.RESULT, "no result popup came");
        // The week's goal, met by then, may page its own result (50 gold) in the same popup.
        Quest goal = QuestManager.Instance.AllQuestItems.Single(x => x.IsEssential);
        int gold = Inn.CurGold, goalPages = 0;
        while (HappeningResultPopup.Instance.IsOpened)
        {
            if (goal.IsSuccess && GetField<UILabel>(HappeningResultPopup.Instance, "descText").text == goal.StrResultDesc) goalPages++;
            HappeningResultPopup.Instance.Close();
        }
        Assert.Equal((HpnItemState.DONE, gold + pay + 50 * goalPages), (sell.State, Inn.CurGold));
    }

    /// <summary>Fights a battle (no skill) once its window is ready, as the player would. Always true.</summary>
    static bool FightWhenReady()
    {
        if (PhaseManager.Instance.CurrentType == PhaseType.Battle && BattleWindow.Instance.IsOpen && !PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            BattleWindow.Instance.SetReady();
            FightBattle();
        }
        return true;
    }

    /// <summary>The third counted battle (two carried in the record from earlier weeks, then week 4's first battle,
    /// won by the seaside camp that the cheer skill backs) registers the theme's weak rumors for the next turn, a camp's
    /// rumor by its count of battles (mountain 2, seaside 1), and sets the counts back to 0; on that turn their cards
    /// show, and letting the seaside rumor spread (its free choice) raises that camp's doubt by 3 at the result after.</summary>
    [Fact]
    public void TheThirdCountedBattleRegistersRumorsForTheNextTurn()
    {
        DressTurnResult();
        EnterStage(4, record => record.countEventValues.regCount_Rumor_M = 2);
        RumorEventController rumor = Inn.RumorEventCon;
        Assert.Equal((2, 0), (rumor.BtCount_MOU, rumor.BtCount_SEA));
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Battle && BattleWindow.Instance.IsOpen, "no battle came", 60 * 300);
        BattleWindow window = BattleWindow.Instance;
        window.SetReady();
        ClickCard(SkillManager.Instance.BattleSkills.Find(x => x.UName == "bSkill_cheer_lv1"));
        window.ClickToSelectPilCampForReservingSkill();
        UnityEngine.EngineLoop.Run(30);
        FightBattle();
        Assert.Equal(CampType.SEASIDE, BattleManager.Instance.WinnerCamp);
        int turn = StageManager.Instance.TurnCount;
        Assert.Equal((0, 0, 2, 1), (rumor.BtCount_MOU, rumor.BtCount_SEA, rumor.PrevBtCount_MOU, rumor.PrevBtCount_SEA));
        Assert.Equal(new[] { "hpn_rumorM_02W", "hpn_rumorS_01W" },
            HappeningCaseManager.Instance.GetHpnCasesBeDrawnForTimeline(turn + 1).Select(x => x.UName).OrderBy(x => x, System.StringComparer.Ordinal));

        PlayUntil(() => StageManager.Instance.TurnCount == turn + 1 && PhaseManager.Instance.CurrentType == PhaseType.Move, "the next turn did not come");
        HappeningCase sea = Drawn("hpn_rumorS_01W");
        Assert.Equal(CampType.SEASIDE, sea.MainCampType);
        Assert.Contains(StageView.Instance.UIHpnCardList.Items, c => c.RefHpnCase == sea);
        sea.Reserve(sea.HpnWhenCoped.Single(x => !x.HasCost));
        PlayUntil(() => FightWhenReady() && HappeningResultPopup.Instance.IsOpened, "no result popup came");
        int doubt = Inn.CampStat_Sea.CurDoubt;
        while (HappeningResultPopup.Instance.IsOpened) HappeningResultPopup.Instance.Close();
        Assert.Equal(doubt + 3, Inn.CampStat_Sea.CurDoubt);
    }
}

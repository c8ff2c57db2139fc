using System;
using System.Linq;
using Xunit;

/// <summary>Job 8: happenings — a case drawn on its turn, a choice made for it, its effect applied at the result.
/// A choice is made with HappeningCase.Reserve, the call the decision popup's option makes (ClickHpnItem): the popup
/// cannot lay out its options here, its option and cost-icon arrays being scene content.</summary>
public class HappeningTests : GameTest
{
    /// <summary>Week 1's stage (its early pool holds one case, hpn_case_01, drawn for a turn from 3 to 6) played to the
    /// move phase of that turn.</summary>
    static HappeningCase PlayToDrawnCase()
    {
        DressTurnResult();
        EnterStage();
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
}

using UnityEngine;
using Xunit;

/// <summary>A camp's fame, its bonuses unlocking, and the fame popup that shows them.</summary>
public class FameTests : GameTest
{
    static CampStatOnStage Mountain => InnManagerOnStage.Instance.CampStat_Mou;

    /// <summary>Prefab content of the fame popup: the tooltips of its tier icons.</summary>
    static void DressFamePopup()
    {
        var popup = Resources.Load<FameInfoPopup>("Prefabs/UI/Popups/FameInfoPopup");
        foreach (string icon in new[] { "_imgFameCurrent", "_imgFameNext" }) GetField<UISprite>(popup, icon).gameObject.AddComponent<UIShowToolip>();
    }

    /// <summary>A save whose mountain lodge holds 99 fame, one short of its wood tier's second visitor bonus (50% of 200):
    /// week 4's first day's guest brings the lodge fame that the night's checkout adds, and the next turn's setup unlocks
    /// the bonus (the week's drawn arrivals visit, unique ones too) and shows it in the fame popup, which closes
    /// only once shown (Next pressed at once does nothing) and then lets the turn go on; the seaside camp, short of
    /// its second bonus, keeps the first (open from no fame) and shows nothing.</summary>
    [Fact]
    public void TheDaysFameUnlocksTheLodgesBonusAtTheNextTurnWithItsPopup()
    {
        DressFamePopup();
        EnterStage(4, r => r.fame_MOU = 99);
        Assert.Equal((99, FameTier.WOOD), (Mountain.CurFameValue, Mountain.CurFameTier));
        Assert.Equal(((sbyte)100, (sbyte)1), Mountain.FameInfos.GetBaseDataForSpawnVisitor);
        // The preview gauge of pending fame takes a new amount at once.
        UICampStatusFame gauge = GetField<UICampStatusFame>(StageView.Instance.CampStatInfo_Forest, "_statFame");
        StageView.Instance.CampStatInfo_Forest.ShowChangeAllUncollectedUI(0, 10, 0);
        Assert.Equal((GetField<int>(gauge, "_prevValueOnTier") + 10f) / Mountain.CurFameMaxValueOnTier, GetField<UISprite>(gauge, "gaugeFameGained").fillAmount, 4);

        PlayUntil(() => InnCheckoutPopup.Instance.IsOpened, "the night's checkout did not show", 60 * 60);
        int fame = Mountain.CalculateCampStatsVarInAllDay().fVarSum;
        Assert.True(fame > 0);
        PlayUntil(() => FameInfoPopup.Instance.IsOpened, "the fame popup did not show", 60 * 30);
        Assert.Equal((5, 99 + fame), (StageManager.Instance.TurnCount, Mountain.CurFameValue));
        Assert.Equal(((sbyte)100, (sbyte)2), Mountain.FameInfos.GetBaseDataForSpawnVisitor);
        Assert.Equal(((sbyte)100, (sbyte)1), InnManagerOnStage.Instance.CampStat_Sea.FameInfos.GetBaseDataForSpawnVisitor);
        Assert.Equal((99 + fame).ToString(), GetField<UILabel>(FameInfoPopup.Instance, "_lableCurrentFame").text);
        Assert.Equal(PhaseType.SetupTurn, PhaseManager.Instance.CurrentType);

        FameInfoPopup.Instance.Close();
        Assert.True(FameInfoPopup.Instance.IsOpened);
        RunUntil(() => GetField<UIButton>(FameInfoPopup.Instance, "_btnNext").gameObject.activeSelf, "the popup's Next did not show", 120);
        FameInfoPopup.Instance.Close();
        Assert.False(FameInfoPopup.Instance.IsOpened);
        Assert.True(PhaseManager.Instance.CurrentPhase.HasExecuted);
    }

    /// <summary>A save whose mountain lodge holds 219 fame, past its wood tier's mark of 200: theme 1 lets no lodge climb
    /// past wood, so the lobby keeps it there, the bonuses of that tier are open from the start, and the lodge's fame icon
    /// shows it in the popup over a full gauge until the phase moves on. The day's fame then stops at 110% of the mark
    /// (220), and no bonus is news at the next turn.</summary>
    [Fact]
    public void FameOverTheTiersMarkStopsAt110PercentWhereTheThemeAllowsNoClimb()
    {
        DressFamePopup();
        EnterStage(4, r => r.fame_MOU = 219);
        Assert.Equal((219, FameTier.WOOD), (Mountain.CurFameValue, Mountain.CurFameTier));
        Assert.Equal(((sbyte)100, (sbyte)2), Mountain.FameInfos.GetBaseDataForSpawnVisitor);

        GetField<UICampStatusFame>(StageView.Instance.CampStatInfo_Forest, "_statFame").ClickFameIcon();
        Assert.True(FameInfoPopup.Instance.IsOpened);
        Assert.Equal("219", GetField<UILabel>(FameInfoPopup.Instance, "_lableCurrentFame").text);
        Assert.True(GetField<UISprite>(FameInfoPopup.Instance, "_imgGaugeBarOver").gameObject.activeSelf);
        RunUntil(() => GetField<UIButton>(FameInfoPopup.Instance, "_btnClose").gameObject.activeSelf, "the popup's close did not show", 120);
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move, "the move phase did not come", 1200);
        Assert.False(FameInfoPopup.Instance.IsOpened);

        PlayUntil(() => InnCheckoutPopup.Instance.IsOpened, "the night's checkout did not show", 60 * 60);
        Assert.True(Mountain.CalculateCampStatsVarInAllDay().fVarSum >= 2);
        PlayUntil(() => StageManager.Instance.TurnCount == 5 && PhaseManager.Instance.CurrentType == PhaseType.PreNotice, "the second day did not start", 60 * 60);
        Assert.Equal((220, FameTier.WOOD), (Mountain.CurFameValue, Mountain.CurFameTier));
        Assert.False(FameInfoPopup.Instance.IsOpened);
    }
}

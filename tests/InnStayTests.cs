using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The inn's stay — a guest checks in, uses the inn through the day, and pays at the night's checkout.</summary>
public class InnStayTests : GameTest
{
    static CampStatOnStage Mountain => InnManagerOnStage.Instance.CampStat_Mou;

    /// <summary>Week 4's first mountain guest (mouR01, set just below the crossroad) reaches the inn at the first turn:
    /// the entry popup shows it, it takes the mountain room, and the room's charge opens the camp's day income. Each
    /// later period the guest uses its room or a facility, which adds to it; at night the checkout lists the guest, and its Next (pressed twice:
    /// the second press, while the guests leave, does nothing) collects the day's income, fame and doubt once, and
    /// sends the guest home, leaving the room empty.</summary>
    [Fact]
    public void AGuestChecksInStaysTheDayAndPaysItsIncomeAtCheckout()
    {
        EnterStage(4);
        PlayUntil(() => EnterInnInfoPopup.Instance.gameObject.activeSelf, "the guest's entry did not show", 1200);
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.StayingInn, "the entry did not end", 600);
        CharacterInStage guest = CharacterManager.Instance.Characters.Single(x => x.UName == "mouR01");
        RoomTile room = Mountain.RoomTiles.Single();
        Assert.Equal(CharStateInStage.Staying, guest.State);
        Assert.Equal(new[] { guest }, room.Visitors);
        Assert.Equal((1, 1), (Mountain.TotalVisit, Mountain.VisitorsOnDay.Count));
        short charge = room.FindUsingInfoAtRoom(guest.SpawnID, PeriodOfDay.MORNING).Value.totalCharge;
        Assert.True(charge > 0);
        Assert.Equal(charge, Mountain.CurIncomeOnDay);

        PlayUntil(() => StageManager.Instance.TurnCount == 2 && PhaseManager.Instance.CurrentType == PhaseType.WrapupData, "the second turn's stay did not end", 1200);
        Assert.True(Mountain.CurIncomeOnDay > charge);

        PlayUntil(() => InnCheckoutPopup.Instance.IsOpened, "the night's checkout did not show", 60 * 60);
        foreach (PeriodOfDay period in new[] { PeriodOfDay.MIDDAY, PeriodOfDay.EVENING, PeriodOfDay.NIGHT })
            Assert.True(room.FindUsingInfoAtRoom(guest.SpawnID, period).HasValue
                || Mountain.FacilTiles.Any(x => x.FindUsingInfoAtFacil(guest.SpawnID, period).HasValue), period + " left no use of the inn");
        var (doubt, fame, income, _) = Mountain.CalculateCampStatsVarInAllDay();
        Assert.Equal(income, Mountain.CurIncomeOnDay);
        int gold = InnManagerOnStage.Instance.CurGold, fameBefore = Mountain.CurFameValue, doubtBefore = Mountain.CurDoubt;
        int seasideIncome = InnManagerOnStage.Instance.CampStat_Sea.CalculateCampStatsVarInAllDay().Item3;
        EngineLoop.Run(30);
        var panels = GetField<System.Collections.Generic.List<UICheckoutVisitor>>(GetField<UICheckoutVisitorList>(InnCheckoutPopup.Instance, "_visitorListInForest"), "_visitorPanels");
        Assert.Equal(1, panels.Count(x => x.gameObject.activeSelf));

        InnCheckoutPopup.Instance.OK();
        InnCheckoutPopup.Instance.OK();
        RunUntil(() => PhaseManager.Instance.CurrentPhase.HasExecuted, "the checkout did not close", 600);
        Assert.Equal(gold + income + seasideIncome, InnManagerOnStage.Instance.CurGold);
        Assert.Equal((fameBefore + fame, doubtBefore + doubt), (Mountain.CurFameValue, Mountain.CurDoubt));
        Assert.Equal((income, 0), (Mountain.SumAllIncome, (int)Mountain.CurIncomeOnDay));
        Assert.DoesNotContain(guest, CharacterManager.Instance.Characters);
        Assert.Empty(room.Visitors);
        Assert.Empty(Mountain.VisitorsOnDay);
    }

    /// <summary>Week 4's stage (its entrance sign's clip, prefab content, knows only its two signs: no vacancy, do not
    /// enter): at the first turn the mountain inn, with a free bed, opens its entrance sign with the count of its guests
    /// and of its beds.</summary>
    [Fact]
    public void TheEntranceSignShowsTheGuestsAndBedsOfAnInnWithAFreeBed()
    {
        var clip = GetField<Spine.Unity.SkeletonAnimation>(Resources.Load<InnCapacityInfo>("InnCapacityInfo"), "_mapSign");
        foreach (string name in new[] { "novacancy", "donotenter" })
            clip.skeletonDataAsset.GetSkeletonData(false).Animations.Add(new Spine.Animation(name, 1f));
        EnterStage(4);
        InnCapacityInfo sign = StageManager.Instance.signCapacityInfo[0];
        Assert.True(Mountain.MaxCapacity > Mountain.CurCapacity);
        Assert.True(GetField<GameObject>(sign, "_availableSign").activeSelf);
        Assert.Equal((Mountain.CurCapacity.ToString(), Mountain.MaxCapacity.ToString()),
            (GetField<TMPro.TMP_Text>(sign, "_txtCapacity").text, GetField<TMPro.TMP_Text>(sign, "_txtMaxCapacity").text));
    }
}

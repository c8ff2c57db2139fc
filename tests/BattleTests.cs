using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A battle between the camps' guests at the inn's door, with the battle skills.</summary>
public class BattleTests : GameTest
{
    static BattleManager Battle => BattleManager.Instance;
    static InnManagerOnStage Inn => InnManagerOnStage.Instance;
    static BattleSkill Skill(string name) => SkillManager.Instance.BattleSkills.Find(x => x.UName == name);
    static (int, int) Tokens => (Battle.AlivedTokens_forest.Count, Battle.AlivedTokens_seaside.Count);
    static (int, int, int, int, int) Rewards => (Inn.CampStat_Mou.CurDoubt, Inn.CampStat_Sea.CurDoubt, Inn.CurTokenMou, Inn.CurTokenSea, Inn.CurGold);

    /// <summary>The two guests meet in the battle window, a token per health point; cheering the seaside camp gives its
    /// guest a token more, so it outlasts the mountain guest: the mountain guest dies, the seaside one goes in, and
    /// the supported camp's rewards come from the battle table (one unit a side, a camp that could not win alone,
    /// normal difficulty: doubt -8, 3 guild tokens) and the tip for the beaten normal guest (2 gold).</summary>
    [Fact]
    public void CheeringTheSeasideCampWinsItTheBattleAndItsRewards()
    {
        BattleWindow window = PlayToBattle();
        // The battle's token steps shake the background again while the last shake runs: it still ends where it stood.
        window.battleBG.ShakeUI(8, 0.2f, 0);
        EngineLoop.Run(3);
        window.battleBG.ShakeUI(16, 0.25f, 0f);
        EngineLoop.Run(60);
        Assert.Equal(GetField<Vector3>(window, "originWindowPosition"), window.battleBG.transform.localPosition);
        var guests = CharacterManager.Instance.GetBattleReadyCharacters;
        Assert.Equal(new[] { ("mouN01", CampType.MOUNTAIN), ("seaN01", CampType.SEASIDE) }, guests.Select(x => (x.UName, x.Camp)).OrderBy(x => x.Camp));
        Assert.Equal((2, 2), Tokens);
        var (doubtM, doubtS, tokenM, tokenS, gold) = Rewards;

        BattleSkill cheer = Skill("bSkill_cheer_lv1");
        ClickCard(cheer);
        Assert.True(window.btnSelectingPil.gameObject.activeSelf && window.btnSelectingPil.isEnabled);
        window.ClickToSelectPilCampForReservingSkill();
        EngineLoop.Run(30);
        Assert.Equal((SkillState.RESERVED, CampType.SEASIDE), (cheer.State, Battle.FriendlyCampByDirectSupport));
        Assert.Equal((2, 3), Tokens);

        FightBattle();
        Assert.Equal(CampType.SEASIDE, Battle.WinnerCamp);
        Assert.Equal(SkillState.ON_USING, cheer.State);
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.StayingInn, "the winner did not go in", 600);
        Assert.Equal(CharStateInStage.Staying, guests.Single(x => x.Camp == CampType.SEASIDE).State);
        Assert.DoesNotContain(guests.Single(x => x.Camp == CampType.MOUNTAIN), CharacterManager.Instance.Characters);
        Assert.Equal((doubtM, doubtS - 8, tokenM, tokenS + 3, gold + 2), Rewards);
    }

    /// <summary>A skill picked but given no camp holds the battle (the execute button stays off); picked again it is
    /// dropped unspent, and the even battle that follows is a draw: both guests die and no camp is rewarded.</summary>
    [Fact]
    public void ASkillWithNoCampHoldsTheBattleAndDroppedLeavesAnEvenDrawWithNoRewards()
    {
        PlayToBattle();
        var guests = CharacterManager.Instance.GetBattleReadyCharacters;
        var before = Rewards;
        BattleSkill cheer = Skill("bSkill_cheer_lv1");
        ClickCard(cheer);
        Assert.Equal(SkillState.SELECTED, cheer.State);

        StageView.Instance.ExecutePhaseAction();
        EngineLoop.Run(30);
        Assert.False(PhaseManager.Instance.CurrentPhase.HasExecuted);
        Assert.False(Battle.isBattleStart);

        ClickCard(cheer);
        Assert.Equal(SkillState.NORMAL, cheer.State);
        FightBattle();
        Assert.Equal(CampType.NONE, Battle.WinnerCamp);
        Assert.Equal(SkillState.NORMAL, cheer.State);
        Assert.All(guests, x => Assert.True(x.IsUseless));
        Assert.Equal(before, Rewards);
    }

    /// <summary>A battle skill's card picked in the battle window still shows as a card in play: its key hint, by which
    /// the card is picked again and so dropped, stays on.</summary>
    [Fact]
    public void APickedSkillsCardKeepsItsKeyHint()
    {
        PlayToBattle();
        BattleSkill cheer = Skill("bSkill_cheer_lv1");
        GameObject keyHint = GetField<UIKeyInfo>(cheer.SkillCard, "_keyBindingInfo").gameObject;
        Assert.True(keyHint.activeSelf);

        ClickCard(cheer);
        Assert.Equal(SkillState.SELECTED, cheer.State);
        Assert.True(keyHint.activeSelf);
    }

    /// <summary>The guard skill brings its guard (3 health, 2 power) into the camp it is reserved for, so that camp's
    /// tokens and power grow by the guard's; cancelling the reservation sends the guard away again. The odds the
    /// window shows, run before the battle: the even guests alone always draw (no camp ever wins), while either camp
    /// with the guard always wins.</summary>
    [Fact]
    public void TheGuardJoinsTheCampItIsReservedForUntilCancelled()
    {
        BattleWindow window = PlayToBattle();
        Assert.Equal((0, 0, 100, 100), (Battle.GetWinProb_Normal(CampType.MOUNTAIN), Battle.GetWinProb_Normal(CampType.SEASIDE),
            Battle.GetWinProb_GuardAtMou(CampType.MOUNTAIN), Battle.GetWinProb_GuardAtSea(CampType.SEASIDE)));
        Assert.Equal(WinRateGrade.MUSTLOSE, Battle.GetWinGrade_Normal(CampType.SEASIDE));
        CharacterForBattle guard = Battle.AllBTCharacters.Single(x => x.IsNPC);
        Assert.False(guard.IsEnabled);
        BattleSkill guardSkill = Skill("bSkill_Inn_Guard");

        ClickCard(guardSkill);
        window.ClickToSelectAdvCampForReservingSkill();
        EngineLoop.Run(30);
        Assert.True(guard.IsEnabled);
        Assert.Equal((CampType.MOUNTAIN, CampType.MOUNTAIN), (guard.Camp, Battle.FriendlyCampByDirectSupport));
        Assert.Equal((5, 2), Tokens);
        Assert.Equal(new[] { "3", "1", "5", "2" }, new[] { window._labPowerVarFore.text, window._labPowerVarSea.text, window._labHpVarFore.text, window._labHpVarSea.text });

        ClickCard(guardSkill);
        Assert.Equal(SkillState.NORMAL, guardSkill.State);
        Assert.False(guard.IsEnabled);
        Assert.Equal(CampType.NONE, Battle.FriendlyCampByDirectSupport);
        Assert.Equal((2, 2), Tokens);
    }
}

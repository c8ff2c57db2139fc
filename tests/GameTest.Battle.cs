using UnityEngine;

public abstract partial class GameTest
{
    /// <summary>Prefab content of the battle: the opening banner's "battle_start" clip, which plays on past the banner's
    /// 1.3 s call to the battle phase before it despawns the banner; the battle window's lane map (both camps' rows
    /// 0-14, four lanes, as the stage's map flipped), the grids of its unit tokens and the tooltip of its doubt figure.</summary>
    protected static void DressBattle()
    {
        var banner = Resources.Load<BattleStartEffect>("Prefabs/Effects/BattleStartEffect");
        banner.battleStartMsg.skeletonDataAsset.GetSkeletonData(true).Animations.Add(new Spine.Animation("battle_start", 2f));
        var window = Resources.Load<GameObject>("Prefabs/UI/BattleWindow").GetComponent<BattleWindow>();
        foreach (CampType camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
            for (int row = 0; row <= 14; row++)
                for (int lane = 0; lane < 4; lane++)
                {
                    var tile = new GameObject($"{camp}{row}_{lane}").AddComponent<Tile>();
                    tile.transform.SetParent(window.battleTileMap.transform);
                    tile.transform.localPosition = new Vector3((camp == CampType.MOUNTAIN ? -100 : 100) - lane * 20, row * 20, 0);
                    tile.camp = camp; tile.tilePos = new TileIndex(row, lane);
                }
        window.gridAdvUnits.AddComponent<UIGrid>();
        window.gridPilUnits.AddComponent<UIGrid>();
        window.objDoubtVar.AddComponent<UIShowToolip>();
    }

    /// <summary>Week 4's stage (EnterStage), whose first guests of the two camps (mouN01, seaN01: 1 power, 2 health,
    /// set on the lanes' first row) reach the inn together at the sixth turn, played to that turn's battle: the battle
    /// window open, and ready as the end of its opening clip makes it (SetReady). None of the drawn arrivals comes in
    /// with them (NoArrivalWantsToVisit).</summary>
    protected static BattleWindow PlayToBattle()
    {
        EnterStage(4);
        NoArrivalWantsToVisit();
        PlayUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Battle && BattleWindow.Instance.IsOpen, "no battle came", 60 * 300);
        BattleWindow.Instance.SetReady();
        return BattleWindow.Instance;
    }

    /// <summary>Clicks a battle skill's card and lets the skill mode's clip play.</summary>
    protected static void ClickCard(BattleSkill skill)
    {
        skill.SkillCard.ClickSkillCard();
        EngineLoop.Run(30);
    }

    /// <summary>Starts the battle (the execute button), runs it to its score and ends it as its end button does (Hide).</summary>
    protected static void FightBattle()
    {
        StageView.Instance.ExecutePhaseAction();
        RunUntil(() => BattleWindow.Instance.endBattleButton.gameObject.activeSelf, "the battle did not end", 600);
        BattleWindow.Instance.Hide();
        EngineLoop.Run(30);
    }
}

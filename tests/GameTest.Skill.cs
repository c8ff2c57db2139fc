using System.Linq;
using UnityEngine;

public abstract partial class GameTest
{
    /// <summary>Prefab content the skill dock has in the editor: each card's key navigation on its root; the skill
    /// description popup's three stat tooltip icons (worker, duration, cooldown); the stage's skill-mode tween targets
    /// (0 the quit clip, 1 the enter clip), each a clip that hides its object when it ends; the timeline's worker icon
    /// (its two parts, and the tween on its image); the skill tile's install effect (a skeleton).</summary>
    protected static void DressSkillDock()
    {
        foreach (string card in new[] { "UIMoveSkillCard", "UIBattleSkillCard" })
            Resources.Load<GameObject>(card).AddComponent<UIKeyNavigationIfNotDialogue>();
        Carry<Spine.Unity.SkeletonAnimation>("Prefabs/Effects/VfxSkillEffect");
        var worker = Carry<TimelineCellReturnWorkerItem>("Prefabs/UI/InGame/UITimelineCellReturnWorkerItem");
        GetField<UISprite>(worker.GetComponent<UITimelineCellReturnWorkerItem>(), "_wispImg").gameObject.AddComponent<TweenScale>();
        StageView view = Resources.Load<GameObject>("Prefabs/UI/Views/StageView").GetComponent<StageView>();
        var popup = GetField<UISkillDescPopup>(view, "_skillDescPopup");
        SetField(popup, "_tooltipIcons", Children<UIShowToolip>(popup.transform, 3));
        GetField<UITweenController>(view, "_stageUITweenController").targetObjects =
            Children<SkillModeClip>(GetField<UITweenController>(view, "_stageUITweenController").transform, 2).Select(x => x.gameObject).ToArray();
    }

    /// <summary>Prefab content of a turn's result: the result popup's close button (a UIButton), the gold counter's
    /// change label, hidden until a change shows, and each camp's doubt-up flash (a fading image).</summary>
    protected static void DressTurnResult()
    {
        GetField<GameObject>(Resources.Load<HappeningResultPopup>("Prefabs/UI/Popups/HappeningResultPopup"), "closeButton").AddComponent<UIButton>();
        StageView view = Resources.Load<GameObject>("Prefabs/UI/Views/StageView").GetComponent<StageView>();
        GetField<UILabel>(view.goldInfo, "_varGoldText").gameObject.SetActive(false);
        foreach (var camp in view.GetComponentsInChildren<UICampStatusInfo>(true)) GetField<UISprite>(camp, "damageBg").gameObject.AddComponent<TweenAlpha>();
    }

    static T[] Children<T>(Transform parent, int count) where T : Component => Enumerable.Range(0, count).Select(i =>
    {
        var c = new GameObject(typeof(T).Name + i).AddComponent<T>();
        c.transform.SetParent(parent);
        return c;
    }).ToArray();

    /// <summary>Stands for a skill-mode clip: plays when its object is shown and hides the object when it ends.</summary>
    class SkillModeClip : MonoBehaviour
    {
        float _time;
        void OnEnable() => _time = 0f;
        void Update() { if ((_time += Time.deltaTime) >= 0.25f) gameObject.SetActive(false); }
    }

    /// <summary>The game's static caches of loaded prefabs still hold an earlier test's (destroyed by EngineLoop.Reset;
    /// in one run of the game they live as long as the process): emptied, as a fresh process has them.</summary>
    protected static void ForgetLoadedAssets()
    {
        foreach (var (type, field) in new[] { (typeof(UILoader), "_cachedUI"), (typeof(EffectLoader), "_cachedEffect") })
            ((System.Collections.IDictionary)type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>The week's stage from the lobby (EnterStage), on to the first turn's move phase: the turn's notice
    /// popup, when one opens, paged through as its button does.</summary>
    protected static StageView EnterMovePhase(int week = 1)
    {
        ForgetLoadedAssets();
        DressTurnResult();
        StageView view = EnterStage(week);
        ToMovePhase(1);
        return view;
    }

    /// <summary>The move phase's action run as the execute button runs it, on to the next turn's move phase.</summary>
    protected static void NextMovePhase()
    {
        int turn = StageManager.Instance.TurnCount;
        StageView.Instance.ExecutePhaseAction();
        RunUntil(() => StageManager.Instance.TurnCount > turn, "the turn did not end", 1200);
        ToMovePhase(turn + 1);
    }

    /// <summary>On to the given turn's move phase, paging through the turn's notice popup as its button does.</summary>
    static void ToMovePhase(int turn)
    {
        RunUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move || HappeningNoticePopup.Instance.IsOpened, "no notice nor move phase", 1200);
        while (HappeningNoticePopup.Instance.IsOpened) { HappeningNoticePopup.Instance.OnClickNext(); EngineLoop.Step(); }
        RunUntil(() => PhaseManager.Instance.CurrentType == PhaseType.Move && StageManager.Instance.TurnCount == turn, "the move phase did not start", 1200);
    }
}

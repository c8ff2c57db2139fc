/*
 * Runs the battle phase. The entrance effect plays first, and only when it finishes does OnEnter
 * open the battle window and hide the stage side panels. Because the phase requires user
 * readiness, the base Enter never executes it automatically, so another caller must invoke
 * ExecuteAction. CheckEndPhase reports the end only after SetBattleIsEnd has been called.
 */
using System;
using UnityEngine;

public class Phase_Battle : Phase
{
    /// <summary>
    /// Stays true, so the base Enter callback never calls ExecuteAction on its own.
    /// </summary>
    private bool _isRequireUserReady = true;
    private bool _isBattleEnd = false;

    public override PhaseType Type => PhaseType.Battle;
    public override bool IsRequireUserReady => _isRequireUserReady;

    protected override void OnEnter()
    {
        // Reset on every entry, so a reused instance does not report the end of an earlier battle
        // from CheckEndPhase.
        _isBattleEnd = false;

        // 전투 시작 전에 할 일
        Action onActiveBtt = delegate
        { 
            SkillManager.Instance.EnableBattleSkillCards(true);
            StageView.Instance.executeActionButton.SetState(UIExecuteBtnState.BATTLE_NORMAL);
            StageView.Instance.skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.Battle);
            StageView.Instance.UIInnSupEffectIconList.Hide();
        };

        // 전투 종료 후에 할 일
        Action onExitStage = delegate 
        { 
            StageView.Instance.NextSpawnInfo.ShowNextSpawnInfos();
            StageView.Instance.UIInnSupEffectIconList.Show();
        };

        // The two actions are only handed over here; the battle window decides when each one runs.
        BattleWindow.Instance.Open(onActiveBtt, onExitStage);

        if (StageView.Instance.IsFreeMode)
            InnManagerOnStage.Instance.IncreaseBattleCount_FM();

        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        StageView.Instance.ShowLeftInfos(false);
        StageView.Instance.NextSpawnInfo.HideNextSpawnInfos();

        PlayInnEventsOnEnter();
    }

    protected override void OnQuit()
    {
        StageView.Instance.ShowLeftInfos(true);
        MouseControl.SetCursor(MouseCursorType.Loading);
    }

    protected override void OnExecute()
    {
        SkillManager.Instance.EnableBattleSkillCards(false);
    }

    public override bool CheckEndPhase()
    {
        if (_isBattleEnd == true)
            return true;

        return false;
    }

    public void SetBattleIsEnd()
    {
        _isBattleEnd = true;
    }

    public override void PlayStartPhaseEffect(Action callback)
    {
        // The callback is the base Enter closure, so OnEnter runs only when the spawned effect
        // invokes it, or at once when nothing spawns.
        var battleEntranceEffect = UILoader.SpawnByPath("Prefabs/Effects/BattleStartEffect");
        // When the effect prefab can't be loaded, the phase starts at once without it.
        if(battleEntranceEffect == null)
        {
            callback?.Invoke();
            return;
        }
            
        battleEntranceEffect.transform.position = Vector3.zero;
        battleEntranceEffect.transform.localScale = Vector3.one;

        var battleStartEffect = battleEntranceEffect.GetComponent<BattleStartEffect>();
        battleStartEffect.Play(callback);
    }
    
    protected override bool PlayInnEventsOnEnter()
    {
        return false;
    }
    
    private bool PlayInnEventsOnExcute()
    {
        return true;
    }
}

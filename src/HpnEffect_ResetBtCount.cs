/*
 * Resets the rumor event controller's tick count and refreshes its UI when the effect executes.
 */
using UnityEngine;

public class HpnEffect_ResetBtCount : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기");
        InnManagerOnStage.Instance.RumorEventCon.ResetTickCountAndUpdateUI();
    }
}

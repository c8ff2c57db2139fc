/*
 * Adds a fame change to the happening item's camp. The value is fixed at init, refreshed by
 * CheckAndFixParamValueAheadExecute before execution, and flagged for display.
 */
using UnityEngine;

/// <summary>
/// 명성 관련 효과
/// </summary>
public class HpnEffect_Fame : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;
        FixResultInnStatValueOnInit();
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(_resultValue, _parentHpnItem.CampType);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }
}

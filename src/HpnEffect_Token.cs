/*
 * Adds a token amount parsed from _param1 to a camp chosen by the effect type. An unparsable
 * amount becomes 0.
 */
using UnityEngine;

public class HpnEffect_Token : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
    }

    public override void ExecuteHpnEffect()
    {
        int.TryParse(_param1, out int resultValue);
        CampType targetCamp;
        switch (_type)
        {
            case HpnEffectType.TOKEN_ALL: targetCamp = CampType.INN; break;
            case HpnEffectType.TOKEN_MOU: targetCamp = CampType.MOUNTAIN; break;
            case HpnEffectType.TOKEN_SEA: targetCamp = CampType.SEASIDE; break;
            // TOKEN_ALL targets CampType.INN, and types other than the three token types add
            // nothing.
            default: return;
        }

        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(resultValue, targetCamp);
    }
}

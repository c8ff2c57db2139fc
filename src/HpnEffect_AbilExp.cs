/*
 * Grants ability experience. Init shows the value, picks the ability from the effect type (rolling
 * once for the random types) and computes the amount; CheckAndFixParamValueAheadExecute recomputes
 * that amount just before execution.
 */
using UnityEngine;

public class HpnEffect_AbilExp : HappeningEffect
{
    private AbilityType _refAbilType;

    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);

        _needShowValue = true;

        FixRefAbilType();
        FixResultInnStatValueOnInit();
    }

    public override void ExecuteHpnEffect()
    {
        // Non-ability effect types map to NONE and do nothing.
        if (_refAbilType == AbilityType.NONE) return;

        if(_type == HpnEffectType.ABILEXP_RANDOM_2)
        {
            // random 2개 = "2개"이니 random 1개가 선정된 _refAbilType 요거 제외 2개로 바꿔준겁니당
            for(AbilityType targetType = AbilityType.OPERATION; 
                (int)targetType <= (int)AbilityType.FOOD; 
                targetType++)
            {
                if (targetType == _refAbilType)
                {
                    continue;
                }
                InnManagerOnStage.Instance.AddAbilityEXP((int)targetType, _resultValue);
            }
            return;
        }

        // Single-target types, including RANDOM_1, add the amount only to the chosen ability.
        InnManagerOnStage.Instance.AddAbilityEXP((int)_refAbilType, _resultValue);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }

    private void FixRefAbilType()
    {
        switch (_type)
        {
            case HpnEffectType.ABILEXP_OPER: _refAbilType = AbilityType.OPERATION; break;
            case HpnEffectType.ABILEXP_SERV: _refAbilType = AbilityType.SERVICE; break;
            case HpnEffectType.ABILEXP_FOOD: _refAbilType = AbilityType.FOOD; break;
            case HpnEffectType.ABILEXP_RANDOM_1:
            case HpnEffectType.ABILEXP_RANDOM_2:
                _refAbilType = CommonMethods.GetRandomAbilType;
                break;
            default: _refAbilType = AbilityType.NONE; break;
        }
    }
}

/*
 * Adds a gold change to the happening item's camp. GOLD_DC derives the value from adventurers that
 * died in both camps, while other types use the plain stat value. The value is refreshed before
 * execution.
 */
using System;
using UnityEngine;

/// <summary>
/// 골드 관련 효과
/// </summary>
public class HpnEffect_Gold : HappeningEffect
{

    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        if (_type == HpnEffectType.GOLD_DC)
        {
            FixResultValueForBlackMarketReg();
        }
        else
        {
            FixResultInnStatValueOnInit();
        }
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance
                         .AddDirectlyGoldAndUpdateUI(_resultValue, _parentHpnItem.CampType, true);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }

    void FixResultValueForBlackMarketReg()
    {
        BlackMarketEventController con = InnManagerOnStage.Instance.BlackMarketEventCon;
        int prevTotalDeadAdvs = con.PrevDeadAdvsCount_MOU + con.PrevDeadAdvsCount_SEA;

        if (_param1.Contains(DIConstants.SeperatorForScope) == false)
        {
            Debug.Log($"Error - Invalid Hpn Effect Value(BlackMarket)");
            return;
        }
        _resultValue = 0;
        // The scope parameter is converted once per dead adventurer and the results are summed, so
        // zero deaths give 0 gold. For example, three deaths with a scope that converts to 5 each
        // give 15.
        for (int i = 0; i < prevTotalDeadAdvs; i++)
        {
            _resultValue += CommonMethods.ConvertScopeStrParamToInt(_param1);
        }
    }
}

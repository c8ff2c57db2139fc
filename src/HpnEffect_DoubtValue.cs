/*
 * Computes a doubt change for a camp when the effect is initialised and adds it on execution. The
 * init path depends on the effect type: DOUBT_DC_CAMP uses a black-market formula, DOUBT_FT
 * rebuilds a range from the camp's fame tier, and other types use the plain stat value.
 * CheckAndFixParamValueAheadExecute recomputes the value just before execution.
 */
using System;
using UnityEngine;

/// <summary>
/// 의심도 관련 효과
/// </summary>
public class HpnEffect_DoubtValue : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        if (_type == HpnEffectType.DOUBT_DC_CAMP)
        {
            FixResultValueForBlackMarketReg();
        }
        else if (_type == HpnEffectType.DOUBT_FT)
        {
            ChangeParam1AndFixResultValueForVolunteerReg();
        }
        else
        {
            FixResultInnStatValueOnInit();
        }
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(_resultValue, _parentHpnItem.CampType, true);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }

    void FixResultValueForBlackMarketReg()
    {
        BlackMarketEventController con = InnManagerOnStage.Instance.BlackMarketEventCon;
        int prevCampDeadAdvsCount;
        switch (_parentHpnItem.CampType)
        {
            // INN reads the MOU counter and SEASIDE reads the SEA counter.
            case CampType.SEASIDE: prevCampDeadAdvsCount = con.PrevDeadAdvsCount_SEA; break;
            case CampType.INN: prevCampDeadAdvsCount = con.PrevDeadAdvsCount_MOU; break;
            default: Debug.Log("Error - Invalid Hpn Effect Value(BlackMarket-Doubt-CAMP)"); return;
        }

        string[] splitedValue = _param1.Split(DIConstants.SeperatorForSlash); // 빼기 숫자/ 곲하기 숫자 순서
        if (splitedValue?.Length != 2)
        {
            Debug.Log($"Error - Invalid Hpn Effect Value(BlackMarket-Doubt)");
            return;
        }

        int.TryParse(splitedValue[0], out int standardCost);
        int.TryParse(splitedValue[1], out int coefficient);

        // Example: _param1 "10/3" with 4 dead adventurers in the camp gives 10 + 3 × 4 = 22. An
        // unparsable part counts as 0.
        _resultValue = standardCost + (coefficient * prevCampDeadAdvsCount);
    }

    void ChangeParam1AndFixResultValueForVolunteerReg()
    {
        FameTier curFameTier;
        switch (_parentHpnItem.CampType)
        {
            case CampType.SEASIDE: curFameTier = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier; break;
            case CampType.INN: curFameTier = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier; break;
            default: Debug.Log("Error - Invalid Hpn Effect Value(Volunteer-Doubt-CAMP)"); return;
        }

        int baseValue = DIConstants.DecDoubt_VolunteerRegDoubt[(int)curFameTier];
        // The range is the tier's base value ±10%, with the 10% truncated to an int: a base of 55
        // gives 5, so the max is 60 and the min is 50.
        int maxValue = baseValue + (int)(baseValue * 0.1f);
        int minValue = baseValue - (int)(baseValue * 0.1f);

        // Written as "max~min" so FixResultInnStatValueOnInit works from this range rather than
        // the original _param1.
        _param1 = $"{maxValue}~{minValue}";
        Debug.Log("[Test#DoubtFT#] " + _param1);

        FixResultInnStatValueOnInit();

    }
}

/*
 * Closes or reopens a camp's facilities by attaching or removing a support effect chosen from the
 * happening item's camp type. The first part of _param1 is the effect parameter when attaching and
 * the key when removing, so both paths must receive the same value.
 */
using System;
using UnityEngine;

/// <summary>
/// 편의시설 폐쇄 / 복구 효과
/// </summary>
public class HpnEffect_CloseFacility : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        // Only CLOSE_FACILITY attaches; every other effect type takes the reopen path.
        switch (_type)
        {
            case HpnEffectType.CLOSE_FACILITY:
                AttachSupEffectForCloseFacility();
                break;
            default:
                DetachSupEffectForOpenFacility();
                break;
        }
    }

    void AttachSupEffectForCloseFacility()
    {
        string supFxName;
        switch (_parentHpnItem.CampType)
        {
            case CampType.INN: supFxName = "sup_Inn_NoFacil_Mou"; break;
            case CampType.SEASIDE: supFxName = "sup_Inn_NoFacil_Sea"; break;
            // Camps other than INN and SEASIDE get no effect.
            default: return;
        }

        SupportEffectData seData = TableDataManager.Instance.FindSupportEffectData(supFxName);
        if (seData == null) { return; }

        string supfxGenID = MakeGenID();
        string[] arrParam1 = _param1.Split(DIConstants.SeparatorChar);
        // _param1 must hold exactly two parts: the effect parameter, then turn info that is
        // converted to a duration. Any other part count attaches nothing.
        if (arrParam1.Length != 2) { return; }
        int durationBySpendingTime = CommonMethods.ConvertStrTurnInfoToInt(arrParam1[1]);
        if (_parentHpnItem.ParentHpnCase.HpnWhenDrawed == _parentHpnItem) // 뽑힌 시점에
        {
            durationBySpendingTime += 1; // 약간의 추가턴 주기(실제 적용되는 시점에 턴 소모가 되기 떄문)
        }

        InnManagerOnStage.Instance.AttachSupEffect(seData, supfxGenID, durationBySpendingTime, arrParam1[0]);
    }

    void DetachSupEffectForOpenFacility()
    {
        string supFxName;
        switch (_parentHpnItem.CampType)
        {
            case CampType.INN: supFxName = "sup_Inn_NoFacil_Mou"; break;
            case CampType.SEASIDE: supFxName = "sup_Inn_NoFacil_Sea"; break;
            default: return;
        }

        string[] arrParam1 = _param1.Split(DIConstants.SeparatorChar);

        InnManagerOnStage.Instance.RemoveSupEffectForNoFacil(supFxName, arrParam1[0]);
    }

}

/*
 * Attaches or removes inn support effects according to the effect type. CLOSE_INN attaches a fixed
 * effect with a duration taken from turn info, and SUPFX_ADD_INN attaches the effect named in
 * _param1. Any other type removes an effect by name.
 */
using System;
using UnityEngine;

public class HpnEffect_SupFxOnInn : HappeningEffect
{
    #region overrides
    public override void ExecuteHpnEffect()
    {
        // CLOSE_INN returns early and writes its own log line, which includes the duration.
        if (_type == HpnEffectType.CLOSE_INN)
        {
            ExecuteHpnEffectForClosedInn();
            return;
        }

        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기");

        if (_type == HpnEffectType.SUPFX_ADD_INN)
        {
            // _param1 is "effect id/turns", so "<id>/3" attaches for 3 turns. An unparsable count
            // gives 0, and the id is also passed as the effect parameter.
            string[] splitedParam1 = _param1?.Split(DIConstants.SeperatorForSlash);
            string svID = splitedParam1[0]; // supfx
            int.TryParse(splitedParam1[1], out int durationTurns);

            SupportEffectData seData = TableDataManager.Instance.FindSupportEffectData(svID);
            if (seData == null) { return; }

            string supfxGenID = MakeGenID();
            InnManagerOnStage.Instance.AttachSupEffect(seData, supfxGenID, durationTurns, svID);
        }
        else // REMOVE
        {
            string supFxUname = _param1;
            InnManagerOnStage.Instance.RemoveSupEffectByUname(supFxUname);
        }
    }

    void ExecuteHpnEffectForClosedInn()
    {
        int durationBySpendingTime = CommonMethods.ConvertStrTurnInfoToInt(_param1);

        string supFxName = "sup_Inn_CloseInn";
        SupportEffectData seData = TableDataManager.Instance.FindSupportEffectData(supFxName);
        if (seData == null) { return; }

        string supfxGenID = MakeGenID();

        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기 - duration {durationBySpendingTime}, supFx {supFxName} ");
        InnManagerOnStage.Instance.AttachSupEffect(seData, supfxGenID, durationBySpendingTime, supFxName);
    }
    #endregion
}

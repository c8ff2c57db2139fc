/*
 * Attaches the "sup_Inn_UnstablePortal" support effect, reading a parameter and a duration from a
 * two-part _param1. Any other part count attaches nothing, and an unparsable duration becomes 0.
 */
using System;
using UnityEngine;

public class HpnEffect_UnstablePortal : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        SupportEffectData seData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_UnstablePortal");
        if (seData == null) { return; }

        string supfxGenID = MakeGenID();
        string[] arrParam1 = _param1.Split(DIConstants.SeparatorChar);
        if (arrParam1.Length != 2) { return; }

        int.TryParse(arrParam1[1], out int durationTurns);
        InnManagerOnStage.Instance.AttachSupEffect(seData, supfxGenID, durationTurns, arrParam1[0]);
    }
}

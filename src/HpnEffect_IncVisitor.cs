/*
 * Attaches a camp-specific visitor-spawn support effect whose duration comes from _param1.
 */
using System;
using UnityEngine;

public class HpnEffect_IncVisitor : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        string supFxName;
        switch (_parentHpnItem.CampType)
        {
            case CampType.INN: supFxName = "sup_InnSpawnVisitor_Mou"; break;
            case CampType.SEASIDE: supFxName = "sup_InnSpawnVisitor_Sea"; break;
            default: return;
        }
        SupportEffectData seData = TableDataManager.Instance.FindSupportEffectData(supFxName);
        if (seData == null) { return; }

        string supfxGenID = MakeGenID();
        string[] arrParam1 = _param1.Split(DIConstants.SeparatorChar);
        // _param1 needs exactly four parts. The third is the duration, and the others are rejoined
        // in order without it. For example, with a comma as the separator, "A,B,3,C" attaches for
        // 3 turns with "A,B,C".
        if (arrParam1.Length != 4) { return; }

        int.TryParse(arrParam1[2], out int durationTurns);

        string newParam1 = $"{arrParam1[0]}{DIConstants.SeparatorChar}{arrParam1[1]}{DIConstants.SeparatorChar}{arrParam1[3]}";
        InnManagerOnStage.Instance.AttachSupEffect(seData, supfxGenID, durationTurns, newParam1);
    }
}

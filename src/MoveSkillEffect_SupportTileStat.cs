/*
 * Attaches the table's support effect to a reserved skill tile and removes it when the reservation
 * is cancelled, both keyed by an ID made from the tile. Reserving skips an empty effect name, a
 * name missing from the table, or a tile that already has the same support type.
 */
using UnityEngine;


public class MoveSkillEffect_SupportTileStat : MoveSkillEffect
{
    // 스킬존의 지속시간도 보조효과 부여할 때 정해짐
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (_supFxName == "") return;
        
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null) return;

        if (targetRow.SupFXsOnTile?.Exists(x => x.SupType == seBaseData.supportType) ?? false) return;

        string genID = MakeGenID(targetRow.TileID);
        int duration = CalculateDuration();
        targetRow.AttachSupportEffectToSkillTile(seBaseData, genID, duration, _supParam); 
        return;
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
        string genID = MakeGenID(targetRow.TileID);
        targetRow.DetachSupportEffectAtSkillTile(genID);
        return;
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        return;
    }

}

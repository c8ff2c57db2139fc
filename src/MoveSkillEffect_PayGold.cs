/*
 * Marks a reserved skill tile with a support effect and pays gold when a unit enters the
 * skill-tile lane. Reserving attaches the table's support effect under an ID made from the tile,
 * and cancelling removes it by the same ID. Entering the lane adds _effParam gold to the unit's
 * camp.
 */
using UnityEngine;

public class MoveSkillEffect_PayGold : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (_supFxName == "") return;
        
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null) return;

        // A null effect list counts as no match, and a tile already holding this support type
        // keeps its effect.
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

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        if (tile.tilePos.lane != DIConstants.LaneNumOfSkillTile) return;
        int payValue = _effParam;
        tile.RelatedSkillTile.RefInfoTile.ShowGoldAcquireEffect();
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(payValue, targetUnit.Camp);
    }

}

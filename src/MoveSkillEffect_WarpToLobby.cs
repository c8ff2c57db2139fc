/*
 * Sends units into the inn through a portal mark. Reserving and cancelling attach and remove the
 * table's support effect on the skill tile, keyed by an ID made from the tile. While paths are
 * found, a qualifying unit gets the sup_UnitUsePortal effect if its camp still has vacancy, and
 * reverting or recalculating paths removes it. Entering the skill-tile lane calls EnterInn with
 * the current period.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkillEffect_WarpToLobby : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (_supFxName == "") return;
        
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null) return;

        // A null effect list counts as no match, so only a tile already holding this support type
        // is skipped.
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
        if (targetUnit == null) return;
        if (_pickUnitType == MSE_PickUnitType.WANT_ENTER && !targetUnit.WantToEnter)
        {
            return;
        }

        if (targetUnit.HasImmune) 
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }

        // 캠프에 여관방이 남았는 지
        int currentVacancy;
        // Only MOUNTAIN and SEASIDE camps have vacancy counts, so a unit of any other camp gets no
        // mark.
        if (targetUnit.Camp == CampType.MOUNTAIN)
        {
            currentVacancy = InnManagerOnStage.Instance.CampStat_Mou.CountVacancy;
        }
        else if (targetUnit.Camp == CampType.SEASIDE)
        {
            currentVacancy = InnManagerOnStage.Instance.CampStat_Sea.CountVacancy;
        }
        else
        {
            return;
        }

        // Counts alive characters already carrying the portal effect, so a new mark is added only
        // while marked units are fewer than free rooms. With 3 rooms and 3 marked units, a fourth
        // is refused.
        int cowantEnter = CharacterManager.Instance.Characters.FindAll(x => 
            x.State == CharStateInStage.Alive && 
            x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_UnitUsePortal")
        ).Count;
        if (currentVacancy <= cowantEnter) return;

        // The effect attached is always sup_UnitUsePortal, whatever _supFxName holds, though
        // duration, parameter and comments come from this effect.
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData("sup_UnitUsePortal");
        if (seBaseData == null) return;
        string genID = MakeGenID(targetRow.TileID);
        int duration = CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(seBaseData, genID, duration, _supParam, _strSupComments);
        return;
    }

    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null) return;
        if (targetUnit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE))
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
        
        string genID = MakeGenID(targetRow.TileID);
        targetUnit.ActionController.RemoveSupEffect(genID);
    }
    
    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
        string genID = MakeGenID(targetRow.TileID);
        // Collects every character holding an effect with this tile's ID and reverts each one, so
        // immune units keep theirs.
        List<CharacterInStage> chars = CharacterManager.Instance.Characters.FindAll(x => 
            x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID));
        if (chars == null) return;
        foreach (CharacterInStage target in chars)
        {
            DetachWhileRevertPathAtUnit(targetRow, target);
        }
    }

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        if (targetUnit.HasImmune) 
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
        if (tile.tilePos.lane != DIConstants.LaneNumOfSkillTile) return;
        targetUnit.EnterInn(CurPeriod);
    }

}

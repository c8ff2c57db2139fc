/*
 * Applies a support effect to units as paths are found across a skill tile, and removes it when
 * paths are reverted or recalculated, keyed by an ID made from the tile. AttachWhenCharSpawn
 * attaches the same effect when a character spawns, keyed by an ID made from referMseName instead.
 * Immune units neither gain nor lose the effect through the path hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MoveSkillEffect_SupportUnitStat : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        return;
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
        return;
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null) return;

        // Immunity is read from the U_IMMUNE support effect on the unit.
        if (targetUnit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE)) 
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
        if (_pickUnitType == MSE_PickUnitType.WANT_ENTER && !targetUnit.WantToEnter)
        {
            return;
        }

        // For this skill only units that want to enter qualify: NORMAL always does, RARE from
        // skill level 2, UNIQUE and LEGENDARY never, and other grades pass.
        if(targetRow.RefSkillOnTile.UName.Contains("mSkill_Bami_WaitMoment"))
        {
            if (!targetUnit.WantToEnter) return; 
            int level = targetRow.RefSkillOnTile.Level;
            switch (targetUnit.Grade)
            {
                case CharacterGrade.NORMAL: break;
                case CharacterGrade.RARE:
                    if (level < 2) return;
                    break;
                case CharacterGrade.UNIQUE:
                case CharacterGrade.LEGENDARY:
                    return;
            }
        }
        // For this skill the unit must stand in the tile's closest row and share its camp.
        if(targetRow.RefSkillOnTile.UName.Contains("mSkill_Butter_Ambush"))
        {
            if (targetRow.CloseTileRow != targetUnit.TilePosition.row || targetRow.Camp != targetUnit.Camp)
            {
                return;
            }
        }

        if (_supFxName == "") return;
        
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null) return;
        
        string genID = MakeGenID(targetRow.TileID);
        int duration = CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(seBaseData, genID, duration, _supParam, _strSupComments);
        return; 
        
    }
    
    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null) return;
        // An immune unit keeps any effect it has, because removal is skipped as well.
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
        // Collects every character holding an effect with this tile's ID and reverts each through
        // the path-revert hook, so immune units are skipped there.
        List<CharacterInStage> chars = CharacterManager.Instance.Characters.FindAll(x => 
            x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID));
        if (chars == null) return;
        foreach (CharacterInStage target in chars)
        {
            DetachWhileRevertPathAtUnit(targetRow, target);
        }
    }

    /// <summary>
    /// Unlike the path hooks, no immunity or pick-type check applies here. Only a missing unit, an
    /// empty effect name or an unknown table entry stops it.
    /// </summary>
    public void AttachWhenCharSpawn(CharacterInStage targetUnit, string referMseName)
    {
        if (targetUnit == null) 
        {
            Debug.Log("Error - No Unit");
            return;
        }
        if (_supFxName == "") return;
        
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null) return;
        string genID = MakeGenID(referMseName);
        int duration = CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(seBaseData, genID, duration, _supParam, _strSupComments);
        return; 
    }
    
}

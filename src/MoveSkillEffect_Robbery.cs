/*
 * Marks units for robbery while paths are found and pays out gold from marked units at the start
 * tile. During pathing, a unit in the skill tile's closest row and camp gets the table's support
 * effect under an ID made from the tile, and reverting or recalculating paths removes it by that
 * ID. At the start tile, each unit in that row carrying U_ROBBERIED yields _effParam gold scaled
 * by grade.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkillEffect_Robbery : MoveSkillEffect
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

        // Units outside the tile's closest row, or of another camp, are left unmarked.
        if (targetRow.CloseTileRow != targetUnit.TilePosition.row || targetRow.Camp != targetUnit.Camp)
        {
            return;
        }

        Debug.Log("습격마킹 - " + targetUnit.CharName);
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
        string genID = MakeGenID(targetRow.TileID);
        targetUnit.ActionController.RemoveSupEffect(genID);
    }
    
    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
        string genID = MakeGenID(targetRow.TileID);
        // Collects every character holding an effect with this tile's ID into a new list, then
        // removes the effect from each one.
        List<CharacterInStage> chars = CharacterManager.Instance.Characters.FindAll(x => 
            x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID));
        if (chars == null) return;
        foreach (CharacterInStage target in chars)
        {
            DetachWhileRevertPathAtUnit(targetRow, target);
        }
    }

    public override void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {
        List<CharacterInStage> chars = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
        int payValue = _effParam;
        foreach (CharacterInStage target in chars)
        {
            Debug.Log("습격 시도 - OccurOnStartTile - " + target.CharName);
            if (target.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ROBBERIED))
            {
                // Grade scales the payout: NORMAL 0.7, RARE 1.0, UNIQUE 1.5, and any other grade
                // keeps 1.0.
                float multiValue = 1.0f;
                switch(target.Grade)
                {
                    case CharacterGrade.NORMAL :
                        multiValue = 0.7f; break;
                    
                    case CharacterGrade.RARE :
                        multiValue = 1.0f; break;

                    case CharacterGrade.UNIQUE :
                        multiValue = 1.5f; break;
                }
                // The cast truncates, so an _effParam of 5 pays 3 for NORMAL and 7 for UNIQUE.
                int realPayValue = (int)(payValue * multiValue);
                target.AnimationController.ShowGoldAcquireEffect(true);
                InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(realPayValue, targetRow.Camp, true);
            }
        }
    }
}

/*
 * Shifts a camp's doubt by chance when a unit enters a tile, or, for start-only effects, once per
 * robbed unit in the tile's closest row. Both paths end in AddDoubtValueForMseDoubt, which rolls
 * against _effParam and updates doubt and its UI through InnManagerOnStage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MoveSkillEffect_Doubt : MoveSkillEffect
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
        return;
    }

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        if (targetUnit.HasImmune) 
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
      
        // Start-only effects act through OccurOnStartTileForOnlyStartType instead.
        if (_occurTileType == MSE_OccurTileType.ONLY_START) 
        {
            Debug.Log("Ignore by OnlyStartTileType");
            return;
        }

        AddDoubtValueForMseDoubt(targetUnit);
    }

    public override void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {
        if (_occurTileType != MSE_OccurTileType.ONLY_START)
        {
            Debug.Log("Ignore by Not OnlyStartTileType");
            return;
        }

        List<CharacterInStage> chars = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
        foreach (CharacterInStage target in chars)
        {
            // Only units carrying U_ROBBERIED count, and immunity isn't checked on this path.
            if (target.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ROBBERIED))
            {
                AddDoubtValueForMseDoubt(target);
            }
        }

        return;
    }

    private void AddDoubtValueForMseDoubt(CharacterInStage targetUnit)
    {
        // DEC_DOUBT lowers doubt by 1, and any other type, such as INC_DOUBT, raises it by 2.
        int doubtValue = (_effectType == MSkillEffectType.DEC_DOUBT) ? -1 : 2;
        int probability = _effParam;
        // _effParam is a percent chance: Range(0,100) yields 0 to 99, so 30 succeeds on 30 of 100
        // rolls, 0 never succeeds and 100 always does.
        bool isSucceed = UnityEngine.Random.Range(0, 100) < probability ? true : false;
        if (isSucceed)
        {
            InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(doubtValue, targetUnit.Camp);
        }
    }

}

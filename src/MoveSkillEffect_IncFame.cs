/*
 * Grants a camp fame when a non-immune unit enters a tile. It plays the unit's fame effect for its
 * camp and adds _effParam fame through InnManagerOnStage, which also updates the UI. The reserve,
 * cancel and pathfinding hooks do nothing.
 */
using UnityEngine;

public class MoveSkillEffect_IncFame : MoveSkillEffect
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
      
        int addingValue = _effParam;
        targetUnit.AnimationController.ShowFameAcquireEffect(targetUnit.Camp);
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(addingValue, targetUnit.Camp);
    }
}

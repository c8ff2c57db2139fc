/*
 * Overrides the three required hooks with empty bodies, so reserving, cancelling a reservation or
 * pathing over a tile does nothing here.
 */
using UnityEngine;

public class MoveSkillEffect_Etc : MoveSkillEffect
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
}

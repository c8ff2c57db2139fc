/*
 * Adds a support effect from the table to the battle characters picked for this skill effect when
 * the skill is reserved, and removes it by name when the reservation is cancelled, moving `_state`
 * between Ready and Normal.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleSkillEffect_SupportBTUnitStat : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        // A null pick list is logged and leaves `_state` unchanged. An empty list still reaches
        // Ready with no effect added.
        List<CharacterForBattle> pickedTargets = PickBTCharactersByPickType();
        if (pickedTargets == null)
        {
            Debug.LogError("Error - No Targets");
            return;
        }

        SupportEffectData supFX = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (supFX == null)
        {
            Debug.LogError("Error - Support Effect Not Exist");
            return;
        }

        // One generated ID is shared by every target, so the effects added in this call share one
        // identity.
        string genID = MakeGenID();
        foreach (CharacterForBattle target in pickedTargets)
        {
            target.AddSupEffect(supFX, genID, _supEffParam);
        }

        // Ready is set only after every target has the effect. Either early return above leaves
        // the previous state.
        _state = BSE_State.Ready;
    }

    public override void DetachWhenCanceldReserving()
    {
        // Removal walks the parent skill's `Targets` and removes each effect by support effect
        // name together with this instance as owner.
        List<CharacterForBattle> pickedTargets = _parentBattleSkill.Targets;
        if (pickedTargets == null)
        {
            Debug.LogError("Error - No Targets");
            return;
        }

        foreach (CharacterForBattle target in pickedTargets)
        {
            target.RemoveSupEffect(_supFxName, this);
        }

        _state = BSE_State.Normal;
    }
}

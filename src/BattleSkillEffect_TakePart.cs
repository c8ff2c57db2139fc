/*
 * Moves every battle character tied to the parent skill to the skill's camp and into the manager's
 * front NPC list on reservation, and reverts both on cancellation. It also reports that NPCs must
 * be created, from its pick parameters.
 */
using System.Collections.Generic;

public class BattleSkillEffect_TakePart : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        // Characters are matched when `RefSkillUNameForNPC` equals the parent skill's UName.
        // FindAll gives an empty list when none match, so the loop then does nothing.
        List<CharacterForBattle> cfbList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        foreach (CharacterForBattle cfb in cfbList)
        {
            cfb.ChangeSideForSupportBySkill(_parentBattleSkill.RelatedCamp);
            BattleManager.Instance.AddBtNpcAtFrontList(cfb);
        }
    }

    public override void DetachWhenCanceldReserving()
    {
        // The same match as in the attach step, so cancelling reverts the side change and
        // front-list entry for the same set of characters.
        List<CharacterForBattle> cfbList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        foreach (CharacterForBattle cfb in cfbList)
        {
            cfb.CancelChangingSide();
            BattleManager.Instance.RemoveBtNpcAtFrontList(cfb);
        }
    }

    /// <summary>
    /// Unconditionally true for this effect type, so callers treat it as one that needs NPCs.
    /// </summary>
    public override bool NeedsCreateNPC
    {
        get
        { return true; }
    }

    /// <summary>
    /// The NPC to create is described by the string and int pick parameters, returned as a pair in
    /// that order.
    /// </summary>
    public override (string, int) FindNpcInfoForCreate()
    {
        return (_pickStrParam, _pickIntParam);
    }

}

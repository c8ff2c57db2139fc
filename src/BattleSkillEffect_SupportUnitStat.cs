/*
 * Both reservation hooks are empty, so reserving or cancelling this effect changes nothing.
 */
using UnityEngine;

public class BattleSkillEffect_SupportUnitStat : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
    }
    public override void DetachWhenCanceldReserving()
    {
    }
}

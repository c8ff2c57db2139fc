/// <summary>
/// An effect with no reservation hooks.
/// </summary>
public class BattleSkillEffect_Etc : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        // Do Nothing for Effect_Etc
    }

    public override void DetachWhenCanceldReserving()
    {
        // Do Nothing for Effect_Etc
    }
}

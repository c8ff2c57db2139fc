/// <summary>
/// Implements only the three required hooks, each with an empty body, so this effect does nothing
/// on reservation, cancellation or path finding.
/// </summary>
public class MoveSkillEffect_Death : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
    }
}

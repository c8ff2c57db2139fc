/*
 * Defines a row, camp and force-flag value that can only be set through its constructor, plus an
 * effect class with no behaviour of its own.
 */
using UnityEngine;

public struct TargetSkillTilesForHpnEvent
{
    public TargetSkillTilesForHpnEvent (int row, CampType campType, bool isForce)
    {
        Row = row;
        CampType = campType;
        IsForce = isForce;
    }

    public int Row { get; private set; }
    public CampType CampType { get; private set; }
    public bool IsForce { get; private set; }
}

public class HpnEffect_SetSkillM : HappeningEffect
{

}

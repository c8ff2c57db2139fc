/*
 * Cancels facility use for the visitor with the happening case's UnitSpawnID, doing nothing once
 * _isDone is set.
 */
using UnityEngine;

public class HpnEffect_NotUseFacil : HappeningEffect
{
    #region overrides
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기");

        if (_isDone) { return; }

        InnTileManager.Instance.CancelUsingFacilByVisitor(_parentHpnItem.ParentHpnCase.UnitSpawnID);
    }
    #endregion
}

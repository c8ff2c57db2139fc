/*
 * Creates a move skill effect for the inn from the data named by _param1, passing this effect to
 * SkillCreator. An unknown name does nothing.
 */
using UnityEngine;

public class HpnEffect_SetMSE : HappeningEffect
{
    #region overrides
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기");

        string mseUserName = _param1;
        MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseUserName);
        if (mseData == null) { return; }

        SkillCreator.CreateMSEffectForInnByHpn<MoveSkillEffect>(mseData, this);
    }
    #endregion
}

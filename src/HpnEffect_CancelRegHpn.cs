/*
 * Logs, then applies a change chosen by param1: 2 resets the local event controller's regular
 * parameters, while 1, other values or an unparsable param do nothing.
 */
using UnityEngine;

public class HpnEffect_CancelRegHpn : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        // Param1 값에 따라 다르게 동작합니다.
        int.TryParse(_param1, out int isSetProperty);
        switch (isSetProperty)
        {
            case 1:
                break;
            case 2: // 정기 발동을 발생하지 않게 한다.
                InnManagerOnStage.Instance.LocalEventCon.ResetParamForLocalEveltRegular();
                break;
        }
    }
}

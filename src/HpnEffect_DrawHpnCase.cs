using UnityEngine;

public class HpnEffect_DrawHpnCase : HappeningEffect
{
    #region overrides
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{this.GetType()} 효과 적용하기");
        string showEvtGenID = _param1;
        // Due next turn so the follow-up case appears only after this turn's choices finish.
        int dueTurn = CurTurnCount + 1; // 지금 턴의 선택지들이 다 끝난 뒤 화면에 등장해야 한다
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(showEvtGenID, dueTurn);
    }
    #endregion
}

/*
 * Shows one support effect as an icon whose opacity follows the effect's state, with a
 * remaining-turn label and a hover tooltip built from the effect's name and that label. OnHover
 * reads the effect that SetEffectState stores, so SetEffectState must run first.
 */
using UnityEngine;

public class UIInnSupEffectIcon : MonoBehaviour
{
    bool _isActive = false;
    Vector3 _destPos;

    [SerializeField]
    UISprite _iconImg;

    [SerializeField]
    UILabel _txtRemainTurn;

    SupportEffect _refSupEffect;
    public SupportEffect RefSupEffect
    {
        get { return _refSupEffect; }
    }

    SupFxState _curState = SupFxState.NORMAL;

    public void OnHover(bool state)
    {
        if (state)
        {
            string tooltipTxt = Localization.Get(_refSupEffect.StrName) + " (" + _txtRemainTurn.text + ")";
            CommonToolTip.Instance.Show(tooltipTxt, transform.position);
            return;
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    public void SetEffectState(SupportEffect supEffect)
    {
        string icon = supEffect.ImgIcon;
        SupFxState state = supEffect.State;
        int remainTurn = supEffect.RemainedTurn;

        if (icon != "")
        {
            gameObject.SetActive(true);

            float alpha = 0;
            // Reserved effects draw at 0.7 opacity, and pre-active and active effects at full; any
            // other state leaves alpha at 0.
            if (state == SupFxState.RESERVED)
            {
                alpha = 0.7f;
            }
            else if (state == SupFxState.PRE_ACTIVE)
            {
                alpha = 1.0f;
            }
            else if (state == SupFxState.ACTIVED)
            {
                alpha = 1.0f;

                // Prev State가 ACTIVED 가 아니면 충격 연출 주기
                if (_curState != SupFxState.ACTIVED)
                {
                    TweenScale ts = GetComponent<TweenScale>();
                    if (ts != null)
                    {
                        ts.ResetToBeginning();
                        ts.PlayForward();
                    }
                }
            }

            _iconImg.alpha = alpha;
            _iconImg.spriteName = icon;
            // A remaining count of 0 or less shows the last-turn text instead of a number.
            _txtRemainTurn.text = 
                (remainTurn > 0) ?
                string.Format(Localization.Get("STRSYS_UI_SUPFX_REMAINEDTURN"), remainTurn) : Localization.Get("STRSYS_UI_SUPFX_LASTTURN");

            // 특정 효과의 경우 세계관 스포일러 방지를 위해 턴 숨기기
            if (supEffect.UName == "sup_Inn_UnstablePortal" 
                && !StageView.Instance.IsFreeMode
                && RecordDataManager.Instance.CurStageNum == 11
                && !StageManager.Instance.IsOccuredEvent("w11_stage_04-1A0")
                && !StageManager.Instance.IsOccuredEvent("w11_stage_04-1B0")
                && !StageManager.Instance.IsOccuredEvent("w11_stage_04-1C0")
                )
            {
                // The tooltip repeats this label, so it shows "??" too.
                _txtRemainTurn.text = string.Format("??");
            }

            _curState = state;
        }
        else
        {
            gameObject.SetActive(false);

            // Resetting to NORMAL lets the pulse play again the next time the effect becomes
            // active.
            _curState = SupFxState.NORMAL;
        }

        _refSupEffect = supEffect;
    }
}

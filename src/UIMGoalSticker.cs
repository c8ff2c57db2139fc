/*
 * A single monthly-goal sticker. InitSticker picks the sprite for a goal state and keeps that
 * state. Set later shows or hides the sticker, optionally with a pop-in, and returns the kept
 * state.
 */
using UnityEngine;

public class UIMGoalSticker: MonoBehaviour
{
    [SerializeField] private UISprite _imgSticker;
    private UIMgState _refMgState = UIMgState.SUCCESSED;

    public void InitSticker(UIMgState refUIMgState)
    {
        switch (refUIMgState)
        {
            case UIMgState.ALWAYS:
                _imgSticker.spriteName = "mgoal_sticker_always";
                break;
            case UIMgState.SUCCESSED:
                _imgSticker.spriteName = "mgoal_sticker_successed";
                break;
            case UIMgState.SUCCESS_SOON:
                _imgSticker.spriteName = "mgoal_sticker_success_soon";
                break;
            case UIMgState.SUCCESS_ING:
                _imgSticker.spriteName = "mgoal_sticker_success_ing";
                break;
            case UIMgState.SECRET:
                _imgSticker.spriteName = "mgoal_sticker_empty";
                break;
            case UIMgState.FAIL_ING:
                _imgSticker.spriteName = "mgoal_sticker_empty";
                break;
            case UIMgState.FAIL_SOON:
                _imgSticker.spriteName = "mgoal_sticker_fail_soon";
                break;
            case UIMgState.FAILED:
                _imgSticker.spriteName = "mgoal_sticker_failed";
                break;
            // HIDE and any unlisted state deactivate the sticker and return before the state is
            // stored, so the previously kept state remains.
            case UIMgState.HIDE:
            default:
                this.gameObject.SetActive(false);
                return;
        }
        _refMgState = refUIMgState;
        this.gameObject.SetActive(true);
    }

    public UIMgState Set(bool isActive, bool mTween = false)
    {
        if (isActive)
        {
            if (_refMgState != UIMgState.HIDE)
            {
                this.gameObject.SetActive(true);
                // The pop-in starts at 1.5 times normal size and scales back to 1 over 0.15
                // seconds.
                if (mTween)
                {
                    transform.localScale = Vector3.one * 1.5f;
                    TweenScale.Begin(gameObject, 0.15f, Vector3.one);
                }
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        // The kept state is returned whether the sticker was shown or hidden, so callers know
        // which state was revealed.
        return _refMgState;
    }
}

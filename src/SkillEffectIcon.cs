/*
 * Drives a single buff or debuff icon. Its opacity reflects the effect's state, and a scale tween
 * plays when the state first becomes ACTIVED. The last state is remembered between calls so the
 * tween does not replay. An empty icon name hides the object and resets that memory.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class SkillEffectIcon : MonoBehaviour
{
    public UISprite _effectIcon;
    private SupFxState curState;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void SetEffectState(string iconName, SupFxState effectState, int remainedTurn)
    {
        if (iconName != "")
        {
            gameObject.SetActive(true);
            // States other than the three handled below keep alpha 0.
            float iconAlpha = 0;
            if (effectState == SupFxState.RESERVED)
            {
                iconAlpha = 0.7f;
            }
            else if (effectState == SupFxState.PRE_ACTIVE)
            {
                iconAlpha = 1.0f;
            }
            else if (effectState == SupFxState.ACTIVED)
            {
                iconAlpha = 1.0f;

                // The tween plays only on the transition into ACTIVED, so repeated ACTIVED updates
                // do not restart it. A TweenScale must be on this GameObject.
                if (curState != SupFxState.ACTIVED)
                {
                    TweenScale tw = this.GetComponent<TweenScale>();
                    tw.ResetToBeginning();
                    tw.PlayForward();
                }
            }

            _effectIcon.alpha = iconAlpha;
            // A turn count of 3 becomes "3T". Zero or negative counts pass an empty string.
            if (remainedTurn > 0)
            {
                SetIconInfo(iconName, string.Format("{0}T", remainedTurn));
            }
            else
            {
                SetIconInfo(iconName, "");
            }
            curState = effectState;
        }
        else
        {
            gameObject.SetActive(false);
            // This reset makes the next ACTIVED state play the tween again.
            curState = SupFxState.NORMAL;
        }
    }

    public void SetIconInfo(string iconName, string text)
    {
        _effectIcon.spriteName = iconName;
    }
}

/*
 * Switches the card's Animator between Normal (0 or any unknown value), Draw (1) and Alert (2).
 * Each switch sets the trigger and restarts the state from time zero, and Draw and Normal hide the
 * alert image.
 */
using UnityEngine;

public class UIHappeningCardAnim : UIMecanimEffect
{
    [SerializeField] protected Animator _animCardRoot;
    [SerializeField] protected GameObject _imgAlert;

    //state : 1-draw, 2-alert
    public void SetCardAnim(int nState, bool bAlertForced = false)
    {
        switch(nState)
        {
            case 1:
                {
                    _imgAlert.SetActive(false);
                    _animCardRoot.SetTrigger("Draw");
                    _animCardRoot.Play("Draw", -1, 0f);

                    // A forced alert stores a one-shot callback in the inherited _callback that
                    // switches to Alert and then clears itself.
                    if(bAlertForced)
                    {
                        _callback = delegate ()
                        {
                            SetCardAnim(2);
                            _callback = null;
                        };
                    }
                }
                break;
            case 2:
                {
                    _imgAlert.SetActive(true);
                    _animCardRoot.SetTrigger("Alert");
                    _animCardRoot.Play("Alert", -1, 0f);
                }
                break;
            case 0:
            default:
                {
                    _imgAlert.SetActive(false);
                    _animCardRoot.SetTrigger("Normal");
                    _animCardRoot.Play("Normal", -1, 0f);
                }
                break;
        }      
    }

    public override void OnFinished()
    {
        base.OnFinished();
    }
}

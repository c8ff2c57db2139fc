/*
 * Lazily creates one popup from a prefab, shows its goal panel, and lets the UI Cancel action
 * close it. Show subscribes the cancel handler and Close unsubscribes it. Closing plays the
 * panel's position tween in reverse before hiding. A flag ignores repeated close requests until
 * that hide finishes.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;


public class MGoalInfoPopup : FunctionPopupBase
{
    private static MGoalInfoPopup _instance = null;

    public static MGoalInfoPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The window is created only when nothing is cached; later reads reuse the same
                // instance.
                _instance = CreateWindow<MGoalInfoPopup>("Prefabs/UI/Popups/MGoalInfoPopup");
            }

            return _instance;
        }
    }

    [SerializeField] private UIMGoalPopupBase _mGoalPopupBase = null;

    private Action _callbackClose = null;

    /// <summary>
    /// Set while a close is in progress, so a second Close call (for example Cancel pressed twice)
    /// returns early.
    /// </summary>
    private bool _isAnimatingToClose = false;

    public void InitPopup()
    {
        gameObject.SetActive(false);
    }

    public override void Show(Action callbackClose = null)
    {
        _callbackClose = callbackClose;

        _mGoalPopupBase.Init();

        base.Show();

        // Each Show adds one handler and each Close removes one, so Show and Close are expected to
        // alternate.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel")
                                     .performed += OnCancel;

        SoundManager.Instance.PlaySoundByName("sfx_window_open", 0);
    }

    public override void Close(Action callback = null)
    {
        if(_isAnimatingToClose == true)
        {
            return;
        }

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel")
                                                     .performed -= OnCancel;
        
        var twP = new TweenPosition();

        twP = _mGoalPopupBase.GetComponent<TweenPosition>();

        _isAnimatingToClose = true;
        
        // If the panel has no TweenPosition, the else branch closes at once, with no animation.
        if(twP != null)
        {
            twP.PlayReverse();


            var eventClose = new EventDelegate(() =>
            {
                base.Close(callback);
                _callbackClose?.Invoke();
                _isAnimatingToClose = false;
            });

            // SetOnFinished replaces earlier finish callbacks with the close step. The added
            // callback then removes it, so a later forward play of the same tween does not close
            // the popup again.
            twP.SetOnFinished(eventClose);

            twP.AddOnFinished(() =>
            {
                twP.RemoveOnFinished(eventClose);
            });
        }
        else
        {
            base.Close(callback);
            _callbackClose?.Invoke();
            _isAnimatingToClose = false;
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        Close();
    }
}

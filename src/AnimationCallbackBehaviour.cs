/*
 * Runs a stored callback once when its animator state exits, then clears it so later exits of that
 * state do nothing.
 */
using System;

using UnityEngine;

public class AnimationCallbackBehaviour : StateMachineBehaviour
{
    private System.Action _callback;

    public void SetCallback(System.Action callback)
    {
        _callback = callback;
    }

    //--------------------------------

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _callback?.Invoke();
        _callback = null;
    }
}

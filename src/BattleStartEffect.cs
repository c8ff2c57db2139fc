/*
 * Plays the battle-start Spine message and a battle camera effect. The callback is stored in the
 * inherited field, and the inherited OnFinished is called after a fixed 1.3-second coroutine delay
 * that does not depend on the animation. Separately, the animation's Complete event hides the
 * message, clears its tracks and despawns this object.
 */
using System;
using System.Collections;

using Spine;
using Spine.Unity;

using UnityEngine;

public class BattleStartEffect : UIMecanimEffect
{
    #region 변수

    public SkeletonAnimation battleStartMsg;

    #endregion
    #region LifeCycle

    private void Awake()
    {
        battleStartMsg.gameObject.SetActive(false);
    }
    #endregion

    #region private 메서드

    public void Play(Action callback)
    {
        _callback = callback;

        //스파인 플레이
        battleStartMsg.gameObject.SetActive(true);
        TrackEntry anim = battleStartMsg.state.SetAnimation(0, "battle_start", false);
        // Update(0) applies the new animation's first pose at once, rather than waiting for the
        // next frame's update.
        battleStartMsg.Update(0);

        CameraControl cameraControl = Camera.main.GetComponent<CameraControl>();
        // The camera effect is skipped when the main camera has no CameraControl.
        if (cameraControl != null)
            cameraControl.PlayCameraEffect(CameraEffectType.BATTLE, 0.8f);

        StartCoroutine(PlayCallbackDelay(1.3f));
        anim.Complete += delegate
        {
            battleStartMsg.gameObject.SetActive(false);
            battleStartMsg.state.ClearTracks();
            UILoader.Despawn(transform);
        };

    }

    IEnumerator PlayCallbackDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        OnFinished();
    }
    #endregion

}

/*
 * When the object is disabled, plays the asset after the delay, either as a one-shot sound or as
 * looping background music.
 */
using UnityEngine;

/// <summary>
/// 꺼질 때 재생할 사운드
/// </summary>
public class PlaySoundOnDisable : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset;
    [SerializeField] private float delay;
    [SerializeField] private bool isBgm;

    private void OnDisable()
    {
        if (!isBgm)
            SoundManager.Instance.PlaySound(soundDataAsset, delay);
        else
            SoundManager.Instance.PlayBGM(soundDataAsset, delay, true);
    }
}

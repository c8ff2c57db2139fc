/*
 * Each time the object is enabled, plays the asset after the delay, either as a one-shot sound or,
 * when flagged, as looping background music.
 */
using UnityEngine;

/// <summary>
/// 켜질 때 재생할 사운드
/// </summary>
public class PlaySoundOnEnable : MonoBehaviour
{
   [SerializeField] private SoundDataAsset soundDataAsset;
   [SerializeField] private float delay;
   [SerializeField] private bool isBgm;
   
   private void OnEnable()
   {
       if (!isBgm)
           SoundManager.Instance.PlaySound(soundDataAsset, delay);
       else
           SoundManager.Instance.PlayBGM(soundDataAsset, delay, true);
   }
}

/*
 * On enable, stops the background music first, then plays the sound once.
 */
using UnityEngine;

public class PlaySoundOnEnableWithBgmOff : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset;
    
    private void OnEnable()
    {
        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlaySound(soundDataAsset);
    }
}

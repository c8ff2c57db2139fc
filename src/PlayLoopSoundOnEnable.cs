/*
 * Starts a looping sound through the sound manager when enabled, tagged with its sound type and
 * this object; stopping passes only the asset's name.
 */
using UnityEngine;

public class PlayLoopSoundOnEnable : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset;

    [SerializeField] private SoundType _soundType = SoundType.SFX;
    
    private void OnEnable()
    {
        StartLoopSound();
    }

    public void StartLoopSound()
    {
        SoundManager.Instance.PlayLoopSound(soundDataAsset, _soundType, gameObject);
    }

    public void StopLoopSound()
    {
        SoundManager.Instance.StopLoopSound(soundDataAsset.name);
    }
    
}

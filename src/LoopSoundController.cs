/*
 * Plays a looping sound on a given source and fades it out on request. The stored tween marks a
 * fade in progress, which a new play or disabling cancels.
 */
using UnityEngine;

public class LoopSoundController : MonoBehaviour
{
    private AudioSource _audioSource;
    private LTDescr _refLeanTween = null;

    public void PlayLoopSound(SoundDataAsset soundDataAsset, AudioSource source)
    {
        gameObject.SetActive(true);
        
        // A fade left over from an earlier stop would otherwise finish, stop the new sound and
        // hide this object.
        if (_refLeanTween != null)
        {
            LeanTween.cancel(gameObject);
            _refLeanTween = null;
        }
        _audioSource = source;
        
        if (soundDataAsset.audioClips.Length == 1)
        {
            source.clip = soundDataAsset.audioClips[0];
            source.loop = true;
            source.Play();
        }
        
        else
        {
            // With several clips, one is picked at random per start. Integer Range excludes the
            // length, so any index can be chosen.
            AudioClip audioClip = soundDataAsset.audioClips[Random.Range(0, soundDataAsset.audioClips.Length)];
            
            if (!audioClip)
            {
                Debug.Log(audioClip + "의 오디오 클립이 존재하지 않습니다.");
                return;
            }
            
            source.clip = audioClip;
            source.loop = true;
            source.Play();
        }
    }

    public void StopLoopSound()
    {
        if (_audioSource == null) return;
        
        if(_audioSource.loop)
            _audioSource.loop = false;

        // Fades over 0.3 seconds from the current volume to zero, and only then stops the source.
        _refLeanTween = LeanTween.value(gameObject, _audioSource.volume, 0, .3f)
            .setOnUpdate(val => _audioSource.volume = val)
            .setOnComplete(() =>
                {
                    _audioSource.Stop();
                    gameObject.SetActive(false);
                    _refLeanTween = null;
                });
    }

    private void OnDisable()
    {
        if (_refLeanTween != null)
        {
            LeanTween.cancel(gameObject);
            _refLeanTween = null;
        }
    }
}

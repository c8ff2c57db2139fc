/*
 * Starts the set background music, with its delay and loop flag, each time this object is enabled.
 */
using UnityEngine;

public class PlayBGMOnEnable : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset;
    [SerializeField] private float delay;
    [SerializeField] private bool isBgmLoop = true;
    
    private void OnEnable()
    {
        SoundManager.Instance.PlayBGM(soundDataAsset, delay, isBgmLoop);
    }
}

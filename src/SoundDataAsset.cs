/*
 * Holds a set of audio clips with a play priority and volume, and is created as an asset from the
 * editor menu.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "Data", menuName = "Scriptable Object/SoundDataAsset", order = 1)]
[Serializable]
public class SoundDataAsset : ScriptableObject
{ 
    public AudioClip[] audioClips;
    public int playPriority = 3; // 0~256
    [Range(0, 2)] public float volume = 0.5f;
}

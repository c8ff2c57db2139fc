using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays the game's sound effects, loops and BGM through AudioSources on its own object, which
/// survives scene loads. Sounds asked for by name come from the assets it knows, or else from
/// Resources/Sounds/&lt;name&gt;. Each SoundDataAsset gives its clips and volume.
/// </summary>
public class SoundManager : MonoBehaviour
{
    #region Fields

    private const string SoundPath = "Sounds/";

    [SerializeField] private List<SoundDataAsset> _soundDataAssets = new List<SoundDataAsset>();
    [SerializeField] private SoundDataAsset _movingSoundData;
    [SerializeField] private SoundDataAsset _textTypingSoundData;
    /// <summary>
    /// Output group per SoundType (BGM, SFX, AMBIENCE), where the volume settings apply.
    /// </summary>
    [SerializeField] private AudioMixerGroup[] _mixerGroups = new AudioMixerGroup[0];

    private readonly Dictionary<string, SoundDataAsset> _soundTable = new Dictionary<string, SoundDataAsset>();
    private readonly Dictionary<string, LoopSoundController> _loops = new Dictionary<string, LoopSoundController>();
    private readonly Dictionary<string, GameObject> _loopOwners = new Dictionary<string, GameObject>();

    private AudioSource _sfxSource;
    private AudioSource _bgmSource;
    private float _bgmVolume = 1f;
    private Coroutine _bgmDelay;

    #endregion

    #region Singleton

    private static SoundManager _instance;
    /// <summary>
    /// Created on first access from a Resources prefab; Awake keeps it across scene loads.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = Instantiate(Resources.Load("Prefabs/Common/SoundManager")) as GameObject;
                go.name = "~SoundManager";
                _instance = go.GetComponent<SoundManager>() ?? go.AddComponent<SoundManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        _sfxSource = gameObject.AddComponent<AudioSource>();
        _sfxSource.outputAudioMixerGroup = FindMixerGroup(SoundType.SFX);
        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.outputAudioMixerGroup = FindMixerGroup(SoundType.BGM);

        foreach (var asset in _soundDataAssets)
        {
            if (asset != null) _soundTable[asset.name] = asset;
        }
    }

    /// <summary>
    /// A loop started with an owner stops once that owner is gone or inactive.
    /// </summary>
    private void Update()
    {
        if (_loopOwners.Count == 0) return;
        var ended = new List<string>();
        foreach (var pair in _loopOwners)
        {
            if (pair.Value == null || !pair.Value.activeInHierarchy) ended.Add(pair.Key);
        }
        foreach (var soundName in ended) StopLoopSound(soundName);
    }

    #endregion

    #region SFX

    public void PlaySound(SoundDataAsset soundDataAsset, float delay = 0f)
    {
        PlayClip(soundDataAsset, RandomIndex(soundDataAsset), delay);
    }

    public void PlaySoundByName(string soundName, float delay = 0f)
    {
        PlaySound(FindSound(soundName), delay);
    }

    /// <summary>
    /// Plays the clip at index, the last clip for an index past the end (e.g. rising notes).
    /// </summary>
    public void PlaySoundWithIndexByName(string soundName, int index)
    {
        var asset = FindSound(soundName);
        if (!HasClips(asset)) return;
        PlayClip(asset, Mathf.Clamp(index, 0, asset.audioClips.Length - 1), 0f);
    }

    public void PlayMovingSound()
    {
        if (_movingSoundData != null) PlayLoopSound(_movingSoundData, SoundType.SFX, null);
    }

    public void StopMovingSound()
    {
        if (_movingSoundData != null) StopLoopSound(_movingSoundData.name);
    }

    public void PlayTextTypingSound()
    {
        if (_textTypingSoundData != null) PlayLoopSound(_textTypingSoundData, SoundType.SFX, null);
    }

    public void StopTextTypingSound()
    {
        if (_textTypingSoundData != null) StopLoopSound(_textTypingSoundData.name);
    }

    private void PlayClip(SoundDataAsset asset, int index, float delay)
    {
        if (!HasClips(asset) || asset.audioClips[index] == null) return;
        if (delay > 0f)
        {
            StartCoroutine(PlayClipAfter(asset, index, delay));
            return;
        }
        _sfxSource.PlayOneShot(asset.audioClips[index], asset.volume);
    }

    private IEnumerator PlayClipAfter(SoundDataAsset asset, int index, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        PlayClip(asset, index, 0f);
    }

    #endregion

    #region Loop

    /// <summary>
    /// Loops the asset on its own source, keyed by the asset's name; asking again while it plays
    /// keeps it going.
    /// </summary>
    public void PlayLoopSound(SoundDataAsset soundDataAsset, SoundType soundType, GameObject owner)
    {
        if (!HasClips(soundDataAsset)) return;
        string key = soundDataAsset.name;

        if (!_loops.TryGetValue(key, out var loop) || loop == null)
        {
            var go = new GameObject("Loop_" + key);
            go.transform.SetParent(transform);
            go.AddComponent<AudioSource>();
            loop = go.AddComponent<LoopSoundController>();
            _loops[key] = loop;
        }

        var source = loop.GetComponent<AudioSource>();
        if (owner != null) _loopOwners[key] = owner;
        else _loopOwners.Remove(key);
        // A fading loop has loop turned off, so it is started again.
        if (loop.gameObject.activeSelf && source.isPlaying && source.loop) return;

        source.outputAudioMixerGroup = FindMixerGroup(soundType);
        source.volume = soundDataAsset.volume;
        loop.PlayLoopSound(soundDataAsset, source);
    }

    public void PlayLoopSoundByName(string soundName, SoundType soundType = SoundType.SFX)
    {
        PlayLoopSound(FindSound(soundName), soundType, null);
    }

    /// <summary>
    /// Fades the named loop out; an unknown name does nothing.
    /// </summary>
    public void StopLoopSound(string soundName)
    {
        _loopOwners.Remove(soundName);
        if (_loops.TryGetValue(soundName, out var loop) && loop != null && loop.gameObject.activeSelf)
        {
            loop.StopLoopSound();
        }
    }

    /// <summary>
    /// Stops every loop at once, without the fade (before a scene load).
    /// </summary>
    public void ClearLoopSounds()
    {
        _loopOwners.Clear();
        foreach (var loop in _loops.Values)
        {
            if (loop == null) continue;
            loop.GetComponent<AudioSource>().Stop();
            loop.gameObject.SetActive(false);
        }
    }

    #endregion

    #region BGM

    /// <summary>
    /// Plays a BGM after delay seconds. clipIndex picks the clip (clamped), -1 a random one; the
    /// clip already playing is left running.
    /// </summary>
    public void PlayBGM(SoundDataAsset soundDataAsset, float delay, bool isLoop, int clipIndex = -1)
    {
        if (!HasClips(soundDataAsset)) return;
        int index = clipIndex < 0 ? RandomIndex(soundDataAsset) : Mathf.Clamp(clipIndex, 0, soundDataAsset.audioClips.Length - 1);
        var clip = soundDataAsset.audioClips[index];
        if (clip == null) return;

        if (_bgmDelay != null)
        {
            StopCoroutine(_bgmDelay);
            _bgmDelay = null;
        }
        _bgmVolume = soundDataAsset.volume;
        _bgmSource.loop = isLoop;
        if (_bgmSource.clip == clip && _bgmSource.isPlaying) return;

        if (delay > 0f)
        {
            _bgmSource.Stop();
            _bgmDelay = StartCoroutine(PlayBGMAfter(clip, delay));
        }
        else
        {
            StartBGM(clip);
        }
    }

    public void PlayBGMByName(string soundName)
    {
        PlayBGM(FindSound(soundName), 0f, true);
    }

    public void StopBGM()
    {
        if (_bgmDelay != null)
        {
            StopCoroutine(_bgmDelay);
            _bgmDelay = null;
        }
        _bgmSource.Stop();
    }

    public void SetBGMVolumeHalf()
    {
        _bgmSource.volume = _bgmVolume * 0.5f;
    }

    /// <summary>
    /// Puts the BGM back to its own volume.
    /// </summary>
    public void ResumeBGM()
    {
        _bgmSource.volume = _bgmVolume;
    }

    private IEnumerator PlayBGMAfter(AudioClip clip, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        _bgmDelay = null;
        StartBGM(clip);
    }

    private void StartBGM(AudioClip clip)
    {
        _bgmSource.clip = clip;
        _bgmSource.volume = _bgmVolume;
        _bgmSource.Play();
    }

    #endregion

    #region Helpers

    private SoundDataAsset FindSound(string soundName)
    {
        if (string.IsNullOrEmpty(soundName)) return null;
        if (!_soundTable.TryGetValue(soundName, out var asset))
        {
            asset = Resources.Load<SoundDataAsset>(SoundPath + soundName);
            if (asset == null) Debug.LogWarning("Sound not found - " + soundName);
            _soundTable[soundName] = asset;
        }
        return asset;
    }

    private static bool HasClips(SoundDataAsset asset)
    {
        return asset != null && asset.audioClips != null && asset.audioClips.Length > 0;
    }

    private static int RandomIndex(SoundDataAsset asset)
    {
        return HasClips(asset) ? Random.Range(0, asset.audioClips.Length) : 0;
    }

    private AudioMixerGroup FindMixerGroup(SoundType soundType)
    {
        int index = (int)soundType;
        return index < _mixerGroups.Length ? _mixerGroups[index] : null;
    }

    #endregion
}

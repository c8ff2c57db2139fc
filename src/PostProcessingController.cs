/*
 * Lazily found scene singleton that registers its post-processing volume by name. It toggles a
 * blur by driving a third-party volume blender forward or back, with separately set durations.
 */
using System.Collections.Generic;
using MoreMountains.FeedbacksForThirdParty;
using UnityEngine;
using UnityEngine.Rendering;

public class PostProcessingController : MonoBehaviour
{
    private static PostProcessingController _instance = null;
    public static PostProcessingController Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the scene on first access and caches the result; it stays null when no
                // instance exists.
                _instance = FindObjectOfType<PostProcessingController>();
            }

            return _instance;
        }
    }
    
    [SerializeField] private Volume _postProcessingVolume;
    [SerializeField] private float _blendDuration;
    [SerializeField] private float _blendBackDuration;

    [SerializeField] private MMGlobalPostProcessingVolumeAutoBlend_URP postProcessingBlender;
    
    private Dictionary<string, Volume> _volDict = new Dictionary<string, Volume>();

    private void Awake()
    {
        if (_postProcessingVolume != null)
        {
            _volDict.Add(_postProcessingVolume.name, _postProcessingVolume);
        }
        else
        {
            // With no volume assigned, it takes any volume in the scene instead.
            _postProcessingVolume = FindObjectOfType<Volume>();
            _volDict.Add(_postProcessingVolume.name, _postProcessingVolume);
        }
    }

    public void TurnOnBlur(float targetWeight = 1f)
    {
        // Stops a blend still running in either direction before its duration is replaced.
        postProcessingBlender.StopBlending();
        postProcessingBlender.BlendDuration = _blendDuration;
        postProcessingBlender.Blend();
    }

    public void TurnOffBlur()
    {
        postProcessingBlender.StopBlending();
        postProcessingBlender.BlendDuration = _blendBackDuration;
        postProcessingBlender.BlendBack();
    }
}

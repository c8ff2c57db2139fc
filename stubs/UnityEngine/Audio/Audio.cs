// Plain stand-in for the Unity engine (AudioSource, AudioClip, UnityEngine.Audio mixers): not the engine itself.
// No sound is made; play state and time run on the frame loop.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A clip; a blank one (made without data) lasts length seconds, 1 by default.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>
    /// Plays its clip on the frame loop (unscaled time times pitch): isPlaying turns false once the clip's
    /// length has run unless it loops. A source whose object goes inactive or that is disabled stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private readonly List<float> m_OneShots = new List<float>();
        private bool m_Playing, m_Ticking;
        private float m_Time, m_Volume = 1f;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get { return m_Playing || m_OneShots.Count > 0; } }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true; m_Time = 0f;
            StartTicking();
        }

        public void Stop() { m_Playing = false; m_Time = 0f; m_OneShots.Clear(); }

        /// <summary>Plays the clip once beside the main clip; volumeScale and the clip are not kept.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            m_OneShots.Add(clip.length);
            StartTicking();
        }

        private void StartTicking()
        {
            if (m_Ticking) return;
            m_Ticking = true;
            EngineLoop.Ticked += Tick;
        }

        private void Tick()
        {
            if (this == null || !isActiveAndEnabled) Stop();
            if (!isPlaying) { m_Ticking = false; EngineLoop.Ticked -= Tick; return; }
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
                if ((m_OneShots[i] -= dt) <= 0f) m_OneShots.RemoveAt(i);
            if (!m_Playing) return;
            if (clip == null) { Stop(); return; }
            m_Time += dt;
            if (m_Time < clip.length) return;
            if (loop && clip.length > 0f) m_Time %= clip.length;
            else { m_Playing = false; m_Time = 0f; }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values set on its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
    }
}

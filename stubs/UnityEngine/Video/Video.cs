// Plain stand-in for the Unity engine (UnityEngine.Video): not the engine itself. Nothing is decoded or shown.
namespace UnityEngine.Video
{
    /// <summary>A clip; a blank one (made without data) lasts length seconds, 1 by default.</summary>
    public class VideoClip : Object
    {
        public double length { get; set; } = 1.0;
    }

    /// <summary>
    /// Plays its clip on the frame loop (unscaled time times playbackSpeed). When the clip's length has run,
    /// loopPointReached is raised and it starts over if looping, else it stops.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        private VideoClip m_Clip;
        private bool m_Ticking;

        public VideoClip clip { get { return m_Clip; } set { if (m_Clip != value) { Stop(); m_Clip = value; } } }
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }
        public double length { get { return m_Clip != null ? m_Clip.length : 0.0; } }

        /// <summary>Readies the clip at once and raises prepareCompleted.</summary>
        public void Prepare()
        {
            if (m_Clip == null) return;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (m_Clip == null) return;
            if (!isPrepared) Prepare();
            isPlaying = true; isPaused = false;
            if (!m_Ticking) { m_Ticking = true; EngineLoop.Ticked += Tick; }
        }

        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0.0; }

        private void Tick()
        {
            if (this == null || !isActiveAndEnabled) Stop();
            if (!isPlaying) { m_Ticking = false; EngineLoop.Ticked -= Tick; return; }
            time += Time.unscaledDeltaTime * playbackSpeed;
            if (time < length) return;
            if (isLooping && length > 0.0) time %= length;
            else { isPlaying = false; time = length; }
            loopPointReached?.Invoke(this);
        }
    }
}

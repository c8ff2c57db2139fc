// Plain stand-in for the Unity engine (UnityEngine.Playables): not the engine itself.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    /// <summary>A timeline-like asset; a blank one lasts duration seconds, 1 by default.</summary>
    public class PlayableAsset : ScriptableObject
    {
        private double m_Duration = 1.0;
        public virtual double duration { get { return m_Duration; } set { m_Duration = value; } }
    }

    /// <summary>
    /// Runs its asset's time on the frame loop (scaled time). Past the duration it stops and raises stopped,
    /// unless extrapolationMode is Loop (starts over) or Hold (stays at the end, playing).
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        public event System.Action<PlayableDirector> played;
        public event System.Action<PlayableDirector> paused;
        public event System.Action<PlayableDirector> stopped;

        private bool m_Ticking;

        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public double time { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : 0.0; } }
        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            if (!m_Ticking) { m_Ticking = true; EngineLoop.Ticked += Tick; }
            played?.Invoke(this);
        }

        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume() { Play(); }

        public void Stop()
        {
            bool wasPlaying = state == PlayState.Playing;
            state = PlayState.Paused;
            time = 0.0;
            if (wasPlaying) stopped?.Invoke(this);
        }

        private void Tick()
        {
            if (this == null || !isActiveAndEnabled) Stop();
            if (state != PlayState.Playing) { m_Ticking = false; EngineLoop.Ticked -= Tick; return; }
            time += Time.deltaTime;
            if (time <= duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop && duration > 0.0) time %= duration;
            else if (extrapolationMode == DirectorWrapMode.Hold) time = duration;
            else Stop();
        }
    }
}

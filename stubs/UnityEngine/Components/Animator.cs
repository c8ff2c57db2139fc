// Plain stand-in for the Unity engine (Animator, StateMachineBehaviour, ParticleSystem): not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
    }

    /// <summary>Scripts on the controller's states; OnStateEnter/OnStateExit run as the Animator's state changes.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Keeps parameters and one playing state per Animator. A state runs for stateLength seconds
    /// (default 1) on the frame loop, scaled by speed; a non-looping state exits when it reaches its end.
    /// The controller's behaviours are made on request (the controller data is not here).
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        private readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        private AnimatorStateInfo m_State;
        private bool m_InState, m_Ticking;

        public float speed { get; set; } = 1f;
        /// <summary>Length in seconds given to each state that is played.</summary>
        public float stateLength { get; set; } = 1f;
        public bool stateLoops { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var b in m_Behaviours) if (b is T t) return t;
            var made = ScriptableObject.CreateInstance<T>();
            m_Behaviours.Add(made);
            return made;
        }

        /// <summary>Leaves the current state (its exit runs) and enters stateName at normalizedTime.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            ExitState();
            m_State = new AnimatorStateInfo
            {
                m_Name = stateName, normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime,
                length = stateLength, speed = 1f, loop = stateLoops,
            };
            m_InState = true;
            foreach (var b in m_Behaviours.ToArray()) b.OnStateEnter(this, m_State, 0);
            if (!m_Ticking) { m_Ticking = true; EngineLoop.Ticked += Tick; }
        }

        private void ExitState()
        {
            if (!m_InState) return;
            m_InState = false;
            foreach (var b in m_Behaviours.ToArray()) b.OnStateExit(this, m_State, 0);
        }

        private void Tick()
        {
            if (this == null) { EngineLoop.Ticked -= Tick; m_Ticking = false; return; }
            if (isActiveAndEnabled) Update(Time.deltaTime);
        }

        /// <summary>Advances the state by deltaTime seconds.</summary>
        public void Update(float deltaTime)
        {
            if (!m_InState) return;
            m_State.normalizedTime += deltaTime * speed / Mathf.Max(m_State.length, 1e-5f);
            if (!m_State.loop && m_State.normalizedTime >= 1f) ExitState();
        }
    }

    /// <summary>Plays and stops; bursts set on the emission module are kept. Nothing is simulated.</summary>
    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public Burst(float time, float count) { this.time = time; this.count = count; }
            public float time { get; set; }
            public float count { get; set; }
        }

        /// <summary>A view on the system's emission settings, as in Unity: writes go to the system.</summary>
        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
        }

        private bool m_EmissionEnabled = true;
        private Burst[] m_Bursts = new Burst[0];

        public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }
}

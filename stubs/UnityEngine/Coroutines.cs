// Plain stand-in for the Unity engine (coroutines and yield instructions): not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes once this many seconds of scaled time have passed (never in the same frame).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes at the next FixedUpdate step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Waits (checked once a frame) while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Resumes after this many seconds of unscaled (realtime) time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_Realtime + waitTime;
                if (Time.s_Realtime < m_WaitUntil) return true;
                m_WaitUntil = -1;
                return false;
            }
        }
        public override void Reset() { m_WaitUntil = -1; }
    }

    /// <summary>
    /// A running routine owned by a MonoBehaviour. Yielded values: null (next frame), WaitForSeconds,
    /// WaitForEndOfFrame, WaitForFixedUpdate, a nested IEnumerator (run inline, CustomYieldInstruction included),
    /// a Coroutine (until it ends) or an AsyncOperation (until isDone); anything else waits one frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        List<Coroutine> m_Waiters;
        bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        double m_ResumeAt;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var go = owner.m_GameObject;
            if (owner.m_Destroyed || go is null || !go.m_InScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            co.Advance();
            return co;
        }

        /// <summary>Stops the owner's coroutines started with that routine (every one when routine is null).</summary>
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && (routine == null || co.m_Root == routine)) co.Finish();
        }

        internal static void StopEverything()
        {
            foreach (var co in s_Running.ToArray()) co.m_Done = true;
            s_Running.Clear();
        }

        /// <summary>Resumes the coroutines waiting on that instruction type, or (null) on every other kind that is ready.</summary>
        internal static void ResumeWaiting(Type kind)
        {
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                var w = co.m_Wait;
                bool ready;
                if (kind != null) ready = w != null && w.GetType() == kind;
                else if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) ready = false;
                else if (w is Coroutine c) ready = c.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is WaitForSeconds) ready = Time.frameCount > co.m_WaitFrame && Time.s_Time >= co.m_ResumeAt;
                else ready = Time.frameCount > co.m_WaitFrame;
                if (ready) co.Advance();
            }
        }

        void Advance()
        {
            m_Wait = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); ResumeWaiters(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_ResumeAt = Time.s_Time + w.m_Seconds;
                if (y is Coroutine c && !c.m_Done) (c.m_Waiters ??= new List<Coroutine>()).Add(this);
                return;
            }
        }

        internal void Finish()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            s_Running.Remove(this);
        }

        /// <summary>A routine that ran to its end resumes the ones that yielded it right away.</summary>
        void ResumeWaiters()
        {
            if (m_Waiters == null) return;
            foreach (var w in m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == this) w.Advance();
            m_Waiters = null;
        }
    }

    /// <summary>A background operation; the EngineLoop advances it once a frame until isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected set; }
        public float progress { get; protected set; }
        public bool allowSceneActivation { get; set; } = true;
        internal virtual void Tick() { }
    }
}

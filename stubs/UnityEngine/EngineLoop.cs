// Plain stand-in for the Unity engine (its player loop, UnityEngine.Time): not the engine itself.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Frame timing, advanced by EngineLoop.Step. Realtime is simulated: it advances by each step's delta.</summary>
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_Realtime;
        /// <summary>
        /// Nothing public sets s_TimeScale, so scaled and unscaled time stay equal unless internal
        /// code changes it; Unity exposes the scale as Time.timeScale.
        /// </summary>
        internal static float s_Delta, s_UnscaledDelta, s_TimeScale = 1f;
        internal static bool s_InFixed;

        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// Always returns the frame's scaled clock, even inside FixedUpdate; Unity's Time.time
        /// returns Time.fixedTime when it is read from FixedUpdate.
        /// </summary>
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            // The step's delta is used as given, with no upper clamp, so a 2-second step gives
            // deltaTime 2; Unity caps Time.deltaTime at Time.maximumDeltaTime.
            s_UnscaledDelta = dt; s_Delta = dt * s_TimeScale;
            s_Time += s_Delta; s_UnscaledTime += dt; s_Realtime += dt;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_Realtime = 0; s_Delta = s_UnscaledDelta = 0f; s_TimeScale = 1f;
            frameCount = 0; fixedDeltaTime = 0.02f; s_InFixed = false;
        }
    }

    /// <summary>Drives frames by hand: Start, FixedUpdate, Update, coroutines, Invoke timers, Ticked, LateUpdate,
    /// end-of-frame coroutines, then the destroy queue.</summary>
    public static class EngineLoop
    {
        static double s_FixedAccum;
        static bool s_InStep;

        /// <summary>Raised once a frame after Update and the coroutines; static libraries advance on it.</summary>
        public static event Action Ticked;

        public static void Step(float deltaTime = 1f / 60f)
        {
            if (s_InStep) throw new InvalidOperationException("EngineLoop.Step called from inside a frame");
            s_InStep = true;
            try
            {
                Time.Advance(deltaTime);
                Lifecycle.TickOperations();
                Lifecycle.RunStarts();
                s_FixedAccum += Time.s_Delta;
                // At most ten fixed steps run in one frame, and the rest stays in s_FixedAccum for
                // later frames. For example, a 0.5 s step with fixedDeltaTime 0.02 runs ten
                // FixedUpdates and carries 0.3 s over. Unity bounds this catch-up through
                // Time.maximumDeltaTime instead of a step count.
                for (int n = 0; Time.fixedDeltaTime > 0f && s_FixedAccum >= Time.fixedDeltaTime && n < 10; n++)
                {
                    s_FixedAccum -= Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    Lifecycle.CallAll(Lifecycle.Msg.FixedUpdate);
                    Coroutine.ResumeWaiting(typeof(WaitForFixedUpdate));
                    Time.s_InFixed = false;
                }
                Lifecycle.CallAll(Lifecycle.Msg.Update);
                Coroutine.ResumeWaiting(null);
                Lifecycle.RunInvokes();
                if (Ticked != null)
                    foreach (Action a in Ticked.GetInvocationList())
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                Lifecycle.CallAll(Lifecycle.Msg.LateUpdate);
                Coroutine.ResumeWaiting(typeof(WaitForEndOfFrame));
                Lifecycle.ProcessDestroyQueue();
            }
            finally { s_InStep = false; Time.s_InFixed = false; }
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Steps until done() is true (checked before each frame); false if maxFrames pass first.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Step(); }
            return done();
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run), drops coroutines, timers, pending loads and
        /// cached Resources, and resets Time and the active scene. Ticked subscribers stay.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may make new objects (singleton getters): a few rounds, then the rest is dropped.
            for (int round = 0; round < 5 && Lifecycle.s_Objects.Count > 0; round++)
            {
                foreach (var t in Lifecycle.s_Roots.ToArray()) Lifecycle.DestroyNow(t.m_GameObject);
                foreach (var go in Lifecycle.s_Objects.ToArray()) Lifecycle.DestroyNow(go);
            }
            foreach (var go in Lifecycle.s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            Lifecycle.Clear();
            Coroutine.StopEverything();
            Resources.ClearCache();
            SceneManagement.SceneManager.s_Active = "";
            Time.Reset();
            s_FixedAccum = 0;
        }
    }

    /// <summary>The engine side of objects: scene lists, callbacks by reflection, activation, destroy queue, timers.</summary>
    internal static class Lifecycle
    {
        internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double time)> s_DestroyQueue = new List<(Object, double)>();
        static readonly List<(MonoBehaviour mb, MethodInfo m, double time)> s_Invokes = new List<(MonoBehaviour, MethodInfo, double)>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();
        static readonly string[] s_MsgNames = Enum.GetNames(typeof(Msg));

        internal static void Clear()
        {
            s_Objects.Clear(); s_Roots.Clear(); s_Behaviours.Clear();
            s_DestroyQueue.Clear(); s_Invokes.Clear(); s_Operations.Clear();
        }

        /// <summary>Engine base classes: their fields are engine state, their methods are not messages.</summary>
        internal static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        static MethodInfo Message(object target, Msg msg)
        {
            var type = target.GetType();
            if (!s_Messages.TryGetValue(type, out var ms))
            {
                ms = new MethodInfo[s_MsgNames.Length];
                for (int i = 0; i < ms.Length; i++) ms[i] = FindMethod(type, s_MsgNames[i]);
                s_Messages[type] = ms;
            }
            return ms[(int)msg];
        }

        /// <summary>Calls the method; an exception is logged (as Unity does) and the frame goes on.</summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static object Send(object target, Msg msg)
        {
            var m = Message(target, msg);
            return m == null ? null : Call(target, m, null);
        }

        // ---- scene lists ----

        internal static void Register(GameObject go)
        {
            go.m_InScene = true;
            s_Objects.Add(go);
            if (go.m_Transform.m_Parent is null) s_Roots.Add(go.m_Transform);
        }

        internal static void AddRoot(Transform t) { if (!s_Roots.Contains(t)) s_Roots.Add(t); }
        internal static void RemoveRoot(Transform t) => s_Roots.Remove(t);
        internal static void ReplaceRoot(Transform old, Transform now) { int i = s_Roots.IndexOf(old); if (i >= 0) s_Roots[i] = now; }

        /// <summary>Puts a built hierarchy (an Instantiate'd clone) into the scene and wakes it if active.</summary>
        internal static void Enter(GameObject root)
        {
            Walk(root, Register);
            if (root.activeInHierarchy) Activate(root);
        }

        static void Walk(GameObject go, Action<GameObject> a)
        {
            a(go);
            foreach (var c in go.m_Transform.m_Children.ToArray()) Walk(c.m_GameObject, a);
        }

        // ---- activation ----

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.m_InScene) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        /// <summary>Awake (once) then OnEnable for each MonoBehaviour, parents before children.</summary>
        static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed && ReferenceEquals(mb.m_GameObject, go)) Awaken(mb);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.activeInHierarchy) Activate(child.m_GameObject);
        }

        /// <summary>OnDisable for enabled MonoBehaviours; every coroutine of the object stops.</summary>
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Disable(mb);
                Coroutine.Stop(mb, null);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Send(mb, Msg.Awake);
            }
            if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnabledCalled = true;
                Send(mb, Msg.OnEnable);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Send(mb, Msg.OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (go is null || !go.m_InScene || mb.m_Destroyed || !go.activeInHierarchy) return;
            if (mb.m_Enabled) Awaken(mb); else Disable(mb);
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledCalled || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                if (Send(mb, Msg.Start) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        internal static void CallAll(Msg msg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.m_EnabledCalled && mb.isActiveAndEnabled) Send(mb, msg);
        }

        internal static void AddOperation(AsyncOperation op) => s_Operations.Add(op);

        internal static void TickOperations()
        {
            foreach (var op in s_Operations.ToArray())
            {
                op.Tick();
                if (op.isDone) s_Operations.Remove(op);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string methodName, float time)
        {
            var m = FindMethod(mb.GetType(), methodName);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called."); return; }
            s_Invokes.Add((mb, m, Time.s_Time + time));
        }

        internal static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.mb.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (inv.time > Time.s_Time) continue;
                s_Invokes.Remove(inv);
                Call(inv.mb, inv.m, null);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'; destroy the GameObject instead."); return; }
            s_DestroyQueue.Add((obj, Time.s_Time + t));
        }

        internal static void ProcessDestroyQueue()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var e in s_DestroyQueue.ToArray())
                {
                    if (e.time > Time.s_Time && !e.obj.m_Destroyed) continue;
                    s_DestroyQueue.Remove(e);
                    any = true;
                    DestroyNow(e.obj);
                }
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) DestroyComponent(c);
            else { if (obj is ScriptableObject) Send(obj, Msg.OnDestroy); obj.m_Destroyed = true; }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                Coroutine.Stop(mb, null);
                if (mb.m_Awoken) Send(mb, Msg.OnDestroy);
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroying) return;
            Walk(go, g => g.m_Destroying = true);
            if (go.m_InScene && go.activeInHierarchy) Deactivate(go);
            Walk(go, g =>
            {
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    Coroutine.Stop(mb, null);
                    if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, Msg.OnDestroy);
                }
            });
            var t = go.m_Transform;
            if (t.m_Parent is object) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(t);
            Walk(go, g =>
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
            });
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }
    }
}

// Stand-in for the Unity engine: the player loop the host runs once a frame, and Time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Unity's frame: Start, Update, Invoke, coroutines, LateUpdate, then the frame's Destroys.</summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30;
        /// <summary>Raised each frame before the Update calls (stand-ins pump their queues here).</summary>
        public static event Action BeforeUpdate;
        /// <summary>Raised by Reset, so stand-ins can clear their static state.</summary>
        public static event Action OnReset;

        internal static double now;
        internal static int frameCount;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly List<(double at, Action act)> later = new List<(double, Action)>();

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public bool cancelled; }

        /// <summary>Runs one frame of 1/30 s of game time.</summary>
        public static void Frame()
        {
            frameCount++;
            now += FrameTime;
            Input.NextFrame();
            Raise(BeforeUpdate);
            var due = later.FindAll(l => l.at <= now + 1e-6);
            later.RemoveAll(l => l.at <= now + 1e-6);
            foreach (var l in due) Raise(l.act);
            foreach (var b in behaviours.ToArray())
                if (b.isOn && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (b.Send("Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in behaviours.ToArray()) if (b.isOn && b.started && !b.destroyed) b.Send("Update");
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.at > now + 1e-6) continue;
                i.cancelled = true;
                if (!i.owner.destroyed) i.owner.Send(i.method);
            }
            invokes.RemoveAll(i => i.cancelled || i.owner.destroyed);
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame == frameCount) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.waitFor != null) continue;
                if (c.resumeAt > now + 1e-6) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var b in behaviours.ToArray()) if (b.isOn && b.started && !b.destroyed) b.Send("LateUpdate");
            foreach (var d in pendingDestroy.ToArray())
                if (d.at <= now + 1e-6) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            behaviours.RemoveAll(b => b.destroyed);
            GameObject.All.RemoveAll(g => g.destroyed);
        }

        /// <summary>Runs the action on a later frame, once that much game time has passed, before the Update calls (the stand-ins' answers).</summary>
        public static void After(float seconds, Action action) => later.Add((now + Math.Max(seconds, FrameTime), action));

        static void Raise(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
                try { h(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of the active scene objects (as PUN's callbacks and OnApplicationQuit reach them).</summary>
        public static void Broadcast(string method, object arg = null)
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed && b.go.activeInHierarchy) b.Send(method, arg);
        }

        /// <summary>Destroys every object and clears the engine's state for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.All.ToArray()) if (g.transform._parent == null) DestroyNow(g);
            GameObject.All.Clear();
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); later.Clear();
            now = 0; frameCount = 0;
            Input.Clear();
            PlayerPrefs.Forget();
            Resources.registry.Clear();
            Application.QuitRequested = false;
            Raise(OnReset);
        }

        #region Lifecycle
        /// <summary>Brings the behaviours of an object (and its children) in line with their activity: all Awakes, then OnEnable/OnDisable.</summary>
        internal static void Sync(GameObject root, bool children = true)
        {
            var list = new List<MonoBehaviour>();
            Collect(root, list, children);
            Sync(list);
        }

        /// <summary>Activates objects together, as a scene loads: every Awake, then every OnEnable.</summary>
        public static void Activate(IEnumerable<GameObject> objects)
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects) { g._active = true; Collect(g, list, true); }
            Sync(list);
        }

        static void Sync(List<MonoBehaviour> list)
        {
            foreach (var b in list)
                if (!b.awoken && !b.destroyed && b.go.activeInHierarchy) { b.awoken = true; b.Send("Awake"); }
            foreach (var b in list)
            {
                if (b.destroyed) continue;
                bool active = b.go.activeInHierarchy, want = active && b._enabled;
                if (!active) b.StopAllCoroutines();
                if (want == b.isOn) continue;
                b.isOn = want;
                b.Send(want ? "OnEnable" : "OnDisable");
            }
        }

        static void Collect(GameObject g, List<MonoBehaviour> list, bool children)
        {
            foreach (var c in g.components) if (c is MonoBehaviour b) list.Add(b);
            if (children) foreach (var t in g.transform.children) Collect(t.gameObject, list, true);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            var list = new List<MonoBehaviour>();
            if (o is GameObject g) Collect(g, list, true);
            else if (o is MonoBehaviour mb) list.Add(mb);
            else if (o is Transform) return;
            foreach (var b in list) if (b.isOn) { b.isOn = false; b.Send("OnDisable"); }
            foreach (var b in list) if (b.awoken) b.Send("OnDestroy");
            if (o is GameObject go)
            {
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                MarkDestroyed(go);
            }
            else
            {
                var c = (Component)o;
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            foreach (var b in list) { b.StopAllCoroutines(); b.CancelInvoke(); }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children) MarkDestroyed(t.gameObject);
        }
        #endregion
    }

    public static class Time
    {
        public static float deltaTime => PlayerLoop.FrameTime;
        public static float fixedDeltaTime = 0.02f;
        public static float time => (float)PlayerLoop.now;
    }
}

// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (go != null && this is MonoBehaviour) PlayerLoop.Sync(go, false); }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators run inside it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal double resumeAt;
        internal Coroutine waitFor, waiter;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                try { if (!e.MoveNext()) { stack.Pop(); continue; } }
                catch (Exception x) { Debug.LogException(x); break; }
                switch (e.Current)
                {
                    case IEnumerator n: stack.Push(n); continue;
                    case WaitForSeconds w: resumeAt = PlayerLoop.now + w.seconds; return;
                    // A second coroutine that yields this same one just replaces the first as its
                    // waiter, with no error, whereas Unity logs an error when another coroutine is
                    // already waiting for it.
                    case Coroutine c when !c.done: waitFor = c; c.waiter = this; return;
                    case Coroutine _: continue;
                    default: return;
                }
            }
            done = true;
            if (waiter != null && !waiter.done && waiter.waitFor == this) { waiter.waitFor = null; waiter.Step(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        #region Messages
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The instance method of that name (public or not, in this class or a base), or null.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name; an exception it throws is logged.</summary>
        internal object Send(string name, object arg = null)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try { return m.Invoke(this, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        #endregion

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, frame = PlayerLoop.frameCount };
            c.stack.Push(routine);
            PlayerLoop.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in PlayerLoop.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, at = PlayerLoop.now + time });
        public void CancelInvoke() { foreach (var i in PlayerLoop.invokes) if (ReferenceEquals(i.owner, this)) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in PlayerLoop.invokes) if (ReferenceEquals(i.owner, this) && i.method == methodName) i.cancelled = true; }
        #endregion
    }
}

// Stand-in for the Unity engine: GameObject, with its components, activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, scene objects and registered prefabs.</summary>
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool _active = true, asset;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] types) : this(name, Array.IndexOf(types, typeof(RectTransform)) >= 0, false)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool _)
        {
            _name = name;
            Attach(transform = rect ? new RectTransform() : new Transform());
            All.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => _active && !asset && !destroyed && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        /// <summary>Activating runs Awake (first time) and OnEnable; deactivating runs OnDisable and stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            PlayerLoop.Sync(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
        }

        #region Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // Unity refuses a second Transform and returns null; this stub returns the
                // existing one.
                if (type != typeof(RectTransform) || transform is RectTransform) return transform;
                var r = new RectTransform();
                transform.MoveTo(r);
                components[components.IndexOf(transform)] = r;
                r.go = this;
                return transform = r;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour) PlayerLoop.Sync(this, false);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t) l.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, l, inactive);
        }
        #endregion

        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour b) b.Send(methodName, value);
        }
    }
}

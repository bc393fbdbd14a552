// Stand-in for the Unity engine: Object with Unity's null semantics, Instantiate (deep clone with re-pointed
// references), Destroy at the end of the frame, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string _name;

        public string name
        {
            get => this is Component c && c.go != null ? c.go._name : _name;
            set { if (this is Component c && c.go != null) c.go._name = value; else _name = value; }
        }

        #region Unity's null
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            // A null original makes this line throw NullReferenceException; Unity's Instantiate
            // throws ArgumentException for a null original.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, kv.Value, map);
            copy._name = src._name + "(Clone)";
            Transform t = copy.transform, st = src.transform;
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else { t.position = st.position; t.rotation = st.rotation; }
            PlayerLoop.Sync(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g._name, g.transform is RectTransform, false) { _active = g._active, tag = g.tag, layer = g.layer };
            map[g] = c;
            map[g.transform] = c.transform;
            Transform s = g.transform, t = c.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (var comp in g.components)
            {
                if (comp is Transform) continue;
                var n = (Component)Activator.CreateInstance(comp.GetType(), true);
                if (comp is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
                c.Attach(n);
                map[comp] = n;
            }
            foreach (var child in s.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform._parent = t;
                t.children.Add(cc.transform);
            }
            return c;
        }

        static readonly HashSet<Type> EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields Unity would serialize: all of an engine type's; public or [SerializeField] ones of a script's.</summary>
        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !EngineBases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                // Readonly fields pass this filter and get copied into the clone; Unity's
                // serializer skips readonly fields.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copyable(f.FieldType))
                        list.Add(f);
            }
            return fieldCache[type] = list;
        }

        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
            // Any struct counts as copyable here, but Unity serializes a custom struct only when
            // it carries [Serializable].
            return t.IsValueType || t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null value stays null in the clone; Unity's serializer turns a null string
                // field into an empty string and a null field of a [Serializable] class into a new
                // instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                    return r;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && (t.Assembly == typeof(Object).Assembly || t.Namespace == "System")) return v;
            object c = t.IsValueType || t.GetConstructor(Type.EmptyTypes) == null ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t);
            CopyFields(v, c, map);
            return c;
        }
        #endregion

        #region Destroy and find
        /// <summary>Destroys the object at the end of the frame (after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0) { if (obj) PlayerLoop.pendingDestroy.Add((obj, PlayerLoop.now + t)); }
        public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { foreach (var o in Found(type)) return o; return null; }
        /// <summary>The scene's objects of that type (not the prefabs'); with includeInactive, also those not active.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => new List<Object>(Found(typeof(T), includeInactive)).ConvertAll(o => (T)o).ToArray();

        static IEnumerable<Object> Found(Type type, bool includeInactive = false)
        {
            foreach (var g in GameObject.All.ToArray())
            {
                if (g.destroyed || g.asset || !includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components) if (type.IsInstanceOfType(c)) yield return c;
            }
        }
        #endregion
    }
}

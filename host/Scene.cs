/*
 * Builds a simulated Unity scene from scene.json and then drives it with typed commands. Build
 * applies the options to engine statics, creates one manager per concrete Singleton<> subclass,
 * and fills every serialized field from the JSON or from Unity-like defaults. Scene and prefab
 * objects are built by dotted path into Maps, with index 0 for the scene and 1 for prefabs; string
 * references wait in Fixups until every object exists. Run splits a command line and hands it to
 * Wait, Press, Set or Touch, which use Find and Holder to turn a dotted name into an object and
 * member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#pragma warning disable SYSLIB0050

/// <summary>The start's settings: the command-line options.</summary>
public class Options
{
    /// <summary>
    /// Defaults for absent options; Build parses AdResult into ShowResult by name, ignoring case,
    /// so an unknown name throws there.
    /// </summary>
    public string Data = "gamedata", Device = "device-1", SocialUser, AdResult = "Finished";
    public int Seed = 1;
}

/// <summary>
/// Unity's part: builds the scene (managers, the objects their fields name, scene.json's inspector values), the
/// prefabs, then runs the player loop and the typed commands. Used by Program and by the tests.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Limits how deep Default and Make nest unspecified plain objects and references. At this
    /// depth Default keeps the current value and an unforced Make returns null, so types that refer
    /// to themselves cannot recurse without end.
    /// </summary>
    const int MaxDepth = 6;
    static readonly Assembly Game = typeof(GameManager).Assembly;
    /// <summary>
    /// Simple type name to type for the engine and game assemblies, filled on the first Build only;
    /// a name found in both keeps the game's type, since those are added last.
    /// </summary>
    static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
    /// <summary>
    /// Dotted path to built object. Specs uses the same two indexes and holds each path's
    /// scene.json element.
    /// </summary>
    static readonly Dictionary<string, GameObject>[] Maps = { new Dictionary<string, GameObject>(), new Dictionary<string, GameObject>() };
    static readonly Dictionary<string, JsonElement>[] Specs = { new Dictionary<string, JsonElement>(), new Dictionary<string, JsonElement>() };
    /// <summary>
    /// Component type name to the names of the types added alongside it, from scene.json's
    /// "companions".
    /// </summary>
    static readonly Dictionary<string, JsonElement> Companions = new Dictionary<string, JsonElement>();
    /// <summary>
    /// Filled before any field, so Make hands back the manager for any reference field of a manager
    /// type.
    /// </summary>
    static readonly Dictionary<Type, Component> Managers = new Dictionary<Type, Component>();
    /// <summary>
    /// PrefabTypes holds game types that a prefab lists in $components; SceneTypes holds every
    /// component type on a built scene object. An unforced Make creates neither.
    /// </summary>
    static readonly HashSet<Type> PrefabTypes = new HashSet<Type>(), SceneTypes = new HashSet<Type>();
    /// <summary>
    /// A string reference's target path, the field type and a setter; applied after all objects
    /// exist, so the order of keys in scene.json does not matter.
    /// </summary>
    static readonly List<(string path, Type type, Action<object> set)> Fixups = new List<(string, Type, Action<object>)>();

    #region Build
    /// <summary>A fresh scene: settings applied, objects built under an inactive root, then activated (Awakes, OnEnables).</summary>
    public static void Build(Options o)
    {
        // Every static collection is emptied so that Build can run again in the same process.
        PlayerLoop.Reset();
        foreach (var d in Maps) d.Clear();
        foreach (var d in Specs) d.Clear();
        Managers.Clear(); PrefabTypes.Clear(); SceneTypes.Clear(); Fixups.Clear();
        Application.persistentDataPath = Path.GetFullPath(o.Data);
        Directory.CreateDirectory(Application.persistentDataPath);
        SystemInfo.deviceUniqueIdentifier = o.Device;
        UnityEngine.Random.InitState(o.Seed);
        Social.SignedInUser = o.SocialUser;
        Advertisement.Result = Enum.Parse<ShowResult>(o.AdResult, true);
        // Built on the first call only and then reused by later builds.
        if (Types.Count == 0)
            foreach (var t in typeof(GameObject).Assembly.GetTypes().Concat(Game.GetTypes())) Types[t.Name] = t;

        // The document is disposed when Build ends, which is why Specs and Companions keep
        // Clone()d elements.
        using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scene.json")));
        for (int p = 0; p < 2; p++)
            foreach (var e in doc.RootElement.GetProperty(p == 0 ? "scene" : "prefabs").EnumerateObject()) Specs[p][e.Name] = e.Value.Clone();
        Companions.Clear();
        foreach (var e in doc.RootElement.GetProperty("companions").EnumerateObject()) Companions[e.Name] = e.Value.Clone();
        // Only game-assembly types count; engine components listed on prefabs are not recorded.
        foreach (var s in Specs[1].Values)
            if (s.TryGetProperty("$components", out var cs))
                foreach (var c in cs.EnumerateArray()) if (Types[c.GetString()].Assembly == Game) PrefabTypes.Add(Types[c.GetString()]);

        // Components added under the inactive root do not wake until every field and fixup is set.
        var root = new GameObject("Scene", typeof(RectTransform));
        root.SetActive(false);
        // Each manager sits on its own child object named after its type, and that name is also
        // its path in Specs.
        foreach (var t in Game.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericType && IsSingleton(t)))
            Managers[t] = Ensure(root, t.Name, false).AddComponent(t);
        // Each manager gets its "$" settings first, then its fields from the spec keyed by its
        // type name.
        foreach (var m in Managers.Values.ToList()) { Dress(m.gameObject, m.name, false); Fill(m, m.name, 0, false); }
        // The keys are copied because building can add specs (Convert registers inline object
        // values) while this runs. Child dresses only paths not yet built, so objects already made
        // by managers' fields are not dressed twice.
        foreach (var key in Specs[0].Keys.ToList()) Child(root, key, false);
        // Collected after the whole scene exists, so Make can see which game types the scene
        // already provides.
        foreach (var g in Maps[0].Values) foreach (var c in g.GetComponents<Component>()) SceneTypes.Add(c.GetType());
        // Top-level prefabs are made with no parent and deactivated before dressing, so their
        // components never wake and they act as templates.
        foreach (var key in Specs[1].Keys.Where(k => !k.Contains('.')).ToList())
        {
            var g = Ensure(null, key, true);
            g.SetActive(false);
            Dress(g, key, true);
        }
        // Builds nested prefab paths; top-level keys already exist, so Child leaves them alone.
        foreach (var key in Specs[1].Keys.ToList()) Child(null, key, true);
        // A scene path wins over a prefab path. GameObject and Object fields get the object,
        // Transform types get its transform, and any other type gets the matching component, or
        // null if the object has none.
        foreach (var (path, type, set) in Fixups)
        {
            var g = Maps[0].GetValueOrDefault(path) ?? Maps[1].GetValueOrDefault(path);
            if (g == null) Debug.Output.WriteLine("[host] scene.json: no object " + path);
            else set(type == typeof(GameObject) || type == typeof(Object) ? g : typeof(Transform).IsAssignableFrom(type) ? g.transform : (object)g.GetComponent(type));
        }
        // Top-level prefabs are registered under their scene.json key.
        foreach (var key in Specs[1].Keys.Where(k => !k.Contains('.'))) Resources.Register(key, Maps[1][key]);

        // Removing the handler before adding it keeps a repeated Build from printing each text
        // change twice.
        Text.TextChanged -= PrintText;
        Text.TextChanged += PrintText;
        var ui = (UIManager)Managers[typeof(UIManager)];
        ui.OnUIEvent += e => Debug.Output.WriteLine("[ui] " + e);
        // Activation runs Awake and OnEnable. Moving the children to the top level and then
        // destroying the root makes their names the first parts of the paths PathOf prints.
        root.SetActive(true);
        while (root.transform.childCount > 0) root.transform.GetChild(0).SetParent(null);
        Object.DestroyImmediate(root);
    }

    /// <summary>
    /// Checks every base class, so a manager that inherits from another manager still counts.
    /// </summary>
    static bool IsSingleton(Type t)
    {
        for (; t != null; t = t.BaseType) if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>)) return true;
        return false;
    }

    static void PrintText(Text t, string value) => Debug.Output.WriteLine("[text] " + PathOf(t.transform) + ": " + value);

    /// <summary>The object's scene path, its names joined by dots.</summary>
    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "." + t.name;

    /// <summary>The object at that path (created, with its parent the owner), registered but bare.</summary>
    static GameObject Ensure(GameObject owner, string path, bool prefab)
    {
        // An existing path is returned unchanged, which keeps each path to one object.
        if (Maps[prefab ? 1 : 0].TryGetValue(path, out var g)) return g;
        // With no real owner, the parent is the longest dotted prefix already registered. For
        // example, "Panel.Button.Label" with only "Panel" registered gets parent Panel and the
        // name "Button.Label".
        if (owner == null || owner.name == "Scene")
        {
            int dot = path.LastIndexOf('.');
            for (; dot > 0 && !Maps[prefab ? 1 : 0].ContainsKey(path.Substring(0, dot)); dot = path.LastIndexOf('.', dot - 1)) { }
            if (dot > 0) owner = Maps[prefab ? 1 : 0][path.Substring(0, dot)];
        }
        // The owner is looked up by value in the same map, so it must already be registered there.
        // Below the root, the object's name is the path minus the owner's path and its dot.
        string ownerPath = owner == null || owner.name == "Scene" ? null : Maps[prefab ? 1 : 0].First(kv => kv.Value == owner).Key;
        g = new GameObject(ownerPath == null ? path : path.Substring(ownerPath.Length + 1), typeof(RectTransform));
        // Passing false keeps the local values that Dress sets.
        if (owner != null) g.transform.SetParent(owner.transform, false);
        return Maps[prefab ? 1 : 0][path] = g;
    }

    /// <summary>The object at that path with its scene.json settings and components.</summary>
    static GameObject Child(GameObject owner, string path, bool prefab)
    {
        // Recorded before Ensure registers the path, so Dress runs only for the call that creates
        // the object.
        bool made = !Maps[prefab ? 1 : 0].ContainsKey(path);
        var g = Ensure(owner, path, prefab);
        if (made) Dress(g, path, prefab);
        return g;
    }

    /// <summary>Applies the "$" settings: layer, tag, position, scale, rotation, active, components.</summary>
    static void Dress(GameObject g, string path, bool prefab)
    {
        // A path with no spec stays bare.
        if (!Specs[prefab ? 1 : 0].TryGetValue(path, out var s)) return;
        foreach (var p in s.EnumerateObject())
            switch (p.Name)
            {
                case "$layer": g.layer = LayerMask.NameToLayer(p.Value.GetString()); break;
                case "$tag": g.tag = p.Value.GetString(); break;
                case "$position": g.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), null, path, g, 0, prefab, null); break;
                case "$scale": g.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), null, path, g, 0, prefab, null); break;
                case "$rotation": g.transform.localRotation = Quaternion.Euler((Vector3)Convert(p.Value, typeof(Vector3), null, path, g, 0, prefab, null)); break;
                case "$active": g.SetActive(p.Value.GetBoolean()); break;
                // All components, companions included, are added before any is filled. A field
                // that refers to a sibling type then finds it through GetComponent instead of
                // getting a new child.
                case "$components":
                    var added = new List<Component>();
                    foreach (var c in p.Value.EnumerateArray()) Add(g, Types[c.GetString()], added);
                    foreach (var c in added) Fill(c, path, 0, prefab);
                    break;
            }
    }
    #endregion

    #region Fields
    /// <summary>Sets a component's serialized fields: scene.json's value, else what Unity's scene would hold.</summary>
    static void Fill(Component c, string path, int depth, bool prefab)
    {
        // With no spec, s stays undefined, and FillFields treats that as having no spec.
        Specs[prefab ? 1 : 0].TryGetValue(path, out var s);
        // Engine components change only the fields that scene.json names; everything else keeps
        // its engine value.
        FillFields(c, c.GetType(), s, path, c.gameObject, depth, prefab, c.GetType().Assembly != Game);
    }

    static void FillFields(object target, Type type, JsonElement spec, string path, GameObject owner, int depth, bool prefab, bool specOnly)
    {
        bool hasSpec = spec.ValueKind == JsonValueKind.Object;
        foreach (var f in SerializedFields(type))
        {
            // The field's path names any child object made for it. Field Turret inside plain field
            // Props of "Tank" gives "Tank.Props.Turret", a child of Tank named "Props.Turret".
            string p = path + "." + f.Name;
            // The field's current value is passed in so object specs fill it in place. The setter
            // lets a deferred string reference write to this field later.
            if (hasSpec && spec.TryGetProperty(f.Name, out var j))
                f.SetValue(target, Convert(j, f.FieldType, f.GetValue(target), p, owner, depth, prefab, v => f.SetValue(target, v)));
            else if (!specOnly && !f.IsDefined(typeof(HideInInspector)))
                f.SetValue(target, Default(f.FieldType, f.GetValue(target), p, owner, depth, prefab));
        }
        // Spec keys that are not "$" settings and name no public field can still set a writable
        // public property.
        if (!hasSpec) return;
        foreach (var j in spec.EnumerateObject())
            if (!j.Name.StartsWith("$") && type.GetField(j.Name) == null && type.GetProperty(j.Name) is PropertyInfo pi && pi.CanWrite)
                pi.SetValue(target, Convert(j.Value, pi.PropertyType, null, path + "." + j.Name, owner, depth, prefab, v => pi.SetValue(target, v)));
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        // Fields are read type by type with DeclaredOnly, so private [SerializeField] fields of
        // base classes are included; the walk stops at the engine's base classes.
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType, true))
                    yield return f;
    }

    /// <summary>
    /// collection allows one level of one-dimensional array or List, so nested collections are not
    /// serialized.
    /// </summary>
    static bool Serializable(Type t, bool collection)
    {
        if (collection && t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
        if (collection && IsList(t)) return Serializable(t.GetGenericArguments()[0], false);
        // Leaf types are primitives, enums, strings, engine Objects, engine structs such as
        // Vector3, and concrete, non-generic [Serializable] types outside the System namespaces.
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly
            || !t.IsAbstract && !t.IsGenericType && !t.IsArray && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
    }

    /// <summary>Art and sounds: blank placeholders, named by their path or scene.json's string.</summary>
    static bool IsAsset(Type t) => !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(Object);
    /// <summary>
    /// Only List&lt;T&gt; counts; other generic collections fail Serializable.
    /// </summary>
    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    /// <summary>
    /// Plain classes are the ones Default builds and fills on its own.
    /// </summary>
    static bool IsPlain(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t);

    /// <summary>
    /// Without a parameterless constructor, the object is made without running any constructor, so
    /// field initializers do not run either.
    /// </summary>
    static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

    /// <summary>What a field holds when scene.json does not say: Unity's empty values, an object made for a reference.</summary>
    static object Default(Type t, object current, string path, GameObject owner, int depth, bool prefab)
    {
        // Unity stores an empty string, not null.
        if (t == typeof(string)) return current ?? "";
        // A destroyed engine object tests false, so it is replaced as if missing.
        if (typeof(Object).IsAssignableFrom(t)) return current is Object o && o ? o : Make(t, path, owner, depth, prefab, false);
        if (t.IsArray) return current ?? Array.CreateInstance(t.GetElementType(), 0);
        if (IsList(t)) return current ?? Activator.CreateInstance(t);
        // Structs, primitives and plain objects at the depth limit keep their current value.
        if (!IsPlain(t) || depth >= MaxDepth) return current;
        current ??= New(t);
        FillFields(current, t, default, path, owner, depth + 1, prefab, false);
        return current;
    }

    /// <summary>The object a reference field points at: the manager, a component on the same object, or a new child.</summary>
    static object Make(Type t, string path, GameObject owner, int depth, bool prefab, bool force)
    {
        // Manager types always resolve to the manager, even when forced.
        if (Managers.TryGetValue(t, out var m)) return m;
        if (t.IsAbstract) return null;
        // An asset is a new blank instance named after the path, or after the string scene.json
        // gave.
        if (IsAsset(t))
        {
            var a = (Object)New(t);
            a.name = path;
            return a;
        }
        // For fields that scene.json does not name, prefab types and, inside prefabs, game types
        // the scene already has stay null; so does anything at the depth limit.
        if (!force && (depth >= MaxDepth || PrefabTypes.Contains(t) || prefab && t.Assembly == Game && SceneTypes.Contains(t))) return null;
        bool transform = typeof(Transform).IsAssignableFrom(t);
        // A component already on the owner is reused rather than put on a child.
        if (!transform && t != typeof(GameObject) && owner.GetComponent(t) is Component same) return same;
        var g = Child(owner, path, prefab);
        if (t == typeof(GameObject)) return g;
        if (transform) return g.transform;
        // The child may already carry the type, from its own $components or an earlier field.
        if (g.GetComponent(t) is Component c) return c;
        // The component and its companions are filled one level deeper, and the first one added,
        // the requested type, is returned.
        var list = new List<Component>();
        Add(g, t, list);
        foreach (var a in list) Fill(a, path, depth + 1, prefab);
        return list[0];
    }

    /// <summary>Adds the component and its companions (scene.json's "companions": what its object also carries).</summary>
    static void Add(GameObject g, Type t, List<Component> added)
    {
        // A type already on the object is skipped, which also ends cycles among companions.
        if (g.GetComponent(t) != null) return;
        added.Add(g.AddComponent(t));
        if (Companions.TryGetValue(t.Name, out var cs)) foreach (var c in cs.EnumerateArray()) Add(g, Types[c.GetString()], added);
    }

    /// <summary>scene.json's value as the field's type; a string names an object (set once all are built).</summary>
    static object Convert(JsonElement j, Type t, object current, string path, GameObject owner, int depth, bool prefab, Action<object> set)
    {
        // JSON null gives the zero value for structs and null for references.
        if (j.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
        // A non-string JSON value put in a string field keeps its raw JSON text.
        if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
        // Enum names are matched case-sensitively; numbers are converted directly.
        if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString()) : Enum.ToObject(t, j.GetInt32());
        if (t.IsPrimitive) return j.Deserialize(t);
        // Comma-separated layer names become one mask.
        if (t == typeof(LayerMask) && j.ValueKind == JsonValueKind.String) return (LayerMask)LayerMask.GetMask(j.GetString().Split(','));
        if (typeof(Object).IsAssignableFrom(t))
        {
            // A string for a component, object or transform is a path resolved later; the field
            // keeps its current value until then.
            if (j.ValueKind == JsonValueKind.String && !IsAsset(t)) { Fixups.Add((j.GetString(), t, set)); return current; }
            if (j.ValueKind == JsonValueKind.String) path = j.GetString();
            // An inline object becomes the spec for this path, unless one is already there, so
            // Make's Child dresses and fills from it; Make is forced so that no case returns null.
            if (j.ValueKind == JsonValueKind.Object) Specs[prefab ? 1 : 0].TryAdd(path, j);
            return Make(t, path, owner, depth, prefab, true);
        }
        if (t.IsArray || IsList(t))
        {
            Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            // A number gives a length with default elements; an array gives the elements
            // themselves.
            int n = j.ValueKind == JsonValueKind.Number ? j.GetInt32() : j.GetArrayLength();
            var list = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < n; i++)
            {
                string p = path + "[" + i + "]";
                // A List must grow before its slot can be assigned.
                if (!t.IsArray) list.Add(e.IsValueType ? Activator.CreateInstance(e) : null);
                // A copy of i, so each deferred setter writes its own slot.
                int k = i;
                // Element paths end in "[i]", so a number 2 for field Slots makes objects
                // "…Slots[0]" and "…Slots[1]".
                list[i] = j.ValueKind == JsonValueKind.Number
                    ? typeof(Object).IsAssignableFrom(e) ? Make(e, p, owner, depth, prefab, true) : Default(e, null, p, owner, depth, prefab)
                    : Convert(j[i], e, null, p, owner, depth, prefab, v => list[k] = v);
            }
            return list;
        }
        // A JSON array for a non-collection sets public fields by position, in the order GetFields
        // returns them.
        if (j.ValueKind == JsonValueKind.Array)
        {
            object s = New(t);
            var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < j.GetArrayLength(); i++) fs[i].SetValue(s, j[i].Deserialize(fs[i].FieldType));
            return s;
        }
        // Object JSON fills the existing value or a new one. Non-plain types such as structs
        // change only the fields that are named.
        current ??= New(t);
        FillFields(current, t, j, path, owner, depth + 1, prefab, !IsPlain(t));
        return current;
    }
    #endregion

    #region Commands
    /// <summary>Runs the game for that much game time (30 frames a second); false once the game has quit.</summary>
    public static bool Wait(float seconds)
    {
        // The frame count is seconds divided by the frame time, rounded; at 30 frames a second,
        // "wait 0.5" runs 15 frames. The loop stops early once quit is requested.
        for (int i = 0, n = (int)Math.Round(seconds / PlayerLoop.FrameTime); i < n && !Application.QuitRequested; i++) { PlayerLoop.Frame(); ShowEnemy(); }
        return !Application.QuitRequested;
    }

    /// <summary>
    /// The last enemy state printed; reset to null when there is no enemy unit, so the next unit is
    /// reported afresh.
    /// </summary>
    static string enemySeen;
    /// <summary>What the screen shows of the enemy tank: its cell while it stands on a revealed tile.</summary>
    static void ShowEnemy()
    {
        var u = Controller.Instance ? Controller.Instance.EnemyUnit : null;
        // A cell is reported only for a spawned unit that is being rendered; otherwise the tank
        // counts as hidden.
        var at = u && u.HasSpawned && u.RenderMod.IsVisible ? u.GroundObject.GetGridPos(u.transform.position) : (Vector3?)null;
        string seen = at == null ? "hidden" : FormattableString.Invariant($"at {at.Value.x} {at.Value.z}");
        // Only changes are printed, so a tank standing still prints once.
        if (u && seen != enemySeen) Debug.Output.WriteLine("[screen] enemy tank " + seen);
        enemySeen = u ? seen : null;
    }

    /// <summary>Runs one typed command (see README); false once the game has quit.</summary>
    public static bool Run(string line)
    {
        // At most three words; the third holds the rest of the line.
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and not echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        Debug.Output.WriteLine("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                // Invariant culture, so "0.5" parses the same in every locale.
                case "wait": return Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
                case "quit": Application.Quit(); return false;
                // The key is pressed, then one frame runs so that the game can read it.
                case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); return Wait(PlayerLoop.FrameTime);
                case "press": Press(w[1], w.Length > 2 ? w[2] : null); return Wait(PlayerLoop.FrameTime);
                // The value is everything after the second space, or "" when the line has none.
                case "set": Set(w[1], line.Trim().Split(' ', 3).ElementAtOrDefault(2) ?? ""); return true;
                case "tap":
                case "drag": return Touch(w[0] == "drag", w[1], w.Length > 2 ? w[2] : null);
                case "open":
                    // The phone's user taps a notification: the newest push to this device, or the first local one scheduled
                    if (!(w[1] == "push" ? OneSignal.OpenNewestPush() : w[1] == "local" && UTNotifications.Manager.Instance.ClickFirst()))
                        Debug.Output.WriteLine("[host] no " + w[1] + " notification waiting");
                    // One frame runs so that the game reacts to the opened notification.
                    return Wait(PlayerLoop.FrameTime);
            }
            // Reached only when no case returned.
            Debug.Output.WriteLine("[host] unknown command: " + w[0]);
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        catch (Exception e) { Debug.Output.WriteLine("[host] " + e.Message); }
        // Failed commands still report whether the game quit.
        return !Application.QuitRequested;
    }

    /// <summary>The scene object of the longest path that starts the name, and the member names after it.</summary>
    static (GameObject go, string[] rest) Find(string name)
    {
        // Tries the whole name, then shorter prefixes cut at each dot from the right. In
        // "Menu.Play.Label.text", the longest registered prefix wins.
        for (int dot = name.Length; dot > 0; dot = name.LastIndexOf('.', dot - 1))
            if (Maps[0].TryGetValue(name.Substring(0, dot), out var g) && g)
            {
                // The part after the matched path is split into names; it is empty when the whole
                // name matched.
                var rest = dot == name.Length ? new string[0] : name.Substring(dot + 1).Split('.');
                int k = 0;
                // Leading names are consumed while they name children made at run time; the names
                // left over are members.
                for (; k < rest.Length && ChildNamed(g.transform, rest[k]) is Transform c; k++) g = c.gameObject;
                return (g, rest.Skip(k).ToArray());
            }
        throw new ArgumentException("no object " + name);
    }

    /// <summary>A child made at run time (a clone, as `[text]` lines print it) by name; `Name[i]` is the i-th of that name.</summary>
    static Transform ChildNamed(Transform t, string name)
    {
        // "Row[2]" selects the third child named Row; a name with no brackets selects the first.
        int b = name.IndexOf('[');
        string n = b < 0 ? name : name.Substring(0, b);
        int i = b < 0 ? 0 : int.Parse(name.Substring(b + 1).TrimEnd(']'));
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.name == n).ElementAtOrDefault(i);
    }

    /// <summary>Walks the member path from the object's components; returns the holder of the last name.</summary>
    static object Holder(GameObject g, string[] members)
    {
        // Each name before the last is looked up on the first current holder that has it, and its
        // value becomes the only holder for the next step.
        object[] from = g.GetComponents<Component>();
        foreach (var m in members.Take(members.Length - 1))
        {
            // "Items[1]" reads member Items and then its element 1 through IList.
            string n = m.Split('[')[0];
            object o = from.FirstOrDefault(x => Member(x, n) != null);
            if (o == null) throw new ArgumentException("no member " + m);
            object v = Member(o, n) is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)Member(o, n)).GetValue(o);
            from = new[] { n == m ? v : ((IList)v)[int.Parse(m.Substring(n.Length + 1).TrimEnd(']'))] };
        }
        string last = members.Last();
        // The last name may also be a method, for Press.
        return from.FirstOrDefault(x => Member(x, last) != null || x.GetType().GetMethod(last) != null) ?? throw new ArgumentException("no member " + last);
    }

    /// <summary>
    /// Public members only; a field is preferred over a property of the same name.
    /// </summary>
    static MemberInfo Member(object o, string name) => (MemberInfo)o.GetType().GetField(name) ?? o.GetType().GetProperty(name);

    /// <summary>A button press: a public method of a component, through the scene's button that fires it, if one does.</summary>
    static void Press(string name, string arg)
    {
        var (g, rest) = Find(name);
        object h = Holder(g, rest);
        if (!(h is Component c))
        {
            Debug.Output.WriteLine($"[host] {name}: no button calls a method of {h.GetType().Name}, which is not a component");
            return;
        }
        // Inactive buttons are searched too. A persistent listener matches when it calls this
        // method on the component or on its object.
        var button = Object.FindObjectsOfType<Button>(true).FirstOrDefault(b => Enumerable.Range(0, b.onClick.GetPersistentEventCount())
            .Any(i => b.onClick.GetPersistentMethodName(i) == rest.Last() && (b.onClick.GetPersistentTarget(i) == c || b.onClick.GetPersistentTarget(i) == c.gameObject)));
        if (button != null)
        {
            // Pressing through the button keeps its interactable and active checks.
            if (button.interactable && button.gameObject.activeInHierarchy) button.onClick.Invoke();
            else Debug.Output.WriteLine("[host] " + PathOf(button.transform) + (button.interactable ? " is not active" : " is not interactable") + ": nothing happens");
            return;
        }
        // One argument takes the rest of the line; a method of more parameters takes them space-separated.
        var args = arg == null ? new string[0] : arg.Split(' ');
        // With no argument, the overload with no parameters is preferred; with any argument, the
        // one-parameter overload is preferred. Failing that, the overload whose parameter count
        // equals the number of words is used, so "press X.Move 3 4" can reach a two-parameter
        // method only when Move has no one-parameter overload.
        var ms = h.GetType().GetMethods().Where(x => x.Name == rest.Last()).ToList();
        var m = ms.FirstOrDefault(x => x.GetParameters().Length == Math.Min(args.Length, 1)) ?? ms.First(x => x.GetParameters().Length == args.Length);
        // A single parameter receives the whole argument, spaces included.
        if (m.GetParameters().Length == 1) args = new[] { arg };
        m.Invoke(h, m.GetParameters().Select((p, i) => Value(args[i], p.ParameterType)).ToArray());
    }

    static void Set(string name, string value)
    {
        // A static field of an engine or SDK class (`set PhotonNetwork.NetworkAvailable false`)
        var s = name.Split('.');
        // Exactly "Type.Field", naming a public static field of a known type, is set directly
        // without searching the scene.
        if (s.Length == 2 && Types.TryGetValue(s[0], out var st) && st.GetField(s[1], BindingFlags.Public | BindingFlags.Static) is FieldInfo sf)
        {
            sf.SetValue(null, Value(value, sf.FieldType));
            return;
        }
        var (g, rest) = Find(name);
        object h = Holder(g, rest);
        // The holder has the member, since Holder picked it for that name.
        var m = Member(h, rest.Last());
        if (m is FieldInfo f) f.SetValue(h, Value(value, f.FieldType));
        else ((PropertyInfo)m).SetValue(h, Value(value, ((PropertyInfo)m).PropertyType));
    }

    /// <summary>
    /// Enums are matched ignoring case; other types are converted with invariant culture, so
    /// "false" or "2.5" work in every locale.
    /// </summary>
    static object Value(string s, Type t) => t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s, true)
        : System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>A finger on the object (its centre, or world x, z): press and release, or a drag to x, z.</summary>
    static bool Touch(bool drag, string name, string at)
    {
        var (g, _) = Find(name);
        // Screen points come from the main camera. A given x, z is a world point at the object's
        // own height.
        Vector2 from = Camera.main.WorldToScreenPoint(g.transform.position), to = from;
        if (at != null)
        {
            var xz = at.Split(' ').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            to = Camera.main.WorldToScreenPoint(new Vector3(xz[0], g.transform.position.y, xz[1]));
        }
        // A tap presses and releases at the same point.
        if (!drag) from = to;
        // Each gesture is optional and guarded, so a missing component or a handler that throws
        // does not stop the sequence.
        Gesture(() => g.GetComponent<PressGesture>()?.Fire(from));
        if (drag)
        {
            // A drag begins, moves after 0.1 s and ends after another 0.3 s, with the game running
            // between the steps.
            Gesture(() => g.GetComponent<TransformGesture>()?.Begin(from));
            if (!Wait(0.1f)) return false;
            Gesture(() => g.GetComponent<TransformGesture>()?.Move(to));
            if (!Wait(0.3f)) return false;
            Gesture(() => g.GetComponent<TransformGesture>()?.End(to));
        }
        else if (!Wait(PlayerLoop.FrameTime)) return false;
        // The release is followed by one frame so that its effects run.
        Gesture(() => g.GetComponent<ReleaseGesture>()?.Fire(to));
        return Wait(PlayerLoop.FrameTime);
    }

    /// <summary>
    /// Exceptions are logged rather than rethrown, so the rest of the touch still happens.
    /// </summary>
    static void Gesture(Action fire)
    {
        try { fire(); } catch (Exception e) { Debug.LogException(e); }
    }
    #endregion
}

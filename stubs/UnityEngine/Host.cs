// Stand-in for the Unity player loop: levels made by the host's builders, script life cycle and frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the scripts. The host registers a builder per level (scenes are
    /// not written) and plays frames; tests start from Reset.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int building;
        static bool inFrame;
        static string pendingLevel;

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterLevel(string name, Action build) => levels[name] = build;

        /// <summary>One frame: Start where due, then Update and OnGUI; Destroys and a level load apply at its end.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            inFrame = true;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            var live = Live();
            foreach (MonoBehaviour m in live.Where(m => !m.started)) { m.started = true; Call(m, "Start"); }
            // Only Update and OnGUI are called, once each per script, while Unity also calls
            // FixedUpdate and LateUpdate and can call OnGUI several times a frame.
            foreach (string step in new[] { "Update", "OnGUI" })
                foreach (MonoBehaviour m in live) if (Live(m)) Call(m, step);
            foreach (Object o in doomed.ToList()) Remove(o);
            doomed.Clear();
            inFrame = false;
            if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; Load(level); }
        }

        /// <summary>Everything gone, saves and stand-ins cleared: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Remove(g);
            doomed.Clear();
            pendingLevel = null;
            QuitRequested = false;
            Time.time = Time.timeSinceLevelLoad = 0;
            PlayerPrefs.DeleteAll();
            AndroidInAppPurchaseManager.ResetStore();
            GooglePlayConnection.ResetAccount();
            AppodealAds.Unity.Api.Appodeal.ResetAds();
            PhotonNetwork.ResetCloud();
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame) pendingLevel = name; else Load(name);
        }

        static void Load(string name)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) Remove(g);
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            int first = objects.Count;
            building++;
            try
            {
                if (levels.TryGetValue(name, out Action build)) build();
                else Debug.LogError("Level '" + name + "' is not registered");
            }
            finally { building--; }
            foreach (GameObject g in objects.Skip(first).ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wake(m);
        }

        static List<MonoBehaviour> Live() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Live).ToList();

        static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy && !Doomed(m.gameObject) && !m.doomed;

        static bool Doomed(GameObject g) => g.doomed || (g.transform.parent != null && Doomed(g.transform.parent.gameObject));

        /// <summary>Awake and OnEnable once a script is on an active object and no level is being made.</summary>
        internal static void Wake(MonoBehaviour m)
        {
            if (building > 0 || m.awoken || !m.gameObject.activeInHierarchy || m.destroyed) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled) Call(m, "OnEnable");
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static List<MonoBehaviour> ScriptsUnder(GameObject g) => Subtree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void ActiveChanged(List<(MonoBehaviour script, bool wasActive)> scripts)
        {
            foreach (var (m, wasActive) in scripts)
            {
                bool now = m.gameObject.activeInHierarchy;
                if (now == wasActive || building > 0) continue;
                if (!now) { if (m.awoken && m.enabled) Call(m, "OnDisable"); }
                else if (!m.awoken) Wake(m);
                else if (m.enabled) Call(m, "OnEnable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj.doomed = true;
            doomed.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour m && m.awoken) { if (m.gameObject.activeInHierarchy && m.enabled) Call(m, "OnDisable"); Call(m, "OnDestroy"); }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (GameObject o in Subtree(g).ToList())
                foreach (Component k in o.components.ToList()) if (!(k is Transform)) Remove(k);
            g.transform.parent?.children.Remove(g.transform);
            foreach (GameObject o in Subtree(g).ToList()) { objects.Remove(o); o.destroyed = o.transform.destroyed = true; }
        }

        /// <summary>A copy of the object with its children and components; references inside point into the copy.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try { copy = CopyTree(source, null, map); }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        // Only fields typed as a single Object or an Object array are pointed into
                        // the copy, so references held in lists still lead to the original, unlike
                        // Unity, which remaps serialized lists as well.
                        if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                        else if (v is Object[] array && array.Length > 0)
                        {
                            var remapped = (Object[])array.Clone();
                            for (int i = 0; i < remapped.Length; i++)
                                if (remapped[i] != null && map.TryGetValue(remapped[i], out Object m)) remapped[i] = m;
                            f.SetValue(c, remapped);
                        }
                    }
            foreach (MonoBehaviour m in ScriptsUnder(copy)) Wake(m);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = source.tag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (!source.activeSelf) copy.SetActive(false);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // Every field is copied here, private and unserialized ones included, where
                // Unity's Instantiate copies only serialized fields and leaves the rest at their
                // defaults.
                var k = (Component)c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Calls a script's method by name, public or not; a method that takes no parameter is called
        /// without the value. An exception is logged and play goes on. False when there is no such method.
        /// </summary>
        internal static bool Call(MonoBehaviour m, string name, object value = null)
        {
            if (!methods.TryGetValue((m.GetType(), name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name));
                methods[(m.GetType(), name)] = found = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(x => x.GetParameters().Length > 0 == (value != null)) ?? found.FirstOrDefault();
            if (method == null) return false;
            ParameterInfo[] ps = method.GetParameters();
            object[] args = ps.Select((p, i) => i == 0 && value != null
                ? (p.ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p.ParameterType))
                : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try { method.Invoke(m, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }
}

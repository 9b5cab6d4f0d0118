// Stand-in for the Unity engine's object model: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed, doomed, keepOnLoad;

        public virtual string name { get => objectName; set => objectName = value; }

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Only this conversion treats a destroyed object as gone, because == is not overloaded, so
        /// a destroyed object still compares unequal to null here, while Unity's == reports it
        /// equal to null.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object obj) => Host.Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // The object is taken off its parent so that it is a root, which Load keeps; Unity
            // does not reparent it.
            go.transform.SetParent(null);
            go.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var scripts = Host.ScriptsUnder(this).Select(s => (s, s.gameObject.activeInHierarchy)).ToList();
            activeSelf = value;
            Host.ActiveChanged(scripts);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) Host.Wake(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Host.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Calls the method on every script of this object; one that takes no parameter gets no value.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                received |= Host.Call(m, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by an "A/B" path that may start at any depth.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            return Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == parts[parts.Length - 1] && PathMatches(g.transform.parent, parts));
        }

        static bool PathMatches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 2; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        public static GameObject FindWithTag(string tag) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>Moves this transform under another, keeping its place in the world.</summary>
        public void SetParent(Transform newParent)
        {
            if (newParent == parentTransform) return;
            // Only world position and rotation are kept across the move, while Unity keeps world
            // scale too by adjusting localScale.
            Vector3 p = position;
            Quaternion r = rotation;
            var scripts = Host.ScriptsUnder(gameObject).Select(s => (s, s.gameObject.activeInHierarchy)).ToList();
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
            Host.ActiveChanged(scripts);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A descendant by an "A/B" path, active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public Vector3 position
        {
            // Parent scale plays no part here, unlike Unity, where a parent scaled by 2 doubles
            // the child's world offset.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public class RectTransform : Transform
    {
    }
}

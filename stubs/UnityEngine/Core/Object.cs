// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and the script attributes: not Unity, only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string ownName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => ownName;
        internal virtual void SetName(string value) => ownName = value ?? "";
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;
        internal Object CloneRaw() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Host.destroyQueue.Add((obj, Host.time + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target is Component c ? c.gameObject : target as GameObject;
            if (!g) return;
            g = g.transform.root.gameObject;
            bool asleep = g.Asleep;
            Host.MoveRoot(g, Host.ddol);
            if (asleep) Host.FillAndWake(g);
        }

        public static Object Instantiate(Object original) => Host.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Host.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Host.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Host.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Host.Find(type, false, null).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Find(typeof(T), false, null).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Host.Find(type, false, null).ToArray();
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal SceneData home;
        internal bool active = true, placeholder;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Host.Target) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            comps.Add(new Transform { go = this });
            home = scene;
            scene?.roots.Add(this);
            placeholder = scene != null && scene.asleep;
        }
        internal GameObject(string name, Transform parent) : this(name, (SceneData)null)
        {
            transform.parentT = parent;
            parent.children.Add(transform);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        public Scene scene => new Scene(transform.root.go.home);
        internal bool Asleep => transform.root.go.home?.asleep ?? true;
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) Host.Deactivate(this);
            else if (!was && activeInHierarchy) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform as RectTransform ?? transform.MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (!Asleep)
            {
                Host.Fill(c, false);
                if (activeInHierarchy) Host.WakeComp(c);
            }
            return c;
        }

        internal IEnumerable<Component> Own(Type type) => comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed);
        internal Component Invent(Type type)
        {
            if (!placeholder || !typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) return null;
            var concrete = Host.Concrete(type);
            return concrete == null ? null : AddComponent(concrete);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Own(type).FirstOrDefault() ?? Invent(type);
        public T[] GetComponents<T>() => Own(typeof(T)).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Host.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Own(type)).FirstOrDefault() ?? Invent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var all = Host.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Own(typeof(T))).ToList();
            if (all.Count == 0 && Invent(typeof(T)) is Component c) all.Add(c);
            return all.Cast<T>().ToArray();
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.Own(type).FirstOrDefault() is Component c) return c;
            return null;
        }

        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/').Split('/');
            foreach (var g in Host.World(false))
                if (g.activeInHierarchy && (path.Length == 1 ? g.name == name : g.name == path[0] && g.transform.parentT == null))
                    return path.Length == 1 ? g : g.transform.Find(string.Join("/", path.Skip(1))).go;
            return new GameObject(path.Last()) { placeholder = true };
        }
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.World(false).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy) ?? new GameObject(tag) { tag = tag, placeholder = true };
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awake;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go?.name ?? "";
        internal override void SetName(string value) { if (go != null) go.name = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool isOn, started;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m)
                {
                    if (value) Host.Enable(m);
                    else Host.Disable(m);
                }
            }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}

// The host side of the engine stand-in (not a Unity type): the player loop, scenes, coroutines, Instantiate and the scene's serialized-field placeholders, driven by the Launcher and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 1f / 30f;
        public static Vector3 MousePosition;
        public static List<Touch> Touches = new List<Touch>();
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static double time, realTime;
        internal static int frameCount;
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<(string name, Action build)> sceneTable = new List<(string, Action)>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<(int index, LoadSceneMode mode, string unload, AsyncOperation op)> sceneOps = new List<(int, LoadSceneMode, string, AsyncOperation)>();
        internal static SceneData active, building, ddol = new SceneData("DontDestroyOnLoad");
        internal static SceneData prefabs = new SceneData("Prefabs") { asleep = true };
        static readonly Dictionary<(Type, string), Action<GameObject>> prefabTable = new Dictionary<(Type, string), Action<GameObject>>();
        static readonly Dictionary<(Type, string), GameObject> prefabCache = new Dictionary<(Type, string), GameObject>();
        static readonly Assembly engine = typeof(Object).Assembly;

        public static void Reset(string persistentDataPath)
        {
            resetting = true;
            try
            {
                foreach (var s in scenes.Append(ddol).ToList())
                    foreach (var g in s.roots.ToList()) DestroyNow(g);
            }
            finally { resetting = false; }
            scenes.Clear();
            ddol.roots.Clear();
            prefabs.roots.Clear();
            prefabCache.Clear();
            Resources.cache.Clear();
            active = building = null;
            sceneOps.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            nextFrame.Clear();
            SceneManager.Clear();
            time = realTime = 0;
            frameCount = 0;
            MousePosition = Vector3.zero;
            Touches.Clear();
            Input.Clear();
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.path = persistentDataPath;
            PlayerPrefs.Unload();
        }

        // What arrives between frames (a web request's answer) is handed to the game in the next frame's Update.
        public static void NextFrame(Action action) => nextFrame.Add(action);

        public static void AddScene(string name, Action build) => sceneTable.Add((name, build));
        public static void AddPrefab(Type owner, string field, Action<GameObject> build) => prefabTable[(owner, field)] = build;

        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            // A host message (a tap) between frames belongs to the frame before: its destroys come first.
            DestroyDue();
            ApplySceneOps();
            Input.BeginFrame();
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Monos().Where(m => m.isOn && !m.started).ToList();
                if (pending.Count == 0) break;
                foreach (var m in pending) StartNow(m);
            }
            var arrived = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var action in arrived) action();
            Physics.SendTriggers();
            foreach (var m in Monos())
                if (m.isOn && !m.destroyed)
                {
                    StartNow(m);
                    // A behaviour destroyed this frame gets no more updates
                    if (!destroyQueue.Any(d => d.obj == m && d.due <= time + 1e-6))
                        Send(m, "Update");
                }
            RunCoroutines(false);
            foreach (var m in Monos())
                if (m.isOn && m.started && !m.destroyed) Send(m, "LateUpdate");
            RunCoroutines(true);
            DestroyDue();
            frameCount++;
            time += Time.deltaTime;
            realTime += FrameTime;
        }

        static void DestroyDue()
        {
            foreach (var d in destroyQueue.ToList())
                if (d.due <= time + 1e-6)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
        }

        static void StartNow(MonoBehaviour m)
        {
            if (m.started) return;
            m.started = true;
            Send(m, "Start");
        }

        // --- objects and hierarchy

        internal static SceneData Target => building ?? active ?? Untitled();
        static SceneData Untitled()
        {
            active = new SceneData("");
            scenes.Add(active);
            return active;
        }

        internal static List<GameObject> Tree(GameObject g, List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(g);
            foreach (var c in g.transform.children) Tree(c.go, list);
            return list;
        }

        internal static List<GameObject> World(bool includeAsleep)
        {
            var list = new List<GameObject>();
            foreach (var s in scenes.Append(ddol))
                if (includeAsleep || !s.asleep)
                    foreach (var g in s.roots) Tree(g, list);
            return list;
        }

        static List<MonoBehaviour> Monos() => World(false).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

        // Components of that type on active objects; the scene filling also sees inactive ones and the scene being built.
        internal static List<Object> Find(Type type, bool includeAsleep, Component except)
        {
            var found = new List<Object>();
            foreach (var g in World(includeAsleep))
                if (includeAsleep || g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (type.IsInstanceOfType(c) && !c.destroyed && !ReferenceEquals(c, except)) found.Add(c);
            return found;
        }

        internal static void MoveRoot(GameObject g, SceneData to)
        {
            if (g.home == to) return;
            g.home?.roots.Remove(g);
            g.home = to;
            to.roots.Add(g);
        }

        // --- messages and lifecycle

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Message(Type type, string name, Type[] parameters)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
            return messages[(type, name)] = m;
        }

        // A message with no argument, or with one (OnTriggerEnter's collider)
        internal static void Send(MonoBehaviour b, string name, Collider arg = null)
        {
            var m = Message(b.GetType(), name, arg == null ? Type.EmptyTypes : new[] { typeof(Collider) });
            if (m == null) return;
            object r;
            try { r = m.Invoke(b, arg == null ? null : new object[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return; }
            if (r is IEnumerator routine) StartCoroutine(b, routine);
        }

        static bool resetting;
        internal static void Report(Exception e)
        {
            if (!resetting && Environment.GetEnvironmentVariable("NINJAGOLF_THROW") == "1") ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        internal static void WakeComp(Component c)
        {
            if (c.destroyed || c.go.Asleep || !c.go.activeInHierarchy) return;
            if (!c.awake)
            {
                c.awake = true;
                if (c is MonoBehaviour a) Send(a, "Awake");
            }
            if (c is MonoBehaviour m) Enable(m);
        }

        internal static void Wake(GameObject g)
        {
            foreach (var x in Tree(g))
                if (x.activeInHierarchy)
                    foreach (var c in x.comps.ToList()) WakeComp(c);
        }

        internal static void Enable(MonoBehaviour m)
        {
            if (m.isOn || !m.awake || !m.enabled || m.destroyed || !m.go.activeInHierarchy) return;
            m.isOn = true;
            Send(m, "OnEnable");
        }

        internal static void Disable(MonoBehaviour m)
        {
            if (!m.isOn) return;
            m.isOn = false;
            Send(m, "OnDisable");
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var m in Tree(g).SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToList())
            {
                Disable(m);
                StopAll(m);
            }
        }

        internal static void StopAll(MonoBehaviour m)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, m)) c.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var tree = Tree(g);
                var monos = tree.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToList();
                foreach (var m in monos) { Disable(m); StopAll(m); }
                foreach (var m in monos) if (m.awake) Send(m, "OnDestroy");
                foreach (var x in tree)
                {
                    x.destroyed = true;
                    foreach (var c in x.comps) c.destroyed = true;
                }
                var t = g.transform;
                if (t.parentT != null) t.parentT.children.Remove(t);
                else g.home?.roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour m)
                {
                    Disable(m);
                    StopAll(m);
                    if (m.awake) Send(m, "OnDestroy");
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        // --- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            co.frame = frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.done = true; Report(e); return; }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool eof = co.wait is WaitForEndOfFrame;
                if (eof != endOfFrame || !eof && co.frame == frameCount) continue;
                bool ready = co.wait switch
                {
                    WaitForSeconds _ => time >= co.resumeAt - 1e-4,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // --- scenes

        internal static void ApplySceneOps()
        {
            var ops = sceneOps.ToList();
            sceneOps.Clear();
            foreach (var (index, mode, unload, op) in ops)
            {
                if (unload != null)
                {
                    var s = scenes.FirstOrDefault(x => x.name == SceneManager.ShortName(unload));
                    if (s != null)
                    {
                        foreach (var g in s.roots.ToList()) DestroyNow(g);
                        scenes.Remove(s);
                        if (active == s) active = scenes.FirstOrDefault();
                    }
                    op.isDone = true;
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var s in scenes.ToList())
                        foreach (var g in s.roots.ToList()) DestroyNow(g);
                    scenes.Clear();
                    active = null;
                }
                var scene = new SceneData(SceneManager.ShortName(sceneTable[index].name)) { asleep = true };
                scenes.Add(scene);
                if (active == null) active = scene;
                building = scene;
                try { sceneTable[index].build(); }
                catch (Exception e) { Report(e); }
                finally { building = null; }
                foreach (var g in scene.roots.ToList().SelectMany(r => Tree(r)).ToList())
                    foreach (var c in g.comps.ToList()) Fill(c, false);
                scene.asleep = false;
                foreach (var g in scene.roots.ToList()) Wake(g);
                op.isDone = true;
                SceneManager.Loaded(new Scene(scene), mode);
            }
        }

        // --- the scene's part: serialized fields that are still null get placeholders

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != engine; t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            return fieldCache[type] = list.ToArray();
        }

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        internal static Type Concrete(Type type)
        {
            if (concrete.TryGetValue(type, out var c)) return c;
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) c = null;
            else if (!type.IsAbstract && !type.IsInterface) c = type;
            else c = engine.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).OrderBy(t => t.Name).FirstOrDefault();
            return concrete[type] = c;
        }

        internal static void Fill(Component c, bool inPrefab)
        {
            if (c.destroyed || c.GetType().Assembly == engine) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var type = f.FieldType;
                object value = null;
                bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
                var prefab = isObject ? PrefabFor(c.GetType(), f.Name) : null;
                if (type == typeof(GameObject))
                    value = prefab ?? new GameObject(f.Name, c.transform) { placeholder = true };
                else if (isObject)
                {
                    if (prefab != null)
                        value = prefab.GetComponentInChildren(type, true) ?? (Concrete(type) is Type t ? prefab.AddComponent(t) : null);
                    else if (type.Assembly == engine)
                    {
                        if (Concrete(type) is Type t) value = new GameObject(f.Name, c.transform) { placeholder = true }.AddComponent(t);
                    }
                    else
                        value = Tree(c.go).SelectMany(g => g.Own(type)).FirstOrDefault(x => x != c)
                            ?? (inPrefab ? null : Find(type, true, c).FirstOrDefault());
                }
                else if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                if (value != null) f.SetValue(c, value);
            }
        }

        static GameObject PrefabFor(Type owner, string field)
        {
            for (var t = owner; t != null; t = t.BaseType)
            {
                if (prefabCache.TryGetValue((t, field), out var g) && g) return g;
                if (prefabTable.TryGetValue((t, field), out var build)) return prefabCache[(t, field)] = MakePrefab(field, build);
            }
            return null;
        }

        internal static Action<GameObject> ResourceBuilder(string path) => prefabTable.TryGetValue((typeof(Resources), path), out var b) ? b : null;

        internal static GameObject MakePrefab(string name, Action<GameObject> build)
        {
            var saved = building;
            building = prefabs;
            var g = new GameObject(name);
            try { build?.Invoke(g); }
            catch (Exception e) { Report(e); }
            finally { building = saved; }
            foreach (var x in Tree(g))
                foreach (var c in x.comps.ToList()) Fill(c, true);
            return g;
        }

        // --- Instantiate: clone with children and components, remap references inside, fill, wake

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original is Component oc ? oc.go : original as GameObject;
            if (src == null)
            {
                var copy = original.CloneRaw();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            var t = clone.transform;
            var st = src.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                if (worldSpace) { t.position = st.position; t.rotation = st.rotation; }
            }
            else
            {
                clone.home = Target;
                clone.home.roots.Add(clone);
                t.lp = st.position;
                t.lr = st.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (!clone.Asleep) FillAndWake(clone);
            return original is Component ? map[original] : clone;
        }

        internal static void FillAndWake(GameObject root)
        {
            foreach (var g in Tree(root))
                foreach (var c in g.comps.ToList()) Fill(c, false);
            Wake(root);
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, (SceneData)null) { tag = src.tag, layer = src.layer, active = src.active, placeholder = src.placeholder };
            map[src] = g;
            if (src.transform is RectTransform) g.transform.MakeRect();
            var st = src.transform;
            var t = g.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            map[st] = t;
            foreach (var c in src.comps.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var child in st.children)
            {
                var cg = CloneTree(child.go, map);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> engineFieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] EngineFields(Type type)
        {
            if (engineFieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)));
            return engineFieldCache[type] = list.ToArray();
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            var fields = from.GetType().Assembly == engine ? EngineFields(from.GetType()) : SerializedFields(from.GetType());
            foreach (var f in fields)
                if (Copied(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // What Unity serializes, and so copies: values, strings, engine objects, arrays and lists, [Serializable] classes of the game.
        static bool Copied(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || GameSerializable(t);
        static bool GameSerializable(Type t) =>
            t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != engine && !t.Assembly.FullName.StartsWith("System");

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var x) ? x : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                default: return GameSerializable(v.GetType()) ? memberwiseClone.Invoke(v, null) : v;
            }
        }
    }

    internal sealed class SceneData
    {
        public string name;
        public bool asleep;
        public readonly List<GameObject> roots = new List<GameObject>();
        public SceneData(string name) { this.name = name; }
    }

    public static class Time
    {
        public static float deltaTime => Host.FrameTime;
        public static float time => (float)Host.time;
        public static float realtimeSinceStartup => (float)Host.realTime;
        public static int frameCount => Host.frameCount;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }
}

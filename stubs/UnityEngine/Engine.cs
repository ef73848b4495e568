// The engine stand-in's core (not Unity's code, not Unity's API): the object registry, the
// lifecycle calls, Destroy, Instantiate's copying, scene loads and the frame loop that Host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static long nextOrder;
        internal static int hold;
        internal static int assetDepth;
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1;
        internal static int pendingScene = -1;
        internal static bool quitting;
        internal static readonly Queue<Action> posted = new Queue<Action>();

        internal static void Reset()
        {
            foreach (var go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            pendingDestroy.Clear();
            posted.Clear();
            scenes = new List<(string, Action)>();
            activeScene = -1;
            pendingScene = -1;
            hold = 0;
            assetDepth = 0;
            quitting = false;
        }

        internal static void Register(GameObject go)
        {
            go.order = ++nextOrder;
            if (assetDepth > 0) go.isAsset = true;
            else objects.Add(go);
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            foreach (var g in Subtree(go))
            {
                g.isAsset = asset;
                if (asset) objects.Remove(g);
                else if (!objects.Contains(g)) objects.Add(g);
            }
            if (!asset) objects.Sort((a, b) => a.order.CompareTo(b.order));
        }

        /// <summary>Live: in a scene (not an asset, not destroyed) and lifecycle not held back.</summary>
        internal static bool Live(GameObject go) => go != null && !go.isAsset && !go.destroyed && hold == 0;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.go)) yield return g;
        }

        // ---- messages ----

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static bool Has(Component c, string name) => c is MonoBehaviour && Message(c.GetType(), name) != null;

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour mb)) return;
            var m = Message(c.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                // Awake is also run as a coroutine when it returns an enumerator, unlike Unity,
                // where only Start can be one.
                if (result is IEnumerator routine && (name == "Start" || name == "Awake") && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is ParticleSystem ps && !c.enableCalled && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enableCalled = true;
                if (ps.playOnAwake) ps.Play();
            }
            if (!(c is Behaviour b) || c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (b.m_Enabled && !c.enableCalled && c.go.activeInHierarchy && !c.destroyed)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.go.activeSelfFlag) Activate(child.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                Disable(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToList())
                if (child.go.activeSelfFlag) Deactivate(child.go);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy && !go.isAsset;
                foreach (var g in Subtree(go).ToList())
                    foreach (var c in g.components.ToList())
                    {
                        if (active) Disable(c);
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                foreach (var g in Subtree(go).ToList())
                    foreach (var c in g.components.ToList())
                        if (c.awoken && !go.isAsset) Send(c, "OnDestroy");
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (var g in Subtree(go).ToList())
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                if (c.go.activeInHierarchy) Disable(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            hold++;
            GameObject root;
            try
            {
                root = CopyHierarchy(sourceGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
                root.name = sourceGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { hold--; }
            if (Live(root) && root.activeInHierarchy) Activate(root);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            foreach (var c in src.components)
            {
                Component copy;
                if (c is Transform t)
                {
                    if (c is RectTransform) go.AddComponent<RectTransform>();
                    copy = go.transform;
                    CopyFields(t, copy, map);
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = go;
                    go.components.Add(copy);
                }
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childCopy = CopyHierarchy(child.go, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsValueType) return value;
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(value is IDictionary))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return null;
        }

        // ---- scenes ----

        internal static void LoadScene(int index)
        {
            bool first = activeScene < 0;
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            activeScene = index;
            long from = nextOrder;
            hold++;
            try { scenes[index].build(); }
            finally { hold--; }
            foreach (var go in objects.Where(g => g.order > from).ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToList())
                        if (go.activeInHierarchy) Wake(c);
            if (first) return;
            // Copies destroyed in Awake (kept singletons' later copies) are gone before OnLevelWasLoaded.
            EndOfFrame();
            Broadcast("OnLevelWasLoaded", index);
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var go in SceneObjects())
                foreach (var c in go.components.ToList())
                    if (c.enableCalled && !c.destroyed) Send(c, message, args);
        }

        // ---- frame ----

        internal static void Frame(float dt)
        {
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
            Time.Advance(dt);
            Input.BeginFrame();
            RunPosted();
            RunStarts();
            // FixedUpdate runs exactly once per frame whatever dt is, unlike Unity, which runs it
            // once per fixed time step, so zero or several times in a frame.
            Each("FixedUpdate");
            Physics.CheckTriggers();
            Each("Update");
            RunCoroutines();
            Each("LateUpdate");
            GUILayout.labels.Clear();
            // OnGUI is sent once per frame here; Unity sends it once per GUI event, so at least a
            // layout and a repaint pass each frame.
            Each("OnGUI");
            GUILayout.EndFrame();
            RunPosted();
            EndOfFrame();
            Input.EndFrame();
        }

        static void RunPosted()
        {
            while (posted.Count > 0)
            {
                try { posted.Dequeue()(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static IEnumerable<Component> Running() =>
            SceneObjects().SelectMany(g => g.components.ToList()).Where(c => c.enableCalled && !c.destroyed).ToList();

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Running().Where(c => !c.started && c is MonoBehaviour).ToList();
                if (pending.Count == 0) return;
                foreach (var c in pending)
                {
                    if (c.started || !c.enableCalled || c.destroyed) continue;
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (var c in Running())
                if (c.started && c.enableCalled && !c.destroyed && Has(c, message)) Send(c, message);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
                if (!co.done && co.Ready()) co.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        static void EndOfFrame()
        {
            var due = pendingDestroy.Where(p => p.at <= Time.time).ToList();
            foreach (var p in due)
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
            objects.RemoveAll(g => g.destroyed);
        }
    }

    /// <summary>
    /// Unity's own synchronization context does the same: continuations and the exceptions of
    /// async void methods are run on the main loop, where exceptions are logged.
    /// </summary>
    internal sealed class MainLoopContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Engine.posted.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => d(state);
    }
}

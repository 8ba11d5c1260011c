// Stand-in for the Unity player's runtime: the scene's objects, the life cycle (Awake, OnEnable, Start, FixedUpdate,
// the physics step, Update, coroutines, then the destroys, 0.02 s a frame), Instantiate's copy of an object tree
// and the method calls by name. The host (host/) loads a scene through Load and runs frames through Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool Loading, BuildingAsset;
        public static int FrameCount { get; private set; }

        // A fresh, empty scene: every object of the last one is destroyed (so that it compares equal to null).
        public static void Reset()
        {
            foreach (GameObject g in Objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            Objects.Clear(); Components.Clear(); Coroutines.Clear(); PendingDestroy.Clear();
            Resources.UnloadUnusedAssets();
            Physics.Clear();
            PlayerPrefs.Reload();
            Time.time = 0f; FrameCount = 0;
        }

        // Builds a scene: the objects made in build are deserialized first, then awoken together, as a scene loads.
        public static void Load(Action build)
        {
            Loading = true;
            int first = Components.Count;
            try { build(); } finally { Loading = false; }
            foreach (Component c in Components.Skip(first).ToArray()) if (c.gameObject.activeSelf) Wake(c);
        }

        // Builds a prefab: its objects stay out of the scene and get no calls until an Instantiate copies them.
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            BuildingAsset = true;
            try { return build(); } finally { BuildingAsset = false; }
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void Frame()
        {
            FrameCount++;
            for (int pass = 0; pass < 8; pass++)
            {
                Component[] toStart = Components.Where(c => Live(c) && !c.started).ToArray();
                if (toStart.Length == 0) break;
                foreach (Component c in toStart) if (Live(c) && !c.started) { c.started = true; Call(c, "Start"); }
            }
            // FixedUpdate and the physics step run exactly once a frame here, because deltaTime
            // equals fixedDeltaTime; Unity instead runs them zero or more times a frame, as the
            // real elapsed time requires.
            foreach (Component c in Components.ToArray()) if (c.started && Live(c)) Call(c, "FixedUpdate");
            Physics.Step();
            foreach (Component c in Components.ToArray()) if (c.started && Live(c)) Call(c, "Update");
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.owner.destroyed) { Coroutines.Remove(co); continue; }
                if (!Live(co.owner) || co.startFrame == FrameCount || co.resumeAt > Time.time + 1e-4) continue;
                if (!Step(co)) Coroutines.Remove(co);
            }
            Input.EndFrame();
            ProcessDestroys();
            Time.time = (float)(FrameCount * (double)Time.deltaTime);
        }

        internal static bool Live(Component c)
        {
            return !c.destroyed && c.awoken && c.gameObject.activeSelf && !(c is Behaviour b && !b.enabled);
        }

        // Advances a coroutine to its next yield; false when it has ended.
        internal static bool Step(Coroutine co)
        {
            if (!co.routine.MoveNext()) return false;
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
            co.startFrame = FrameCount;
            return true;
        }

        static void ProcessDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g)
                    {
                        if (!ReferenceEquals(g.transform.parent, null)) g.transform.parent.children.Remove(g.transform);
                        DestroyTree(g);
                    }
                    else if (o is Component c)
                    {
                        if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeSelf) Call(c, "OnDisable");
                        // This destroy step sends OnDisable but not OnDestroy, whereas Unity calls
                        // OnDestroy on each awoken MonoBehaviour it destroys.
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                        Components.Remove(c);
                    }
                    else o.destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components)
                if (c.awoken && c is Behaviour b && b.enabled && g.activeSelf) Call(c, "OnDisable");
            g.destroyed = true;
            foreach (Component c in g.components) { c.destroyed = true; Components.Remove(c); }
            Objects.Remove(g);
            foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        // Awake (once) and OnEnable when a component comes alive on an active object.
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject.isAsset) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && c.gameObject.activeSelf && !c.destroyed) Call(c, "OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static void Call(Component c, string name) { Call(c, name, false, null); }
        internal static void Call(Component c, string name, bool hasArg, object arg)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : null };
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) { found = t; break; }
            }
            types[name] = found;
            return found;
        }

        // Instantiate: copies the tree (name + "(Clone)", transform, active, layer, tag, and each component's public and
        // [SerializeField] fields); references to objects inside the tree point at their copies; then Awake on the copy.
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> made = new List<(Component, Component)>();
            bool wasLoading = Loading;
            Loading = true;
            GameObject copy;
            try { copy = CopyTree(source, null, map, made); }
            finally { Loading = wasLoading; }
            foreach ((Component src, Component dst) in made) CopyFields(map, src, dst);
            copy.name = source.name + "(Clone)";
            if (!wasLoading) foreach ((Component src, Component dst) in made) if (dst.gameObject.activeSelf) Wake(dst);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            GameObject dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.activeSelf = src.activeSelf;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.parent = parent;
            // The top of the copy has no parent, so the source's local position becomes its world
            // position. Unity instead gives a parentless clone the source's world position.
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1))
            {
                Component nc = dst.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
                made.Add((c, nc));
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map, made);
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static void CopyFields(Dictionary<Object, Object> map, Component src, Component dst)
        {
            Type type = src.GetType();
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
                fields = fieldCache[type] = list.ToArray();
            }
            foreach (FieldInfo f in fields) f.SetValue(dst, CopyValue(map, f.GetValue(src)));
        }

        static object CopyValue(Dictionary<Object, Object> map, object value)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(map, a.GetValue(i)), i);
                return copy;
            }
            // Any other value, such as a List or an instance of a serializable class, is shared
            // with the original. Unity instead copies serialized lists and [Serializable] class
            // fields into the clone.
            return value;
        }
    }
}

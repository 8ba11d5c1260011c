// Stand-in for UnityEngine's object model: Object (with Unity's "fake null" for destroyed objects),
// GameObject (Unity 3's own `active` flag, SetActiveRecursively, components by type or by name, SendMessage,
// tags, Find), Component, Behaviour, MonoBehaviour (coroutines, print) and Transform (hierarchy without rotation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        /// <summary>
        /// The rotation argument is ignored in this stub, and only a GameObject copy is moved to
        /// position; Unity applies the rotation and also places the copy when the original is a
        /// component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Engine.Instantiate(original);
            GameObject go = copy as GameObject;
            if (go != null) go.transform.position = position;
            return copy;
        }
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.PendingDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { } // one scene is ever loaded: nothing is unloaded
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Components.Where(c => !c.destroyed && c.gameObject.activeSelf && type.IsInstanceOfType(c)).ToArray();
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.Components)
                if (!c.destroyed && c.gameObject.activeSelf && type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool isAsset;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.BuildingAsset;
            if (!isAsset) Engine.Objects.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool active
        {
            get { return activeSelf; }
            set
            {
                if (activeSelf == value) return;
                activeSelf = value;
                if (isAsset || destroyed) return;
                foreach (Component c in components.ToArray())
                {
                    if (value) Engine.Wake(c);
                    else if (c.awoken && c is Behaviour b && b.enabled) Engine.Call(c, "OnDisable");
                }
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset)
            {
                Engine.Components.Add(c);
                if (activeSelf && !Engine.Loading) Engine.Wake(c);
            }
            return c;
        }
        public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            Type t = Engine.FindType(type);
            return t == null ? null : GetComponent(t);
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        // Calls the method on every behaviour of the object, whatever its visibility; an inactive object gets nothing.
        public void SendMessage(string methodName) { Send(methodName, false, null); }
        public void SendMessage(string methodName, object value) { Send(methodName, true, value); }
        void Send(string methodName, bool hasArg, object value)
        {
            if (!activeSelf || destroyed) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName, hasArg, value);
        }

        public static GameObject Find(string name)
        {
            // Names are matched whole in this stub, so a path such as "A/B" finds only an object
            // literally named so, unlike Unity, where a slash walks the hierarchy.
            foreach (GameObject g in Engine.Objects) if (!g.destroyed && g.activeSelf && g.name == name) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(g => !g.destroyed && g.activeSelf && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }
        public AudioSource audio { get { return owner.GetComponent<AudioSource>(); } }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && !destroyed && owner.activeSelf && !owner.isAsset) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int startFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield now; the engine resumes it after the Updates of a later frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, routine = routine, startFrame = Engine.FrameCount };
            if (Engine.Step(co)) Engine.Coroutines.Add(co);
            return co;
        }
        public void StopAllCoroutines() { Engine.Coroutines.RemoveAll(co => co.owner == this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        [SerializeField] Vector3 localPos;
        [SerializeField] Vector3 localScl = Vector3.one;
        Transform parentTrs;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 lossyScale { get { return parentTrs == null ? localScl : Vector3.Scale(parentTrs.lossyScale, localScl); } }
        public Vector3 position
        {
            get { return parentTrs == null ? localPos : parentTrs.position + Vector3.Scale(parentTrs.lossyScale, localPos); }
            set { localPos = parentTrs == null ? value : Divide(value - parentTrs.position, parentTrs.lossyScale); }
        }
        // Setting the parent keeps the world position and scale, as in Unity.
        public Transform parent
        {
            get { return parentTrs; }
            set
            {
                Vector3 world = position, scale = lossyScale;
                if (!ReferenceEquals(parentTrs, null)) parentTrs.children.Remove(this);
                parentTrs = value;
                if (!ReferenceEquals(value, null)) value.children.Add(this);
                position = world;
                localScl = value == null ? scale : Divide(scale, value.lossyScale);
            }
        }
        public void Translate(Vector3 translation) { position += translation; }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}

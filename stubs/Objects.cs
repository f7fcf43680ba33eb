// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// coroutine handles and yield instructions. Lifecycle work (Awake, Start, destroy...) lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal readonly long id = Engine.NextId();
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => o is null || o.destroyed;

        // A destroyed object compares equal to null, like in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            if (da || db) return da && db;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is null ? destroyed : (o is Object other && this == other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original) => Engine.Instantiate(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate(original, true, position, rotation);
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;          // part of a cached prefab: outside the scene, never messaged
        internal string prefabSource;    // on prefab roots: the Resources name whose builder makes copies
        bool _activeSelf = true;

        /// <summary>
        /// Any string is accepted here, where Unity throws when a tag is set that is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parentRaw is null || transform.parentRaw.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActivityChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
        }

        /// <summary>
        /// The new() constraint demands a public parameterless constructor, which Unity's
        /// AddComponent&lt;T&gt; does not.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            T c = new T();
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>()
        {
            foreach (Component c in Engine.InChildren(this)) if (c is T t) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (Component c in Engine.InChildren(this)) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.all)
                if (!go.destroyed && !go.isPrefab && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public virtual Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        /// <summary>
        /// Read-only here, where Unity's Component.tag can also be set.
        /// </summary>
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started, live;   // live: OnEnable delivered and not yet matched by OnDisable

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var mi = Engine.FindMethod(GetType(), methodName);
            if (mi == null) throw new MissingMethodException(GetType().Name, methodName);
            object[] args = mi.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = mi.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
            if (routine == null) throw new ArgumentException("Coroutine '" + methodName + "' does not return IEnumerator");
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Handle of a running coroutine; also usable as "yield return coroutine" to wait for it.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName) { }
    }
}

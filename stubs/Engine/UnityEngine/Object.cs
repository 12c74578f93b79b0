// Stand-in for Unity's object model: Object, GameObject, Component, Transform, RectTransform,
// Behaviour and MonoBehaviour, with the lifecycle messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name = string.Empty;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Runtime.Clone(go);
            if (original is Component c) return (T)(Object)Runtime.Clone(c.gameObject).GetComponent(c.GetType());
            // Other objects come back as the same instance, while Unity's Instantiate copies them,
            // ScriptableObjects included.
            return original;
        }

        /// <summary>
        /// Destroys at once; Unity's Destroy waits until the end of the current frame, so there the
        /// object still compares as alive until then.
        /// </summary>
        public static void Destroy(Object o) => DestroyImmediate(o);

        public static void DestroyImmediate(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go) Runtime.DestroyObject(go);
            else if (o is Component c) Runtime.DestroyComponent(c);
            else o.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Runtime.FindAll(typeof(T)).OfType<T>().FirstOrDefault();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isTemplate;
        internal bool awakened;
        public string tag = "Untagged";

        public GameObject() : this("GameObject") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isTemplate = Runtime.BuildingTemplate;
            // Every object gets a RectTransform as its first component, where Unity gives a plain
            // Transform to objects made in code.
            AddComponentInternal(typeof(RectTransform));
            if (!isTemplate) Runtime.AddRoot(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null ? !isTemplate : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Runtime.ActiveChanged(this, was);
        }

        public Component AddComponent(Type type)
        {
            var c = AddComponentInternal(type);
            Runtime.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Runtime.Descendants(this, true).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Any tag is accepted and one that no object carries gives an empty array; Unity throws
        /// for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        /// <summary>
        /// Matches direct children only; Unity's Find also follows paths such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n || c.go.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// worldPositionStays is ignored and the local values are left as they are, while Unity
        /// with true adjusts them to keep the world position.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            else Runtime.RemoveRoot(go);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!go.isTemplate) Runtime.AddRoot(go);
            Runtime.ActiveChanged(go, was);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin, anchorMax = new Vector2(1, 1);
        public Vector2 offsetMax;
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Vertical) sizeDelta = new Vector2(sizeDelta.x, size); else sizeDelta = new Vector2(size, sizeDelta.y);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (go != null && go.activeInHierarchy && go.awakened) Runtime.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        /// <summary>
        /// Starts even on an inactive object; Unity refuses there and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => routine.done = true;
        public static void print(object message) => Debug.Log(message);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int steppedFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
}

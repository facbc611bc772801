// Stand-in for the Unity engine (not Unity): objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child object causes its whole root hierarchy to be kept, while Unity keeps
            // only root objects this way and, for a child, just logs a warning.
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.FindAll(type)) return o; return null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindAll(type)).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { List<T> l = new List<T>(); foreach (Object o in Engine.FindAll(typeof(T))) l.Add((T)o); return l.ToArray(); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool dontDestroy;
        internal bool prefab;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            Component tr = (Component)Activator.CreateInstance(transformType);
            tr.gameObject = this;
            this.components.Add(tr);
            Engine.Register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy { get { return activeSelf_ && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }

        public void SetActive(bool value)
        {
            if (value == activeSelf_) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c; return default(T); }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in components) if (!c.destroyed && c is T) l.Add((T)(object)c); return l.ToArray(); }
        public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> l, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            l.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.transform.children) Collect(c.gameObject, l, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && Engine.Call((MonoBehaviour)c, methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Engine.Live()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, while Unity throws. The same holds
        /// for FindGameObjectsWithTag below.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.activeInHierarchy) return go; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { List<GameObject> l = new List<GameObject>(); foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.activeInHierarchy) l.Add(go); return l.ToArray(); }

        /// <summary>A primitive shape: here an object with a Renderer and a collider (nothing is drawn).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            // Unity gives a primitive a MeshFilter and a 3D collider. This stub gives only the
            // renderer and a 2D collider: a circle for a sphere or capsule, and a box for the
            // rest.
            if (type == PrimitiveType.Sphere || type == PrimitiveType.Capsule) go.AddComponent<CircleCollider2D>();
            else go.AddComponent<BoxCollider2D>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set { if (enabled_ == value) return; enabled_ = value; Engine.EnabledChanged(this); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = go.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
        }
        public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent_ == null ? q : parent_.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent_ != null) p = parent_.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set
            {
                // Unity sets the rotation with Quaternion.LookRotation, keeping world up. This
                // setter turns by the shortest arc from world forward, so the roll about the new
                // forward can differ. A forward pointing straight back turns about world up.
                Vector3 to = value.normalized, axis = Vector3.Cross(Vector3.forward, to);
                float angle = (float)Math.Acos(Mathf.Clamp(to.z, -1, 1)) * Mathf.Rad2Deg;
                if (axis.sqrMagnitude < 1e-12f) axis = Vector3.up;
                axis.Normalize();
                float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
                rotation = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect here is always centred on the object, as with Unity's default pivot of 0.5.
        /// Unity also takes the pivot and anchors into account.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int steppedFrame = -1;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.stack.Contains(routine)); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }

    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

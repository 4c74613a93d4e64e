// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Transform and
// RectTransform, Behaviour, MonoBehaviour and the attributes the scripts use. Lifecycle and lookups
// follow Unity; missing scene objects and engine components are made when first looked up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The constructor arguments of HeaderAttribute, TooltipAttribute and RangeAttribute are
    /// dropped in this stub. In Unity they are kept as the readonly header, tooltip, min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    /// <summary>
    /// The required type is discarded here, so AddComponent adds only the type asked for. Unity's
    /// AddComponent also adds each component that a RequireComponent on that type names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }

    public class Object
    {
        static int nextId;
        readonly int id = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags;
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return this == (o as Object) && (o is Object || o == null); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (obj) EngineRuntime.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) EngineRuntime.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null) EngineRuntime.KeepOnLoad(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineRuntime.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)EngineRuntime.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineRuntime.Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)EngineRuntime.Clone(original, parent, false, position, rotation); }
        public static Object Instantiate(Object original) { return EngineRuntime.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineRuntime.Clone(original, null, false, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineRuntime.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type t) { return EngineRuntime.FindObjects(t, false).FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal EngineRuntime.SceneData scene;
        internal RectTransform rect;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            rect = new RectTransform();
            Attach(rect);
            EngineRuntime.Register(this);
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, EngineRuntime.SceneData inScene)
        {
            this.name = name;
            rect = new RectTransform();
            Attach(rect);
            scene = inScene;
            if (inScene != null) inScene.roots.Add(this);
        }
        void Attach(Component c) { c.go = this; components.Add(c); }

        public Transform transform { get { return rect; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rect; t != null; t = t.parent) if (!t.gameObject.activeSelfField) return false;
                return !destroyed;
            }
        }
        public bool isStatic;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) EngineRuntime.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t.IsAbstract) t = EngineRuntime.Concrete(t);
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            EngineRuntime.ComponentAdded(c);
            return c;
        }
        internal Component AddSilently(Type t)
        {
            if (t.IsAbstract) t = EngineRuntime.Concrete(t);
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            return c;
        }
        internal Component Find(Type t) { return components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c)); }

        /// <summary>An engine component that the object lacks is added, since no scene file holds it.</summary>
        public Component GetComponent(Type t)
        {
            Component c = Find(t);
            if (c == null && EngineRuntime.IsEngineComponent(t)) c = AddComponent(t);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject g in EngineRuntime.Subtree(this))
                if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = rect; t != null; t = t.parent) { T[] c = t.gameObject.GetComponents<T>(); if (c.Length > 0) return c[0]; }
            return default(T);
        }
        public bool CompareTag(string t) { return tag == t; }
        public void SendMessage(string method) { EngineRuntime.SendToObject(this, method, null); }
        public void SendMessage(string method, object value) { EngineRuntime.SendToObject(this, method, value); }
        public void BroadcastMessage(string method) { foreach (GameObject g in EngineRuntime.Subtree(this)) g.SendMessage(method); }

        /// <summary>Finds an active object by name or path; one that no object holds is made, active, at that path.</summary>
        public static GameObject Find(string name) { return EngineRuntime.FindOrMake(name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An unknown tag here just matches no object and gives an empty array. Unity instead
        /// throws a UnityException when the tag is not defined in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineRuntime.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public Component GetComponent(string t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return go.tag == t; }
        public void SendMessage(string method) { go.SendMessage(method); }
        public void SendMessage(string method, object value) { go.SendMessage(method, value); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                EngineRuntime.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;
        public static void print(object message) { Debug.Log(message); }
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineRuntime.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineRuntime.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator e = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return EngineRuntime.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { EngineRuntime.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineRuntime.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { EngineRuntime.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { EngineRuntime.StopCoroutines(this, c => true); }
        public void Invoke(string methodName, float time) { EngineRuntime.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineRuntime.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineRuntime.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineRuntime.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineRuntime.IsInvoking(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;
        public bool hasChanged;

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            EngineRuntime.Reparent(go, p == null ? null : p.gameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
        }
        static float Div(float a, float b) { return Math.Abs(b) < 1e-9f ? a : a / b; }
        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }
        public void SetSiblingIndex(int i) { if (parentField != null) { parentField.children.Remove(this); parentField.children.Insert(Mathf.Clamp(i, 0, parentField.children.Count), this); } }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        /// <summary>Finds a child by path, inactive ones too; one that no child holds is made, active, at that path.</summary>
        public Transform Find(string path) { return EngineRuntime.FindChildOrMake(this, path); }
        /// <summary>
        /// This forwards to Find, so a missing path makes a new active child. Unity's FindChild,
        /// like its Find, gives null when no child matches.
        /// </summary>
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { Vector3 s = localScaleField; for (Transform t = parentField; t != null; t = t.parentField) s = Vector3.Scale(s, t.localScaleField); return s; }
        }
        public Quaternion rotation
        {
            get { Quaternion r = localRot; for (Transform t = parentField; t != null; t = t.parentField) r = t.localRot * r; return r; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public void Translate(Vector3 d) { Translate(d, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 d, Space space) { position += space == Space.Self ? rotation * d : d; }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (space == Space.Self) localRotation = localRot * q; else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void DetachChildren() { foreach (Transform c in children.ToList()) c.SetParent(null); }
    }

    public enum Space { World, Self }

    /// <summary>Every transform is one, so UI casts hold. The anchored position is the local x and y.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These are plain fields that nothing else in the stub reads or updates. In Unity,
        /// offsetMin and offsetMax are worked out from anchoredPosition, sizeDelta, the anchors and
        /// the pivot, and setting them changes those values.
        /// </summary>
        public Vector2 offsetMin, offsetMax;
        /// <summary>
        /// The rect is built only from sizeDelta and pivot, with anchors and parent size ignored.
        /// For example, a sizeDelta of (100, 50) with the default (0.5, 0.5) pivot gives a rect of
        /// (-50, -25, 100, 50). Unity gives the same result only while anchorMin equals anchorMax;
        /// when they differ, Unity adds the parent's stretched size to sizeDelta.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
        /// <summary>
        /// The size is written straight into sizeDelta. Unity subtracts the parent's anchored span,
        /// so the two results differ whenever the anchors on that axis are apart.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
        public enum Axis { Horizontal, Vertical }
    }

    public class YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
        internal Coroutine parentWaiting;
    }
}

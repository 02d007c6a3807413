// Stand-in for the engine's object model: objects, game objects, components, transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";
        public Object() { Host.allObjects.Add(new WeakReference<Object>(this)); }

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => id;

        /// <summary>The object goes at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object o, float t = 0f)
        {
            if (IsNull(o)) return;
            Host.pendingDestroy.Add((o, Time.time + t));
        }
        public static void DestroyImmediate(Object o, bool allowDestroyingAssets = false) { if (!IsNull(o)) o.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => original.Clone();
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = original.Clone();
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        internal virtual Object Clone() => (Object)MemberwiseClone();

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) =>
            Host.objects.Where(g => g.active).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).Cast<Object>()
                .Concat(type.IsAssignableFrom(typeof(GameObject)) ? Host.objects.Where(g => g.active) : Enumerable.Empty<Object>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool isActive = true;
        public Transform transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>Per object: switching a parent off leaves its children as they are.</summary>
        public bool active
        {
            get => isActive && !destroyed;
            set
            {
                if (isActive == value) return;
                isActive = value;
                foreach (var b in components.OfType<Behaviour>().Where(b => b.enabled).ToList())
                    Host.Call(b, value ? "OnEnable" : "OnDisable");
                if (value) foreach (var m in components.OfType<MonoBehaviour>().ToList()) Host.Awake(m);
            }
        }
        public bool activeSelf => active;
        public void SetActiveRecursively(bool state) { active = state; foreach (Transform c in transform) c.gameObject.SetActiveRecursively(state); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) { if (active) Host.Awake(m); Host.scripts.Add(m); }
            if (c is Behaviour b && active) Host.Call(b, "OnEnable");
            // A new box fits the renderer's own box (a text's included).
            if (c is BoxCollider box && renderer != null) { var fit = renderer.LocalBounds; (box.center, box.size) = (fit.center, fit.size); }
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className) => AddComponent(Host.FindType(className));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        /// <summary>
        /// Children are searched whether or not their game objects are active, unlike Unity, which
        /// by default returns a component only from an active game object.
        /// </summary>
        public Component GetComponentInChildren(Type type) =>
            GetComponent(type) ?? transform.Cast<Transform>().Select(t => t.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
        /// <summary>
        /// Inactive children are included here, unlike Unity, whose default leaves out components
        /// on inactive game objects.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type) =>
            GetComponents(type).Concat(transform.Cast<Transform>().SelectMany(t => t.gameObject.GetComponentsInChildren(type))).ToArray();

        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public GUIText guiText => GetComponent<GUIText>();
        public GUITexture guiTexture => GetComponent<GUITexture>();

        public bool CompareTag(string t) => tag == t;

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// Receivers are called even when the game object is inactive, unlike Unity, which sends no
        /// messages to inactive objects. A missing required receiver only goes to Debug.Log here,
        /// where Unity logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList())
                received |= Host.Message(m, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver on " + name + "!");
        }
        /// <summary>
        /// The options are fixed at DontRequireReceiver, so a missing receiver is never reported,
        /// while Unity's BroadcastMessage defaults to RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform c in transform) c.gameObject.BroadcastMessage(methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Host.objects.FirstOrDefault(g => g.active && g.name == name);
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var root in Host.objects.Where(g => g.name == parts[0] && g.transform.parent == null && g.active))
            {
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null && t.gameObject.active) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws a UnityException.
        /// FindGameObjectsWithTag likewise gives an empty array where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.active && g.tag == tag).ToArray();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform c in transform.children.ToList()) c.gameObject.DestroyNow();
            foreach (var c in components.Where(c => !(c is Transform)).ToList()) c.DestroyNow();
            transform.parent = null;
            base.DestroyNow();
            Host.objects.Remove(this);
        }

        /// <summary>Copies the object, its children and its components with their field values.</summary>
        internal override Object Clone() => CloneUnder(null);
        GameObject CloneUnder(Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which appends (Clone) to it.
            var copy = new GameObject(name) { tag = tag, layer = layer, isActive = isActive };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                // Every instance field is copied, private and non-serialized ones included,
                // whereas Unity's Instantiate carries over only serialized data.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(cc, f.GetValue(c));
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour m) { m.awoken = m.started = false; Host.scripts.Add(m); }
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.CloneUnder(copy.transform);
            foreach (var m in copy.components.OfType<MonoBehaviour>()) if (copy.active) Host.Awake(m);
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Renderer renderer => gameObject.renderer;
        public Collider collider => gameObject.collider;
        public AudioSource audio => gameObject.audio;
        public Camera camera => gameObject.camera;
        public Light light => gameObject.light;
        public GUIText guiText => gameObject.guiText;
        public GUITexture guiTexture => gameObject.guiTexture;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
        public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);
        public bool CompareTag(string t) => gameObject.tag == t;
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null) => gameObject.BroadcastMessage(methodName, value);
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Behaviour b && b.enabled && gameObject.active) Host.Call(b, "OnDisable");
            if (this is MonoBehaviour) Host.Call(this, "OnDestroy");
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
        internal override Object Clone() => ((GameObject)gameObject.Clone()).GetComponent(GetType());
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            // World position and rotation are kept, but local scale is left as it is, so the world
            // scale can change. Unity keeps the world scale as well.
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p; rotation = r;
            }
        }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/')) { t = t?.children.FirstOrDefault(c => c.name == part); }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Matrix4x4 localToWorldMatrix =>
            parentT == null ? Matrix4x4.TRS(localPosition, localRotation, localScale) : parentT.localToWorldMatrix * Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition);
            set => localPosition = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 up) => LookAt(target.position, up);
        public void LookAt(Vector3 point) => LookAt(point, Vector3.up);
        public void LookAt(Vector3 point, Vector3 up) { if ((point - position).sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(point - position, up); }

        public void Rotate(Vector3 euler, Space space = Space.Self) => Rotate(euler.x, euler.y, euler.z, space);
        public void Rotate(float x, float y, float z, Space space = Space.Self)
        {
            Quaternion q = Quaternion.Euler(x, y, z);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle, Space space = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? TransformDirection(v) : v;
        public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);

        internal override void DestroyNow() => gameObject.DestroyNow();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject != null && gameObject.active) Host.Call(this, value ? "OnEnable" : "OnDisable");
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
        internal string methodName;
        internal object waitFor;
        internal float waitUntil;
        internal int waitFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public bool useGUILayout = true;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var r = Host.Invoke(this, methodName, value) as IEnumerator;
            return r == null ? null : Host.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Host.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true;
        }
        public void StopAllCoroutines() { foreach (var c in Host.coroutines.Where(c => c.owner == this)) c.done = true; }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add((this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.owner == this && i.method == methodName);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

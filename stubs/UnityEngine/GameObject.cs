// Stand-in for the Unity engine (UnityEngine): GameObject with active state, tags, layers, components and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal enum LifeState { Pending, Live, Asset }

        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal LifeState state;
        [NonSerialized] internal Scene sceneField;
        private bool activeSelfField = true;
        private string tagField = "Untagged";
        private Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, (Type[])null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineHost.Register(this);
            var rect = components != null && components.Contains(typeof(RectTransform));
            transformField = rect ? new RectTransform() : new Transform();
            transformField.owner = this;
            transformField.name = name;
            this.components.Add(transformField);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            EngineHost.Register(this);
            transformField = transform;
            transform.owner = this;
            components.Add(transform);
        }

        internal bool awakened => state == LifeState.Live;
        public Transform transform => transformField;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub; Unity accepts only layers 0 to 31 and reports
        /// an error otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here, and CompareTag and the tag searches below only
        /// compare strings; Unity throws or logs an error for a tag that is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get => tagField; set => tagField = value; }
        public bool CompareTag(string t) => tagField == t;
        public bool isStatic { get; set; }
        public Scene scene => sceneField;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            var was = activeInHierarchy;
            activeSelfField = value;
            var now = activeInHierarchy;
            if (was != now) EngineHost.HierarchyActiveChanged(this, now);
        }

        internal void SetSceneRecursive(Scene s)
        {
            sceneField = s;
            foreach (Transform c in transformField) c.gameObject.SetSceneRecursive(s);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = transformField;
            t.owner = this;
            t.name = name;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            transformField = t;
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transformField is RectTransform r) return r;
                var rt = new RectTransform();
                ReplaceTransform(rt);
                return rt;
            }
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            // A further instance is created even for a type marked DisallowMultipleComponent that
            // the object already has; Unity refuses that add and returns null.
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            c.name = name;
            components.Add(c);
            if (state == LifeState.Live && activeInHierarchy) EngineHost.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform c in go.transformField) Collect(c.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transformField; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
                if (!c.destroyed && EngineHost.CallMessage(c, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored and no value is passed: each level is sent with
        /// DontRequireReceiver, so nothing is logged when no component receives the message, unlike
        /// Unity with RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transformField; t != null; t = t.parent) t.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform c in transformField) c.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineHost.LiveObjects().Where(g => g.transformField.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = parts.Length == 1 ? root.transformField : root.transformField.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.LiveObjects().FirstOrDefault(g => g.tagField == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.LiveObjects().Where(g => g.tagField == tag && g.activeInHierarchy).ToArray();
        public static GameObject CreatePrimitive(PrimitiveType type) => Primitives.Create(type);
    }

}

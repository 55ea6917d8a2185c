// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour)
// with the engine's destroyed-equals-null rule, Instantiate with hierarchy cloning, and Find helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only these four flags are declared here. Unity also defines HideInInspector,
    /// DontSaveInEditor, NotEditable, DontSaveInBuild and DontUnloadUnusedAsset, and DontSave and
    /// HideAndDontSave are combinations of some of those.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        private static int nextId = 1;
        private readonly int instanceId = nextId++;
        private string objectName = "";
        internal bool destroyed;

        /// <summary>A component's name is its game object's.</summary>
        public string name
        {
            get => this is Component c && c.owner != null ? c.owner.name : objectName;
            set { if (this is Component c && c.owner != null) c.owner.name = value; else objectName = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.destroyed;
            var bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f) { EngineHost.Schedule(Time.time + t, () => Destroy(obj)); return; }
            EngineHost.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// This stub ignores allowDestroyingAssets, so any object goes straight to DestroyNow.
        /// Unity refuses to destroy an asset and logs an error unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj != null) EngineHost.DestroyNow(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Here an object that has a parent moves its whole root hierarchy into the
            // DontDestroyOnLoad scene. Unity only accepts root game objects or components on them,
            // and for any other object it logs a warning and leaves it where it is.
            if (go != null) go.transform.root.gameObject.SetSceneRecursive(SceneManagement.Scene.DontDestroyOnLoadScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineHost.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            // As the engine does, the array is of the type asked for, so `as T[]` works on it.
            if (!typeof(Object).IsAssignableFrom(type)) return found.ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }
    }

    public partial class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type t) => owner.GetComponent(t);
        public Component GetComponent(string type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component[] GetComponents(Type t) => owner.GetComponents(t);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t) => owner.GetComponentInChildren(t);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessageUpwards(methodName, options);
        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => owner.BroadcastMessage(methodName, parameter, options);

        /// <summary>Called by the engine when the component joins a live object (Awake and OnEnable for scripts).</summary>
        internal virtual void OnOwnerActivated() { }
        internal virtual void OnOwnerDeactivated() { }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public partial class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && owner.activeInHierarchy && owner.awakened) OnEnabledChanged(value);
            }
        }
        public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
        internal virtual void OnEnabledChanged(bool value) { }
    }

    public partial class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only runs the constructor. Unity's CreateInstance also calls Awake and
        /// OnEnable on the new object, and it carries no new() constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
    }
}

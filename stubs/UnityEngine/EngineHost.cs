// Stand-in for the Unity engine: EngineHost is the host's part (what Unity's player does) and the engine's
// inner loop: scenes in build order, prefabs, the frame loop (messages, Invoke, coroutines, tweens,
// destruction), activation, cloning, input for the next frame, and Reset. It is the only type here that is
// not the engine's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Every frame advances time by this fixed step, so time.deltaTime is the same each frame;
        /// in Unity the frame time varies with the actual frame rate.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal sealed partial class SceneData
        {
            public string name;
            public int buildIndex;
            public Action build;
            public bool loaded;
            public int handle;
        }

        private static readonly List<SceneData> buildScenes = new List<SceneData>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        private static int nextHandle = 1;
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<GameObject> allObjects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour mb, string name, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Action> endOfFrame = new List<Action>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static SceneData buildingScene;
        private static int buildDepth;
        private static bool buildingAsset;
        private static bool inFrame;
        internal static bool quitRequested;
        internal static bool Building => buildDepth > 0 || buildingAsset;

        /// <summary>Raised after each frame; stand-ins of other engine parts hook in here.</summary>
        internal static event Action<float> FrameTick;
        internal static event Action ResetHooks;

        // ----- host API -----
        public static void AddScene(string name, Action build)
        {
            buildScenes.Add(new SceneData { name = name, buildIndex = buildScenes.Count, build = build });
        }
        public static void AddPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;
        public static bool QuitRequested => quitRequested;
        /// <summary>A video asset of the given length (the engine imports these; scripts cannot create them).</summary>
        public static Video.VideoClip CreateVideoClip(string name, double seconds) => new Video.VideoClip { name = name, lengthField = seconds };
        /// <summary>An animator controller (an editor asset): its default state and the transitions a trigger starts.</summary>
        public static RuntimeAnimatorController CreateAnimatorController(string defaultState, params (string from, string trigger, string to)[] transitions) =>
            new RuntimeAnimatorController { name = defaultState, defaultState = defaultState, transitions = transitions };
        public static void LoadFirstScene() => SceneManager.LoadScene(0);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void Run(float seconds) => Step(Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 0.001f)));
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            var frames = Mathf.CeilToInt(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        // input for the next frame
        public static void SetTouches(params Touch[] touches) => Input.pendingTouches = touches.ToList();
        public static void SetMouse(Vector3 position, bool leftButton) { Input.pendingMousePosition = position; Input.pendingButtons[0] = leftButton; }
        public static void SetMouseButton(int button, bool down) => Input.pendingButtons[button] = down;
        /// <summary>The remote settings service delivers a key; RemoteSettings.ForceUpdate raises Updated.</summary>
        public static void SetRemoteSetting(string key, object value) => RemoteSettings.SetValue(key, value);
        public static void SetKey(KeyCode key, bool down) { if (down) Input.pendingKeys.Add(key); else Input.pendingKeys.Remove(key); }

        public static void Reset()
        {
            // As when the application quits: live objects get OnDisable and OnDestroy; what that creates goes too.
            foreach (var go in allObjects.Where(g => g.transform.parent == null && g.state == GameObject.LifeState.Live).ToList())
                if (!go.destroyed) DestroyNow(go);
            foreach (var go in allObjects.ToList()) if (!go.destroyed) MarkDestroyed(go);
            allObjects.Clear(); coroutines.Clear(); invokes.Clear(); scheduled.Clear(); destroyQueue.Clear(); endOfFrame.Clear(); nextFrame.Clear();
            buildScenes.Clear(); loadedScenes.Clear(); activeScene = null; prefabBuilders.Clear(); prefabs.Clear();
            buildingScene = null; buildDepth = 0; buildingAsset = false; inFrame = false; quitRequested = false;
            // PlayerPrefs are deleted here, so saved values do not carry over a Reset; in Unity
            // PlayerPrefs are stored and survive a quit.
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Random.Reset(); Screen.Reset();
            RemoteSettings.Reset(); Application.Reset(); SceneManager.ResetEvents(); AndroidJavaObject.Reset();
            DG.Tweening.DOTween.EngineReset();
            ResetHooks?.Invoke();
        }

        // ----- scenes -----
        internal static SceneData FindBuildScene(string name) => buildScenes.FirstOrDefault(s => s.name == name);
        internal static SceneData FindBuildScene(int index) => index >= 0 && index < buildScenes.Count ? buildScenes[index] : null;
        internal static int BuildSceneCount => buildScenes.Count;

        internal static void LoadScene(SceneData data, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in allObjects.Where(g => g.transform.parent == null && g.sceneField.data != Scene.DontDestroyOnLoadScene.data && g.state != GameObject.LifeState.Asset).ToList())
                    DestroyNow(go);
                foreach (var s in loadedScenes.ToList()) { loadedScenes.Remove(s); s.loaded = false; SceneManager.RaiseUnloaded(new Scene(s)); }
            }
            var instance = new SceneData { name = data.name, buildIndex = data.buildIndex, build = data.build, loaded = true, handle = nextHandle++ };
            loadedScenes.Add(instance);
            if (mode == LoadSceneMode.Single || activeScene == null || !activeScene.loaded) activeScene = instance;
            var previous = buildingScene;
            buildingScene = instance; buildDepth++;
            var before = allObjects.Count;
            try { instance.build?.Invoke(); }
            finally { buildDepth--; buildingScene = previous; }
            foreach (var go in allObjects.Skip(before).Where(g => g.state == GameObject.LifeState.Pending && g.transform.parent == null).ToList())
                if (buildDepth == 0) Activate(go);
            op?.Complete();
            SceneManager.RaiseLoaded(new Scene(instance), mode);
        }

        internal static void UnloadScene(SceneData data, AsyncOperation op)
        {
            foreach (var go in allObjects.Where(g => g.transform.parent == null && g.sceneField.data == data).ToList()) DestroyNow(go);
            loadedScenes.Remove(data); data.loaded = false;
            if (activeScene == data) activeScene = loadedScenes.FirstOrDefault();
            op?.Complete();
            SceneManager.RaiseUnloaded(new Scene(data));
        }

        /// <summary>Runs an action at the end of this frame (or now, outside the frame loop).</summary>
        internal static void AtEndOfFrame(Action a) { if (inFrame) endOfFrame.Add(a); else a(); }
        /// <summary>Runs an action at the start of a later frame.</summary>
        internal static void AtNextFrame(Action a) => nextFrame.Add(a);

        // ----- objects -----
        internal static void Register(GameObject go)
        {
            go.state = buildingAsset ? GameObject.LifeState.Asset : buildDepth > 0 || cloning ? GameObject.LifeState.Pending : GameObject.LifeState.Live;
            go.sceneField = new Scene(buildingScene ?? activeScene);
            allObjects.Add(go);
        }
        internal static IEnumerable<GameObject> LiveObjects() => allObjects.Where(g => !g.destroyed && g.state != GameObject.LifeState.Asset).ToList();

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p) && p != null) return p;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            var was = buildingAsset; buildingAsset = true;
            try { p = build(); } finally { buildingAsset = was; }
            prefabs[path] = p;
            return p;
        }

        internal static void Activate(GameObject go)
        {
            if (go.destroyed || go.state == GameObject.LifeState.Asset) return;
            go.state = GameObject.LifeState.Live;
            if (!go.activeInHierarchy) { foreach (Transform c in go.transform) MarkLive(c.gameObject); return; }
            foreach (var c in go.components.ToList()) { if (!go.activeInHierarchy) break; if (!c.destroyed) ActivateComponent(c); }
            foreach (Transform c in go.transform) Activate(c.gameObject);
        }
        private static void MarkLive(GameObject go) { if (go.state == GameObject.LifeState.Pending) go.state = GameObject.LifeState.Live; foreach (Transform c in go.transform) MarkLive(c.gameObject); }

        internal static void ActivateComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake", null, false); }
                if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.owner.activeInHierarchy) { mb.onEnableCalled = true; CallMessage(mb, "OnEnable", null, false); }
            }
            else c.OnOwnerActivated();
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (go.state != GameObject.LifeState.Live) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb) { if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable", null, false); } StopCoroutines(mb, x => true); }
                else c.OnOwnerDeactivated();
            }
            foreach (Transform t in go.transform) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (mb.owner.state != GameObject.LifeState.Live || !mb.owner.activeInHierarchy) return;
            ActivateComponent(mb);
        }
        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable", null, false); }
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.state == GameObject.LifeState.Live && go.activeInHierarchy) Deactivate(go);
                    CallOnDestroy(go);
                    go.transform.parentField?.children.Remove(go.transform);
                    go.transform.parentField = null;
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable", null, false); }
                        if (mb.awoken) CallMessage(mb, "OnDestroy", null, false);
                    }
                    else c.OnOwnerDeactivated();
                    c.owner?.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy", null, false);
            foreach (Transform t in go.transform) CallOnDestroy(t.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform) MarkDestroyed(t.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            allObjects.Remove(go);
        }

        // ----- messages -----
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name, argCount), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToList();
                m = ms.FirstOrDefault(x => x.GetParameters().Length == argCount) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            methodCache[(type, name, argCount)] = m;
            return m;
        }

        /// <summary>Calls a message by name on a script; returns whether it has such a method.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            var m = FindMethod(mb.GetType(), name, withArg && arg != null ? 1 : 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
            return true;
        }

        // ----- coroutines, Invoke, timers -----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (mb.owner == null || !mb.owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (co.owner == (object)mb && which(co)) co.stopped = true;
        }

        private static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.stopped || co.owner.destroyed) { co.finished = true; return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.finished = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.finished = true; return; }
                    continue;
                }
                var y = top.Current;
                co.waitUntil = null; co.endOfFrame = false; co.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case null: return;
                    case WaitForSeconds w: { var until = Time.time + w.seconds; co.waitUntil = () => Time.time >= until - 1E-05f; return; }
                    case WaitForEndOfFrame _: co.endOfFrame = true; co.resumeFrame = Time.frameCount; return;
                    case Coroutine c: co.waitUntil = () => c.done; co.resumeFrame = Time.frameCount; if (c.done) continue; return;
                    case AsyncOperation op: co.waitUntil = () => op.isDone; return;
                    case CustomYieldInstruction cy: co.waitUntil = () => !cy.keepWaiting; co.resumeFrame = Time.frameCount; if (!cy.keepWaiting) continue; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        private static void TickCoroutines(bool endOfFramePhase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (co.owner.destroyed || co.owner.owner == null || !co.owner.owner.activeInHierarchy) { co.stopped = true; coroutines.Remove(co); continue; }
                if (endOfFramePhase != co.endOfFrame) continue;
                if (Time.frameCount < co.resumeFrame && !endOfFramePhase) continue;
                if (co.waitUntil != null && !co.waitUntil()) continue;
                Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) => invokes.Add((mb, name, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.mb == (object)mb && (name == null || i.name == name));
        internal static void Schedule(float time, Action action) => scheduled.Add((time, action));

        private static void TickInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1E-05f < inv.time) continue;
                var i = invokes.IndexOf(inv);
                if (inv.repeat > 0f) invokes[i] = (inv.mb, inv.name, inv.time + inv.repeat, inv.repeat); else invokes.RemoveAt(i);
                if (inv.mb.owner.activeInHierarchy || inv.repeat <= 0f) CallMessage(inv.mb, inv.name, null, false);
            }
            foreach (var s in scheduled.Where(s => Time.time + 1E-05f >= s.time).ToList()) { scheduled.Remove(s); s.action(); }
        }

        // ----- frame loop -----
        private static List<MonoBehaviour> Behaviours() =>
            allObjects.Where(g => !g.destroyed && g.state == GameObject.LifeState.Live && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static void CallAll(string message)
        {
            foreach (var mb in Behaviours())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) CallMessage(mb, message, null, false);
        }

        private static void Frame()
        {
            if (quitRequested) return;
            inFrame = true;
            try
            {
                Time.Advance(FrameTime);
                Input.BeginFrame();
                var pending = nextFrame.ToList(); nextFrame.Clear();
                foreach (var a in pending) a();
                foreach (var mb in Behaviours())
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled && mb.onEnableCalled) { mb.started = true; CallMessage(mb, "Start", null, false); }
                // FixedUpdate runs exactly once per frame here, before Update; Unity runs it on
                // its own fixed timestep, so a frame can have zero, one or several FixedUpdate
                // calls.
                CallAll("FixedUpdate");
                CallAll("Update");
                TickInvokes();
                TickCoroutines(false);
                DG.Tweening.DOTween.EngineTick(Time.deltaTime, Time.unscaledDeltaTime);
                FrameTick?.Invoke(Time.deltaTime);
                CallAll("LateUpdate");
                // OnGUI is called once per frame here; Unity calls it several times per frame,
                // once for each GUI event such as layout, repaint and input.
                GuiPass();
                TickCoroutines(true);
                var toDestroy = destroyQueue.ToList(); destroyQueue.Clear();
                foreach (var o in toDestroy) DestroyNow(o);
                var eof = endOfFrame.ToList(); endOfFrame.Clear();
                foreach (var a in eof) a();
            }
            finally { inFrame = false; }
        }

        // ----- cloning (Instantiate) -----
        private static bool cloning;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)CloneValue(original, new Dictionary<object, object>(), 0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var was = cloning; cloning = true;
            GameObject root;
            try
            {
                root = CloneHierarchy(srcRoot, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, 0, true);
                    else if (pair.Key is Transform st) CopyFields(st, pair.Value, map, 0, true);
            }
            finally { cloning = was; }
            root.name = srcRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else root.SetSceneRecursive(new Scene(buildingScene ?? activeScene));
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (buildingAsset) SetState(root, GameObject.LifeState.Asset);
            else if (buildDepth == 0) Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static void SetState(GameObject go, GameObject.LifeState s) { go.state = s; foreach (Transform c in go.transform) SetState(c.gameObject, s); }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var t = (Transform)Activator.CreateInstance(src.transform.GetType(), true);
            var go = new GameObject(src.name, t) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go; map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go; nc.name = go.name;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cgo = CloneHierarchy(child.gameObject, map);
                cgo.transform.parentField = t;
                t.children.Add(cgo.transform);
            }
            return go;
        }

        private static bool IsStubType(Type t) => t.Assembly == typeof(EngineHost).Assembly;

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool all)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var stub = IsStubType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (t == typeof(Component) || t == typeof(Transform) && f.Name.Contains("children")) continue;
                    var v = f.GetValue(src);
                    if (CloneValueOrSkip(v, f.FieldType, map, depth, stub, out var nv)) f.SetValue(dst, nv);
                }
            }
        }

        private static bool CloneValueOrSkip(object v, Type declared, Dictionary<object, object> map, int depth, bool stub, out object result)
        {
            result = null;
            if (v == null) return true;
            if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) { result = v; return true; }
            if (depth > 8) return false;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (CloneValueOrSkip(arr.GetValue(i), t.GetElementType(), map, depth + 1, stub, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { CloneValueOrSkip(e, t.GetGenericArguments()[0], map, depth + 1, stub, out var ne); nl.Add(ne); }
                result = nl; return true;
            }
            if (v is Events.UnityEventBase ev)
            {
                var copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var d in ev.persistent)
                {
                    // A persistent call with an argument (a closure over its target and argument) gets its target remapped.
                    var target = d.Target is Object o2 ? (map.TryGetValue(o2, out var m2) ? m2 : o2)
                        : d.Target != null && d.Target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false) ? CloneValue(d.Target, map, depth + 1, false) : d.Target;
                    var nd = Delegate.CreateDelegate(d.GetType(), target, d.Method);
                    copy.listeners.Add(nd); copy.persistent.Add(nd);
                }
                result = copy; return true;
            }
            if (stub || t.IsSerializable || t.GetCustomAttribute<SerializableAttribute>() != null)
            {
                if (!(stub || t.GetCustomAttribute<SerializableAttribute>() != null)) return false;
                result = CloneValue(v, map, depth + 1, stub);
                return result != null;
            }
            return false;
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth, bool stub)
        {
            var t = v.GetType();
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = copy;
            CopyFields(v, copy, map, depth, stub);
            return copy;
        }
    }
}

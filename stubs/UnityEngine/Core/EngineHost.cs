// Stand-in for the engine's player loop: the host registers scenes and prefabs, starts the first
// scene and drives frames. Life cycle, coroutines, Invoke, Destroy and scene loading live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class InvokeCall
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
        }

        sealed class LevelLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<LevelLoad> loads = new List<LevelLoad>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static int buildDepth;
        static int cloneDepth;
        static float fixedAccumulator;

        internal static bool BuildingAsset;
        internal static string loadedLevelName = "";
        internal static int loadedLevel;
        internal static bool isLoadingLevel { get { return loads.Count > 0; } }

        // ---- the host's part ----

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        /// <summary>The project's layer table (its tag-manager settings).</summary>
        public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

        /// <summary>Builds an object as an asset (a prefab): it takes no part in the scene until instantiated.</summary>
        public static GameObject CreatePrefab(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        public static void Start(string firstScene)
        {
            loads.Add(new LevelLoad { Name = firstScene, Operation = new AsyncOperation() });
            ProcessLoads();
            RunStarts();
        }

        public static void RunFrames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }

        public static void RunSeconds(float seconds, float dt = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - dt * 0.5f;
            while (Time.unscaledTime < end) Frame(dt);
        }

        /// <summary>Sends OnApplicationPause and OnApplicationFocus, as the device does when the app goes to the background and back.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                StartIfRoutine(b, Invoke(b, "OnApplicationFocus", !paused, true));
                StartIfRoutine(b, Invoke(b, "OnApplicationPause", paused, true));
            }
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // Real time is simulated here: it advances by exactly dt each frame rather than
            // following the wall clock as in Unity, so WaitForSecondsRealtime counts frames times
            // dt.
            Time.realtimeSinceStartup += dt;
            float scaled = Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.deltaTime = scaled;
            Time.time += scaled;

            RunStarts();
            fixedAccumulator += scaled;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(IsDue);
            RunInvokes();
            CallAll("LateUpdate");
            RenderCameras();
            GUI.BeginFrame();
            CallAll("OnGUI");
            ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame);
            // Queued destructions take effect here, after LateUpdate, the cameras, OnGUI and
            // end-of-frame coroutines. Unity carries out a Destroy after the current Update loop
            // but before rendering, so a destroyed object still gets these calls for one more
            // frame here.
            RunDestroys();
            ProcessLoads();
            Input.EndFrame();
        }

        /// <summary>Destroys everything at once (no callbacks) and clears the stand-in's state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (GameObject go in prefabs.Values) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); pendingAwake.Clear(); coroutines.Clear();
            invokes.Clear(); destroyQueue.Clear(); loads.Clear(); scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            awoken.Clear(); started.Clear();
            buildDepth = 0;
            fixedAccumulator = 0f;
            BuildingAsset = false;
            loadedLevelName = "";
            loadedLevel = 0;
            Time.Reset();
            Random.InitState(0);
            Input.Reset();
            Screen.Reset();
            Physics.Reset();
            PlayerPrefs.Reset();
            SystemInfo.Reset();
            QualitySettings.Reset();
            Resources.Reset();
            RenderingState.Reset();
        }

        // ---- object registry and life cycle ----

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        static IEnumerable<MonoBehaviour> LiveBehaviours() { return behaviours.Where(b => !b.destroyed).ToArray(); }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (buildDepth > 0) pendingAwake.Add(c);
            else Awaken(c);
        }

        static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed || !b.gameObject.activeInHierarchy || awoken.Contains(b)) return;
            awoken.Add(b);
            Invoke(b, "Awake", null, true);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        static void Enable(MonoBehaviour b)
        {
            Invoke(b, "OnEnable", null, true);
            if (!started.Contains(b) && !startQueue.Contains(b)) startQueue.Add(b);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (buildDepth > 0 || cloneDepth > 0 || go.isAsset) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (active)
                {
                    if (!awoken.Contains(b)) Awaken(b);
                    else if (b.enabled) Enable(b);
                }
                else if (awoken.Contains(b))
                {
                    StopCoroutines(b, x => true);
                    if (b.enabled) Invoke(b, "OnDisable", null, true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || buildDepth > 0 || !awoken.Contains(b) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Enable(b);
            else Invoke(b, "OnDisable", null, true);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    if (b.destroyed || started.Contains(b) || !b.isActiveAndEnabled) continue;
                    started.Add(b);
                    StartIfRoutine(b, Invoke(b, "Start", null, true));
                }
            }
        }

        static void StartIfRoutine(MonoBehaviour b, object result)
        {
            IEnumerator routine = result as IEnumerator;
            if (routine != null) StartCoroutine(b, routine, null);
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (!b.destroyed && started.Contains(b) && b.isActiveAndEnabled) Invoke(b, method, null, true);
            }
        }

        /// <summary>Each enabled camera "renders": its image effects get OnRenderImage with blank textures (nothing is drawn).</summary>
        static void RenderCameras()
        {
            foreach (Camera camera in Camera.allCameras)
            {
                RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = b.isActiveAndEnabled && started.Contains(b) ? FindMethod(b.GetType(), "OnRenderImage", 2) : null;
                    if (m == null) continue;
                    RenderTexture destination = new RenderTexture(Screen.width, Screen.height, 24);
                    try { m.Invoke(b, new object[] { source, destination }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    source = destination;
                }
            }
        }

        // ---- methods by name ----

        static MethodInfo FindMethod(Type type, string name, bool withArgument) { return FindMethod(type, name, withArgument ? 1 : 0); }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters)
                    .FirstOrDefault();
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a method by name, with the value as its one parameter where it takes one.</summary>
        internal static object Invoke(Component target, string name, object value, bool allowMissing)
        {
            MethodInfo m = FindMethod(target.GetType(), name, true);
            object[] args = new object[] { value };
            if (m == null || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                MethodInfo none = FindMethod(target.GetType(), name, false);
                if (none != null || m == null) { m = none; args = new object[0]; }
            }
            if (m == null)
            {
                if (!allowMissing) Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
                return null;
            }
            try
            {
                return m.Invoke(m.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool CallMessage(Component target, string name, object value)
        {
            if (FindMethod(target.GetType(), name, true) == null && FindMethod(target.GetType(), name, false) == null) return false;
            StartIfRoutine((MonoBehaviour)target, Invoke(target, name, value, true));
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToArray())
            {
                co.Done = true;
                coroutines.Remove(co);
            }
        }

        static bool IsDue(Coroutine c)
        {
            object w = c.Waiting;
            if (w is WaitForSeconds) return (c.Realtime ? Time.realtimeSinceStartup : Time.time) >= c.WaitUntil;
            if (w is Coroutine) return ((Coroutine)w).Done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame);
        }

        static void ResumeCoroutines(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.LastFrame == Time.frameCount && !(co.Waiting is WaitForEndOfFrame) && !(co.Waiting is WaitForFixedUpdate)) continue;
                if (due(co)) Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.LastFrame = Time.frameCount;
            while (!co.Done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.Done = true;
                        coroutines.Remove(co);
                    }
                    else if (top is CustomYieldInstruction)
                    {
                        continue;
                    }
                    co.Waiting = null;
                    return;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Waiting = current;
                if (current is WaitForSeconds)
                {
                    co.Realtime = false;
                    co.WaitUntil = Time.time + ((WaitForSeconds)current).Seconds;
                }
                return;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeCall { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call)) continue;
                if (call.Owner.destroyed)
                {
                    invokes.Remove(call);
                    continue;
                }
                if (Time.time < call.At || !call.Owner.gameObject.activeInHierarchy) continue;
                if (call.Repeat > 0f) call.At += call.Repeat;
                else invokes.Remove(call);
                Invoke(call.Owner, call.Method, null, false);
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                destroyQueue.Remove(entry);
                if (entry.Key) DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (component != null)
            {
                // Destroying a Transform takes its whole GameObject here. Unity refuses to destroy
                // a Transform component and logs an error instead.
                if (component is Transform) DestroyNow(component.gameObject);
                else
                {
                    DestroyComponent(component, component.gameObject.activeInHierarchy);
                    component.gameObject.components.Remove(component);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && awoken.Contains(b))
            {
                if (active && b.enabled) Invoke(b, "OnDisable", null, true);
                Invoke(b, "OnDestroy", null, true);
                StopCoroutines(b, x => true);
                CancelInvoke(b, null);
            }
            if (!(c is Transform)) c.destroyed = true;
            if (b != null)
            {
                behaviours.Remove(b);
                awoken.Remove(b);
                started.Remove(b);
            }
        }

        // ---- scenes and prefabs ----

        internal static AsyncOperation LoadLevel(string name, bool additive)
        {
            LevelLoad load = new LevelLoad { Name = name, Additive = additive, Operation = new AsyncOperation() };
            loads.Add(load);
            return load.Operation;
        }

        static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                LevelLoad load = loads[0];
                loads.RemoveAt(0);
                if (!load.Additive)
                {
                    foreach (GameObject go in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keepOnLoad).ToArray())
                    {
                        DestroyNow(go);
                    }
                    loadedLevelName = load.Name;
                    // The level index is the name's position among scenes.Keys, or -1 for a name
                    // with no builder, rather than the build-settings index Unity gives.
                    loadedLevel = scenes.Keys.ToList().IndexOf(load.Name);
                    Time.levelLoadTime = Time.time;
                }
                Action build;
                // A name with no registered builder still counts as loaded: the old scene's root
                // objects are already gone and an empty scene takes their place. Unity refuses to
                // load a scene that is not in the build settings, logs an error and leaves the
                // current scene in place.
                if (scenes.TryGetValue(load.Name, out build)) BuildScene(build);
                else Debug.Log("Scene '" + load.Name + "' has no builder: an empty scene is loaded.");
                // Every load finishes inside this call, at the end of the frame in which it was
                // queued, whether it was asked for asynchronously or not. Unity's asynchronous
                // loads can take several frames.
                load.Operation.isDone = true;
            }
        }

        /// <summary>Runs a scene builder: Awake and OnEnable of what it creates come after it has set the inspector fields.</summary>
        static void BuildScene(Action build)
        {
            buildDepth++;
            try
            {
                build();
            }
            finally
            {
                buildDepth--;
            }
            if (buildDepth == 0)
            {
                Component[] pending = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in pending) Awaken(c);
            }
        }

        internal static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            prefab = CreatePrefab(build);
            prefabs[path] = prefab;
            return prefab;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                // For an object that is not part of a GameObject, the copy gets every instance
                // field (private and unserialized ones included) and keeps the original's name
                // unchanged. For the project's own types, Unity's Instantiate copies only
                // serialized fields, and it appends "(Clone)" to the name.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name;
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            cloneDepth++;
            GameObject clone;
            try
            {
                clone = CloneObject(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, false);
                }
                Transform t = clone.transform;
                if (parent != null) t.SetParent(parent, position.HasValue);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                cloneDepth--;
            }
            if (!clone.isAsset)
            {
                foreach (Component c in clone.GetComponentsInChildren<Component>(true))
                {
                    if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
                    if (buildDepth > 0) pendingAwake.Add(c);
                }
                if (buildDepth == 0)
                {
                    foreach (Component c in clone.GetComponentsInChildren<Component>(true)) Awaken(c);
                }
            }
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            if (source.transform.GetType() != typeof(Transform)) clone.AddComponentInternal(source.transform.GetType());
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObject(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            clone.SetActiveSilently(source.activeSelf);
            return clone;
        }

        /// <summary>The engine's own types keep all their state on a copy; the project's and libraries' keep their serialized fields.</summary>
        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static bool IsSerialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (engineType) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>As the engine's serializer does for a new component: null arrays, lists, strings and
        /// serializable objects in serialized fields become empty ones.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            for (Type t = target.GetType(); t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f, false) || f.GetValue(target) != null) continue;
                    Type type = f.FieldType;
                    if (type == typeof(string)) f.SetValue(target, "");
                    else if (type.IsArray && type.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (depth < 7 && type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !IsEngineType(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(type);
                        InitSerializedFields(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = all || IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f, engineType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool engineType)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, engineType));
                return list;
            }
            if (!engineType && type.IsSerializable && !IsEngineType(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, false);
                return copy;
            }
            return value;
        }
    }
}

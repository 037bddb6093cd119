// Stand-in engine loop (Unity engine, not in the repo): the frame loop of the Unity player as the game's
// scripts see it. Life-cycle messages found by reflection (OnGUI once a frame, after LateUpdate), activation,
// destroy at the end of the frame, coroutines, Invoke, scene loading through StandIn.Scenes and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int creatingAsset;
        internal static event Action FrameStart;
        internal static event Action LateFrame;
        internal static event Action ResetStatics;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        static int suspendAwake;
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public double time; public float repeat; }
        class PendingLoad { public string name; public bool additive; public AsyncOperation op; }

        // ---------------------------------------------------------------- objects
        internal static void Register(GameObject go) { if (!go.isAsset) sceneObjects.Add(go); }
        internal static void RegisterScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
            Call(so, "Awake");
            Call(so, "OnEnable");
        }
        internal static List<GameObject> SceneObjects() { return sceneObjects.FindAll(go => !go.destroyed); }
        internal static List<Transform> RootTransforms()
        {
            return sceneObjects.FindAll(go => !go.destroyed && go.transform.parent == null).ConvertAll(go => go.transform);
        }

        internal static List<Object> FindObjects(Type type)
        {
            var found = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                found.AddRange(scriptables.FindAll(s => !s.destroyed && type.IsInstanceOfType(s)));
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            behaviours.Add(c);
            if (go.activeInHierarchy) WakeNode(go);
        }

        static void WakeNode(GameObject go)
        {
            if (suspendAwake > 0) { if (!deferred.Contains(go)) deferred.Add(go); return; }
            foreach (Component c in go.components.ToArray()) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void SleepNode(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.transform.children) Subtree(t.gameObject, into);
        }

        internal static void ChangeActivation(GameObject go, Action change)
        {
            if (go.isAsset || go.destroyed) { change(); return; }
            var nodes = new List<GameObject>();
            Subtree(go, nodes);
            var before = nodes.ConvertAll(n => n.activeInHierarchy);
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                bool now = nodes[i].activeInHierarchy;
                if (before[i] && !now) SleepNode(nodes[i]);
                else if (!before[i] && now) WakeNode(nodes[i]);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || b.destroyed || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        // A suspension opened while an outer one is being woken (an Instantiate inside Awake) wakes only its own objects.
        static readonly Stack<int> deferredFrom = new Stack<int>();
        internal static void SuspendAwake() { if (suspendAwake++ == 0) deferredFrom.Push(deferred.Count); }
        internal static void ResumeAwake()
        {
            if (--suspendAwake > 0) return;
            int from = deferredFrom.Count > 0 ? deferredFrom.Pop() : 0;
            while (deferred.Count > from)
            {
                GameObject go = deferred[from];
                deferred.RemoveAt(from);
                if (!go.destroyed && go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
            }
        }

        // ---------------------------------------------------------------- destroy
        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var nodes = new List<GameObject>();
                Subtree(go, nodes);
                foreach (GameObject n in nodes) SleepNode(n);
                foreach (GameObject n in nodes)
                {
                    foreach (Component c in n.components.ToArray()) if (c.awoken) Call(c, "OnDestroy");
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject n in nodes)
                {
                    n.destroyed = true;
                    foreach (Component c in n.components) { c.destroyed = true; behaviours.Remove(c); }
                    sceneObjects.Remove(n);
                }
                CancelInvokeWhere(e => e.owner.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp.enabledCalled) { comp.enabledCalled = false; Call(comp, "OnDisable"); }
                if (comp is MonoBehaviour mb) StopCoroutines(mb, x => true);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                behaviours.Remove(comp);
                CancelInvokeWhere(e => e.owner == null);
            }
            else
            {
                if (obj is ScriptableObject so)
                {
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    scriptables.Remove(so);
                }
                obj.destroyed = true;
            }
        }

        // ---------------------------------------------------------------- messages
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length)) continue;
                    list.Add(m);
                }
            }
            found = list.ToArray();
            methodCache[key] = found;
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo[] ms = FindMethods(type, name);
            return ms.Length > 0 ? ms[0] : null;
        }

        static object Invoke(object target, MethodInfo m, object arg, bool hasArg)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                if (arg != null && !pt.IsInstanceOfType(arg)) return null;
                args = new[] { arg };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static MethodInfo Choose(MethodInfo[] ms, object arg, bool hasArg)
        {
            MethodInfo zero = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { zero = zero ?? m; continue; }
                Type pt = ps[0].ParameterType;
                if (hasArg && (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) return m;
            }
            return zero;
        }

        internal static void Call(object target, string name)
        {
            MethodInfo m = Choose(FindMethods(target.GetType(), name), null, false);
            if (m == null) return;
            object result = Invoke(target, m, null, false);
            if (name == "Start" && result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            if (go.destroyed || (!go.isAsset && !go.activeInHierarchy)) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Choose(FindMethods(c.GetType(), name), value, true);
                if (m == null) continue;
                any = true;
                object result = Invoke(c, m, value, true);
                if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine, null);
            }
            return any;
        }

        /// Sends a message to every active behaviour (OnApplicationQuit and the like).
        internal static void SendToAll(string name)
        {
            foreach (Component c in behaviours.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Call(c, name);
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner || ReferenceEquals(c.owner, owner))
                    if (which(c)) { c.done = true; coroutines.Remove(c); }
            }
        }

        static void Step(Coroutine c)
        {
            c.waitFrame = -1; c.waitTime = -1; c.endOfFrame = false; c.waitCond = null;
            while (true)
            {
                if (c.done) return;
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                // Because there is no physics step here, yield WaitForFixedUpdate resumes on the
                // next frame just like yield null, unlike Unity, which resumes it after the next
                // FixedUpdate.
                if (y == null || y is WaitForFixedUpdate) c.waitFrame = Time.frameCount;
                else if (y is WaitForSeconds ws) c.waitTime = Time.timeAsDouble + ws.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                else if (y is Coroutine other) c.waitCond = () => other.done;
                else if (y is AsyncOperation op) c.waitCond = () => op.isDone;
                else if (y is CustomYieldInstruction cy) c.waitCond = () => !cy.keepWaiting;
                else if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                else c.waitFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Alive(Coroutine c) { return !c.done && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy; }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Alive(c)) { Finish(c); continue; }
                if (c.endOfFrame != endOfFrame) continue;
                bool ready = endOfFrame
                    || (c.waitFrame >= 0 ? Time.frameCount > c.waitFrame
                    : c.waitTime >= 0 ? Time.timeAsDouble >= c.waitTime - 1e-6
                    : c.waitCond == null || c.waitCond());
                if (ready) Step(c);
            }
        }

        // ---------------------------------------------------------------- invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            CancelInvokeWhere(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }
        static void CancelInvokeWhere(Predicate<InvokeEntry> which) { invokes.RemoveAll(which); }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.timeAsDouble < e.time - 1e-6 || !invokes.Contains(e)) continue;
                if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
                if (!e.owner.gameObject.activeInHierarchy) continue;
                MethodInfo m = Choose(FindMethods(e.owner.GetType(), e.method), null, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Invoke(e.owner, m, null, false);
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            if (name == null || !StandIn.Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return async ? new AsyncOperation { isDone = true, progress = 1f } : null;
            }
            var load = new PendingLoad { name = name, additive = additive, op = async ? new AsyncOperation() : null };
            pendingLoads.Add(load);
            return load.op;
        }
        internal static bool IsLoading { get { return pendingLoads.Count > 0; } }
        internal static string loadedLevelName = "";

        static void ProcessLoads()
        {
            foreach (PendingLoad load in pendingLoads.ToArray())
            {
                if (load.op != null && !load.op.allowSceneActivation) { load.op.progress = 0.9f; continue; }
                pendingLoads.Remove(load);
                LoadNow(load.name, load.additive);
                if (load.op != null) { load.op.progress = 1f; load.op.isDone = true; }
            }
        }

        static void LoadNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                loadedLevelName = name;
            }
            SuspendAwake();
            try { StandIn.Scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { ResumeAwake(); }
        }

        // ---------------------------------------------------------------- frame
        // Sends a per-frame message to every started, active and enabled behaviour.
        static void CallStarted(string message)
        {
            foreach (Component c in behaviours.ToArray())
            {
                if (c.started && c is Behaviour b && b.isActiveAndEnabled) Call(c, message);
            }
        }

        /// <summary>
        /// This frame never sends FixedUpdate, unlike Unity, which calls it zero or more times per
        /// frame on the fixed time step before Update.
        /// </summary>
        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            FrameStart?.Invoke();
            RunStarts();
            RunInvokes();
            CallStarted("Update");
            ResumeCoroutines(false);
            CallStarted("LateUpdate");
            LateFrame?.Invoke();
            // OnGUI is called once per frame here, unlike Unity, which calls it once per GUI
            // event, so at least once for layout and once for repaint each frame.
            CallStarted("OnGUI");
            ResumeCoroutines(true);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1e-6f) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            float scale = Time.timeScale;
            ProcessLoads();
            Time.LoadsWoken(scale);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in behaviours.ToArray())
                {
                    if (c.started || !c.awoken || !(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                    c.started = true;
                    any = true;
                    Call(c, "Start");
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (ScriptableObject so in scriptables) so.destroyed = true;
            sceneObjects.Clear();
            scriptables.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            deferred.Clear();
            deferredFrom.Clear();
            suspendAwake = 0;
            loadedLevelName = "";
            Time.ResetTime();
            Input.ResetInput();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            Random.InitState(0);
            ResetStatics?.Invoke();
        }

        // ---------------------------------------------------------------- instantiate
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A non-GameObject original is copied field by field with MemberwiseClone, so
                // lists, arrays and other reference fields stay shared with the original, unlike
                // Unity's Instantiate, which gives the copy its own serialized data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) RegisterScriptable(so);
                return copy;
            }
            var map = new Dictionary<object, object>();
            int assetLevel = creatingAsset;
            creatingAsset = 0;
            SuspendAwake();
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component sc && !(sc is Transform)) Serialization.CopyFields(sc, pair.Value, map);
                }
                clone.name = srcGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldSpace);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally
            {
                creatingAsset = assetLevel;
                ResumeAwake();
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
            }
            if (!src.activeSelf) go.SetActive(false);
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }
    }
}

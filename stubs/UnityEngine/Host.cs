// Stand-in for the Unity engine's player loop (no engine here): the host API that the example and the tests
// drive (scenes, frames, input, contacts, prefabs, app events), the frame loop on simulated time, scene loading
// and the delivery of the script messages (Awake, OnEnable, Start, Update ... found by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int pendingLevel = -1;
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<(GameObject a, GameObject b)> exits = new List<(GameObject, GameObject)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static double fixedTime;

        public static event Action Resetting;

        public static bool Building { get; private set; }

        public static bool QuitRequested { get; internal set; }

        // a fresh engine: no objects, no scenes, time 0
        public static void Reset(string dataPath)
        {
            foreach (var c in comps)
            {
                c.destroyed = true;
            }
            foreach (var go in objects)
            {
                go.destroyed = true;
            }
            objects.Clear();
            comps.Clear();
            doomed.Clear();
            delayed.Clear();
            loads.Clear();
            scenes.Clear();
            exits.Clear();
            pendingLevel = -1;
            fixedTime = 0;
            Building = false;
            QuitRequested = false;
            Time.now = 0;
            Time.real = 0;
            Time.inFixed = false;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.Clear();
            Application.loadedLevel = -1;
            Application.loadedLevelName = "";
            Application.persistentDataPath = dataPath;
            UnityEngine.Random.InitState(0);
            AudioListener.volume = 1f;
            Social.Active = null;
            Resetting?.Invoke();
        }

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = (name, build);
        }

        // loads scene 0, as the built game does
        public static void Start()
        {
            Load(0, false);
        }

        // one frame of 1/60 s
        public static void Frame()
        {
            Input.BeginFrame();
            Time.frameCount++;
            // Each frame advances exactly 1/60 s, scaled by timeScale, however much real time
            // passed, whereas Unity's frame time follows the clock.
            Time.now += Time.timeScale / 60.0;
            Time.real += 1 / 60.0;
            var ending = exits.ToArray();
            exits.Clear();
            foreach (var (a, b) in ending)
            {
                if (a && b)
                {
                    SendAll(a, "OnTriggerExit", b.GetComponent<Collider>());
                    SendAll(b, "OnTriggerExit", a.GetComponent<Collider>());
                }
            }
            RunStarts();
            // FixedUpdate runs in 0.02 s steps of this scaled time: at timeScale 1 the first frame
            // has none and the next five have one each, so the first six frames give five passes;
            // at timeScale 0 none run.
            fixedTime += Time.timeScale / 60.0;
            while (fixedTime >= 0.02 - 1e-9)
            {
                fixedTime -= 0.02;
                Time.inFixed = true;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            Each("Update");
            foreach (var c in comps.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.Tick();
                }
            }
            Each("LateUpdate");
            foreach (var d in delayed.ToArray())
            {
                if (Time.now + 1e-9 >= d.due)
                {
                    delayed.Remove(d);
                    Object.Destroy(d.obj);
                }
            }
            Flush();
            if (pendingLevel >= 0)
            {
                Load(pendingLevel, true);
            }
        }

        // frames for that many seconds, 60 a second; stops once Application.Quit was called
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        // OnTriggerEnter on both now (each gets the other's Collider), OnTriggerExit on both next frame
        public static void Contact(GameObject a, GameObject b)
        {
            SendAll(a, "OnTriggerEnter", b.GetComponent<Collider>());
            SendAll(b, "OnTriggerEnter", a.GetComponent<Collider>());
            exits.Add((a, b));
        }

        // an object in no scene: it and its children stay dormant until Instantiate copies them
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var c in comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && c.awoken && c.gameObject.activeInHierarchy)
                {
                    Message(c, "OnApplicationPause", paused, true);
                }
            }
        }

        public static void ApplicationQuit()
        {
            foreach (var c in comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && c.awoken && c.gameObject.activeInHierarchy)
                {
                    Message(c, "OnApplicationQuit");
                }
            }
        }

        public static void AnimatorState(Animator animator, string boolName, string stateName)
        {
            animator.LeadsTo(boolName, stateName);
        }

        // --- engine internals ---

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (c is Transform t)
            {
                go.tr = t;
            }
            comps.Add(c);
        }

        // brings a component's messages in line with its object: Awake once active (not while a scene is
        // being built), then OnEnable / OnDisable as it becomes enabled and active or not
        internal static void Sync(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken && !Building && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    Message(c, "Awake");
                }
            }
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                bool active = mb.gameObject.activeInHierarchy;
                if (!active)
                {
                    mb.StopAllCoroutines();
                }
                bool on = mb.awoken && mb.enabled && active;
                if (on != mb.enableSent)
                {
                    mb.enableSent = on;
                    Message(mb, on ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Sync(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < comps.Count; i++)
            {
                if (comps[i] is MonoBehaviour mb && !mb.started && mb.awoken && !mb.destroyed && !mb.dying
                    && !mb.gameObject.dying && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Message(mb, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (var c in comps.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    Message(mb, message);
                }
            }
        }

        // the message to every script of an active object
        internal static void SendAll(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Message(c, message, arg, true);
                }
            }
        }

        // calls the named method (private or public, no or one parameter); an exception is printed
        // and play goes on; a returned IEnumerator runs as a coroutine. False when there is no such method.
        internal static bool Message(Component c, string name, object arg = null, bool hasArg = false)
        {
            var method = Method(c.GetType(), name, hasArg);
            if (method == null)
            {
                return false;
            }
            try
            {
                var parameters = method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    Type type = parameters[0].ParameterType;
                    args = new[] { hasArg ? arg : type.IsValueType ? Activator.CreateInstance(type) : null };
                }
                if (method.Invoke(c, args) is IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return true;
        }

        internal static MethodInfo Method(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out var found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && count <= 1 && (found == null || count == (hasArg ? 1 : 0)))
                    {
                        found = m;
                    }
                }
            }
            methods[(type, name, hasArg)] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            var frame = new StackTrace(e).GetFrame(0)?.GetMethod();
            string where = frame == null ? "" : " (at " + frame.DeclaringType?.Name + "." + frame.Name + ")";
            Debug.LogError(e.GetType().Name + ": " + e.Message + where);
        }

        // the pending destroys, and the ones those cause
        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var obj = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is Transform))
                    {
                        Kill(c);
                    }
                }
                foreach (var child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.transform.up_ = null;
                Kill(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                Kill(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDisable (if enabled) and OnDestroy (if it was ever awake), then the component is gone
        static void Kill(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Message(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Message(mb, "OnDestroy");
                }
                mb.Forget();
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            comps.Remove(c);
        }

        internal static int SceneIndex(string name)
        {
            foreach (var scene in scenes)
            {
                if (scene.Value.name == name)
                {
                    return scene.Key;
                }
            }
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        internal static bool RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                if (index >= 0)
                {
                    Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                }
                return false;
            }
            pendingLevel = index;
            return true;
        }

        // every object not kept goes (a kept object under a parent that goes is first detached), the
        // builder lays the scene out, Awake/OnEnable run, then OnLevelWasLoaded
        static void Load(int index, bool notify)
        {
            pendingLevel = -1;
            if (!scenes.TryGetValue(index, out var scene))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in objects.ToArray())
            {
                if (go.kept && !go.destroyed && !go.transform.root.gameObject.kept)
                {
                    go.transform.SetParent(null, true);
                }
            }
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.kept && !go.prefab)
                {
                    DestroyNow(go);
                }
            }
            Flush();
            Application.loadedLevel = index;
            Application.loadedLevelName = scene.name;
            Building = true;
            try
            {
                scene.build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                Building = false;
            }
            foreach (var c in comps.ToArray())
            {
                Sync(c);
            }
            if (notify)
            {
                foreach (var c in comps.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy)
                    {
                        Message(c, "OnLevelWasLoaded", index, true);
                    }
                }
            }
            foreach (var op in loads)
            {
                op.isDone = true;
            }
            loads.Clear();
        }
    }
}

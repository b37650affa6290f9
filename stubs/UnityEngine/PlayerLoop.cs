// Stand-in for Unity's player loop, the part of the engine that the host drives: one call per
// frame runs the MonoBehaviour messages (found by name through reflection, private ones too) in
// Unity's order, the coroutines, Invoke, the DOTween tweens, the main-thread queue and the
// deferred Destroy. Reset gives a fresh world for each test.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool inFrame;
        static double fixedTimeLeft;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public int frame;
        }

        // Thread-safe; the action runs at the start of the next frame.
        public static void QueueOnMainThread(Action action) { mainThread.Enqueue(action); }

        public static void RunFrames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }

        public static void RunFrame(float deltaTime)
        {
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                for (int n = mainThread.Count; n > 0 && mainThread.TryDequeue(out Action action); n--)
                {
                    try { action(); } catch (Exception e) { Debug.LogException(e); }
                }
                SceneManager.FinishAsyncLoads();
                List<MonoBehaviour> scripts = Scripts();
                // Start is called through reflection and its return value is dropped. A Start
                // declared as IEnumerator therefore only builds its enumerator and never runs its
                // body. Unity would run such a Start as a coroutine.
                foreach (MonoBehaviour m in scripts)
                    if (!m.started && m.isActiveAndEnabled) { m.started = true; Send(m, "Start"); }
                // FixedUpdate runs on fixed steps of game time, as many as the frame's time covers,
                // up to Unity's default maximum allowed timestep of a third of a second.
                for (fixedTimeLeft = Math.Min(fixedTimeLeft + Time.deltaTime, 1.0 / 3); fixedTimeLeft >= Time.fixedDeltaTime - 1e-6; fixedTimeLeft -= Time.fixedDeltaTime)
                    Each(scripts, "FixedUpdate");
                // Unlike Unity, this loop never sends LateUpdate, so a script's LateUpdate method
                // does not run here.
                Each(scripts, "Update");
                RunInvokes();
                foreach (MonoBehaviour m in scripts)
                    foreach (Coroutine co in m.coroutines.ToArray())
                        if (co.Ready && m.gameObject.activeInHierarchy) co.Step();
                DG.Tweening.DOTween.Step(Time.deltaTime);
                // OnGUI is sent once per frame here. Unity calls it several times per frame, once
                // for each GUI event, such as layout and repaint.
                Each(scripts, "OnGUI");
                Object[] due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in due) DestroyNow(obj);
                SceneManager.FinishPendingLoads();
            }
            finally { inFrame = false; }
        }

        // Destroys every object (DontDestroyOnLoad ones and assets too) and sets every engine
        // setting back to its default.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null) DestroyNow(go);
            objects.Clear();
            while (mainThread.TryDequeue(out _)) { }
            destroyQueue.Clear();
            invokes.Clear();
            fixedTimeLeft = 0;
            DG.Tweening.DOTween.Clear();
            PlayerPrefs.Clear();
            Input.Clear();
            Time.Clear();
            Screen.Clear();
            Resources.Clear();
            SceneManager.Clear();
            Application.Clear();
            Gizmos.Clear();
            Analytics.Analytics.Clear();
        }

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.InWorld) foreach (Component c in go.components) if (c is MonoBehaviour m) list.Add(m);
            return list;
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour m in scripts)
                if (m.started && m.isActiveAndEnabled) Send(m, message);
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.InWorld || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        static MethodInfo Method(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount) { found = mi; break; }
            methods[(type, name, argCount)] = found;
            return found;
        }

        // Calls a message if the script has it. Exceptions are logged and the loop goes on.
        internal static bool Send(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo mi = Method(m.GetType(), message, args.Length);
            if (mi == null) return false;
            try { mi.Invoke(m, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // Awake once, then OnEnable when enabled.
        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && !m.onEnableCalled && IsLive(m)) { m.onEnableCalled = true; Send(m, "OnEnable"); }
        }

        static bool IsLive(MonoBehaviour m) { return Object.IsAlive(m) && m.gameObject.activeInHierarchy; }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && Object.IsAlive(m) && go.activeInHierarchy) Wake(m);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m) Disable(m);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour m)
        {
            m.StopAllCoroutines();
            if (!m.onEnableCalled) return;
            m.onEnableCalled = false;
            Send(m, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour m)
        {
            if (!IsLive(m)) return;
            if (m.enabled) Wake(m);
            else if (m.onEnableCalled) { m.onEnableCalled = false; Send(m, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }

        // OnDisable, then OnDestroy for the scripts that had woken, then the objects read as null.
        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    Disable(m);
                    if (m.awoken) Send(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && m.awoken && !m.destroyed) Send(m, "OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay, frame = Time.frameCount });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!Object.IsAlive(i.target)) { invokes.Remove(i); continue; }
                if (i.frame == Time.frameCount || Time.time < i.at) continue;
                invokes.Remove(i);
                if (!Send(i.target, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }
    }
}

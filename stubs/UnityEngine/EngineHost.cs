// Stand-in for the Unity engine: the player loop (the host's part, driven by the start and the
// tests), message sending, destruction and the scene list.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour mTarget;
            public string mMethod;
            public double mDue;
        }

        internal static readonly List<Transform> sRoots = new List<Transform>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Stack<List<GameObject>> sLoading = new Stack<List<GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        internal static int sDeferWake;

        // One frame of dt seconds: Start, Update, coroutines and Invoke timers, LateUpdate, then
        // pending destroys.
        public static void RunFrame(float dt)
        {
            Time.deltaTime = dt;
            Time.sTime += dt;
            Time.frameCount++;
            SceneManagement.SceneManager.LoadPending();

            MonoBehaviour[] behaviours = sBehaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && !b.mStarted)
                {
                    b.mStarted = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && b.mStarted)
                    Send(b, "Update");
            }
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mDone || !c.Ready)
                    continue;
                try
                {
                    c.Step();
                }
                catch (Exception e)
                {
                    c.mDone = true;
                    Console.Error.WriteLine("exception: " + e);
                }
            }
            sCoroutines.RemoveAll(c => c.mDone);
            foreach (Invocation i in sInvokes.ToArray())
            {
                if (Time.sTime < i.mDue - 1e-5)
                    continue;
                sInvokes.Remove(i);
                // A method name that matches nothing is skipped silently here, while Unity logs an
                // error that the invoked method couldn't be called.
                if (i.mTarget)
                    Send(i.mTarget, i.mMethod);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && b.mStarted)
                    Send(b, "LateUpdate");
            }
            foreach (KeyValuePair<Object, double> d in sDestroys.ToArray())
            {
                if (Time.sTime < d.Value - 1e-5)
                    continue;
                sDestroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour b in sBehaviours.ToArray())
            {
                if (Runs(b))
                    Send(b, "OnApplicationFocus", focus);
            }
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.mDestroyed && b.mAwoken && b.mEnabled && b.gameObject.activeInHierarchy;
        }

        // Calls a message method, private or not, the most derived one; an exception is logged and
        // the frame goes on, as in Unity.
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            (Type, string) key = (target.GetType(), message);
            if (!sMethods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length)
                            method = m;
                    }
                }
                sMethods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                // A Start (or other message) written as a coroutine runs as one, as in Unity.
                if (method.Invoke(target, args) is System.Collections.IEnumerator routine)
                    target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("exception in " + target.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        internal static void OnCreated(GameObject go)
        {
            if (sLoading.Count > 0)
                sLoading.Peek().Add(go);
        }

        // Awake (once) and OnEnable for the object and its children while they stay active in
        // hierarchy; a component may deactivate its own object inside Awake.
        internal static void Wake(GameObject go)
        {
            if (sDeferWake > 0)
                return;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (!(c is MonoBehaviour b) || b.mDestroyed)
                    continue;
                if (!b.mAwoken)
                {
                    b.mAwoken = true;
                    Send(b, "Awake");
                }
                if (b.mEnabled && !b.mEnableSent && go.activeInHierarchy)
                {
                    b.mEnableSent = true;
                    Send(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                    Wake(child.gameObject);
            }
        }

        // OnDisable for the object and its children; their coroutines stop.
        static void Sleep(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour b))
                    continue;
                b.StopAllCoroutines();
                if (b.mEnableSent)
                {
                    b.mEnableSent = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
                Sleep(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
                Wake(go);
            else if (wasActive && !now)
                Sleep(go);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.mAwoken || !b.gameObject.activeInHierarchy)
                return;
            if (b.mEnabled && !b.mEnableSent)
            {
                b.mEnableSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.mEnabled && b.mEnableSent)
            {
                b.mEnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            sDestroys.Add(new KeyValuePair<Object, double>(obj, Time.sTime + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.mDestroyed)
                return;
            if (obj is GameObject go)
            {
                Sleep(go);
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                    b.enabled = false;
                // A Transform is removed here like any other component, while Unity refuses to
                // destroy a Transform on its own and logs an error instead.
                c.gameObject.mComponents.Remove(c);
                DestroyComponent(c);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.mChildren.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.mComponents.ToArray())
                DestroyComponent(c);
            go.mDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                sBehaviours.Remove(b);
                if (b.mAwoken)
                    Send(b, "OnDestroy");
            }
            c.mDestroyed = true;
        }

        // Builds a scene: Awake and OnEnable wait until the builder has set every field, then the
        // new objects wake in creation order.
        internal static void Load(Action build)
        {
            sLoading.Push(new List<GameObject>());
            sDeferWake++;
            build();
            sDeferWake--;
            List<GameObject> created = sLoading.Pop();
            if (sLoading.Count > 0)
            {
                sLoading.Peek().AddRange(created);
                return;
            }
            foreach (GameObject go in created)
            {
                if (!go.mDestroyed && go.activeInHierarchy)
                    Wake(go);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> sScenes = new Dictionary<int, Action>();
        static readonly List<Action> sPending = new List<Action>();

        // The build's scene list: the host registers a builder for each scene index.
        public static void RegisterScene(int index, Action build)
        {
            sScenes[index] = build;
        }

        // As in Unity, the scene is built at the start of the next frame, not at once; scenes here
        // are only ever added (one scene set per run).
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            sPending.Add(sScenes[sceneBuildIndex]);
        }

        internal static void LoadPending()
        {
            Action[] pending = sPending.ToArray();
            sPending.Clear();
            foreach (Action build in pending)
                EngineHost.Load(build);
        }
    }
}

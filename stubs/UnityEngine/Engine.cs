// Stand-in of the Unity engine: the host's part, which no Unity API names. The Player and the tests call it;
// it runs frames (Start, Update, coroutines, LateUpdate, end of frame, destruction) in Unity's order and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled seconds a frame.</summary>
        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>Play mode on: objects made in edit mode wake now, as when Unity enters play mode.</summary>
        public static void Start()
        {
            if (Application.isPlaying) return;
            Application.isPlaying = true;
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToArray())
                if (go.activeInHierarchy) Activate(go);
        }

        /// <summary>Runs frames: time, keys, finished loads, Start, FixedUpdate, Update, coroutines, particle lifetimes, LateUpdate, end of frame, destruction.</summary>
        public static void Step(int frames = 1)
        {
            if (!Application.isPlaying) Start();
            for (int i = 0; i < frames && Application.isPlaying; i++)
            {
                Time.Advance(FrameStep);
                Input.NextFrame();
                foreach (AsyncOperation op in operations.ToArray())
                {
                    if (op.ready != null && !op.ready()) continue;
                    operations.Remove(op);
                    op.Complete();
                }
                CallStarts();
                // FixedUpdate runs exactly once per frame here, with no timestep of its own,
                // whereas Unity runs it zero or more times a frame to keep pace with
                // Time.fixedDeltaTime.
                Broadcast("FixedUpdate");
                Broadcast("Update");
                RunCoroutines(false);
                ParticleSystem.CountDownLifetimes(Time.deltaTime);
                Broadcast("LateUpdate");
                RunCoroutines(true);
                // Objects are destroyed only after the end-of-frame coroutines have resumed, so
                // those coroutines still see objects destroyed earlier in the frame, whereas Unity
                // destroys them after the Update loop but before rendering, and so before
                // WaitForEndOfFrame coroutines resume.
                ProcessDestroys();
            }
        }

        /// <summary>The key is down for the next frame: Input.GetKeyDown and GetKey answer it there.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>OnApplicationQuit, then every object is destroyed and play mode ends.</summary>
        public static void Quit()
        {
            if (!Application.isPlaying) return;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.isDestroyed) Messages.Call(mb, "OnApplicationQuit");
            Application.RaiseQuitting();
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToArray())
                Object.DestroyImmediate(go);
            Application.isPlaying = false;
        }

        /// <summary>Destroys every object and scene without messages, for the next test. Play mode is off after it.</summary>
        public static void Reset()
        {
            Application.isPlaying = false;
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToArray())
                Object.DestroyImmediate(go);
            foreach (ScriptableObject so in scriptableObjects.ToArray())
                Object.DestroyImmediate(so);
            sceneObjects.Clear();
            behaviours.Clear();
            scriptableObjects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            operations.Clear();
            Time.Reset();
            Application.isFocused = true;
            Resources.ClearCache();
            PlayerPrefs.Reload();
            SceneManager.Reset();
            ResetStandInState();
        }

        /// <summary>What the other stand-ins keep between frames: the social platform, notifications, listener, shader globals, settings, layers, keys.</summary>
        static void ResetStandInState()
        {
            Social.Active = null;
            Unity.Notifications.Android.AndroidNotificationCenter.Reset();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            Shader.ResetGlobals();
            QualitySettings.SetQualityLevel(QualitySettings.DefaultLevel);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            LayerMask.ResetUserLayers();
            Camera.onPostRender = null;
            Input.ReleaseKeys();
        }

        /// <summary>The host's focus and pause notifications (a phone app going to the background and back).</summary>
        public static void SetApplicationFocus(bool focus)
        {
            Application.isFocused = focus;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.isDestroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnApplicationFocus", focus);
        }

        public static void SetApplicationPause(bool pause)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.isDestroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnApplicationPause", pause);
        }

        #region Objects

        internal static void RegisterGameObject(GameObject go, Scene scene)
        {
            go.owningScene = scene;
            sceneObjects.Add(go);
        }

        internal static void UnregisterGameObject(GameObject go) => sceneObjects.Remove(go);
        internal static void RegisterBehaviour(MonoBehaviour mb) => behaviours.Add(mb);
        internal static void UnregisterBehaviour(MonoBehaviour mb) => behaviours.Remove(mb);

        internal static int RootIndex(GameObject go)
            => sceneObjects.Where(g => g.transform.parent == null && g.scene == go.scene).ToList().IndexOf(go);

        /// <summary>Awake, then OnEnable, for each component of each object now active, parents first.</summary>
        internal static void Activate(GameObject root)
        {
            if (!Application.isPlaying) return;
            foreach (Transform t in root.transform.SelfAndDescendants().ToArray())
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    AwakeAndEnable(c);
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!Application.isPlaying || c.isDestroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awakened)
            {
                c.awakened = true;
                if (c is MonoBehaviour mb) Messages.Call(mb, "Awake");
            }
            if (c is Behaviour b && !c.isDestroyed && c.gameObject.activeInHierarchy) b.SendEnable();
        }

        /// <summary>OnDisable for each enabled behaviour of the subtree; their coroutines stop.</summary>
        internal static void Deactivate(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants().ToArray())
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
                    if (c is Behaviour b) b.SendDisable();
                }
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awakened || mb.isDestroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Messages.Call(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.isDestroyed && mb.isActiveAndEnabled)
                    Messages.Call(mb, message);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    o.destroyPending = false;
                    Object.DestroyImmediate(o);
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToArray())
                StopCoroutine(c);
        }

        internal static void StopCoroutinesOf(MonoBehaviour owner) => StopCoroutines(owner, c => true);

        /// <summary>Runs the coroutine until it yields something that is not ready at once.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    StopCoroutine(c);
                    return;
                }
                if (c.finished) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        StopCoroutine(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = yielded;
                c.readyFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds wait) c.readyTime = Time.time + wait.seconds;
                if (yielded is Coroutine other && other.finished) continue;
                if (yielded is AsyncOperation op && op.isDone) continue;
                return;
            }
        }

        static bool IsReady(Coroutine c, bool endOfFrame)
        {
            switch (c.waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.readyTime;
                case Coroutine other: return other.finished;
                case AsyncOperation op: return op.isDone;
                default: return !endOfFrame && Time.frameCount >= c.readyFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.finished && IsReady(c, endOfFrame))
                    Advance(c);
        }

        #endregion

        internal static void QueueOperation(AsyncOperation op) => operations.Add(op);
    }
}

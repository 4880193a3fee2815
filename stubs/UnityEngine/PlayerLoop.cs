// Part of the Unity engine stand-in: the player loop. The host calls RunFrame once per frame of
// 1/60 s; it sends the messages in Unity's order, resumes coroutines, fires Invokes, destroys
// what was destroyed during the frame and loads the scene asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        private class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public Action Action;
            public float Time;
            public float Repeat;
        }

        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<Timer> _timers = new List<Timer>();
        private static float _fixedAccumulator;
        private static int _loading;

        internal static bool BuildingAssets;
        internal static bool InFixedStep;

        /// <summary>Engine parts of the stand-in (physics, animation, tweens, UI) hook in here.</summary>
        internal static event Action FixedStep;
        internal static event Action AfterUpdate;
        internal static event Action Animate;
        internal static event Action Resetting;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Destroys every object and clears time, input, timers and coroutines, so a
        /// test or a new run starts from nothing.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllObjects().ToArray())
            {
                if (ReferenceEquals(go.transform.RawParent, null)) go.DestroyNow();
            }
            GameObject.AllObjects().Clear();
            _destroyQueue.Clear();
            _timers.Clear();
            Coroutines.Clear();
            _fixedAccumulator = 0f;
            _loading = 0;
            BuildingAssets = false;
            QuitRequested = false;
            Time.ResetClock();
            Input.ResetState();
            Screen.ResetState();
            UnityEngine.SceneManagement.SceneManager.ResetState();
            Resetting?.Invoke();
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame();
            RunStarts();
            _fixedAccumulator += Time.deltaTime;
            // Nothing caps the fixed steps per frame here, so a large timeScale runs many
            // FixedUpdates in one frame. Unity limits the time caught up in a frame with
            // Time.maximumDeltaTime.
            while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                InFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    FixedStep?.Invoke();
                    Coroutines.Resume(typeof(WaitForFixedUpdate));
                }
                finally
                {
                    InFixedStep = false;
                }
            }
            RunStarts();
            Broadcast("Update");
            AfterUpdate?.Invoke();
            Coroutines.Resume(null);
            RunTimers();
            Animate?.Invoke();
            Broadcast("LateUpdate");
            Coroutines.Resume(typeof(WaitForEndOfFrame));
            FlushDestroyed();
            UnityEngine.SceneManagement.SceneManager.RunPendingLoad();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count && !QuitRequested; i++) RunFrame();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.ComponentList.ToArray())
                {
                    if (c is MonoBehaviour mb) yield return mb;
                }
            }
        }

        private static void RunStarts()
        {
            foreach (var mb in Behaviours().ToArray())
            {
                if (mb._started || !mb._awoken || !mb.isActiveAndEnabled || mb._destroyed) continue;
                mb._started = true;
                Messages.Send(mb, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in Behaviours().ToArray())
            {
                if (!mb._started || mb._destroyed || !mb.isActiveAndEnabled) continue;
                Messages.Send(mb, message);
            }
        }

        /// <summary>Sends a message with arguments to every active behaviour of the scene
        /// (OnLevelWasLoaded, OnApplicationQuit, OnApplicationFocus).</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in Behaviours().ToArray())
            {
                if (!mb._destroyed && mb.isActiveAndEnabled) Messages.Send(mb, message, args);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            _destroyQueue.Add(obj);
        }

        private static void FlushDestroyed()
        {
            while (_destroyQueue.Count > 0)
            {
                var batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var obj in batch) obj.DestroyNow();
            }
        }

        internal static void Schedule(float delay, Action action)
        {
            _timers.Add(new Timer { Action = action, Time = Time.time + delay, Repeat = -1f });
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            _timers.Add(new Timer { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (method == null || t.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _timers.Any(t => ReferenceEquals(t.Owner, owner) && t.Method == method);
        }

        private static void RunTimers()
        {
            foreach (var timer in _timers.ToArray())
            {
                if (!_timers.Contains(timer) || Time.time < timer.Time) continue;
                if (timer.Action != null)
                {
                    _timers.Remove(timer);
                    timer.Action();
                    continue;
                }
                if (timer.Owner == null)
                {
                    _timers.Remove(timer);
                    continue;
                }
                if (timer.Repeat > 0f) timer.Time += timer.Repeat;
                else _timers.Remove(timer);
                if (!timer.Owner.gameObject.activeInHierarchy) continue;
                Messages.Send(timer.Owner, timer.Method);
            }
        }

        // --- activation: Awake / OnEnable / OnDisable / OnDestroy, as Unity sends them ---

        internal static bool Deferred(GameObject go)
        {
            return _loading > 0 || !go.InScene;
        }

        /// <summary>Builds objects without sending messages; when the outermost build ends every
        /// active object of the scene gets Awake and OnEnable (a scene load, an Instantiate).</summary>
        public static void Build(Action build)
        {
            // While any build runs, no object gets Awake or OnEnable. Unity sends them inside
            // Instantiate itself, so an Instantiate made inside a build here returns an object not
            // yet awoken.
            _loading++;
            try
            {
                build();
            }
            finally
            {
                _loading--;
            }
            if (_loading == 0) ActivateScene();
        }

        internal static void ActivateScene()
        {
            foreach (var go in GameObject.SceneObjects())
            {
                if (go.activeInHierarchy) ActivateObject(go);
            }
        }

        internal static void ActivateTree(GameObject root)
        {
            if (Deferred(root)) return;
            var tree = new List<GameObject>();
            GameObject.AddTree(root, tree);
            foreach (var go in tree)
            {
                if (go.activeInHierarchy) ActivateObject(go);
            }
        }

        private static void ActivateObject(GameObject go)
        {
            foreach (var c in go.ComponentList.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
        }

        private static void Activate(Component c)
        {
            if (c._destroyed || !(c is MonoBehaviour mb)) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (!mb._destroyed && mb.enabled && !mb._enableSent && mb.gameObject.activeInHierarchy)
            {
                mb._enableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb._enableSent)
            {
                mb._enableSent = false;
                Messages.Send(mb, "OnDisable");
            }
            Coroutines.StopAll(mb);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (Deferred(c.gameObject) || !c.gameObject.activeInHierarchy) return;
            Activate(c);
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (Deferred(go)) return;
            var tree = new List<GameObject>();
            GameObject.AddTree(go, tree);
            foreach (var g in tree)
            {
                foreach (var c in g.ComponentList.ToArray())
                {
                    if (active && g.activeInHierarchy) Activate(c);
                    else if (!active) Deactivate(c);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (Deferred(b.gameObject) || !b.gameObject.activeInHierarchy || !(b is MonoBehaviour mb)) return;
            if (mb.enabled) Activate(mb);
            else if (mb._enableSent)
            {
                mb._enableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void OnComponentDestroyed(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb._enableSent)
            {
                mb._enableSent = false;
                Messages.Send(mb, "OnDisable");
            }
            if (mb._awoken) Messages.Send(mb, "OnDestroy");
            Coroutines.StopAll(mb);
            CancelInvoke(mb, null);
        }
    }
}

// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine, not available
// here): Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame,
// WaitForFixedUpdate, WaitUntil, WaitWhile, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also has allowSceneActivation, priority and a completed event. This
    /// stub keeps only isDone, which is set from inside the engine assembly.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        /// <summary>
        /// Only 0 or 1 here, while Unity's AsyncOperation reports fractional progress during a
        /// load.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal readonly List<Coroutine> Waiters = new List<Coroutine>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal int YieldFrame;
        internal bool Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            Routines.Push(routine);
        }
    }

    /// <summary>Runs the coroutines of every MonoBehaviour at the points of the frame where Unity
    /// resumes them.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static void Clear()
        {
            _running.Clear();
        }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.Finished = true;
                return co;
            }
            _running.Add(co);
            Step(co);
            return co;
        }

        public static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co == null || co.Owner != owner) return;
            Finish(co, false);
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _running.ToArray())
            {
                if (co.Owner == owner && co.Routines.Count > 0 && co.Routines.ToArray()[co.Routines.Count - 1] == routine) Finish(co, false);
            }
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in _running.ToArray())
            {
                if (ReferenceEquals(co.Owner, owner) && co.MethodName == methodName) Finish(co, false);
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in _running.ToArray())
            {
                if (ReferenceEquals(co.Owner, owner)) Finish(co, false);
            }
        }

        private static void Finish(Coroutine co, bool resumeWaiters)
        {
            if (co.Finished) return;
            co.Finished = true;
            _running.Remove(co);
            var waiters = co.Waiters.ToArray();
            co.Waiters.Clear();
            foreach (var waiter in waiters)
            {
                if (waiter.Finished) continue;
                waiter.Waiting = null;
                if (resumeWaiters) Step(waiter);
                else waiter.YieldFrame = -1;
            }
        }

        /// <summary>Advances the coroutine to its next yield; a nested IEnumerator runs in place
        /// and a finished one hands back to its parent at once.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.Finished)
            {
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy)
                {
                    Finish(co, false);
                    return;
                }
                var top = co.Routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co, false);
                    return;
                }
                if (co.Finished) return;
                if (!moved)
                {
                    co.Routines.Pop();
                    if (co.Routines.Count == 0)
                    {
                        Finish(co, true);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.Routines.Push(nested);
                    continue;
                }
                co.YieldFrame = Time.frameCount;
                co.Waiting = current;
                if (current is WaitForSeconds wait) co.WaitUntilTime = Time.time + wait.Seconds;
                if (current is Coroutine child && !child.Finished)
                {
                    child.Waiters.Add(co);
                }
                return;
            }
        }

        private static bool Ready(Coroutine co, Type phase)
        {
            var waiting = co.Waiting;
            if (waiting is Coroutine child) return child.Finished;
            if (waiting is WaitForEndOfFrame) return phase == typeof(WaitForEndOfFrame);
            if (waiting is WaitForFixedUpdate) return phase == typeof(WaitForFixedUpdate);
            if (phase != null) return false;
            if (co.YieldFrame >= Time.frameCount) return false;
            if (waiting is WaitForSeconds) return Time.time >= co.WaitUntilTime;
            if (waiting is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (waiting is AsyncOperation op) return op.isDone;
            return true;
        }

        /// <summary>Resumes the coroutines whose wait is over at this point of the frame: phase
        /// null after Update, or WaitForEndOfFrame / WaitForFixedUpdate.</summary>
        public static void Resume(Type phase)
        {
            foreach (var co in _running.ToArray())
            {
                if (co.Finished) continue;
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy)
                {
                    Finish(co, false);
                    continue;
                }
                if (Ready(co, phase)) Step(co);
            }
        }
    }
}

// Stand-in for Behavior Designer (a Unity plug-in, not available here): the Behavior and
// BehaviorTree components of BehaviorDesigner.Runtime, which run a tree of tasks each frame. The
// trees are assets that are not here: the scene that the host builds gives RootTask in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>Runs its tree when enabled (in Start and OnEnable when StartWhenEnabled, or by
    /// EnableBehavior): every task gets OnAwake once, then the tree is ticked in Update. A task
    /// gets OnStart when it begins, OnUpdate each tick while it returns Running and OnEnd when it
    /// finishes or the behaviour is disabled. As in the plug-in's default execution, no task runs
    /// twice in one tick. When the root finishes, the tree stops (the plug-in's default).
    /// Trigger messages reach the running tasks.</summary>
    public abstract class Behavior : MonoBehaviour
    {
        [SerializeField] private int _group;
        [SerializeField] private bool _startWhenEnabled = true;
        [SerializeField] private Task _rootTask;

        [NonSerialized] private readonly List<Task> _active = new List<Task>();
        [NonSerialized] private readonly HashSet<Task> _ranThisTick = new HashSet<Task>();
        [NonSerialized] private Task _awakenedRoot;
        [NonSerialized] private bool _running;
        [NonSerialized] private bool _startCalled;
        [NonSerialized] private int _generation;

        public int Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public bool StartWhenEnabled
        {
            get { return _startWhenEnabled; }
            set { _startWhenEnabled = value; }
        }

        /// <summary>The tree's root task (the tree asset's part); a running tree is stopped and
        /// started again with the new root.</summary>
        public Task RootTask
        {
            get { return _rootTask; }
            set
            {
                var wasRunning = _running;
                DisableBehavior();
                _rootTask = value;
                if (wasRunning) EnableBehavior();
            }
        }

        public void EnableBehavior()
        {
            if (_running) return;
            if (_rootTask == null)
            {
                Debug.LogError("The behavior on GameObject \"" + name + "\" contains no root task. This behavior will be disabled.");
                return;
            }
            Initialise();
            _active.Clear();
            _running = true;
            _generation++;
        }

        /// <summary>Stops the tree; the running tasks get OnEnd, the deepest first.</summary>
        public void DisableBehavior()
        {
            if (!_running) return;
            _running = false;
            _generation++;
            var active = _active.ToArray();
            _active.Clear();
            for (var i = active.Length - 1; i >= 0; i--) active[i].OnEnd();
        }

        /// <summary>Runs the task's parameterless coroutine method of that name on this
        /// behaviour, under that name.</summary>
        public Coroutine StartTaskCoroutine(Task task, string methodName)
        {
            var method = Messages.Find(task.GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Unable to start coroutine " + methodName + ": the method was not found on " + task.GetType().Name);
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)method.Invoke(task, null), methodName);
        }

        public void StopTaskCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        private void Start()
        {
            _startCalled = true;
            if (_startWhenEnabled) EnableBehavior();
        }

        private void OnEnable()
        {
            if (_startCalled && _startWhenEnabled) EnableBehavior();
        }

        private void OnDisable()
        {
            DisableBehavior();
        }

        private void OnDestroy()
        {
            DisableBehavior();
        }

        private void Update()
        {
            if (!_running) return;
            _ranThisTick.Clear();
            var generation = _generation;
            var status = Run(_rootTask, 0);
            if (generation != _generation || status == TaskStatus.Running) return;
            _running = false;
            _generation++;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!_running) return;
            foreach (var task in _active.ToArray()) task.OnTriggerEnter2D(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!_running) return;
            foreach (var task in _active.ToArray()) task.OnTriggerExit2D(other);
        }

        /// <summary>Owner first, then empty shared-variable fields filled, then OnAwake on every
        /// task of the tree; once per root.</summary>
        private void Initialise()
        {
            if (ReferenceEquals(_awakenedRoot, _rootTask)) return;
            _awakenedRoot = _rootTask;
            var tasks = new List<Task>();
            Collect(_rootTask, tasks);
            foreach (var task in tasks)
            {
                task.Owner = this;
                FillSharedVariables(task);
            }
            foreach (var task in tasks) task.OnAwake();
        }

        private static void Collect(Task task, List<Task> tasks)
        {
            if (task == null || tasks.Contains(task)) return;
            tasks.Add(task);
            if (!(task is ParentTask parent)) return;
            foreach (var child in parent.Children) Collect(child, tasks);
        }

        private static void FillSharedVariables(Task task)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = task.GetType(); type != null && type != typeof(Task); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract || field.IsInitOnly) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    if (field.GetValue(task) == null) field.SetValue(task, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        /// <summary>Ticks a task at this depth of the running path, starting it first if it is
        /// not running yet. Returns Running while it runs (or when the tree was stopped meanwhile).</summary>
        private TaskStatus Run(Task task, int depth)
        {
            var generation = _generation;
            _ranThisTick.Add(task);
            if (_active.Count <= depth)
            {
                _active.Add(task);
                if (task is ParentTask starting) starting.LastChildStatus = TaskStatus.Inactive;
                task.OnStart();
                if (generation != _generation) return TaskStatus.Running;
                if (depth > 0) ((ParentTask)_active[depth - 1]).OnChildStarted();
                if (generation != _generation) return TaskStatus.Running;
            }
            var status = task is ParentTask parent ? RunParent(parent, depth) : task.OnUpdate();
            if (generation != _generation || status == TaskStatus.Running) return TaskStatus.Running;
            _active.RemoveAt(depth);
            task.OnEnd();
            if (generation != _generation) return TaskStatus.Running;
            if (depth > 0)
            {
                var owner = (ParentTask)_active[depth - 1];
                owner.LastChildStatus = status;
                owner.OnChildExecuted(status);
                if (generation != _generation) return TaskStatus.Running;
            }
            return status;
        }

        /// <summary>Resumes the running child, then, while the parent can execute, runs the child
        /// it names; ends with the last child's status (Success when none ran).</summary>
        private TaskStatus RunParent(ParentTask parent, int depth)
        {
            var generation = _generation;
            if (_active.Count > depth + 1 && Run(_active[depth + 1], depth + 1) == TaskStatus.Running) return TaskStatus.Running;
            while (generation == _generation && parent.CanExecute())
            {
                var index = parent.CurrentChildIndex();
                if (generation != _generation) break;
                if (index < 0 || index >= parent.Children.Count)
                {
                    Debug.LogError(parent.FriendlyName + " on \"" + name + "\" chose child " + index + " of " + parent.Children.Count);
                    return TaskStatus.Failure;
                }
                var child = parent.Children[index];
                // Behavior Designer's default "no duplicates" execution: a child that already ran
                // this tick waits for the next one.
                if (_ranThisTick.Contains(child)) return TaskStatus.Running;
                if (Run(child, depth + 1) == TaskStatus.Running) return TaskStatus.Running;
            }
            if (generation != _generation) return TaskStatus.Running;
            return parent.LastChildStatus == TaskStatus.Inactive ? TaskStatus.Success : parent.LastChildStatus;
        }
    }

    public class BehaviorTree : Behavior
    {
    }
}

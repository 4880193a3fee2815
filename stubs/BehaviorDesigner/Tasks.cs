// Stand-in for Behavior Designer (a Unity plug-in, not available here): the task classes of
// BehaviorDesigner.Runtime.Tasks (Task, Action, Conditional, ParentTask, Composite and the stock
// Sequence and Selector composites), TaskStatus and the task attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskCategoryAttribute : Attribute
    {
        private readonly string _category;

        public TaskCategoryAttribute(string category)
        {
            _category = category;
        }

        public string Category
        {
            get { return _category; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskDescriptionAttribute : Attribute
    {
        private readonly string _description;

        public TaskDescriptionAttribute(string description)
        {
            _description = description;
        }

        public string Description
        {
            get { return _description; }
        }
    }

    /// <summary>A node of a behaviour tree. The Behavior that owns the tree calls OnAwake once,
    /// then OnStart when the task begins, OnUpdate each tick while it returns Running, and OnEnd
    /// when it finishes or is stopped.</summary>
    public abstract class Task
    {
        [SerializeField] private string _friendlyName = "";
        [NonSerialized] private Behavior _owner;

        public Behavior Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>The name given in the tree; the task's class name when none was given.</summary>
        public string FriendlyName
        {
            get { return string.IsNullOrEmpty(_friendlyName) ? GetType().Name : _friendlyName; }
        }

        protected GameObject gameObject
        {
            get { return _owner.gameObject; }
        }

        protected Transform transform
        {
            get { return _owner.transform; }
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnTriggerEnter2D(Collider2D other)
        {
        }

        public virtual void OnTriggerExit2D(Collider2D other)
        {
        }

        /// <summary>Runs the task's own coroutine method of that name on the owner; it can be
        /// stopped by name.</summary>
        protected void StartCoroutine(string methodName)
        {
            _owner.StartTaskCoroutine(this, methodName);
        }

        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return _owner.StartCoroutine(routine);
        }

        protected void StopCoroutine(string methodName)
        {
            _owner.StopTaskCoroutine(methodName);
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    /// <summary>A task with children. The Behavior runs it as Behavior Designer does: while
    /// CanExecute() it starts the child at CurrentChildIndex() (then calls OnChildStarted()),
    /// ticks it until it stops running and reports its status with OnChildExecuted(); when it
    /// can execute no more, it ends with the status of the last child.</summary>
    public abstract class ParentTask : Task
    {
        [SerializeField] private List<Task> _children = new List<Task>();
        [NonSerialized] internal TaskStatus LastChildStatus;

        public List<Task> Children
        {
            get { return _children; }
            set { _children = value ?? new List<Task>(); }
        }

        public virtual int CurrentChildIndex()
        {
            return 0;
        }

        public virtual bool CanExecute()
        {
            return true;
        }

        public virtual void OnChildExecuted(TaskStatus childStatus)
        {
        }

        public virtual void OnChildStarted()
        {
        }
    }

    public abstract class Composite : ParentTask
    {
    }

    /// <summary>Runs its children in order until one fails.</summary>
    [TaskDescription("The sequence task is similar to an \"and\" operation. It will return failure as soon as one of its child tasks return failure.")]
    public class Sequence : InOrder
    {
        public Sequence() : base(TaskStatus.Failure)
        {
        }
    }

    /// <summary>Runs its children in order until one succeeds.</summary>
    [TaskDescription("The selector task is similar to an \"or\" operation. It will return success as soon as one of its child tasks return success.")]
    public class Selector : InOrder
    {
        public Selector() : base(TaskStatus.Success)
        {
        }
    }

    /// <summary>The stand-in's common part of Sequence and Selector: children run in order until
    /// one ends with the status that stops the run.</summary>
    public abstract class InOrder : Composite
    {
        private readonly TaskStatus _stopOn;
        [NonSerialized] private int _currentChildIndex;
        [NonSerialized] private TaskStatus _executionStatus = TaskStatus.Inactive;

        protected InOrder(TaskStatus stopOn)
        {
            _stopOn = stopOn;
        }

        public override int CurrentChildIndex()
        {
            return _currentChildIndex;
        }

        public override bool CanExecute()
        {
            return _currentChildIndex < Children.Count && _executionStatus != _stopOn;
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            _currentChildIndex++;
            _executionStatus = childStatus;
        }

        public override void OnEnd()
        {
            _executionStatus = TaskStatus.Inactive;
            _currentChildIndex = 0;
        }
    }
}

// Stand-in for Behavior Designer (a Unity plug-in, not available here): the shared variables of
// BehaviorDesigner.Runtime (SharedVariable, SharedVariable<T> and the SharedFloat, SharedBool,
// SharedInt, SharedGameObject and SharedObject kinds the tasks use). Tasks that name the same
// instance share its value.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>Base of every shared variable kind; the Behavior gives each task field of a
    /// shared variable kind left empty a fresh instance, as the plug-in's tree loading does.</summary>
    public abstract class SharedVariable
    {
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] private T _value;

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    [Serializable]
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value)
        {
            return new SharedFloat { Value = value };
        }
    }

    [Serializable]
    public class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value)
        {
            return new SharedBool { Value = value };
        }
    }

    [Serializable]
    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value)
        {
            return new SharedInt { Value = value };
        }
    }

    [Serializable]
    public class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value)
        {
            return new SharedGameObject { Value = value };
        }
    }

    [Serializable]
    public class SharedObject : SharedVariable<UnityEngine.Object>
    {
        public static implicit operator SharedObject(UnityEngine.Object value)
        {
            return new SharedObject { Value = value };
        }
    }
}

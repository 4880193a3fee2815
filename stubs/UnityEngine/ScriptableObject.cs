// Stand-in for UnityEngine.ScriptableObject (Unity engine, not available here): an asset object
// that lives outside the scenes; CreateInstance sends it Awake and OnEnable, as Unity does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = "";
            Cloner.InitSerializedDefaults(so);
            Messages.SendToAsset(so, "Awake");
            Messages.SendToAsset(so, "OnEnable");
            return so;
        }
    }
}

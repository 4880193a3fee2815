// Stand-ins for three namespaces the scripts import (Unity add-on libraries, not available here):
// UnityExtensions, UI.Modals and UnityEngine.UI.Extensions. Nothing of UI.Modals or
// UnityEngine.UI.Extensions is used; UnityExtensions' one used helper (ExtensionsVectors) belongs
// to the general helper kit. Each namespace only needs to exist.
namespace UnityExtensions
{
    /// <summary>Marks the namespace.</summary>
    internal static class UnityExtensionsNamespace
    {
    }
}

namespace UI.Modals
{
    /// <summary>Marks the namespace.</summary>
    internal static class ModalsNamespace
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>Marks the namespace.</summary>
    internal static class UIExtensionsNamespace
    {
    }
}

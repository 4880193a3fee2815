// Stand-in for the UnityExtensions library's ExtensionsVectors (not in the repository): the vector
// conversion the scripts call through it.
namespace UnityExtensions
{
    using UnityEngine;

    public static class ExtensionsVectors
    {
        public static Vector3 ToVector3(this Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
    }
}

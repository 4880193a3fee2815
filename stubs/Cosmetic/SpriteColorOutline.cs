// Stand-in for SpriteColorFX's SpriteColorOutline (a Unity sprite-effects plug-in, not available
// here): the outline settings the scripts set on a sprite; nothing is drawn.
using UnityEngine;

namespace SpriteColorFX
{
    public enum LightMode
    {
        Normal,
        Absolute
    }

    public class SpriteColorOutline : MonoBehaviour
    {
        public enum OutlineGrowthMode
        {
            Normal,
            Dynamic
        }

        public float outlineSize = 1f;
        public Color outlineColor = Color.white;
        public OutlineGrowthMode GrowthMode = OutlineGrowthMode.Normal;
        public LightMode LightMode = LightMode.Normal;
    }
}

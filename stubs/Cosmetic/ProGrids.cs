// Stand-in for ProGrids' pg_Util (a Unity editor grid plug-in, not available here): snapping a
// position to the grid.
using System;
using UnityEngine;

namespace ProGrids
{
    public static class pg_Util
    {
        /// <summary>Rounds each component to the nearest multiple of snapValue (unchanged for a
        /// snap of 0 or less).</summary>
        public static Vector3 SnapValue(Vector3 val, float snapValue)
        {
            if (snapValue <= 0f) return val;
            return new Vector3(Snap(val.x, snapValue), Snap(val.y, snapValue), Snap(val.z, snapValue));
        }

        private static float Snap(float value, float snap)
        {
            return snap * MathF.Round(value / snap);
        }
    }
}

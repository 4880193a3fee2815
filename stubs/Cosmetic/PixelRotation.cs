// Stand-in for Pixel Art Rotation's PixelRotation (a Unity rendering plug-in, not available
// here): the angle the sprite is drawn at, pixel-art style, around a pivot. The plug-in turns the
// picture in its shader, not the Transform, and nothing is drawn here, so the angle is kept.
using UnityEngine;

namespace PixelArtRotation
{
    public class PixelRotation : MonoBehaviour
    {
        [SerializeField] private int _angle;

        public Transform LookAtRotation;
        public Transform RotationPivotPoint;

        public int Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
    }
}

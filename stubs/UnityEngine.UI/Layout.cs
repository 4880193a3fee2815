// Stand-in for Unity UI's layout groups, CanvasScaler and GraphicRaycaster (Unity engine's UI
// package, not available here): layout groups keep their settings (nothing is laid out or drawn);
// the CanvasScaler sets its Canvas' scaleFactor in constant-pixel-size mode; the raycaster is a
// marker (the host sends clicks to named controls through ExecuteEvents).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private TextAnchor _childAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return _childAlignment; }
            set { _childAlignment = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float _spacing;
        [SerializeField] private bool _childForceExpandWidth = true;
        [SerializeField] private bool _childForceExpandHeight = true;

        public float spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }

        public bool childForceExpandWidth
        {
            get { return _childForceExpandWidth; }
            set { _childForceExpandWidth = value; }
        }

        public bool childForceExpandHeight
        {
            get { return _childForceExpandHeight; }
            set { _childForceExpandHeight = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Only constant pixel size exists in this stub; Unity also offers scaling with screen size
        /// and constant physical size.
        /// </summary>
        public enum ScaleMode
        {
            ConstantPixelSize = 0
        }

        [SerializeField] private ScaleMode _uiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] private float _scaleFactor = 1f;

        public ScaleMode uiScaleMode
        {
            get { return _uiScaleMode; }
            set { _uiScaleMode = value; }
        }

        public float scaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = System.Math.Max(0.01f, value); }
        }

        protected virtual void OnEnable()
        {
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void OnDisable()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null) canvas.scaleFactor = 1f;
        }

        /// <summary>
        /// Any Canvas on the object is scaled here, nested or not, and its reference pixels per
        /// unit is left alone, whereas Unity's scaler acts only on a root canvas and sets both.
        /// </summary>
        private void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null && _uiScaleMode == ScaleMode.ConstantPixelSize) canvas.scaleFactor = _scaleFactor;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}

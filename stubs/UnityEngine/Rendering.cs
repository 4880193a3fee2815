// Stand-in for Unity's rendering components and assets (Unity engine, not available here):
// Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh, Sprite, Material, Texture2D, Camera,
// Light, ParticleSystem. Nothing is drawn; each keeps what is set on it.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A sprite; art is not here, so a sprite is a named blank placeholder of a size in
    /// world units.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }

        /// <summary>
        /// The pivot argument is dropped, so bounds always center on the origin, whereas Unity
        /// centers them there only for a pivot of (0.5, 0.5).
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }

        /// <summary>A blank placeholder sprite of that name and size in pixels.</summary>
        public static Sprite Placeholder(string name, int width = 100, int height = 100)
        {
            var sprite = Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }

        public Material()
        {
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _sharedMaterial;
        private bool _ownsMaterial;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingLayerID
        {
            get { return SortingLayer.NameToID(sortingLayerName); }
            set { sortingLayerName = SortingLayer.IDToName(value); }
        }

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _ownsMaterial = false;
            }
        }

        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared
        /// material, so changes to it touch no other renderer.</summary>
        public Material material
        {
            get
            {
                if (_sharedMaterial != null && !_ownsMaterial)
                {
                    _sharedMaterial = new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" };
                    _ownsMaterial = true;
                }
                return _sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public virtual Bounds bounds
        {
            // A zero-size box at the position; MeshRenderer inherits it, so unlike Unity its
            // bounds never cover the mesh.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public static class SortingLayer
    {
        private static readonly string[] _layers = { "Default" };

        /// <summary>
        /// IDs are name hashes and IDToName names only 0, so an ID read from sortingLayerID
        /// generally maps back to null, where Unity returns the layer's name.
        /// </summary>
        public static int NameToID(string name)
        {
            return name == null ? 0 : name.GetHashCode() & 0x7fffffff;
        }

        public static string IDToName(int id)
        {
            return id == 0 ? "Default" : null;
        }
    }

    public class SpriteRenderer : Renderer
    {
        private static readonly Material DefaultMaterial = new Material { name = "Sprites-Default" };

        /// <summary>As in Unity, a new sprite renderer draws with the default sprite
        /// material.</summary>
        public SpriteRenderer()
        {
            sharedMaterial = DefaultMaterial;
        }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        public Vector2 size
        {
            get { return sprite == null ? Vector2.zero : (Vector2)sprite.bounds.size; }
        }

        public override Bounds bounds
        {
            get
            {
                var s = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // Hands back the shared mesh itself, creating one when none is set, whereas Unity's
            // mesh getter gives this filter its own copy of a shared mesh.
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>An orthographic camera: world and screen points convert through its position,
    /// orthographicSize and the screen's size.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - p.x) * PixelsPerUnit + Screen.width / 2f,
                (position.y - p.y) * PixelsPerUnit + Screen.height / 2f, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + p.x,
                (position.y - Screen.height / 2f) / PixelsPerUnit + p.y, position.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>A particle system that keeps its playing state; no particles are simulated.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>
        /// Plays only this system; Unity's Play() with no argument also plays the children.
        /// </summary>
        public void Play()
        {
            _playing = true;
        }

        public void Play(bool withChildren)
        {
            Play();
            if (withChildren)
            {
                foreach (var child in GetComponentsInChildren<ParticleSystem>()) child._playing = true;
            }
        }

        /// <summary>
        /// Stops only this system, unlike Unity's Stop(), which stops the children too.
        /// </summary>
        public void Stop()
        {
            _playing = false;
        }

        public void Clear()
        {
        }
    }
}

// Stand-in for the engine's rendering components and assets: Renderer and its kinds, Material,
// Sprite, Mesh, MeshFilter, ParticleSystem. Nothing is drawn; they only hold state and bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material => _material ??= new Material();

        /// <summary>
        /// Zero-sized at the transform's position here for every renderer but SpriteRenderer; the
        /// engine's bounds enclose what the renderer draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 s = transform.lossyScale;
                Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, abs));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;

        /// <summary>
        /// The colour is dropped here; the engine's SetColor sets the named colour property on the
        /// material.
        /// </summary>
        public void SetColor(string propertyName, Color value) { }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; internal set; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        // Copies in and out, like the engine's mesh arrays.
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh => _mesh ??= new Mesh
        {
            name = "Quad",
            vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) }
        };
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
    }
}

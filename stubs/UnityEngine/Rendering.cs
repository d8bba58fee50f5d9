// Stand-in for Unity's rendering types: renderers, materials, textures, sprites, cameras, canvases (the Unity engine is not available here).
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always makes a new shader with that name, while Unity returns null for a shader it
            // cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
        }
    }

    /// <summary>material hands out this renderer's own copy of sharedMaterial, made on first read.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        bool owned;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; owned = false; }
        }

        public Material material
        {
            get
            {
                if (m_Material && !owned)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    owned = true;
                }
                return m_Material;
            }
            set { m_Material = value; owned = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGBA32 = 4 }

    /// <summary>Holds real pixels, row 0 at the bottom; GetPixel clamps coordinates, SetPixel ignores those outside.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
        }

        /// <summary>Reads RGBA32 bytes, four a pixel.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color32(data[4 * i], data[4 * i + 1], data[4 * i + 2], data[4 * i + 3]);
            }
        }

        /// <summary>
        /// Does nothing; pixels are read straight from the array, where Unity uploads the changes
        /// to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped, unlike Unity's Sprite, which keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>Perspective rays from the camera's transform, field of view and the screen's aspect, starting on the near plane.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var d = new Vector3((position.x * 2f - 1f) * t * Screen.width / Screen.height, (position.y * 2f - 1f) * t, 1f);
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * (d * nearClipPlane), (r * d).normalized);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }
}

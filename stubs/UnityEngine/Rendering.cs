// Stand-in for the game engine (rendering): cameras, renderers, materials, textures keep their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    public enum RenderMode { ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum SpriteDrawMode { Tiled = 2 }

    /// <summary>Looks along its transform's forward axis. Screen points are pixels from the bottom-left.</summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>Half extents of the view (orthographic).</summary>
        Vector2 HalfExtent() => new Vector2(orthographicSize * ((float)Screen.width / Screen.height), orthographicSize);
        /// <summary>
        /// The orthographic mapping is used even when orthographic is false; for a perspective
        /// camera the engine projects with the field of view, so the screen point also depends on
        /// depth.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent();
            float w = Screen.width, h = Screen.height;
            return new Vector3((local.x / half.x + 1f) * 0.5f * w, (local.y / half.y + 1f) * 0.5f * h, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent();
            float w = Screen.width, h = Screen.height;
            var local = new Vector3((position.x / w * 2f - 1f) * half.x, (position.y / h * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        /// <summary>The renderer's material (a default one is made when none is set).</summary>
        public Material material { get => m_material ??= new Material(Shader.Find("Standard")); set => m_material = value; }
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_positions[index] = position;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public bool isSupported => true;
        /// <summary>Any name is found (one shader object per name).</summary>
        public static Shader Find(string name)
        {
            // The engine returns null for a name it has no shader for.
            if (!s_shaders.TryGetValue(name, out Shader s) || !s) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        int? m_renderQueue;

        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) => this.shader = shader;
        /// <summary>A copy of source: its shader, render queue and properties.</summary>
        public Material(Material source) : this(source.shader)
        {
            m_renderQueue = source.m_renderQueue;
            foreach (var p in source.m_props) m_props[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        /// <summary>
        /// An unset queue reads as 2000 whatever the shader; the engine then gives the shader's own
        /// queue.
        /// </summary>
        public int renderQueue { get => m_renderQueue ?? 2000; set => m_renderQueue = value < 0 ? (int?)null : value; }
        public void SetColor(string name, Color value) => m_props[name] = value;
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
        /// <summary>Frees the texture's memory; nothing is held here.</summary>
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point to the rect's local space. Without a camera the screen point is taken as
        /// canvas space; with one, the camera maps it into the world first (at the rect's depth).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            else
            {
                float depth = (Quaternion.Inverse(cam.transform.rotation) * (rect.position - cam.transform.position)).z;
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            }
            localPoint = rect.InverseTransformPoint(world);
            // True is always returned here; the engine returns false when the screen ray does not
            // meet the rect's plane.
            return true;
        }
    }
}

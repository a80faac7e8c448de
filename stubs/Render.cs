// Stand-in for the Unity engine (not the engine): cameras, textures and GUI buttons. The renderer is not
// rebuilt: a camera's Render draws nothing, so render textures stay black.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        public RenderTexture targetTexture;

        public static Camera[] allCameras =>
            PlayerLoop.scene.Where(g => g.activeSelf).Select(g => g.GetComponent<Camera>()).Where(c => c != null).ToArray();

        public void Render() { }
    }

    public class Texture : Object
    {
        static int lastId;
        readonly int id = ++lastId;
        public int width, height;
        public int GetNativeTextureID() => id;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public readonly TextureFormat format;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new byte[width * height * (format == TextureFormat.RGB24 ? 3 : 4)];
        }

        /// <summary>
        /// The native pointer is ignored and a new blank texture made, unlike Unity, which wraps
        /// the given native texture.
        /// </summary>
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, IntPtr nativeTex) =>
            new Texture2D(width, height, format, mipChain);

        // Copies from RenderTexture.active, which holds only black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active RenderTexture this stub throws, where Unity reads from the screen;
            // the source rect and destination are ignored and all pixels become zero.
            if (RenderTexture.active == null) throw new InvalidOperationException("ReadPixels: no active RenderTexture");
            Array.Clear(pixels);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            var components = format == TextureFormat.RGB24 ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha;
            new ImageWriter().WritePng(pixels, width, height, components, png);
            return png.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class CanvasRenderer
    {
        public Texture texture;
        public void SetTexture(Texture texture) => this.texture = texture;
    }

    // Textures shipped beside the build in Resources/<name>.png, each read once; the stand-in reads only their size.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Reads a loose PNG file and caches the result, a missing file as null too; Unity loads
        /// assets packed into the build from Resources folders.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (File.Exists(file))
            {
                byte[] png = File.ReadAllBytes(file);
                asset = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)), TextureFormat.RGBA32, false);
            }
            return loaded[path] = asset;
        }
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        // True when this frame's press lies inside the button.
        public static bool Button(Rect position, Texture image, GUIStyle style) => Input.press is Vector2 p && position.Contains(p);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Material material = new Material();
        public CanvasRenderer canvasRenderer = new CanvasRenderer();
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class CanvasScaler : Component
    {
        public Vector2 referenceResolution;
    }
}

// Stand-in for Unity's rendering types (UnityEngine: Renderer, SpriteRenderer, TrailRenderer, MeshRenderer,
// TextMesh, Camera, Sprite, Texture, Texture2D, Screen). Nothing is drawn: they keep what src/ sets, and
// SpriteRenderer.isVisible tells whether an active camera's view holds the sprite.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public bool isVisible
        {
            get
            {
                // Visibility is worked out on each read from the transform's position and scale,
                // ignoring the sprite's own bounds. Unity instead reports whether some camera
                // rendered the object.
                if (!enabled || !gameObject.activeH) return false;
                Vector3 p = transform.position, s = transform.lossyScale;
                foreach (Camera cam in Camera.all)
                {
                    if (cam.destroyed || !cam.isActiveAndEnabled) continue;
                    Vector3 c = cam.transform.position;
                    float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
                    if (Math.Abs(p.x - c.x) - Math.Abs(s.x) / 2 < w && Math.Abs(p.y - c.y) - Math.Abs(s.y) / 2 < h) return true;
                }
                return false;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        internal static List<Camera> all = new List<Camera>();
        public float orthographicSize = 5f;
        public Camera() { all.RemoveAll(c => c.destroyed); all.Add(this); }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are dropped here, while in Unity they set the sprite's area and
        /// origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        /// <summary>
        /// An x outside the width lands on another row and a point outside the texture throws.
        /// Unity clamps or repeats such coordinates by wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        // The screen is blank here: what is read is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height && destY + j < height; j++)
                for (int i = 0; i < (int)source.width && destX + i < width; i++) pixels[(destY + j) * width + destX + i] = Color.black;
        }

        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int k = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[k] / 255f, image.Data[k + 1] / 255f, image.Data[k + 2] / 255f, image.Data[k + 3] / 255f);
                }
            return true;
        }
    }
}

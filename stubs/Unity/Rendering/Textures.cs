// Stand-in for UnityEngine's texture and sprite assets (no GPU here: pixels live in memory, row 0 at
// the bottom as in Unity) and for ImageConversion's PNG encode and decode (StbImageSharp and
// StbImageWriteSharp).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        internal Color[] pixels = Array.Empty<Color>();

        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Resize(int w, int h)
        {
            if (w <= 0 || h <= 0)
            {
                throw new ArgumentException($"Texture size must be positive, got {w}x{h}.");
            }
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        /// <summary>Bilinear sample at normalised coordinates (u, v), v = 0 at the bottom row.</summary>
        internal Color Sample(float u, float v)
        {
            float x = Mathf.Clamp(u * width - 0.5f, 0, width - 1);
            float y = Mathf.Clamp(v * height - 0.5f, 0, height - 1);
            int x0 = (int)x, y0 = (int)y;
            int x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(pixels[y0 * width + x0], pixels[y0 * width + x1], fx);
            Color top = Color.Lerp(pixels[y1 * width + x0], pixels[y1 * width + x1], fx);
            return Color.Lerp(bottom, top, fy);
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mip levels are made, unlike Unity, which builds a mip chain
        /// when it is true; textureFormat is only stored, and pixels are held as Color either way.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels: the array size must match width * height.");
            }
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>Uploads to the GPU in Unity; the pixels here are already the texture.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>Copies a block of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null)
            {
                throw new InvalidOperationException("ReadPixels needs an active RenderTexture (no screen here).");
            }
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int rx = sx + x, ry = sy + y, tx = destX + x, ty = destY + y;
                    // Pixels falling outside the active target are skipped silently, where Unity
                    // reports an attempt to read pixels out of bounds.
                    if (rx >= 0 && ry >= 0 && rx < rt.width && ry < rt.height && tx < width && ty < height)
                    {
                        pixels[ty * width + tx] = rt.pixels[ry * rt.width + rx];
                    }
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = ToByte(c.r);
                    rgba[i + 1] = ToByte(c.g);
                    rgba[i + 2] = ToByte(c.b);
                    rgba[i + 3] = ToByte(c.a);
                }
            }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        /// <summary>Decodes a PNG or JPG; the texture takes the image's own size. False (texture unchanged) on bad data.</summary>
        public bool LoadImage(byte[] data)
        {
            // On bad data this returns false with the texture unchanged; Unity also returns false
            // but replaces the texture with a small placeholder image. A good image keeps the old
            // format value here, while Unity switches the format to match the decoded file.
            ImageResult image = Decode(data);
            if (image == null)
            {
                return false;
            }
            SetDecoded(image);
            return true;
        }

        internal static ImageResult Decode(byte[] data)
        {
            try
            {
                return data == null || data.Length == 0 ? null : ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void SetDecoded(ImageResult image)
        {
            Resize(image.Width, image.Height);
            byte[] d = image.Data;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            }
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Font : Object
    {
    }
}

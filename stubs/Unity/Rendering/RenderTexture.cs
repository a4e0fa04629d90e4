// Stand-in for UnityEngine.RenderTexture, Graphics.Blit and GL.Clear: a render target is a pixel
// buffer in memory; Blit scales bilinearly, Clear fills the active target.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> pool = new List<RenderTexture>();
        private static RenderTexture activeTexture;

        static RenderTexture()
        {
            UnityHost.Resetting += () =>
            {
                activeTexture = null;
                pool.Clear();
            };
        }

        public int depth { get; private set; }
        public RenderTextureFormat format { get; private set; }
        public int antiAliasing { get; set; } = 1;

        private bool temporary;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Resize(width, height);
        }

        /// <summary>The target that ReadPixels reads and GL draws to (null = the screen).</summary>
        public static RenderTexture active
        {
            get { return activeTexture; }
            set { activeTexture = value; }
        }

        /// <summary>Frees the pixels: the target reads as cleared.</summary>
        public void Release()
        {
            pixels = new Color[width * height];
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            RenderTexture rt = pool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (rt != null)
            {
                pool.Remove(rt);
                return rt;
            }
            return new RenderTexture(width, height, depthBuffer, format) { temporary = true };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && temp.temporary && !pool.Contains(temp))
            {
                pool.Add(temp);
            }
        }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled bilinearly to dest's size; dest becomes the active target.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            RenderTexture.active = dest;
            if (dest == null)
            {
                return;
            }
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest.pixels[y * dest.width + x] = source.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
                }
            }
        }
    }

    public static class GL
    {
        /// <summary>Fills the active target with the colour when clearColor is set (depth is not kept here).</summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            RenderTexture rt = RenderTexture.active;
            if (clearColor && rt != null)
            {
                Array.Fill(rt.pixels, backgroundColor);
            }
        }
    }
}

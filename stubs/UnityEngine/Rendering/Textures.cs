// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ImageConversion (Unity engine): real pixels in memory, real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum VRTextureUsage { None = 0, OneEye = 1, TwoEyes = 2 }

    public class Texture : Object
    {
        /// <summary>
        /// The setter stores any value here, while Unity's base Texture setter throws, so a
        /// Texture2D cannot be resized this way there.
        /// </summary>
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        // Pixels, row by row from the bottom, as Unity lays them out; null until something needs them.
        internal Color[] Pixels;
        internal Color[] EnsurePixels()
        {
            int n = Math.Max(0, width) * Math.Max(0, height);
            if (Pixels == null || Pixels.Length != n) Pixels = new Color[n];
            return Pixels;
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            format = textureFormat;
            EnsurePixels();
        }

        bool HasAlpha => format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1 && format != TextureFormat.R8 && format != TextureFormat.R16 && format != TextureFormat.RHalf && format != TextureFormat.RFloat;
        bool Is8Bit => format != TextureFormat.RHalf && format != TextureFormat.RGHalf && format != TextureFormat.RGBAHalf && format != TextureFormat.RFloat && format != TextureFormat.RGFloat && format != TextureFormat.RGBAFloat;

        // What the texture's format can hold of a colour.
        Color Store(Color c)
        {
            if (Is8Bit)
            {
                c = new Color(To8Bit(c.r), To8Bit(c.g), To8Bit(c.b), To8Bit(c.a));
            }
            if (format == TextureFormat.Alpha8) c = new Color(1f, 1f, 1f, c.a);
            else if (!HasAlpha) c = new Color(c.r, c.g, c.b, 1f);
            return c;
        }
        static float To8Bit(float v) => Png.ToByte(v) / 255f;

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else { x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1); }
            return y * width + x;
        }

        public void SetPixel(int x, int y, Color color) { EnsurePixels(); Pixels[Index(x, y)] = Store(color); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            var p = EnsurePixels();
            for (int i = 0; i < p.Length; i++) p[i] = Store(new Color(colors[i].r / 255f, colors[i].g / 255f, colors[i].b / 255f, colors[i].a / 255f));
        }

        // Copies from the active RenderTexture's pixels (blank where nothing was drawn) into this texture.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i, ty = destY + j;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    // With no active RenderTexture the stub writes opaque black, where Unity reads
                    // from the screen.
                    Color c = new Color(0f, 0f, 0f, 1f);
                    if (rt != null && rt.Pixels != null)
                    {
                        int x = sx + i, y = sy + j;
                        if (x >= 0 && y >= 0 && x < rt.width && y < rt.height) c = rt.Pixels[y * rt.width + x];
                    }
                    SetPixel(tx, ty, c);
                }
        }

        /// <summary>
        /// The body is empty because pixels live only in memory here, so there is no GPU copy to
        /// upload as in Unity.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG() => Png.Encode(this, HasAlpha);
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
    }

    // A PNG writer: 8-bit RGB or RGBA rows, zlib-compressed, CRC32 per chunk.
    internal static class Png
    {
        static uint[] s_crc;

        public static byte[] Encode(Texture2D tex, bool alpha)
        {
            int w = tex.width, h = tex.height, channels = alpha ? 4 : 3;
            Color[] p = tex.EnsurePixels();
            byte[] raw = new byte[h * (1 + w * channels)];
            int k = 0;
            for (int row = 0; row < h; row++)
            {
                int y = h - 1 - row; // PNG goes top-down, Unity bottom-up
                raw[k++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color c = p[y * w + x];
                    raw[k++] = ToByte(c.r); raw[k++] = ToByte(c.g); raw[k++] = ToByte(c.b);
                    if (alpha) raw[k++] = ToByte(c.a);
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (var o = new MemoryStream())
            {
                o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                PutBigEndian(ihdr, 0, (uint)w); PutBigEndian(ihdr, 4, (uint)h);
                ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2); ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
                Chunk(o, "IHDR", ihdr);
                Chunk(o, "IDAT", compressed);
                Chunk(o, "IEND", new byte[0]);
                return o.ToArray();
            }
        }
        internal static byte ToByte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        static void PutBigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream o, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            o.Write(head, 0, 8);
            o.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] c = new byte[4];
            PutBigEndian(c, 0, crc);
            o.Write(c, 0, 4);
        }

        static uint Crc(uint crc, byte[] b, int start, int count)
        {
            if (s_crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int j = 0; j < 8; j++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_crc = t;
            }
            for (int i = start; i < start + count; i++) crc = s_crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_active;
        static readonly List<RenderTexture> s_pool = new List<RenderTexture>();

        public int antiAliasing = 1;
        public VRTextureUsage vrUsage = VRTextureUsage.None;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height;
        }

        internal static void ResetState() { s_active = null; s_pool.Clear(); }
        public static RenderTexture active { get => s_active; set => s_active = value; }

        public bool Create() { EnsurePixels(); return true; }
    }
}

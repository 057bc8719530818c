// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ImageConversion (Unity engine): real pixels in memory, real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20, RGB111110Float = 22, RG32 = 23, RGBAUShort = 24, RG16 = 25 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum VRTextureUsage { None = 0, OneEye = 1, TwoEyes = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public Vector4 texelSize => new Vector4(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f, width, height);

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
        public int mipmapCount { get; private set; } = 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(this.width, this.height), 2)) : 1;
            EnsurePixels();
        }

        static Texture2D s_white, s_black;
        public static Texture2D whiteTexture => s_white != null ? s_white : (s_white = Filled(Color.white, "UnityWhite"));
        public static Texture2D blackTexture => s_black != null ? s_black : (s_black = Filled(new Color(0f, 0f, 0f, 1f), "UnityBlack"));
        static Texture2D Filled(Color c, string n)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = n };
            for (int i = 0; i < t.Pixels.Length; i++) t.Pixels[i] = c;
            return t;
        }

        bool HasAlpha => format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1 && format != TextureFormat.R8 && format != TextureFormat.R16 && format != TextureFormat.RHalf && format != TextureFormat.RFloat;
        bool Is8Bit => format != TextureFormat.RHalf && format != TextureFormat.RGHalf && format != TextureFormat.RGBAHalf && format != TextureFormat.RFloat && format != TextureFormat.RGFloat && format != TextureFormat.RGBAFloat;

        // What the texture's format can hold of a colour.
        Color Store(Color c)
        {
            if (Is8Bit)
            {
                c = new Color(Q(c.r), Q(c.g), Q(c.b), Q(c.a));
            }
            if (format == TextureFormat.Alpha8) c = new Color(1f, 1f, 1f, c.a);
            else if (!HasAlpha) c = new Color(c.r, c.g, c.b, 1f);
            return c;
        }
        static float Q(float v) => (float)Math.Round(Math.Clamp(v, 0f, 1f) * 255f) / 255f;

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else { x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1); }
            return y * width + x;
        }

        public void SetPixel(int x, int y, Color color) { EnsurePixels(); Pixels[Index(x, y)] = Store(color); }
        public Color GetPixel(int x, int y) { EnsurePixels(); return Pixels[Index(x, y)]; }
        public Color[] GetPixels() => (Color[])EnsurePixels().Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            var p = EnsurePixels();
            for (int i = 0; i < p.Length; i++) p[i] = Store(new Color(colors[i].r / 255f, colors[i].g / 255f, colors[i].b / 255f, colors[i].a / 255f));
        }
        static byte B(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);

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
                    Color c = new Color(0f, 0f, 0f, 1f);
                    if (rt != null && rt.Pixels != null)
                    {
                        int x = sx + i, y = sy + j;
                        if (x >= 0 && y >= 0 && x < rt.width && y < rt.height) c = rt.Pixels[y * rt.width + x];
                    }
                    SetPixel(tx, ty, c);
                }
        }

        public int appliedCount;
        public void Apply() => Apply(true, false);
        public void Apply(bool updateMipmaps) => Apply(updateMipmaps, false);
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) => appliedCount++;

        public bool Resize(int width, int height) => Resize(width, height, format, mipmapCount > 1);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format;
            Pixels = null; EnsurePixels();
            return true;
        }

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
                    raw[k++] = B(c.r); raw[k++] = B(c.g); raw[k++] = B(c.b);
                    if (alpha) raw[k++] = B(c.a);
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
                BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
                ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2); ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
                Chunk(o, "IHDR", ihdr);
                Chunk(o, "IDAT", compressed);
                Chunk(o, "IEND", new byte[0]);
                return o.ToArray();
            }
        }
        static byte B(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream o, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            o.Write(head, 0, 8);
            o.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] c = new byte[4];
            BE(c, 0, crc);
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
        bool _created;
        bool _inPoolUse;

        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.Default;
        public int antiAliasing = 1;
        public VRTextureUsage vrUsage = VRTextureUsage.None;
        public bool useMipMap;
        public bool autoGenerateMips = true;
        public bool sRGB;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
            sRGB = readWrite == RenderTextureReadWrite.sRGB;
        }
        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format) { antiAliasing = other.antiAliasing; vrUsage = other.vrUsage; }

        internal static void ResetState() { s_active = null; s_pool.Clear(); }
        public static RenderTexture active { get => s_active; set => s_active = value; }

        public bool Create() { _created = true; EnsurePixels(); return true; }
        public void Release() { _created = false; Pixels = null; }
        public bool IsCreated() => _created;
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            foreach (var rt in s_pool)
                if (!rt._inPoolUse && rt != null && rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format && rt.antiAliasing == antiAliasing)
                {
                    rt._inPoolUse = true;
                    return rt;
                }
            var t = new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing, name = "TempBuffer " + (s_pool.Count + 1) };
            t._inPoolUse = true;
            t.Create();
            s_pool.Add(t);
            return t;
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null) temp._inPoolUse = false;
        }
    }
}

// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture, TextureFormat; Unity engine, not
// available here): a Texture2D keeps a real pixel array (rows bottom to top, 8 bits a channel as
// RGBA32/ARGB32 store them), packs atlases and encodes PNG; a RenderTexture only has its size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int _width, _height;

        public virtual int width { get { return _width; } }
        public virtual int height { get { return _height; } }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth) { _width = width; _height = height; this.depth = depth; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] _pixels;
        bool _readable = true;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        /// <summary>
        /// The mipmap argument is ignored. Unity builds a mip chain when it is true, but this
        /// texture keeps only the full-size level.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Reset(width, height);
        }

        void Reset(int w, int h)
        {
            _width = w; _height = h;
            _pixels = new Color[w * h];
        }

        void CheckReadable()
        {
            if (!_readable) throw new InvalidOperationException("Texture '" + name + "' is not readable");
        }

        static float Q(float v) { return (float)Math.Round(Mathf.Clamp01(v) * 255f) / 255f; }

        // reads repeat outside the texture (the default wrap mode); writes outside it are dropped
        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            if (_width == 0 || _height == 0) return Color.clear;
            x %= _width; if (x < 0) x += _width;
            y %= _height; if (y < 0) y += _height;
            return _pixels[y * _width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= _width || y >= _height) return;
            _pixels[y * _width + x] = new Color(Q(color.r), Q(color.g), Q(color.b), Q(color.a));
        }
        public Color[] GetPixels() { CheckReadable(); return (Color[])_pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors.Length != _pixels.Length) throw new ArgumentException("SetPixels: array size does not match the texture");
            for (int i = 0; i < colors.Length; i++) SetPixel(i % _width, i / _width, colors[i]);
        }

        // nothing to upload; makeNoLongerReadable drops CPU access as Unity does
        public void Apply() { Apply(true, false); }
        /// <summary>
        /// updateMipmaps is ignored, since no mip levels exist here.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            CheckReadable();
            if (makeNoLongerReadable) _readable = false;
        }

        // Shelf packing: tallest first, rows across an atlas of power-of-two sides, grown until all
        // fit; the pixels are copied in and each texture's area is returned as a UV rect (0..1).
        public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048); }
        /// <summary>
        /// Unity scales textures down when they do not fit within maximumAtlasSize. Here nothing is
        /// scaled: the width stops doubling at that size, and the height is whatever the rows need.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            CheckReadable();
            int n = textures.Length, area = 0, maxW = 1;
            foreach (Texture2D t in textures)
                if (t != null) { area += (t.width + padding) * (t.height + padding); maxW = Math.Max(maxW, t.width); }
            if (n == 0) return new Rect[0];
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (a, b) => Ht0(textures[b]).CompareTo(Ht0(textures[a])));
            int W = Pot(Math.Max(maxW, (int)Math.Sqrt(area))), Ht;
            int[] px = new int[n], py = new int[n];
            while (true)
            {
                int x = 0, y = 0, rowH = 0;
                foreach (int i in order)
                {
                    int w = Wd0(textures[i]), h = Ht0(textures[i]);
                    if (x > 0 && x + w > W) { x = 0; y += rowH + padding; rowH = 0; }
                    px[i] = x; py[i] = y;
                    x += w + padding; rowH = Math.Max(rowH, h);
                }
                Ht = Pot(Math.Max(1, y + rowH));
                if (Ht <= W || W >= maximumAtlasSize) break;
                W *= 2;
            }
            Reset(W, Ht);
            Rect[] rects = new Rect[n];
            for (int i = 0; i < n; i++)
            {
                Texture2D t = textures[i];
                if (t == null) continue;
                for (int y = 0; y < t.height; y++)
                    for (int x = 0; x < t.width; x++)
                        _pixels[(py[i] + y) * W + px[i] + x] = t.GetPixel(x, y);
                rects[i] = new Rect((float)px[i] / W, (float)py[i] / Ht, (float)t.width / W, (float)t.height / Ht);
            }
            return rects;
        }
        static int Wd0(Texture2D t) { return t == null ? 0 : t.width; }
        static int Ht0(Texture2D t) { return t == null ? 0 : t.height; }
        static int Pot(int v) { int p = 1; while (p < v) p *= 2; return p; }

        // PNG: 8-bit RGBA, rows top to bottom, one zlib stream with filter 0 per row
        public byte[] EncodeToPNG()
        {
            CheckReadable();
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = _height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < _width; x++)
                    {
                        Color c = _pixels[y * _width + x];
                        z.Write(new byte[] { B(c.r), B(c.g), B(c.b), B(c.a) }, 0, 4);
                    }
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            List<byte> ihdr = new List<byte>();
            ihdr.AddRange(BE(_width)); ihdr.AddRange(BE(_height));
            ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte B(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }
        static byte[] BE(int v) { return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) head[i] = (byte)type[i];
            Array.Copy(data, 0, head, 4, data.Length);
            s.Write(BE(data.Length), 0, 4);
            s.Write(head, 0, head.Length);
            s.Write(BE((int)Crc32(head)), 0, 4);
        }
        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}

// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat, RenderTexture, WebCamTexture, WebCamDevice and
// ImageConversion (Unity is not available here): textures keep a pixel buffer; the "screen" ReadPixels reads is
// a fixed colour ramp (nothing is rendered); EncodeToPNG/EncodeToJPG write a real PNG of the pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7 }

    public class Texture : Object
    {
        internal static readonly List<Texture> made = new List<Texture>();   // since the last reset, for Host.LiveTextures
        internal int w, h;
        public Texture() { World.Hook(); made.Add(this); }
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;   // made on first use, row by row from the bottom
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        /// <summary>A blank 100x100 texture (what Resources hands out for missing art).</summary>
        public Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Failed to create texture because of invalid parameters (" + width + "x" + height + ").");
            w = width; h = height; format = textureFormat; mipmapCount = mipChain ? 1 + (int)Math.Log(Math.Max(1, Math.Max(width, height)), 2) : 1;
        }

        public override int width { get { return w; } set { throw new InvalidOperationException("Texture2D.width is read-only; use Resize."); } }
        public override int height { get { return h; } set { throw new InvalidOperationException("Texture2D.height is read-only; use Resize."); } }

        Color[] Buffer { get { if (pixels == null) pixels = new Color[w * h]; return pixels; } }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Buffer[y * w + x] = color; }
        public void Apply() { }

        /// <summary>Copies the source rectangle of the screen (or active render texture) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            for (int j = 0; j < sh; j++)
                for (int i = 0; i < sw; i++)
                    SetPixel(destX + i, destY + j, ScreenPixel(sx + i, sy + j));
        }

        // There is no renderer: the screen shows a fixed ramp, so a read depends on where it reads.
        static Color ScreenPixel(int x, int y)
        {
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            if (x < 0 || y < 0 || x >= sw || y >= sh) return new Color(0, 0, 0, 1);
            return new Color((float)x / Math.Max(1, sw), (float)y / Math.Max(1, sh), 0.5f, 1f);
        }

        internal byte[] ToPng()
        {
            bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
            var raw = new MemoryStream();
            Color[] c = Buffer;
            for (int y = h - 1; y >= 0; y--)   // PNG rows go top down
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 p = c[y * w + x];
                    raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b);
                    if (alpha) raw.WriteByte(p.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string kind, byte[] data)
        {
            var head = new byte[4]; BigEndian(head, 0, data.Length); s.Write(head, 0, 4);
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, body, 0);
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            BigEndian(head, 0, (int)Crc(body)); s.Write(head, 0, 4);
        }
        static uint[] crcTable;
        static uint Crc(byte[] b)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte x in b) crc = crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    /// <summary>Unity's encode helpers (extension methods, as in Unity 2017+).</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.ToPng(); }
        /// <summary>No JPEG codec here: the bytes are the same PNG encoding of the pixels (quality is ignored).</summary>
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return tex.ToPng(); }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The render texture ReadPixels reads from (null = the screen).</summary>
        public static RenderTexture active { get; set; }
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
    }

    public struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;
        /// <summary>Host ctor for Host.SetWebCams.</summary>
        public WebCamDevice(string name, bool isFrontFacing) { deviceName = name; frontFacing = isFrontFacing; }
        public string name { get { return deviceName; } }
        public bool isFrontFacing { get { return frontFacing; } }
    }

    /// <summary>No camera image: Play state and the requested size. Devices come from Host.SetWebCams (none by default).</summary>
    public class WebCamTexture : Texture
    {
        internal static WebCamDevice[] hostDevices = new WebCamDevice[0];
        public static WebCamDevice[] devices { get { return (WebCamDevice[])hostDevices.Clone(); } }

        bool playing;
        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get { return playing; } }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            if (string.IsNullOrEmpty(deviceName) && hostDevices.Length > 0) deviceName = hostDevices[0].name;
            this.deviceName = deviceName; this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; this.requestedFPS = requestedFPS;
            w = requestedWidth; h = requestedHeight;
        }
        public void Play() { playing = true; }
    }
}

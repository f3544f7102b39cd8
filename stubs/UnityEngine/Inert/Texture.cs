// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D and RenderTexture; they keep their size (and a Texture2D its image bytes) and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] byte[] m_Png;

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        // Keeps a PNG's bytes and takes its size from the header.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here and anything else, JPEG included, returns false;
            // Unity's LoadImage also decodes JPEG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            m_Png = (byte[])data.Clone();
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        // The loaded image, or a transparent one of this size.
        public byte[] EncodeToPNG()
        {
            // The stub keeps no pixels, so a texture with no loaded PNG always encodes as a fully
            // transparent image of its size; Unity encodes the texture's actual pixel contents.
            if (m_Png != null) return (byte[])m_Png.Clone();
            int w = Math.Max(1, m_Width), h = Math.Max(1, m_Height);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++) zs.Write(new byte[1 + w * 4], 0, 1 + w * 4);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_Free = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        bool m_Created;

        public static RenderTexture active { get; set; }

        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }

        // A released one of the same kind is handed out again.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            lock (s_Free)
            {
                int i = s_Free.FindIndex(t => t != null && t.m_Width == width && t.m_Height == height && t.depth == depthBuffer && t.format == format);
                if (i >= 0) { RenderTexture t = s_Free[i]; s_Free.RemoveAt(i); return t; }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            // Pooled textures stay in this list until GetTemporary hands them out again; Unity
            // frees temporaries left unused for a few frames.
            lock (s_Free) if (!s_Free.Contains(temp)) s_Free.Add(temp);
        }
    }
}

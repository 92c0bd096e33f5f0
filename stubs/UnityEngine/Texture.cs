// Stand-in for Unity's Texture, Texture2D, RenderTexture and TextureFormat (UnityEngine): sizes and CPU-side pixels; no GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat m_Format;
        private byte[] m_Rgba; // made on first write; until then every pixel is clear (0,0,0,0)

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
        }

        /// <summary>Copies a block of the active render target into the texture. Nothing is ever drawn, so the block reads opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (m_Rgba == null) m_Rgba = new byte[m_Width * m_Height * 4];
            int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                {
                    int i = (y * m_Width + x) * 4;
                    m_Rgba[i] = m_Rgba[i + 1] = m_Rgba[i + 2] = 0;
                    m_Rgba[i + 3] = 255;
                }
        }

        /// <summary>A PNG file of the pixels (RGB for RGB24 textures, RGBA otherwise), top row first as PNG wants.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + m_Width * bpp];
                for (int y = m_Height - 1; y >= 0; y--) // Unity's row 0 is the bottom
                {
                    for (int x = 0; x < m_Width; x++)
                        for (int c = 0; c < bpp; c++)
                            row[1 + x * bpp + c] = m_Rgba == null ? (byte)0 : m_Rgba[(y * m_Width + x) * 4 + c];
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)m_Width);
            BigEndian(header, 4, (uint)m_Height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            BigEndian(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 8 + data.Length, ~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The render target that ReadPixels reads; null means the screen.</summary>
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}

// Stand-in of EasyMobile's sharing service for running the game headless: there is no renderer, so a
// screenshot is a blank white PNG of the asked size, and sharing only prints what would be shared.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace EasyMobile
{
    public static class Sharing
    {
        // x and y only place the region on screen; a blank capture looks the same wherever it is taken.
        public static string SaveScreenshot(float startX, float startY, float width, float height, string filename)
        {
            // EasyMobile reads these pixels from the rendered screen; here the size is only
            // rounded and raised to at least one pixel, so a zero or negative size still saves a
            // 1x1 white image.
            int w = Math.Max(1, (int)Math.Round(width));
            int h = Math.Max(1, (int)Math.Round(height));
            string dir = UnityEngine.Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, filename + ".png");
            File.WriteAllBytes(path, WhitePng(w, h));
            return path;
        }

        public static void ShareImage(string imagePath, string message, string subject)
        {
            Console.WriteLine("[EasyMobile] Share image " + imagePath + ": " + message
                + (string.IsNullOrEmpty(subject) ? "" : " (" + subject + ")"));
        }

        static byte[] WhitePng(int width, int height)
        {
            // 8-bit RGB; each row is a filter byte (0, none) followed by its pixels.
            int rowLength = 1 + 3 * width;
            byte[] row = new byte[rowLength];
            for (int i = 1; i < rowLength; i++) row[i] = 0xFF;

            byte[] compressed;
            using (MemoryStream packed = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
                {
                    for (int y = 0; y < height; y++) zlib.Write(row, 0, rowLength);
                }
                compressed = packed.ToArray();
            }

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 2;  // colour type: truecolour
            header[10] = 0; // compression
            header[11] = 0; // filter
            header[12] = 0; // no interlace

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            byte[] number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            output.Write(number, 0, 4);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);
            uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
            WriteBigEndian(number, 0, crc);
            output.Write(number, 0, 4);
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static class Crc32
        {
            static readonly uint[] table = MakeTable();

            static uint[] MakeTable()
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                return t;
            }

            public static uint Update(uint crc, byte[] data)
            {
                foreach (byte b in data)
                    crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
                return crc;
            }
        }
    }
}

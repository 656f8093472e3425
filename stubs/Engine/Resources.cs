// Headless stand-in for the Unity engine (not the real engine): Resources.Load of files under
// <program folder>/Resources, TextAsset, Texture2D (kept as PNG bytes), Sprite, a tiny PNG writer.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public static class Resources {
        public static Object Load(string path) {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) : null;
            // Every file found comes back as a TextAsset, whatever its type, so Load<Texture2D> or
            // a prefab load gives null here. Unity returns the imported asset instead.
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object {
        public byte[] bytes { get; }
        public string text { get; }

        internal TextAsset(byte[] data) {
            bytes = data;
            using var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
            text = reader.ReadToEnd();
        }
    }

    public class Texture2D : Object {
        byte[] png;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A texture not read from PNG bytes encodes as an opaque white image. Unity encodes the
        /// texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG() => (byte[])(png ??= Png.Encode(width, height)).Clone();

        internal static Texture2D FromPng(byte[] data) =>
            Png.TryReadSize(data, out int w, out int h) ? new Texture2D(w, h) { png = data } : null;
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// The pivot is stored as given. Unity takes it normalised to the rect and reports
        /// Sprite.pivot in pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    static class Png {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] table;

        internal static bool TryReadSize(byte[] d, out int width, out int height) {
            width = height = 0;
            if (d == null || d.Length < 24 || !d.Take(8).SequenceEqual(Signature) || Encoding.ASCII.GetString(d, 12, 4) != "IHDR") return false;
            width = BinaryPrimitives.ReadInt32BigEndian(d.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(d.AsSpan(20));
            return width > 0 && height > 0;
        }

        // A blank (white, opaque) 8-bit RGBA image: each row is a filter byte 0 then the pixels.
        internal static byte[] Encode(int width, int height) {
            int row = 1 + 4 * Math.Max(1, width);
            byte[] raw = Enumerable.Range(0, row * Math.Max(1, height)).Select(i => (byte)(i % row == 0 ? 0 : 255)).ToArray();
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw);
            var header = new byte[13] { 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };
            BinaryPrimitives.WriteInt32BigEndian(header, Math.Max(1, width));
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), Math.Max(1, height));
            var png = new MemoryStream();
            png.Write(Signature);
            foreach (var (type, data) in new[] { ("IHDR", header), ("IDAT", packed.ToArray()), ("IEND", new byte[0]) }) {
                byte[] chunk = new byte[12 + data.Length];
                BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
                Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
                data.CopyTo(chunk, 8);
                BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), Crc(chunk.AsSpan(4, 4 + data.Length)));
                png.Write(chunk);
            }
            return png.ToArray();
        }

        static uint Crc(ReadOnlySpan<byte> d) {
            if (table == null) {
                table = new uint[256];
                for (uint n = 0; n < 256; n++) {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in d) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }
    }
}

/*
 * Part of the camera-contents stand-in: reads the EXIF data of a card's JPEG (or TIFF-based RAW)
 * file, and the header of its movies (QuickTime MOV, AVI) and sound files (WAV).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Drawing;

namespace C3SUtilNameSpace
{
    internal class Exif
    {
        public const int Model = 0x0110, Software = 0x0131, Artist = 0x013B, ExifPointer = 0x8769,
                         ExposureTime = 0x829A, FNumber = 0x829D, Iso = 0x8827, DateTimeOriginal = 0x9003,
                         FocalLength = 0x920A, PixelXDimension = 0xA002, PixelYDimension = 0xA003,
                         ThumbOffset = 0x0201, ThumbLength = 0x0202;

        private readonly Dictionary<int, object> m_tags = new Dictionary<int, object>();
        public byte[] Thumbnail;

        public string Text(int tag)
        {
            object v;
            return m_tags.TryGetValue(tag, out v) ? Convert.ToString(v, CultureInfo.InvariantCulture).Trim() : null;
        }

        public double Number(int tag)
        {
            object v;
            return m_tags.TryGetValue(tag, out v) && !(v is string) ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : 0;
        }

        public static bool TryDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        public void AddInfo(List<string> titles, List<string> values)
        {
            Action<string, string> add = (t, v) => { if (!string.IsNullOrEmpty(v)) { titles.Add(t); values.Add(v); } };
            add("Camera model", Text(Model));
            double exposure = Number(ExposureTime);
            add("Shutter speed", exposure <= 0 ? null : exposure < 1 ? "1/" + Math.Round(1 / exposure) : exposure.ToString(CultureInfo.InvariantCulture));
            add("Aperture", Number(FNumber) <= 0 ? null : "F" + Number(FNumber).ToString("0.0", CultureInfo.InvariantCulture));
            add("ISO speed", Number(Iso) <= 0 ? null : Number(Iso).ToString(CultureInfo.InvariantCulture));
            add("Focal length", Number(FocalLength) <= 0 ? null : Number(FocalLength).ToString("0.#", CultureInfo.InvariantCulture) + " mm");
        }

        /// <summary>The tags of IFD0, the EXIF IFD and the IFD1 thumbnail; empty when the file has none.</summary>
        public static Exif Read(string path)
        {
            Exif exif = new Exif();
            try
            {
                byte[] head;
                using (FileStream fs = File.OpenRead(path))
                {
                    head = new byte[Math.Min(fs.Length, 262144)];
                    fs.Read(head, 0, head.Length);
                }
                int tiff = FindTiff(head);
                if (tiff >= 0) exif.Parse(head, tiff);
            }
            catch (Exception) { }
            return exif;
        }

        private static int FindTiff(byte[] b)
        {
            if (b.Length > 4 && ((b[0] == 'I' && b[1] == 'I') || (b[0] == 'M' && b[1] == 'M'))) return 0;
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return -1;
            int p = 2;
            while (p + 4 < b.Length && b[p] == 0xFF)
            {
                int marker = b[p + 1], len = (b[p + 2] << 8) | b[p + 3];
                if (marker == 0xE1 && p + 10 < b.Length && Encoding.ASCII.GetString(b, p + 4, 4) == "Exif") return p + 10;
                if (marker == 0xDA) break;
                p += 2 + len;
            }
            return -1;
        }

        private void Parse(byte[] b, int tiff)
        {
            bool le = b[tiff] == 'I';
            Func<int, int> u16 = o => le ? b[o] | (b[o + 1] << 8) : (b[o] << 8) | b[o + 1];
            Func<int, uint> u32 = o => le ? (uint)(b[o] | (b[o + 1] << 8) | (b[o + 2] << 16) | (b[o + 3] << 24))
                                          : (uint)((b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]);
            int ifd0 = (int)u32(tiff + 4);
            int next = ReadIfd(b, tiff, ifd0, u16, u32);
            object exifIfd;
            if (m_tags.TryGetValue(ExifPointer, out exifIfd)) ReadIfd(b, tiff, Convert.ToInt32(exifIfd), u16, u32);
            if (next <= 0) return;
            Dictionary<int, object> main = new Dictionary<int, object>(m_tags);
            ReadIfd(b, tiff, next, u16, u32);
            object offset, length;
            if (m_tags.TryGetValue(ThumbOffset, out offset) && m_tags.TryGetValue(ThumbLength, out length))
            {
                int o = tiff + Convert.ToInt32(offset), n = Convert.ToInt32(length);
                if (o > 0 && n > 0 && o + n <= b.Length)
                {
                    Thumbnail = new byte[n];
                    Array.Copy(b, o, Thumbnail, 0, n);
                }
            }
            m_tags.Clear();
            foreach (var kv in main) m_tags[kv.Key] = kv.Value;
        }

        /// <summary>Reads one IFD into the tags; returns the offset of the next IFD.</summary>
        private int ReadIfd(byte[] b, int tiff, int ifd, Func<int, int> u16, Func<int, uint> u32)
        {
            int p = tiff + ifd;
            if (ifd <= 0 || p + 2 > b.Length) return 0;
            int count = u16(p);
            for (int i = 0; i < count && p + 2 + i * 12 + 12 <= b.Length; i++)
            {
                int e = p + 2 + i * 12, tag = u16(e), type = u16(e + 2);
                int n = (int)u32(e + 4);
                int size = n * (type == 3 ? 2 : type == 4 ? 4 : type == 5 || type == 10 ? 8 : 1);
                int v = size <= 4 ? e + 8 : tiff + (int)u32(e + 8);
                if (v < 0 || v + size > b.Length) continue;
                switch (type)
                {
                    case 2: m_tags[tag] = Encoding.ASCII.GetString(b, v, n).TrimEnd('\0'); break;
                    case 3: m_tags[tag] = u16(v); break;
                    case 4: m_tags[tag] = u32(v); break;
                    case 5: case 10:
                        uint den = u32(v + 4);
                        m_tags[tag] = den == 0 ? 0.0 : (double)u32(v) / den; break;
                }
            }
            int end = p + 2 + count * 12;
            return end + 4 <= b.Length ? (int)u32(end) : 0;
        }
    }

    /// <summary>Frame rate, length and size of a MOV or AVI, and the length of a WAV.</summary>
    internal class MovieHeader
    {
        public uint Rate, Scale;
        public double Seconds;
        public Size Size;

        public static MovieHeader Read(string path)
        {
            MovieHeader h = new MovieHeader();
            try
            {
                byte[] b = File.ReadAllBytes(path);
                if (b.Length > 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF") h.ReadAvi(b);
                else h.ReadAtoms(b, 0, b.Length, null);
            }
            catch (Exception) { }
            return h;
        }

        private static uint Be32(byte[] b, int o) { return (uint)((b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]); }
        private static uint Le32(byte[] b, int o) { return (uint)(b[o] | (b[o + 1] << 8) | (b[o + 2] << 16) | (b[o + 3] << 24)); }

        /// <summary>Walks moov/trak/mdia/minf/stbl: mvhd gives the length, the video track's tkhd, mdhd and stts the size and rate.</summary>
        private void ReadAtoms(byte[] b, int start, int end, string handler)
        {
            uint trackScale = 0;
            for (int p = start; p + 8 <= end;)
            {
                int size = (int)Be32(b, p);
                string type = Encoding.ASCII.GetString(b, p + 4, 4);
                if (size < 8 || p + size > end) break;
                int body = p + 8;
                switch (type)
                {
                    case "moov": case "mdia": case "minf": case "stbl": ReadAtoms(b, body, p + size, handler); break;
                    case "trak":
                        int hdlr = IndexOf(b, "hdlr", body, p + size);
                        ReadAtoms(b, body, p + size, hdlr > 0 ? Encoding.ASCII.GetString(b, hdlr + 12, 4) : null);
                        break;
                    case "mvhd":
                        uint timescale = Be32(b, body + 12);
                        if (timescale > 0) Seconds = (double)Be32(b, body + 16) / timescale;
                        break;
                    case "tkhd":
                        Size tk = new Size((int)(Be32(b, body + 76) >> 16), (int)(Be32(b, body + 80) >> 16));
                        if (tk.Width > 0 && Size.IsEmpty) Size = tk;
                        break;
                    case "mdhd":
                        if (handler == "vide" && Rate == 0) Rate = Be32(b, body + 12);
                        break;
                    case "stts":
                        if (handler == "vide" && Be32(b, body + 4) > 0 && Scale == 0) Scale = Be32(b, body + 12);
                        break;
                }
                p += size;
            }
        }

        private static int IndexOf(byte[] b, string tag, int start, int end)
        {
            for (int i = start; i + 4 <= end; i++)
            {
                if (b[i] == tag[0] && b[i + 1] == tag[1] && b[i + 2] == tag[2] && b[i + 3] == tag[3]) return i;
            }
            return -1;
        }

        private void ReadAvi(byte[] b)
        {
            int strh = IndexOf(b, "strh", 12, Math.Min(b.Length, 65536));
            int avih = IndexOf(b, "avih", 12, Math.Min(b.Length, 65536));
            if (avih > 0) Size = new Size((int)Le32(b, avih + 40), (int)Le32(b, avih + 44));
            if (strh < 0 || Encoding.ASCII.GetString(b, strh + 8, 4) != "vids") return;
            Scale = Le32(b, strh + 28);
            Rate = Le32(b, strh + 32);
            if (Rate > 0) Seconds = (double)Le32(b, strh + 40) * Scale / Rate;
        }

        /// <summary>Length of a WAV: data size over bytes per second.</summary>
        public static double WavSeconds(string path)
        {
            try
            {
                byte[] b = File.ReadAllBytes(path);
                int fmt = IndexOf(b, "fmt ", 12, b.Length), data = IndexOf(b, "data", 12, b.Length);
                if (fmt < 0 || data < 0) return 0;
                uint bytesPerSecond = Le32(b, fmt + 16);
                return bytesPerSecond == 0 ? 0 : (double)Le32(b, data + 4) / bytesPerSecond;
            }
            catch (Exception) { return 0; }
        }
    }
}

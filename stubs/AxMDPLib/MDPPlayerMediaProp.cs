// Stand-in for the movie player engine's media properties (the MDPMediaProp object the
// ActiveX renderer hands out). Reads duration, video size and the audio flag from the
// file's own header: MOV/MP4 (mvhd, tkhd), AVI (avih, strh) and WAV (fmt, data).
using System;
using System.IO;
using System.Text;
using MDPLib;

namespace AxMDPLib
{
    public class MDPPlayerMediaProp : MDPMediaProp, IMDPMediaProp3
    {
        private ulong m_duration;       // 100 ns
        private uint m_width;
        private uint m_height;
        private bool m_hasAudio;

        /// <summary>
        /// Reads the header of a movie or sound file.
        /// </summary>
        /// <exception cref="NotSupportedException">the header is none of MOV/MP4, AVI or WAV</exception>
        public static MDPPlayerMediaProp Read(string path)
        {
            MDPPlayerMediaProp prop = new MDPPlayerMediaProp();
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                long len = r.BaseStream.Length;
                if (len < 12)
                {
                    throw new NotSupportedException("unknown media file: " + path);
                }
                string head = Tag(r.ReadBytes(12));
                string riff = head.Substring(0, 4);
                string kind = riff == "RIFF" ? head.Substring(8, 4) : head.Substring(4, 4);
                if (riff == "RIFF" && kind == "AVI ")
                {
                    prop.ReadRiff(r, 12, len, true);
                }
                else if (riff == "RIFF" && kind == "WAVE")
                {
                    prop.ReadRiff(r, 12, len, false);
                }
                else if (kind == "ftyp" || kind == "moov" || kind == "mdat" || kind == "wide" || kind == "free")
                {
                    prop.ReadBoxes(r, 0, len);
                }
                else
                {
                    throw new NotSupportedException("unknown media file: " + path);
                }
            }
            return prop;
        }

        private static string Tag(byte[] b)
        {
            return Encoding.ASCII.GetString(b);
        }

        private static uint BE32(BinaryReader r)
        {
            byte[] b = r.ReadBytes(4);
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        private static ulong BE64(BinaryReader r)
        {
            return (ulong)BE32(r) << 32 | BE32(r);
        }

        // QuickTime / ISO boxes: moov > mvhd, moov > trak > tkhd.
        private void ReadBoxes(BinaryReader r, long start, long end)
        {
            long pos = start;
            while (pos + 8 <= end)
            {
                r.BaseStream.Position = pos;
                long size = BE32(r);
                string type = Tag(r.ReadBytes(4));
                long body = pos + 8;
                if (size == 1)
                {
                    size = (long)BE64(r);
                    body += 8;
                }
                else if (size == 0)
                {
                    size = end - pos;
                }
                if (size < 8)
                {
                    break;
                }
                r.BaseStream.Position = body;
                if (type == "moov" || type == "trak")
                {
                    ReadBoxes(r, body, pos + size);
                }
                else if (type == "mvhd")
                {
                    int version = r.ReadByte();
                    r.ReadBytes(3);
                    ulong timescale, duration;
                    if (version == 1)
                    {
                        r.ReadBytes(16);
                        timescale = BE32(r);
                        duration = BE64(r);
                    }
                    else
                    {
                        r.ReadBytes(8);
                        timescale = BE32(r);
                        duration = BE32(r);
                    }
                    if (timescale != 0)
                    {
                        m_duration = (ulong)((decimal)duration * 10000000 / timescale);
                    }
                }
                else if (type == "tkhd")
                {
                    int version = r.ReadByte();
                    r.ReadBytes(3);
                    r.ReadBytes(version == 1 ? 32 : 20);   // times, track ID, reserved, duration
                    r.ReadBytes(12);                        // reserved, layer, alternate group
                    uint volume = (uint)(r.ReadByte() << 8 | r.ReadByte());
                    r.ReadBytes(2 + 36);                    // reserved, matrix
                    uint width = BE32(r) >> 16;
                    uint height = BE32(r) >> 16;
                    if (volume != 0)
                    {
                        m_hasAudio = true;
                    }
                    if (m_width == 0 && width != 0 && height != 0)
                    {
                        m_width = width;
                        m_height = height;
                    }
                }
                pos += size;
            }
        }

        // RIFF chunks: AVI hdrl > avih, strl > strh; WAV fmt and data.
        private void ReadRiff(BinaryReader r, long start, long end, bool isAvi)
        {
            long pos = start;
            uint bytesPerSec = 0;
            while (pos + 8 <= end)
            {
                r.BaseStream.Position = pos;
                string id = Tag(r.ReadBytes(4));
                long size = r.ReadUInt32();
                long body = pos + 8;
                if (id == "LIST")
                {
                    string list = Tag(r.ReadBytes(4));
                    if (list == "hdrl" || list == "strl")
                    {
                        ReadRiff(r, body + 4, Math.Min(end, body + size), isAvi);
                    }
                }
                else if (id == "avih")
                {
                    uint usPerFrame = r.ReadUInt32();
                    r.ReadBytes(12);
                    uint frames = r.ReadUInt32();
                    r.ReadBytes(12);
                    m_width = r.ReadUInt32();
                    m_height = r.ReadUInt32();
                    m_duration = (ulong)usPerFrame * frames * 10;
                }
                else if (id == "strh")
                {
                    if (Tag(r.ReadBytes(4)) == "auds")
                    {
                        m_hasAudio = true;
                    }
                }
                else if (id == "fmt " && !isAvi)
                {
                    r.ReadBytes(8);
                    bytesPerSec = r.ReadUInt32();
                    m_hasAudio = true;
                }
                else if (id == "data" && !isAvi && bytesPerSec != 0)
                {
                    m_duration = (ulong)size * 10000000 / bytesPerSec;
                }
                pos = body + size + (size & 1);
            }
        }

        public ulong get_Duration() { return m_duration; }
        public void get_VideoOriginalSize(out uint plWidth, out uint plHeight) { plWidth = m_width; plHeight = m_height; }
        public uint get_VideoBitCountPerPixel() { return m_width != 0 ? 24u : 0u; }
        public double get_VideoFrameRate() { return 0.0; }
        public string get_VideoTypeGUID() { return string.Empty; }
        public string get_VideoCodecGUID() { return string.Empty; }
        public string get_VideoCodecName() { return string.Empty; }
        public uint get_AudioSamplesPerSec() { return 0; }
        public uint get_AudioChannels() { return 0; }
        public uint get_AudioBitRate() { return 0; }
        public string get_AudioTypeGUID() { return string.Empty; }
        public string get_AudioCodecGUID() { return string.Empty; }
        public string get_AudioCodecName() { return string.Empty; }
        public bool isVideoInfoAvailable() { return m_width != 0 && m_height != 0; }
        public bool isAudioInfoAvailable() { return m_hasAudio; }
        public string get_VideoRendererGUID() { return string.Empty; }
        public string get_VideoRendererName() { return string.Empty; }
        public bool isSelnevelCameraMov() { return false; }
        public uint get_VideoSignalRange() { return 0; }
        public void get_CaptureRateScale(out uint pulRate, out uint pulScale) { pulRate = 1; pulScale = 1; }
        public void get_PlayRateScale(out uint pulRate, out uint pulScale) { pulRate = 1; pulScale = 1; }
        public bool isHighSpeedMovie() { return false; }
    }
}

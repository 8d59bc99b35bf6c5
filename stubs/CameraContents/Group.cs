/*
 * Stand-in for the camera-contents library's group (one shot on the card: main file with its RAW
 * twin, sound memo or movie THM) and group array. Everything is read from the card's files: date
 * from EXIF else the file time, sizes, thumbnail (THM, EXIF thumbnail or a reduced JPEG),
 * display image, EXIF list, movie header; rotation is kept in the card's MISC\ROTATE.TXT, protect
 * is the read-only attribute, and "transferred" is the user's transfer history.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DeviceAbsorptionLayer;

namespace C3SUtilNameSpace
{
    internal class GroupArray : IC3SUtilGroupArray
    {
        private readonly List<IC3SUtilGroup> m_list;
        public GroupArray() { m_list = new List<IC3SUtilGroup>(); }
        public GroupArray(IEnumerable<IC3SUtilGroup> groups) { m_list = new List<IC3SUtilGroup>(groups); }
        internal List<IC3SUtilGroup> List { get { return m_list; } }
        public int Count { get { return m_list.Count; } }
        public IC3SUtilGroup this[int index] { get { return m_list[index]; } }
        public void Add(IC3SUtilGroup itfGroup) { m_list.Add(itfGroup); }
        public void AddArray(IC3SUtilGroupArray itfGroupArray) { for (int i = 0; i < itfGroupArray.Count; i++) m_list.Add(itfGroupArray[i]); }
        public void Clear() { m_list.Clear(); }
        public IC3SUtilGroupArray Copy() { return new GroupArray(m_list); }
        public void RemoveAt(int index) { m_list.RemoveAt(index); }
    }

    internal class CardGroup : IC3SUtilGroup, IC3SItem
    {
        private const int ThumbMax = 160, ThumbMaxHeight = 120, DispMax = 1600;
        private const string RotateFile = "ROTATE.TXT";
        private readonly string m_card;
        private readonly List<string> m_files;
        private bool m_isTrans;
        private Exif m_exif;
        private MovieHeader m_movie;
        private byte[] m_thumb;
        private Size m_thumbSize, m_imageSize;
        private DateTime? m_date;

        public CardGroup(string card, List<string> files)
        {
            m_card = card;
            m_files = files;
        }

        internal CameraContents Contents;
        internal string MainPath { get { return m_files[0]; } }
        internal void SetTransFromHistory(bool isTrans) { m_isTrans = isTrans; }
        private string RelativePath { get { return MainPath.Substring(m_card.Length + 1); } }
        private bool IsMovie { get { return MainObjectFormatCode == PTPObjectFormat.PTP_OFC_MOV || MainObjectFormatCode == PTPObjectFormat.PTP_OFC_AVI; } }
        private bool IsImage { get { return MainObjectFormatCode == PTPObjectFormat.PTP_OFC_JPEG || MainObjectFormatCode == PTPObjectFormat.PTP_OFC_RAW; } }
        internal string Folder { get { return Path.GetFileName(Path.GetDirectoryName(MainPath)); } }

        private string FileOf(PTPObjectFormat format) { return m_files.FirstOrDefault(f => Card.FormatOf(f) == format); }
        private static ulong Length(string path) { return path == null ? 0 : (ulong)new FileInfo(path).Length; }

        public PTPObjectFormat MainObjectFormatCode { get { return Card.FormatOf(MainPath); } }

        public c3sError GetObjectFormatCodeList(out PTPObjectFormat[] formats)
        {
            formats = m_files.Select(f => Card.FormatOf(f)).ToArray();
            return new c3sError();
        }

        public string MainName { get { return Path.GetFileName(MainPath); } }

        /// <summary>Folder number and file number, e.g. 100-0012.</summary>
        public string ImageNumber
        {
            get
            {
                string folder = new string(Folder.TakeWhile(char.IsDigit).ToArray());
                string name = Path.GetFileNameWithoutExtension(MainPath);
                string number = name.Length >= 4 ? name.Substring(name.Length - 4) : name;
                return folder.Length == 0 ? number : folder + "-" + number;
            }
        }

        /// <summary>The EXIF date of the picture, else the file's time.</summary>
        public DateTime MainCaptureDate
        {
            get
            {
                if (m_date != null) return m_date.Value;
                DateTime date;
                if (!IsImage || !Exif.TryDate(Exif.Read(MainPath).Text(Exif.DateTimeOriginal), out date)) date = File.GetLastWriteTime(MainPath);
                m_date = date;
                return date;
            }
        }

        public ulong MainSize { get { return Length(MainPath); } }
        public ulong SoundMemoSize { get { return MainObjectFormatCode == PTPObjectFormat.PTP_OFC_WAV ? 0 : Length(FileOf(PTPObjectFormat.PTP_OFC_WAV)); } }
        public ulong TotalSize { get { return (ulong)m_files.Sum(f => (long)Length(f)); } }

        public int ThumbWidth { get { LoadThumb(); return m_thumbSize.Width; } }
        public int ThumbHeight { get { LoadThumb(); return m_thumbSize.Height; } }
        public int MainImgWidth { get { LoadSize(); return m_imageSize.Width; } }
        public int MainImgHeight { get { LoadSize(); return m_imageSize.Height; } }
        public int MainDispImgWidth { get { return Fit(MainImgWidth, MainImgHeight, DispMax, DispMax).Width; } }
        public int MainDispImgHeight { get { return Fit(MainImgWidth, MainImgHeight, DispMax, DispMax).Height; } }
        public bool IsThumbWide { get { return false; } }
        public Rectangle ThumbViewArea { get { return new Rectangle(0, 0, ThumbWidth, ThumbHeight); } }

        private static Size Fit(int w, int h, int maxW, int maxH)
        {
            if (w <= 0 || h <= 0) return new Size(w, h);
            double scale = Math.Min(1.0, Math.Min((double)maxW / w, (double)maxH / h));
            return new Size(Math.Max(1, (int)Math.Round(w * scale)), Math.Max(1, (int)Math.Round(h * scale)));
        }

        private void LoadSize()
        {
            if (!m_imageSize.IsEmpty) return;
            if (IsMovie) m_imageSize = Movie.Size;
            else if (MainObjectFormatCode == PTPObjectFormat.PTP_OFC_JPEG) m_imageSize = Jpeg.Size(MainPath);
            else if (MainObjectFormatCode == PTPObjectFormat.PTP_OFC_RAW)
            {
                Exif exif = Exif.Read(MainPath);
                m_imageSize = new Size((int)exif.Number(Exif.PixelXDimension), (int)exif.Number(Exif.PixelYDimension));
            }
        }

        /// <summary>The THM of a movie, the EXIF thumbnail, or the main JPEG reduced to 160x120.</summary>
        private void LoadThumb()
        {
            if (m_thumb != null) return;
            byte[] data = null;
            string thm = FileOf(PTPObjectFormat.PTP_OFC_THM);
            if (thm != null) data = File.ReadAllBytes(thm);
            else if (IsImage) data = Exif.Read(MainPath).Thumbnail;
            if (data == null && MainObjectFormatCode == PTPObjectFormat.PTP_OFC_JPEG) data = Jpeg.Reduce(MainPath, ThumbMax, ThumbMaxHeight);
            if (data == null) return;
            m_thumbSize = Jpeg.Size(data);
            m_thumb = data;
        }

        public c3sError GetThumbDataEx(out MemoryStream thumbStream)
        {
            thumbStream = null;
            try { LoadThumb(); }
            catch (Exception) { }
            if (m_thumb == null) return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            thumbStream = new MemoryStream(m_thumb, false);
            return new c3sError();
        }

        /// <summary>The main JPEG, reduced to 1600 pixels when it is larger.</summary>
        public c3sError GetDispData(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent, out MemoryStream dispStream)
        {
            dispStream = null;
            if (MainObjectFormatCode != PTPObjectFormat.PTP_OFC_JPEG) return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            if (cancelEvent != null && cancelEvent.WaitOne(0)) return new c3sError(c3sErrorID.CS_ERR_OPERATION_CANCELED);
            byte[] data = MainImgWidth > DispMax || MainImgHeight > DispMax ? Jpeg.Reduce(MainPath, DispMax, DispMax) : File.ReadAllBytes(MainPath);
            if (data == null) return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED);
            dispStream = new MemoryStream(data, false);
            if (progressCB != null)
            {
                caProgress progress = new caProgress { lMessage = caProgressMsg.STREAM_WRITE_END, lOffset = (uint)data.Length };
                progressCB(this, ref progress, refer);
            }
            return new c3sError();
        }

        public caRotationAngle RotationAngle
        {
            get
            {
                string value;
                caRotationAngle angle;
                return Card.ReadState(m_card, RotateFile).TryGetValue(RelativePath, out value) && Enum.TryParse(value, out angle)
                    ? angle : caRotationAngle.ANGLE_CANCEL;
            }
        }

        public c3sError ReplaceRotationAngle(caRotationAngle angle)
        {
            if (IsReadOnly) return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED);
            try
            {
                Dictionary<string, string> state = Card.ReadState(m_card, RotateFile);
                if (angle == caRotationAngle.ANGLE_CANCEL) state.Remove(RelativePath); else state[RelativePath] = angle.ToString();
                Card.WriteState(m_card, RotateFile, state);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        public bool IsReadOnly { get { return (File.GetAttributes(MainPath) & FileAttributes.ReadOnly) != 0; } }

        public c3sError SetReadOnly(bool isReadOnly)
        {
            try
            {
                foreach (string f in m_files)
                {
                    FileAttributes a = File.GetAttributes(f);
                    File.SetAttributes(f, isReadOnly ? a | FileAttributes.ReadOnly : a & ~FileAttributes.ReadOnly);
                }
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>Deletes the shot's files; a protected shot is refused.</summary>
        public c3sError DeleteBodyData()
        {
            if (IsReadOnly) return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED);
            try
            {
                foreach (string f in m_files) File.Delete(f);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        public c3sError GetExifDataEx()
        {
            try
            {
                if (IsImage) m_exif = Exif.Read(MainPath);
                if (IsMovie) m_movie = MovieHeader.Read(MainPath);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        public c3sError GetExifInfoList(out List<string> titles, out List<string> values)
        {
            titles = new List<string> { "File name", "Date", "File size" };
            values = new List<string> { MainName, MainCaptureDate.ToString("yyyy/MM/dd HH:mm:ss"), TotalSize + " bytes" };
            if (MainImgWidth > 0)
            {
                titles.Add("Image size");
                values.Add(MainImgWidth + "x" + MainImgHeight);
            }
            if (IsMovie)
            {
                titles.Add("Play time");
                values.Add(TimeSpan.FromSeconds(Math.Round(PlayTime)).ToString());
            }
            if (IsImage)
            {
                Exif exif = m_exif ?? Exif.Read(MainPath);
                exif.AddInfo(titles, values);
            }
            return new c3sError();
        }

        private MovieHeader Movie { get { return m_movie ?? (m_movie = IsMovie ? MovieHeader.Read(MainPath) : new MovieHeader()); } }
        public uint Rate { get { return Movie.Rate; } }
        public uint CaptureRate32 { get { return Movie.Rate; } }
        public uint Scale { get { return Movie.Scale; } }
        public uint CaptureScale32 { get { return Movie.Scale; } }

        public double PlayTime
        {
            get
            {
                if (IsMovie) return Movie.Seconds;
                string wav = FileOf(PTPObjectFormat.PTP_OFC_WAV);
                return wav == null ? 0 : MovieHeader.WavSeconds(wav);
            }
        }

        public c3sError GetMovieType(out List<c3sutilMovieType> movieTypes)
        {
            movieTypes = new List<c3sutilMovieType>();
            if (!IsMovie) return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            movieTypes.Add(c3sutilMovieType.DC_Movie);
            return new c3sError();
        }

        public c3sError GetFileCategory(out c3sutilFileCategory category)
        {
            category = c3sutilFileCategory.DC;
            return new c3sError();
        }

        public c3sError GetEditType(out c3sutilEditType editType)
        {
            editType = c3sutilEditType.INVALID_EDIT;
            return new c3sError();
        }

        public bool IsTrans
        {
            get { return m_isTrans; }
            set
            {
                m_isTrans = value;
                Card.SetHistory(MainPath, value);
            }
        }

        /// <summary>Stitch-assist shots are named STx_nnnn.</summary>
        public bool IsStitchName { get { return MainName.StartsWith("ST", StringComparison.OrdinalIgnoreCase) && MainName.Length > 3 && MainName[3] == '_'; } }

        public object AssistantData { get; set; }

        /// <summary>Copies the file of that format into the cache folder and returns it open.</summary>
        public c3sError GetBodyDataByObjectFormatCode(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                                      c3sStreamType streamType, out Stream bodyStream, PTPObjectFormat format)
        {
            bodyStream = null;
            string src = FileOf(format);
            if (src == null || Contents == null || Contents.CachePath == null) return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            string dst = Path.Combine(Contents.CachePath, Path.GetFileName(src));
            c3sError err = Card.CheckFreeSpace(Contents.CachePath, Length(src));
            if (err.IsError) return new c3sError(c3sErrorID.CS_ERR_APP_MDP_NO_SUFFICIENT_DISK_SPACE) { ComponentID = c3sErrorComponentID.CS_ERR_COM_MDP };
            err = Card.Copy(src, dst, chunkSize, progressCB, refer, cancelEvent, caProgressMsg.STREAM_WRITE_END, this);
            if (err.IsError) return err;
            bodyStream = new FileStream(dst, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return err;
        }

        /// <summary>Copies the shot into the destination's subfolder of the naming rule.</summary>
        public c3sError AutoTransferBodyData4Cacheless(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                                       out List<string> destPaths)
        {
            destPaths = null;
            string root = Contents == null ? null : Contents.TransPath;
            if (root == null) return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED);
            return CopyTo(Path.Combine(root, CommonServiceFramework.NamingService.GetSubFolderName(DateTime.Now)),
                          chunkSize, progressCB, refer, cancelEvent, out destPaths);
        }

        public c3sError AutoTransferBodyData4Free(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                                  string folder, out List<string> destPaths)
        {
            return CopyTo(folder, chunkSize, progressCB, refer, cancelEvent, out destPaths);
        }

        private c3sError CopyTo(string folder, uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                out List<string> destPaths)
        {
            destPaths = new List<string>();
            try { Directory.CreateDirectory(folder); }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            c3sError err = Card.CheckFreeSpace(folder, TotalSize);
            if (err.IsError) return err;
            foreach (string src in m_files)
            {
                string dst = Card.FreeName(Path.Combine(folder, Path.GetFileName(src)));
                err = Card.Copy(src, dst, chunkSize, progressCB, refer, cancelEvent, caProgressMsg.STREAM_WRITE_END, this);
                if (err.IsError)
                {
                    foreach (string done in destPaths) File.Delete(done);
                    destPaths = null;
                    return err;
                }
                destPaths.Add(dst);
            }
            return err;
        }
    }

    /// <summary>JPEG size from the frame header, and reduced copies through System.Drawing.</summary>
    internal static class Jpeg
    {
        public static Size Size(string path)
        {
            using (FileStream fs = File.OpenRead(path)) return Size(fs);
        }

        public static Size Size(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data)) return Size(ms);
        }

        private static Size Size(Stream s)
        {
            BinaryReader r = new BinaryReader(s);
            if (r.ReadByte() != 0xFF || r.ReadByte() != 0xD8) return System.Drawing.Size.Empty;
            while (s.Position < s.Length)
            {
                if (r.ReadByte() != 0xFF) continue;
                byte marker = r.ReadByte();
                while (marker == 0xFF) marker = r.ReadByte();
                if (marker == 0xD9 || marker == 0xDA) break;
                int len = (r.ReadByte() << 8) | r.ReadByte();
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    r.ReadByte();
                    int h = (r.ReadByte() << 8) | r.ReadByte();
                    int w = (r.ReadByte() << 8) | r.ReadByte();
                    return new Size(w, h);
                }
                s.Seek(len - 2, SeekOrigin.Current);
            }
            return System.Drawing.Size.Empty;
        }

        /// <summary>The image scaled to fit maxW x maxH, as JPEG bytes; null when it cannot be decoded.</summary>
        public static byte[] Reduce(string path, int maxW, int maxH)
        {
            try
            {
                using (Image src = Image.FromFile(path))
                {
                    double scale = Math.Min(1.0, Math.Min((double)maxW / src.Width, (double)maxH / src.Height));
                    int w = Math.Max(1, (int)(src.Width * scale)), h = Math.Max(1, (int)(src.Height * scale));
                    using (Bitmap bmp = new Bitmap(w, h))
                    using (Graphics g = Graphics.FromImage(bmp))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(src, 0, 0, w, h);
                        bmp.Save(ms, ImageFormat.Jpeg);
                        return ms.ToArray();
                    }
                }
            }
            catch (Exception) { return null; }
        }
    }
}

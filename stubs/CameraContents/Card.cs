/*
 * Stand-in for the camera (a device) and the library's camera-contents object: the camera is a
 * folder on this machine standing for its card, named by the environment variable
 * CA301_CARD_FOLDER (DCIM-style subfolders of JPG, CR2/CRW, MOV/AVI with THM, WAV files). When the
 * variable is unset or the folder is missing no camera is connected. The card's MISC subfolder
 * holds what a camera keeps for itself (CAMERA.TXT: Model, Firmware, Generation, Owner lines;
 * ROTATE.TXT: rotations); the transfer history lives in the user's local application data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceAbsorptionLayer;

namespace C3SUtilNameSpace
{
    internal static class Card
    {
        public const string FolderVariable = "CA301_CARD_FOLDER";
        public const string StateFolderName = "MISC";
        public const string MyCameraFolderName = "MYCAMERA";
        public static readonly string LocalDataFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CameraContents");
        private static readonly string s_historyFile = Path.Combine(LocalDataFolder, "TransHistory.txt");
        private static readonly object s_historyLock = new object();

        public static C3SUtilLibElementCBR ElementCallBack;

        /// <summary>The card folder, or null when no camera is connected.</summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return null;
                return Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        public static PTPObjectFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToUpperInvariant())
            {
                case ".JPG": case ".JPEG": return PTPObjectFormat.PTP_OFC_JPEG;
                case ".CR2": case ".CRW": return PTPObjectFormat.PTP_OFC_RAW;
                case ".MOV": return PTPObjectFormat.PTP_OFC_MOV;
                case ".AVI": return PTPObjectFormat.PTP_OFC_AVI;
                case ".WAV": return PTPObjectFormat.PTP_OFC_WAV;
                case ".MP3": return PTPObjectFormat.PTP_OFC_MP3;
                case ".THM": return PTPObjectFormat.PTP_OFC_THM;
                default: return PTPObjectFormat.PTP_OFC_UNKNOWN;
            }
        }

        /// <summary>Rank of a format as a shot's main file: image, movie, raw, sound.</summary>
        private static int MainRank(PTPObjectFormat f)
        {
            switch (f)
            {
                case PTPObjectFormat.PTP_OFC_JPEG: return 0;
                case PTPObjectFormat.PTP_OFC_MOV: case PTPObjectFormat.PTP_OFC_AVI: return 1;
                case PTPObjectFormat.PTP_OFC_RAW: return 2;
                case PTPObjectFormat.PTP_OFC_WAV: case PTPObjectFormat.PTP_OFC_MP3: return 3;
                default: return 9;
            }
        }

        /// <summary>Media files of the card, without the camera's own folders.</summary>
        public static IEnumerable<string> Files(string folder)
        {
            foreach (string dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                string name = Path.GetFileName(dir).ToUpperInvariant();
                if (name == StateFolderName || name == MyCameraFolderName) continue;
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) yield return f;
            }
            foreach (string f in Directory.GetFiles(folder)) yield return f;
        }

        /// <summary>The card's files grouped per shot: same folder and base name, main file first.</summary>
        public static List<CardGroup> Scan(string folder)
        {
            HashSet<string> history = LoadHistory();
            List<CardGroup> groups = new List<CardGroup>();
            var byShot = Files(folder).Where(f => FormatOf(f) != PTPObjectFormat.PTP_OFC_UNKNOWN)
                                      .GroupBy(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)).ToUpperInvariant());
            foreach (var shot in byShot.OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                List<string> files = shot.OrderBy(f => MainRank(FormatOf(f))).ToList();
                if (MainRank(FormatOf(files[0])) == 9) continue; // a THM alone
                CardGroup group = new CardGroup(folder, files);
                group.SetTransFromHistory(history.Contains(HistoryKey(files[0])));
                groups.Add(group);
            }
            return groups;
        }

        public static string HistoryKey(string path)
        {
            FileInfo fi = new FileInfo(path);
            return fi.FullName + "|" + fi.Length + "|" + fi.LastWriteTimeUtc.Ticks;
        }

        public static HashSet<string> LoadHistory()
        {
            lock (s_historyLock)
            {
                return File.Exists(s_historyFile)
                    ? new HashSet<string>(File.ReadAllLines(s_historyFile))
                    : new HashSet<string>();
            }
        }

        public static void SetHistory(string path, bool isTrans)
        {
            lock (s_historyLock)
            {
                HashSet<string> history = LoadHistory();
                bool changed = isTrans ? history.Add(HistoryKey(path)) : history.Remove(HistoryKey(path));
                if (!changed) return;
                Directory.CreateDirectory(LocalDataFolder);
                File.WriteAllLines(s_historyFile, history.ToArray());
            }
        }

        /// <summary>Key=value lines of a file in the card's MISC folder.</summary>
        public static Dictionary<string, string> ReadState(string folder, string file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string path = Path.Combine(Path.Combine(folder, StateFolderName), file);
            if (!File.Exists(path)) return values;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        public static void WriteState(string folder, string file, Dictionary<string, string> values)
        {
            string dir = Path.Combine(folder, StateFolderName);
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, file), values.Select(kv => kv.Key + "=" + kv.Value).ToArray());
        }

        public static c3sError CheckFreeSpace(string folder, ulong size)
        {
            try
            {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
                if ((ulong)drive.AvailableFreeSpace < size) return new c3sError(c3sErrorID.CS_ERR_NO_SUFFICIENT_DISK_SPACE);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>
        /// Copies src to dst in chunks, reporting each chunk to the callback (msg STREAM_WRITE_END
        /// with lOffset = bytes written, or STREAM_READ_END with lLength = bytes read) and stopping
        /// with CS_ERR_OPERATION_CANCELED (and no partial file) once cancel is set.
        /// </summary>
        public static c3sError Copy(string src, string dst, uint chunk, c3sDataProgressCBR cb, object refer,
                                    ManualResetEvent cancel, caProgressMsg msg, IC3SItem item)
        {
            byte[] buf = new byte[chunk == 0 ? 524288 : chunk];
            bool isCanceled = false;
            try
            {
                using (FileStream input = new FileStream(src, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream output = new FileStream(dst, FileMode.Create, FileAccess.Write))
                {
                    int n;
                    while ((n = input.Read(buf, 0, buf.Length)) > 0)
                    {
                        if (cancel != null && cancel.WaitOne(0)) { isCanceled = true; break; }
                        output.Write(buf, 0, n);
                        if (cb == null) continue;
                        caProgress progress = new caProgress { lMessage = msg };
                        if (msg == caProgressMsg.STREAM_WRITE_END) progress.lOffset = (uint)n; else progress.lLength = (uint)n;
                        cb(item, ref progress, refer);
                    }
                }
                if (isCanceled)
                {
                    File.Delete(dst);
                    return new c3sError(c3sErrorID.CS_ERR_OPERATION_CANCELED);
                }
                File.SetLastWriteTime(dst, File.GetLastWriteTime(src));
            }
            catch (IOException)
            {
                try { File.Delete(dst); } catch (Exception) { }
                c3sError full = CheckFreeSpace(Path.GetDirectoryName(dst), (ulong)new FileInfo(src).Length);
                return full.IsError ? full : new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>dst, or dst with _1, _2 ... before the extension when that name is taken.</summary>
        public static string FreeName(string dst)
        {
            string result = dst;
            for (int i = 1; File.Exists(result); i++)
            {
                result = Path.Combine(Path.GetDirectoryName(dst),
                                      Path.GetFileNameWithoutExtension(dst) + "_" + i + Path.GetExtension(dst));
            }
            return result;
        }
    }

    /// <summary>The camera-contents object: the one camera element and its card's shots.</summary>
    internal class CameraContents : IC3SUtilCameraContentsLib
    {
        private CameraElement m_active;
        private string m_cachePath;
        private string m_cachelessPath;
        private List<CardGroup> m_groups;
        private Timer m_watch;

        public IC3SUtilLibElement ActiveCameraElement { get { return m_active; } }
        internal string CachePath { get { return m_cachePath; } }

        /// <summary>Where camera-to-PC transfers go: the cacheless path, else the saved destination.</summary>
        internal string TransPath
        {
            get
            {
                if (m_cachelessPath != null) return m_cachelessPath;
                string path = null;
                C3SUtil.GetRecTransMainPath(ref path);
                return path;
            }
        }

        public c3sError GetCameraLibElementArray(ref IC3SUtilLibElementArray itfArray)
        {
            string folder = Card.Folder;
            List<IC3SUtilLibElement> elements = new List<IC3SUtilLibElement>();
            if (folder != null) elements.Add(m_active != null && m_active.Folder == folder ? m_active : new CameraElement(this, folder));
            itfArray = new ElementArray(elements);
            return new c3sError();
        }

        public c3sError AddCamera(IC3SUtilLibElement itfElement, string cachePath, bool isDirectOperation)
        {
            CameraElement element = itfElement as CameraElement;
            if (element == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            try { Directory.CreateDirectory(cachePath); }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            m_cachePath = cachePath;
            m_active = element;
            // The camera is gone when its folder is: the element callback hears it once.
            if (m_watch != null) m_watch.Dispose();
            Timer watch = null;
            watch = new Timer(_ =>
            {
                if (Directory.Exists(element.Folder)) return;
                watch.Dispose();
                C3SUtilLibElementCBR cb = Card.ElementCallBack;
                if (cb != null) cb(element, c3sAppearStatus.Disappear);
            }, null, Timeout.Infinite, Timeout.Infinite);
            m_watch = watch;
            watch.Change(1000, 1000);
            return new c3sError();
        }

        public void BreakAll()
        {
            if (m_watch != null) m_watch.Dispose();
            m_watch = null;
            m_active = null;
            m_groups = null;
        }

        public c3sError CheckFreeSpace4CachelessTransDrive(ulong size, ulong margin)
        {
            string path = TransPath;
            if (path == null) return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED);
            return Card.CheckFreeSpace(path, size + margin);
        }

        public void DestroyIC3SUtilDirectOperation(ref IC3SUtilDirectOperation itfDO) { itfDO = null; }

        /// <summary>A fresh array of the card's shots as they are now.</summary>
        public c3sError GetGroupList(out IC3SUtilGroupArray itfGroupArray)
        {
            itfGroupArray = null;
            c3sError err = Wait4GroupList();
            if (err.IsError) return err;
            itfGroupArray = new GroupArray(m_groups.Cast<IC3SUtilGroup>());
            return err;
        }

        public c3sError SetCachelessTransPath(string path)
        {
            m_cachelessPath = path;
            return new c3sError();
        }

        public c3sError Wait4GroupList()
        {
            if (m_active == null || !Directory.Exists(m_active.Folder)) return new c3sError(c3sErrorID.CS_ERR_DEVICE_NOT_FOUND);
            // Shots already handed out stay the same objects; shots gone from the card lose the card.
            Dictionary<string, CardGroup> held = (m_groups ?? new List<CardGroup>()).ToDictionary(g => g.MainPath);
            foreach (CardGroup g in held.Values) g.Contents = null;
            m_groups = Card.Scan(m_active.Folder).Select(g => held.TryGetValue(g.MainPath, out CardGroup h) ? h : g).ToList();
            foreach (CardGroup g in m_groups) g.Contents = this;
            return new c3sError();
        }

        /// <summary>Marks the shots the transfer history knows as transferred.</summary>
        public c3sError Wait4Matching()
        {
            if (m_groups == null) return new c3sError(c3sErrorID.CS_ERR_DEVICE_NOT_FOUND);
            HashSet<string> history = Card.LoadHistory();
            foreach (CardGroup g in m_groups) g.SetTransFromHistory(history.Contains(Card.HistoryKey(g.MainPath)));
            return new c3sError();
        }

        /// <summary>Reads every shot's header data (date, sizes) ahead of the views.</summary>
        public c3sError Wait4FragmentArray()
        {
            if (m_groups == null) return new c3sError(c3sErrorID.CS_ERR_DEVICE_NOT_FOUND);
            foreach (CardGroup g in m_groups) g.GetExifDataEx();
            return new c3sError();
        }

        public c3sError GetIC3SUtilMyCamera(ref IC3SUtilMyCamera itfMyCamera)
        {
            if (m_active == null) return new c3sError(c3sErrorID.CS_ERR_DEVICE_NOT_FOUND);
            itfMyCamera = new MyCamera(Path.Combine(m_active.Folder, Card.MyCameraFolderName), m_cachePath);
            return new c3sError();
        }

        public c3sError DestroyIC3SUtilMyCamera(ref IC3SUtilMyCamera itfMyCamera)
        {
            itfMyCamera = null;
            return new c3sError();
        }
    }

    internal class ElementArray : IC3SUtilLibElementArray
    {
        private readonly List<IC3SUtilLibElement> m_list;
        public ElementArray(List<IC3SUtilLibElement> list) { m_list = list; }
        public int Count { get { return m_list.Count; } }
        public IC3SUtilLibElement this[int index] { get { return m_list[index]; } }
    }

    /// <summary>The camera: identity from MISC\CAMERA.TXT or the first picture's EXIF, card from the drive.</summary>
    internal class CameraElement : IC3SUtilLibElement, IC3SItem
    {
        private const string StateFile = "CAMERA.TXT";
        private readonly CameraContents m_contents;
        public readonly string Folder;

        public CameraElement(CameraContents contents, string folder)
        {
            m_contents = contents;
            Folder = folder;
        }

        private string State(string key, Func<Exif, string> fromExif, string fallback)
        {
            string value;
            if (Card.ReadState(Folder, StateFile).TryGetValue(key, out value)) return value;
            string firstJpeg = Card.Files(Folder).FirstOrDefault(f => Card.FormatOf(f) == PTPObjectFormat.PTP_OFC_JPEG);
            value = firstJpeg == null ? null : fromExif(Exif.Read(firstJpeg));
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public string ModelName { get { return State("Model", e => e.Text(Exif.Model), Path.GetFileName(Folder)); } }
        public string FirmwareVersion { get { return State("Firmware", e => e.Text(Exif.Software), string.Empty); } }
        public string InternalName { get { return Path.GetFileName(Folder); } }
        public caGenerationCamera GenerationType { get { return caGenerationCamera.DigitalCamera; } }

        /// <summary>Generation from CAMERA.TXT, else 7 (a camera of the newest transfer mode).</summary>
        public byte GenerationNo
        {
            get
            {
                byte no;
                return byte.TryParse(State("Generation", e => null, "7"), out no) ? no : (byte)7;
            }
        }

        public c3sError GetOwnerName(ref string ownerName)
        {
            ownerName = State("Owner", e => e.Text(Exif.Artist), string.Empty);
            return new c3sError();
        }

        public c3sError SetOwnerName(string ownerName)
        {
            Dictionary<string, string> state = Card.ReadState(Folder, StateFile);
            state["Owner"] = ownerName;
            try { Card.WriteState(Folder, StateFile, state); }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        // A folder has no battery: it runs on the machine's power.
        public caBatteryKind Batterykind { get { return caBatteryKind.AC; } }
        public caBatteryLevel BatteryLevel { get { return caBatteryLevel.Full; } }

        public c3sError IsSupportUploadMov() { return new c3sError(); }
        public c3sError IsSupportUploadMov2() { return new c3sError(); }
        public c3sError IsSupportReplaceTag() { return new c3sError(); }
        public c3sError IsSupportReplaceRotationAngle() { return new c3sError(); }
        public c3sError IsSupportMyCamera() { return new c3sError(); }
        public c3sError IsSupportDirectOperation() { return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED); }
        public bool IsSupportDelete { get { return true; } }
        public uint TransSize_Camera2Pc { get { return 524288; } }
        public uint TransSize_Pc2Camera { get { return 262144; } }
        public caCardType CardType { get { return caCardType.Sd; } }

        public c3sError GetMediaInfo(out IC3SUtilMediaInfo itfMediaInfo)
        {
            itfMediaInfo = null;
            if (!Directory.Exists(Folder)) return new c3sError(c3sErrorID.CS_ERR_DEVICE_NOT_FOUND);
            try { itfMediaInfo = new MediaInfo(Folder); }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>Error for a file the camera cannot take (only JPEG and MOV); same = a shot of the same size and time.</summary>
        public c3sError CheckSendBodyData(string path, out IC3SUtilGroup itfSameGroup)
        {
            itfSameGroup = null;
            PTPObjectFormat format = Card.FormatOf(path);
            if (!File.Exists(path) || (format != PTPObjectFormat.PTP_OFC_JPEG && format != PTPObjectFormat.PTP_OFC_MOV))
            {
                return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            }
            FileInfo src = new FileInfo(path);
            foreach (CardGroup g in Card.Scan(Folder))
            {
                FileInfo main = new FileInfo(g.MainPath);
                if (main.Length == src.Length && Math.Abs((main.LastWriteTimeUtc - src.LastWriteTimeUtc).TotalSeconds) < 2)
                {
                    itfSameGroup = g;
                    break;
                }
            }
            return new c3sError();
        }

        /// <summary>
        /// Copies a JPEG (or a MOV with its THM) into the card's last DCIM folder under the next
        /// file number, dated fileDate.
        /// </summary>
        public c3sError SendBodyData(string path, uint chunkSize, c3sDataProgressCBR progressCB, object refer,
                                     ManualResetEvent cancelEvent, DateTime fileDate, out IC3SUtilGroup itfNewGroup)
        {
            itfNewGroup = null;
            PTPObjectFormat format = Card.FormatOf(path);
            if (format != PTPObjectFormat.PTP_OFC_JPEG && format != PTPObjectFormat.PTP_OFC_MOV) return new c3sError(c3sErrorID.CS_ERR_NOT_SUPPORTED);
            MediaInfo media = new MediaInfo(Folder);
            if (media.AccessCapability != c3sMediaAccessCapability.W) return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED);

            string dcim = Path.Combine(Folder, "DCIM");
            string target = Directory.Exists(dcim)
                ? Directory.GetDirectories(dcim).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).LastOrDefault()
                : null;
            if (target == null) target = Path.Combine(dcim, "100CAMERA");
            Directory.CreateDirectory(target);
            int next = Card.Files(Folder).Select(f => FileNumber(f)).DefaultIfEmpty(0).Max() + 1;
            if (next > 9999) return new c3sError(c3sErrorID.CS_ERR_TRANSFER_COUNT_OVER);
            string baseName = (format == PTPObjectFormat.PTP_OFC_MOV ? "MVI_" : "IMG_") + next.ToString("0000");

            List<string> sources = new List<string> { path };
            string thm = Path.ChangeExtension(path, ".THM");
            if (format == PTPObjectFormat.PTP_OFC_MOV && File.Exists(thm)) sources.Add(thm);
            List<string> written = new List<string>();
            foreach (string src in sources)
            {
                string dst = Path.Combine(target, baseName + Path.GetExtension(src).ToUpperInvariant());
                c3sError err = Card.Copy(src, dst, chunkSize, progressCB, refer, cancelEvent, caProgressMsg.STREAM_READ_END, this);
                if (err.IsError)
                {
                    foreach (string w in written) File.Delete(w);
                    return err;
                }
                File.SetLastWriteTime(dst, fileDate);
                written.Add(dst);
            }
            itfNewGroup = new CardGroup(Folder, written) { Contents = m_contents };
            return new c3sError();
        }

        /// <summary>The number of a DCF name like IMG_0012.JPG (the last four digits), else 0.</summary>
        private static int FileNumber(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            int no;
            return name.Length >= 4 && int.TryParse(name.Substring(name.Length - 4), out no) ? no : 0;
        }
    }

    /// <summary>The card's drive: free space and capacity; read-only when the card folder is.</summary>
    internal class MediaInfo : IC3SUtilMediaInfo
    {
        public MediaInfo(string folder)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(folder));
            FreeSpace = drive.AvailableFreeSpace;
            MaxCapacity = drive.TotalSize;
            AccessCapability = (new DirectoryInfo(folder).Attributes & FileAttributes.ReadOnly) != 0
                ? c3sMediaAccessCapability.R : c3sMediaAccessCapability.W;
        }

        public double FreeSpace { get; private set; }
        public double MaxCapacity { get; private set; }
        public c3sMediaAccessCapability AccessCapability { get; private set; }
    }
}

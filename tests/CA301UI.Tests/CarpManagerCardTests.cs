/*
 * Runs CarpManager through the program's camera jobs against a card folder that is built in a
 * temporary directory and named by the CA301_CARD_FOLDER variable. The jobs are listing, transfer,
 * rotation, protection, deletion, sending from the PC, upload preparation, filtering, cancelling
 * and disconnection. The constructor writes eight files that make five shots over three capture
 * days. Connect brings the manager up in start order and lists the shots, and Dispose shuts it
 * down and deletes everything. Some tests call Uninitialize and then reconnect to see what
 * persists on the card or in the transfer history.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using C3SUtilNameSpace;
using Microsoft.Win32;
using MovieUploaderForYouTube.UserClass;
using Xunit;

namespace CA301UI.Tests
{
    /// <summary>
    /// The camera jobs as the program runs them through CarpManager, with the camera-contents
    /// stand-in over a card folder made here: IMG_0001.JPG with a RAW twin and a sound memo,
    /// IMG_0002.JPG, IMG_0003.JPG, MVI_0004.MOV with its THM and SND_0005.WAV.
    /// </summary>
    public class CarpManagerCardTests : IDisposable
    {
        /// <summary>
        /// One temporary root per test instance holds the card, destination, cache, send and upload
        /// folders, so Dispose removes them all with one delete.
        /// </summary>
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "ca301-card-" + Guid.NewGuid().ToString("N"));
        private readonly string m_card, m_dest;
        /// <summary>
        /// Set by Connect and shut down in Dispose; each reconnect replaces it.
        /// </summary>
        private CarpManager m_cm;

        public CarpManagerCardTests()
        {
            m_card = Path.Combine(m_root, "CARD");
            m_dest = Path.Combine(m_root, "PC");
            string dcim = Path.Combine(m_card, "DCIM", "100TEST");
            Directory.CreateDirectory(dcim);
            Directory.CreateDirectory(m_dest);
            // The listing test expects these last-write times to come back as capture dates.
            Jpeg(Path.Combine(dcim, "IMG_0001.JPG"), 640, 480, new DateTime(2020, 5, 1, 10, 0, 0));
            // The RAW and WAV files share IMG_0001's stem, so the listing is expected to group
            // them with its JPEG into one shot.
            File.WriteAllBytes(Path.Combine(dcim, "IMG_0001.CR2"), Encoding.ASCII.GetBytes("II*\0raw"));
            Wav(Path.Combine(dcim, "IMG_0001.WAV"));
            Jpeg(Path.Combine(dcim, "IMG_0002.JPG"), 320, 240, new DateTime(2020, 5, 1, 11, 0, 0));
            Jpeg(Path.Combine(dcim, "IMG_0003.JPG"), 320, 240, new DateTime(2020, 6, 2, 9, 0, 0));
            File.WriteAllBytes(Path.Combine(dcim, "MVI_0004.MOV"), Mov());
            Jpeg(Path.Combine(dcim, "MVI_0004.THM"), 160, 120, new DateTime(2020, 6, 2, 12, 0, 0));
            // Set after writing, because writing the movie leaves the current time on it.
            File.SetLastWriteTime(Path.Combine(dcim, "MVI_0004.MOV"), new DateTime(2020, 6, 2, 12, 0, 0));
            Wav(Path.Combine(dcim, "SND_0005.WAV"));
            // Wav stamps every file with the first day; this moves the memo to a third day of its
            // own.
            File.SetLastWriteTime(Path.Combine(dcim, "SND_0005.WAV"), new DateTime(2020, 6, 3, 8, 0, 0));
            // Points CarpManager at this folder; the disconnect test clears the variable to show
            // that no camera is found without it.
            Environment.SetEnvironmentVariable("CA301_CARD_FOLDER", m_card);
            // The settings are static, so each test starts from fresh defaults rather than from
            // whatever an earlier test changed.
            MainWindow_Controller.m_appSettings = new AppSettings();
        }

        public void Dispose()
        {
            // Null when a test never connected.
            if (m_cm != null) m_cm.Uninitialize();
            foreach (string f in Directory.Exists(m_root) ? Directory.GetFiles(m_root, "*", SearchOption.AllDirectories) : new string[0])
            {
                // Clears attributes such as read-only, which would make Directory.Delete fail.
                File.SetAttributes(f, FileAttributes.Normal);
            }
            if (Directory.Exists(m_root)) Directory.Delete(m_root, true);
        }

        private static void Jpeg(string path, int w, int h, DateTime date)
        {
            using (Bitmap bmp = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(path, ImageFormat.Jpeg);
            }
            File.SetLastWriteTime(path, date);
        }

        private static void Wav(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // A standard PCM header. The RIFF size 36 + 11025 counts everything after the size
                // field. The 16-byte fmt chunk gives format 1, one channel, 11025 samples a
                // second, 11025 bytes a second, 1-byte blocks and 8 bits a sample. The data chunk
                // holds 11025 zero bytes, one second of silence.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 11025); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(11025); w.Write(11025); w.Write((short)1); w.Write((short)8);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(11025); w.Write(new byte[11025]);
            }
            // Every sound file lands on the first day; callers move it afterwards where needed.
            File.SetLastWriteTime(path, new DateTime(2020, 5, 1, 10, 0, 0));
        }

        private static byte[] Be(params uint[] values)
        {
            // Each value becomes four big-endian bytes, the QuickTime layout; for example 1001
            // gives 00 00 03 E9.
            return values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();
        }

        private static byte[] Atom(string type, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(p => p).ToArray();
            // An atom's size counts its 4-byte size and 4-byte type as well as its body, hence the
            // + 8.
            return Be((uint)body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }

        /// <summary>A 3-second QuickTime movie header (320x240, 30000/1001 frames a second).</summary>
        private static byte[] Mov()
        {
            byte[] tkhd = new byte[84];
            // Width and height sit at offset 76 of the tkhd body as 16.16 fixed-point values, so
            // 320 is written as 320 << 16.
            Array.Copy(Be(320u << 16, 240u << 16), 0, tkhd, 76, 8);
            // mdhd gives a time scale of 30000 and a duration of 90090. stts gives one run of 90
            // samples of 1001 units each, and 90 × 1001 = 90090: 90 frames at 30000/1001 a second,
            // about 3 seconds.
            byte[] trak = Atom("trak", Atom("tkhd", tkhd), Atom("mdia", Atom("mdhd", Be(0, 0, 0, 30000, 90090, 0)),
                               Atom("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[12]),
                               Atom("minf", Atom("stbl", Atom("stts", Be(0, 1, 90, 1001))))));
            // mvhd has a time scale of 600 and a duration of 1800, which is 3 seconds; mdat holds
            // 4096 zero bytes as the movie data.
            return Atom("ftyp", Encoding.ASCII.GetBytes("qt  "), Be(0))
                .Concat(Atom("moov", Atom("mvhd", Be(0, 0, 0, 600, 1800), new byte[80]), trak))
                .Concat(Atom("mdat", new byte[4096])).ToArray();
        }

        /// <summary>
        /// Connect in the program's start order (MainWindow_Controller.Initialize, then the splash in
        /// App._AsyncRun_Splash), with the destination the settings saved, then list by date.
        /// </summary>
        private List<int> Connect()
        {
            // Stored before Initialize, so Dispose can shut the manager down even if a later
            // assertion fails.
            m_cm = new CarpManager();
            Assert.False(m_cm.Initialize().IsError);
            Assert.False(m_cm.SetTransPath(m_dest).IsError);
            // The cache path carries a trailing separator; without a card folder AddCamera reports
            // an error instead.
            Assert.False(m_cm.AddCamera(null, Path.Combine(m_root, "Cache") + Path.DirectorySeparatorChar).IsError);
            m_cm.SetSubFolderType(MainWindow_Controller.m_appSettings.subFolderNameType);
            // This callback does nothing; tests that watch progress unregister it and register
            // their own.
            Assert.False(m_cm.RegisterTransProgressCB((kind, size, totalSize, count, totalCount, sender) => { }).IsError);
            // These results are discarded; the calls only keep the start order.
            m_cm.GetTotalGroupCount();
            CarpManager.MEMORYCARD_STATE card;
            m_cm.GetCardState(out card);
            Assert.False(m_cm.Wait4TransMatching().IsError);
            // The camera generation sets the mode, and the mode picks the wait: Wait4Fragment for
            // Mode_A, Wait4FragmentEx otherwise.
            Assert.False((m_cm.AppliMode == CarpManager.AppMode.Mode_A ? m_cm.Wait4Fragment() : m_cm.Wait4FragmentEx()).IsError);
            List<string> names;
            List<int> counts;
            int total;
            // With no filter and date partitioning, counts holds the number of shots for each
            // capture day.
            Assert.False(m_cm.GetPartitionList(null, c3sutilSortKind.PartitionDate, out names, out counts, out total, false).IsError);
            return counts;
        }

        private int IndexOf(string name)
        {
            // Indices run over the active groups, which deletion or filtering can shift, so names
            // are looked up fresh each time; First throws if the name is absent.
            return Enumerable.Range(0, m_cm.GetActiveGroupCount()).First(i => m_cm.GetImageName(i) == name);
        }

        private string[] DestFiles()
        {
            // Names only, sorted, so files in transfer subfolders still compare by name.
            return Directory.GetFiles(m_dest, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ConnectListsShotsByDate()
        {
            List<int> counts = Connect();
            // IMG_0001's RAW and WAV join its JPEG and the THM joins the movie, so eight files
            // make five groups.
            Assert.Equal(5, m_cm.GetTotalGroupCount());
            Assert.Equal(new[] { 2, 2, 1 }, counts.ToArray());                 // 1 May, 2 June, 3 June
            Assert.Equal(new[] { "IMG_0001.JPG", "IMG_0002.JPG", "IMG_0003.JPG", "MVI_0004.MOV", "SND_0005.WAV" },
                         Enumerable.Range(0, 5).Select(m_cm.GetImageName).ToArray());
            // Index 2 is IMG_0003, whose capture date is the write time set in the constructor.
            Assert.Equal(new DateTime(2020, 6, 2, 9, 0, 0), m_cm.GetCaptureDate(2));
            // Nothing has been transferred yet, so every group counts as untransferred.
            Assert.Equal(5, m_cm.GetUntransGroupCount());
        }

        [Fact]
        public void TransferSelectedUntransferredAndAll()
        {
            Connect();
            Assert.False(m_cm.TransferGroup(new List<int> { IndexOf("MVI_0004.MOV") }).IsError);
            // Transferring the movie brings its THM along.
            Assert.Equal(new[] { "MVI_0004.MOV", "MVI_0004.THM" }, DestFiles());
            Assert.Equal(4, m_cm.GetUntransGroupCount());

            // Transfers only the four groups that are still untransferred.
            Assert.False(m_cm.UnTransferGroup().IsError);
            Assert.Equal(0, m_cm.GetUntransGroupCount());
            Assert.Equal(8, DestFiles().Length);                                // 5 shots, 8 files

            // AllTransferGroup ignores the history, so all eight files are copied once more.
            Assert.False(m_cm.AllTransferGroup().IsError);
            Assert.Equal(16, DestFiles().Length);                               // again, under new names
            // Every copy so far shares one subfolder named by the transfer day, not the capture
            // day.
            string day = Directory.GetDirectories(m_dest).Single();
            Assert.Equal(DateTime.Now.ToString("yyyy_MM_dd"), Path.GetFileName(day));

            // The transfer history outlives the connection.
            m_cm.Uninitialize();
            // A new manager still finds no untransferred group, so the history is kept outside the
            // CarpManager instance.
            Connect();
            Assert.Equal(0, m_cm.GetUntransGroupCount());
        }

        [Fact]
        public void RotateProtectAndDeleteRefusingTheProtectedShot()
        {
            // A camera of generation 3 (Mode_A) cannot delete protected shots.
            Directory.CreateDirectory(Path.Combine(m_card, "MISC"));
            // The camera generation is read from this file at connect time; 3 selects Mode_A.
            File.WriteAllText(Path.Combine(m_card, "MISC", "CAMERA.TXT"), "Generation=3\n");
            Connect();
            Assert.Equal(CarpManager.AppMode.Mode_A, m_cm.AppliMode);

            // Each right turn adds 90 degrees: 0, then 90, then 180.
            Assert.False(m_cm.RotateRight(0).IsError);
            Assert.False(m_cm.RotateRight(0).IsError);
            Assert.Equal(180, m_cm.GetRotateAngle(0));
            // A left turn from 0 wraps to 270.
            Assert.False(m_cm.RotateLeft(1).IsError);
            Assert.Equal(270, m_cm.GetRotateAngle(1));

            Assert.False(m_cm.SetProtect(1).IsError);
            Assert.True(m_cm.IsProtect(1));
            // Protecting and then unprotecting must leave the shot unprotected.
            Assert.False(m_cm.SetProtect(2).IsError);
            Assert.False(m_cm.SetUnprotect(2).IsError);
            Assert.False(m_cm.IsProtect(2));

            List<int> removed;
            // Shot 1 is protected, so in Mode_A the call reports an error, yet it still deletes
            // shots 0 and 2 and lists them in removed.
            UIError err = m_cm.RemoveGroup(new List<int> { 0, 1, 2 }, null, out removed);
            Assert.Equal(UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED, err.ErrorID);
            Assert.Equal(new[] { 0, 2 }, removed.ToArray());
            string dcim = Path.Combine(m_card, "DCIM", "100TEST");
            Assert.False(File.Exists(Path.Combine(dcim, "IMG_0001.CR2")));      // the whole shot goes
            Assert.True(File.Exists(Path.Combine(dcim, "IMG_0002.JPG")));
            // Two of five shots are gone, leaving three.
            Assert.Equal(3, m_cm.GetTotalGroupCount());

            // In the other modes RemoveGroup lifts the protection first, then deletes.
            File.WriteAllText(Path.Combine(m_card, "MISC", "CAMERA.TXT"), "Generation=7\n");
            m_cm.Uninitialize();
            Connect();
            // IMG_0002's protection survives the reconnect under the new generation.
            Assert.True(m_cm.IsProtect(IndexOf("IMG_0002.JPG")));
            Assert.False(m_cm.RemoveGroup(new List<int> { IndexOf("IMG_0002.JPG") }, null, out removed).IsError);
            Assert.False(File.Exists(Path.Combine(dcim, "IMG_0002.JPG")));
        }

        [Fact]
        public void PcToCameraSendsTwoFilesUnderTheNextNumbers()
        {
            string pc = Path.Combine(m_root, "Send");
            Directory.CreateDirectory(pc);
            Jpeg(Path.Combine(pc, "holiday.jpg"), 200, 100, new DateTime(2019, 1, 2, 3, 4, 5));
            File.WriteAllBytes(Path.Combine(pc, "clip.mov"), Mov());
            // clip.THM shares the movie's stem, so it travels with clip.mov.
            Jpeg(Path.Combine(pc, "clip.THM"), 160, 120, new DateTime(2019, 1, 3));
            Connect();

            int success;
            // Sent files take the numbers after the card's highest, 0005: the JPEG becomes
            // IMG_0006 and the movie MVI_0007, with its THM.
            UIError err = m_cm.PcToCamTrans(new List<string> { Path.Combine(pc, "holiday.jpg"), Path.Combine(pc, "clip.mov") }, out success);
            Assert.False(err.IsError);
            Assert.Equal(2, success);
            string dcim = Path.Combine(m_card, "DCIM", "100TEST");
            // The JPEG keeps the PC file's write time.
            Assert.Equal(new DateTime(2019, 1, 2, 3, 4, 5), File.GetLastWriteTime(Path.Combine(dcim, "IMG_0006.JPG")));
            Assert.True(File.Exists(Path.Combine(dcim, "MVI_0007.MOV")));
            Assert.True(File.Exists(Path.Combine(dcim, "MVI_0007.THM")));
            // The card now holds seven shots.
            Assert.Equal(7, m_cm.GetTotalGroupCount());
            Assert.Equal(5, m_cm.GetUntransGroupCount());                       // sent shots count as transferred
        }

        [Fact]
        public void WebUploadFindsTheUploaderLetsTheMovieThroughAndWritesItsBootFile()
        {
            // The uploader's installation in a Mono registry of the test's own (see the README for Windows).
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MovieUploaderForYouTube.exe");
            // The first key marks the uploader as installed; the second gives its name, executable
            // and support file, which LoadAPPRegInfo reads.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Selnevel_INC_IC\MovieUploaderForYouTube"))
                key.SetValue("InstVersion_forUIW", "1.0.0.0");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Selnevel_INC_IC\CameraWindow\MovieUploaderForYouTube"))
            {
                key.SetValue("AppName", "MovieUploaderForYouTube");
                key.SetValue("ExePath", exe);
                key.SetValue("SupportInfoPath", Path.Combine(Path.GetDirectoryName(exe), "SupportInfo.xml"));
            }
            MainWindow_Controller.m_appSettings.LoadAPPRegInfo();
            IAppRegistryInfo4MUY muy = (IAppRegistryInfo4MUY)MainWindow_Controller.m_appSettings.RegInfo4MUY;
            Assert.True(muy.IsInstalled);
            Assert.Equal(exe, muy.ExePath);

            // MainWindow_Controller.Initialize loads the limits file, then V6100 and the transfer
            // thread keep what IsUpload2Muy lets through.
            Connect();
            string version;
            // The limits file yields a version, which is stored back on the registry info;
            // IsInstalled must still hold after that.
            Assert.False(m_cm.LoadLimitedXml4Muy(muy.LimitedXmlPath, out version).IsError);
            muy.SetLimitedXmlVersion(version);
            Assert.True(muy.IsInstalled);
            // Only the movie passes the uploader's limits, so only it is selected.
            List<int> selected = Enumerable.Range(0, 5).Where(m_cm.IsUpload2Muy).ToList();
            Assert.Equal(new[] { "MVI_0004.MOV" }, selected.Select(m_cm.GetImageName).ToArray());

            string folder = Path.Combine(m_root, "UploadFiles");
            string xml = Path.Combine(folder, "UploadList.xml");
            List<string> info;
            // Order matters: start the cache folder, copy the selected shots into it and collect
            // their file info, then write the boot file from that info.
            Assert.False(m_cm.StartCache4Muy(folder).IsError);
            Assert.False(m_cm.TransferGroup2Muy(selected, folder, out info).IsError);
            // The rectangle gives position and size; the boot file must carry the width of 800 and
            // the height of 600.
            Assert.False(m_cm.RegisterXml4Muy(xml, folder, new Rectangle(10, 20, 800, 600), info).IsError);

            // Read back as the uploader's Setting.LoadSettingFile does.
            MovieUploaderBootInfo boot;
            // A null resolver keeps the reader from loading external resources while it
            // deserializes.
            using (XmlTextReader reader = new XmlTextReader(xml) { XmlResolver = null })
            {
                boot = (MovieUploaderBootInfo)new XmlSerializer(typeof(MovieUploaderBootInfo)).Deserialize(reader);
            }
            Assert.Equal(folder, boot.StdCacheFolderElement.Path);
            Assert.Equal(800, boot.CoordinateElement.Width);
            Assert.Equal(600, boot.CoordinateElement.Height);
            GroupListElement movie = Assert.Single(boot.GroupListElement);
            Assert.Equal("MVI_0004.MOV", movie.MainName);
            // The THM goes with the movie, and both paths point at copies that exist in the cache
            // folder.
            Assert.Equal(new[] { "MVI_0004.MOV", "MVI_0004.THM" }, movie.FileListElement.Select(f => Path.GetFileName(f.FilePath)).ToArray());
            Assert.True(movie.FileListElement.All(f => File.Exists(f.FilePath)));
            // Passing true removes the cache folder along with its files.
            Assert.False(m_cm.EndCache4Muy(true).IsError);
            Assert.False(Directory.Exists(folder));
        }

        // The rules the jobs rest on.

        [Fact]
        public void VirtualFolderTreesOfTheSavedSettingsFilterTheList()
        {
            Connect();
            // The roots come from the saved settings for the OrganizeImage view.
            C3SUtilFilterType[] roots = MainWindow_Controller.m_appSettings.GetVirtualFolderViewList(VFInfo.FuncType.OrganizeImage);
            List<IC3SUtilFilterElement> tree;
            Assert.False(m_cm.GetFilterElementList(roots, out tree).IsError);
            // Four top branches, in this order: file format, transfer state, date, real folder.
            Assert.Equal(new[] { C3SUtilFilterType.FILE_FORMAT, C3SUtilFilterType.TRANS, C3SUtilFilterType.DATE_EX, C3SUtilFilterType.REAL_FOLD },
                         tree.Select(e => e.UtilFilterType).ToArray());

            List<IC3SUtilFilterElement> years, months, types;
            // The date branch holds a single year, and that year's children are the two months.
            m_cm.GetChildFilterElementList(tree[2], out years);
            m_cm.GetChildFilterElementList(Assert.Single(years), out months);
            Assert.Equal(new[] { 5, 6 }, months.Select(m => m.CaptureDate.Month).ToArray());
            List<string> names;
            List<int> counts;
            int total;
            // Partitioning by the second month with name descending puts its three shots in
            // reverse name order at indices 0 to total - 1.
            m_cm.GetPartitionList(months[1], c3sutilSortKind.FILENAME_DESCEND, out names, out counts, out total, false);
            Assert.Equal(new[] { "SND_0005.WAV", "MVI_0004.MOV", "IMG_0003.JPG" }, Enumerable.Range(0, total).Select(m_cm.GetImageName).ToArray());

            m_cm.GetChildFilterElementList(tree[0], out types);
            // One branch for each format on the card, including RAW from IMG_0001's twin.
            Assert.Equal(new[] { C3SUtilFileFormat.JPEG, C3SUtilFileFormat.RAW, C3SUtilFileFormat.MOV, C3SUtilFileFormat.WAV },
                         types.Select(t => t.FileFormat).ToArray());
            int raw;
            // Only IMG_0001 has a RAW file, so the count is one group.
            m_cm.GetGroupCount4FilterElement(types[1], out raw);
            Assert.Equal(1, raw);
            // After group 0 is transferred, the transfer-state branch counts 4, the groups left
            // untransferred.
            m_cm.TransferGroup(new List<int> { 0 });
            int untrans;
            m_cm.GetGroupCount4FilterElement(tree[1], out untrans);
            Assert.Equal(4, untrans);
        }

        [Fact]
        public void CancelledTransferStopsAndLeavesNoPartialFile()
        {
            Connect();
            m_cm.UnregisterTransProgressCB();
            m_cm.RegisterTransProgressCB((kind, done, total, count, totalCount, sender) =>
            {
                // Cancels on the first progress report of kind Doing.
                if (kind == CarpManager.ProgressKind.Doing) m_cm.CancelAutoTransfer();
            });
            UIError err = m_cm.AllTransferGroup();
            Assert.Equal(UIErrorID.OPERATION_CANCELLED, err.ErrorID);
            Assert.Empty(DestFiles());                                          // no part of a shot is left
            // After the cancel every group still counts as untransferred.
            Assert.Equal(5, m_cm.GetUntransGroupCount());
        }

        [Fact]
        public void ASecondTransferOrDeleteIsRefusedAndLeavesTheRunningOneAlone()
        {
            Connect();
            List<CarpManager.ProgressKind> kinds = new List<CarpManager.ProgressKind>();
            List<UIErrorID> refused = new List<UIErrorID>();
            m_cm.UnregisterTransProgressCB();
            m_cm.RegisterTransProgressCB((kind, done, total, count, totalCount, sender) =>
            {
                kinds.Add(kind);
                // Acts only on the first Doing report, so each refusal is recorded once.
                if (kind != CarpManager.ProgressKind.Doing || refused.Count > 0) return;
                // Called from inside the running transfer's callback; both calls must be refused
                // without starting a second transfer.
                refused.Add(m_cm.TransferGroup(new List<int> { 0 }).ErrorID);
                refused.Add(m_cm.TransferGroup(new List<int> { 1 }).ErrorID);
            });
            Assert.False(m_cm.AllTransferGroup().IsError);
            Assert.Equal(new[] { UIErrorID.ERROR_ACCESS_DENIED, UIErrorID.ERROR_ACCESS_DENIED }, refused.ToArray());
            // Only one End report arrives, so the refused calls ran nothing of their own.
            Assert.Equal(1, kinds.Count(k => k == CarpManager.ProgressKind.End));   // the running one's only
            // All eight files arrive and the refused calls add none.
            Assert.Equal(8, DestFiles().Length);

            List<int> removed, removed2;
            refused.Clear();
            // The same check for deletion: while IMG_0002 is being removed, the callback tries
            // twice to remove IMG_0003.
            UIError err = m_cm.RemoveGroup(new List<int> { IndexOf("IMG_0002.JPG") }, (kind, done, total, count, totalCount, sender) =>
            {
                if (kind != CarpManager.ProgressKind.Doing) return;
                refused.Add(m_cm.RemoveGroup(new List<int> { IndexOf("IMG_0003.JPG") }, null, out removed2).ErrorID);
                refused.Add(m_cm.RemoveGroup(new List<int> { IndexOf("IMG_0003.JPG") }, null, out removed2).ErrorID);
            }, out removed);
            Assert.False(err.IsError);
            Assert.Equal(new[] { UIErrorID.ERROR_ACCESS_DENIED, UIErrorID.ERROR_ACCESS_DENIED }, refused.ToArray());
            // The refused deletions left IMG_0003 on the card.
            Assert.True(File.Exists(Path.Combine(m_card, "DCIM", "100TEST", "IMG_0003.JPG")));
        }

        [Fact]
        public void PcToCameraRefusesTheSameImageAndUnsupportedFiles()
        {
            Connect();
            int success;
            string onCard = Path.Combine(m_card, "DCIM", "100TEST", "IMG_0002.JPG");
            // A file already on the card is refused as the same image.
            Assert.Equal(UIErrorID.ERROR_UPLOAD_SAME_IMAGE, m_cm.PcToCamTrans(new List<string> { onCard }, out success).ErrorID);
            string wav = Path.Combine(m_card, "DCIM", "100TEST", "SND_0005.WAV");
            // A WAV cannot be sent to the camera, and success stays 0.
            Assert.Equal(UIErrorID.ERROR_UPLOAD_NOT_SUPPORTED, m_cm.PcToCamTrans(new List<string> { wav }, out success).ErrorID);
            Assert.Equal(0, success);
        }

        [Fact]
        public void NoCardFolderMeansNoCameraAndARemovedFolderDisconnects()
        {
            // With the variable cleared there is no card folder, so Initialize succeeds but
            // AddCamera fails.
            Environment.SetEnvironmentVariable("CA301_CARD_FOLDER", null);
            CarpManager none = new CarpManager();
            Assert.False(none.Initialize().IsError);
            Assert.True(none.AddCamera(null, Path.Combine(m_root, "Cache")).IsError);
            none.Uninitialize();

            Environment.SetEnvironmentVariable("CA301_CARD_FOLDER", m_card);
            Connect();
            ManualResetEvent removed = new ManualResetEvent(false);
            // The removal is reported through this event after the folder goes, so the test waits
            // on a handle for up to 5000 ms.
            m_cm.RemoveCameraEvent += (s, e) => removed.Set();
            Directory.Delete(m_card, true);
            Assert.True(removed.WaitOne(5000));
            // Once the camera is gone the manager reports itself inactive.
            Assert.False(m_cm.IsActiveCarpManager);
        }
    }
}

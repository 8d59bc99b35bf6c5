/*
 * Stand-in for the camera-contents library's entry class C3SUtil and for the service framework's
 * NamingService. C3SUtil hands out one camera-contents object, filter and sorter, creates group
 * arrays, keeps the transfer destination (a small file in the user's local application data) and
 * does the folder helpers and the web-upload boot file. The camera it reaches is the card folder
 * (see Card.cs).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using CommonServiceFramework;

namespace C3SUtilNameSpace
{
    public static class C3SUtil
    {
        private static CameraContents s_contents;
        private static GroupFilter s_filter;
        private static GroupSorter s_sorter;
        private static readonly string s_transPathFile = Path.Combine(Card.LocalDataFolder, "RecTransMainPath.txt");

        public static c3sError Initialize() { return new c3sError(); }

        public static c3sError Uninitialize()
        {
            UnregisterLibElementCallBack();
            return new c3sError();
        }

        public static c3sError GetCameraContents(ref IC3SUtilCameraContentsLib itf)
        {
            if (s_contents == null) s_contents = new CameraContents();
            itf = s_contents;
            return new c3sError();
        }

        public static c3sError GetLocalContents(ref IC3SUtilLocalContentsLib itf)
        {
            itf = new LocalContents();
            return new c3sError();
        }

        public static c3sError GetIGroupFilter(ref IC3SUtilGroupFilter itf)
        {
            if (s_filter == null) s_filter = new GroupFilter();
            itf = s_filter;
            return new c3sError();
        }

        public static c3sError GetIGroupSorter(ref IC3SUtilGroupSorter itf)
        {
            if (s_sorter == null) s_sorter = new GroupSorter();
            itf = s_sorter;
            return new c3sError();
        }

        public static c3sError DestroyIGroupFilter() { s_filter = null; return new c3sError(); }
        public static c3sError DestroyIGroupSorter() { s_sorter = null; return new c3sError(); }
        public static void DestroyLocalContents() { }

        public static c3sError DestroyCameraContents()
        {
            if (s_contents != null) s_contents.BreakAll();
            s_contents = null;
            return new c3sError();
        }

        /// <summary>The callback hears Disappear once the card folder is gone.</summary>
        public static c3sError RegisterLibElementCallBack(C3SUtilLibElementCBR cb)
        {
            Card.ElementCallBack = cb;
            return new c3sError();
        }

        public static c3sError UnregisterLibElementCallBack()
        {
            Card.ElementCallBack = null;
            return new c3sError();
        }

        /// <summary>The saved destination folder, or null when none was saved yet.</summary>
        public static c3sError GetRecTransMainPath(ref string path)
        {
            path = File.Exists(s_transPathFile) ? File.ReadAllText(s_transPathFile, Encoding.UTF8).Trim() : null;
            if (path == string.Empty) path = null;
            return new c3sError();
        }

        public static c3sError SetRecTransMainPath(string path)
        {
            try
            {
                Directory.CreateDirectory(Card.LocalDataFolder);
                File.WriteAllText(s_transPathFile, path ?? string.Empty, Encoding.UTF8);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        public static c3sError CreateIGroupArray(ref IC3SUtilGroupArray itf)
        {
            itf = new GroupArray();
            return new c3sError();
        }

        public static void DestroyIGroupArray(ref IC3SUtilGroupArray itf) { itf = null; }

        /// <summary>Deletes the folder with its contents; a folder that is not there is no error.</summary>
        public static c3sError DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>Creates the folder and holds a lock file open in it until UnlockFolder.</summary>
        public static c3sError LockFolder(string path, bool isCreate, out FileStream lockStream)
        {
            lockStream = null;
            try
            {
                Directory.CreateDirectory(path);
                lockStream = new FileStream(Path.Combine(path, "~lock"), FileMode.Create, FileAccess.ReadWrite,
                                            FileShare.None, 1, FileOptions.DeleteOnClose);
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        public static c3sError UnlockFolder(FileStream lockStream, bool isDelete)
        {
            if (lockStream == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            string folder = Path.GetDirectoryName(lockStream.Name);
            lockStream.Dispose();
            return isDelete ? DeleteDirectory(folder) : new c3sError();
        }

        public static c3sError CheckFreeSpaceByFolder(ulong size, string folder)
        {
            return Card.CheckFreeSpace(folder, size);
        }

        /// <summary>
        /// Writes the uploader's boot file: the cache folder, one GroupList per shot with its
        /// files (groupInfo is flat: main name, its paths, null, next main name, ...) and the
        /// window rectangle.
        /// </summary>
        public static c3sError WriteXml4Muy(string xmlPath, string folder, Rectangle windowRect, List<string> groupInfo)
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
                using (XmlWriter w = XmlWriter.Create(xmlPath, settings))
                {
                    w.WriteStartElement("Selnevel");
                    w.WriteElementString("Version", "1.0");
                    w.WriteStartElement("StandardCacheFolder");
                    w.WriteAttributeString("Path", folder);
                    w.WriteEndElement();
                    bool isOpen = false;
                    bool isName = true;
                    foreach (string item in groupInfo)
                    {
                        if (item == null)
                        {
                            if (isOpen) w.WriteEndElement();
                            isOpen = false;
                            isName = true;
                        }
                        else if (isName)
                        {
                            w.WriteStartElement("GroupList");
                            w.WriteAttributeString("MainName", item);
                            isOpen = true;
                            isName = false;
                        }
                        else
                        {
                            w.WriteStartElement("FileList");
                            w.WriteAttributeString("Path", item);
                            w.WriteEndElement();
                        }
                    }
                    if (isOpen) w.WriteEndElement();
                    w.WriteStartElement("Coordinate");
                    w.WriteAttributeString("x", windowRect.X.ToString());
                    w.WriteAttributeString("y", windowRect.Y.ToString());
                    w.WriteAttributeString("width", windowRect.Width.ToString());
                    w.WriteAttributeString("height", windowRect.Height.ToString());
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }
    }

    internal class LocalContents : IC3SUtilLocalContentsLib { }
}

namespace CommonServiceFramework
{
    /// <summary>
    /// Stand-in for the service framework's naming service: the owner application and the rule
    /// that names the subfolders transfers go into.
    /// </summary>
    public class NamingService : IDisposable
    {
        private static string s_owner;
        private readonly string m_appName;

        public NamingService(string appName) { m_appName = appName; }

        public CSFError SetOwner()
        {
            s_owner = m_appName;
            return new CSFError { IsError = string.IsNullOrEmpty(m_appName) };
        }

        public CSFError SetFolderNamingRule(nsFolderNamingRuleID rule)
        {
            if (s_owner != m_appName || !Enum.IsDefined(typeof(nsFolderNamingRuleID), rule)) return new CSFError { IsError = true };
            return new CSFError();
        }

        /// <summary>The subfolder of the destination that a transfer made now goes into (the one rule: today's date).</summary>
        internal static string GetSubFolderName(DateTime now)
        {
            return now.ToString("yyyy_MM_dd");
        }

        public void Dispose()
        {
            if (s_owner == m_appName) s_owner = null;
        }
    }
}

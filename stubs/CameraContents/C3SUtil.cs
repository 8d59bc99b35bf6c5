/*
 * Stand-in for the camera-contents library's entry class C3SUtil: it hands out the library
 * objects (camera contents, filter, sorter, group arrays) and does the folder and XML helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace C3SUtilNameSpace
{
    public static class C3SUtil
    {
        public static c3sError Initialize() { throw new NotImplementedException(); }
        public static c3sError Uninitialize() { throw new NotImplementedException(); }
        public static c3sError GetCameraContents(ref IC3SUtilCameraContentsLib itf) { throw new NotImplementedException(); }
        public static c3sError GetLocalContents(ref IC3SUtilLocalContentsLib itf) { throw new NotImplementedException(); }
        public static c3sError GetIGroupFilter(ref IC3SUtilGroupFilter itf) { throw new NotImplementedException(); }
        public static c3sError GetIGroupSorter(ref IC3SUtilGroupSorter itf) { throw new NotImplementedException(); }
        public static c3sError DestroyIGroupFilter() { throw new NotImplementedException(); }
        public static c3sError DestroyIGroupSorter() { throw new NotImplementedException(); }
        public static void DestroyLocalContents() { throw new NotImplementedException(); }
        public static c3sError DestroyCameraContents() { throw new NotImplementedException(); }
        public static c3sError RegisterLibElementCallBack(C3SUtilLibElementCBR cb) { throw new NotImplementedException(); }
        public static c3sError UnregisterLibElementCallBack() { throw new NotImplementedException(); }
        public static c3sError GetRecTransMainPath(ref string path) { throw new NotImplementedException(); }
        public static c3sError SetRecTransMainPath(string path) { throw new NotImplementedException(); }
        public static c3sError CreateIGroupArray(ref IC3SUtilGroupArray itf) { throw new NotImplementedException(); }
        public static void DestroyIGroupArray(ref IC3SUtilGroupArray itf) { throw new NotImplementedException(); }
        public static c3sError DeleteDirectory(string path) { throw new NotImplementedException(); }
        public static c3sError LockFolder(string path, bool isCreate, out FileStream lockStream) { throw new NotImplementedException(); }
        public static c3sError UnlockFolder(FileStream lockStream, bool isDelete) { throw new NotImplementedException(); }
        public static c3sError CheckFreeSpaceByFolder(ulong size, string folder) { throw new NotImplementedException(); }
        public static c3sError WriteXml4Muy(string xmlPath, string folder, Rectangle windowRect, List<string> groupInfo) { throw new NotImplementedException(); }
    }
}

namespace CommonServiceFramework
{
    public class NamingService : IDisposable
    {
        public NamingService(string appName) { throw new NotImplementedException(); }
        public CSFError SetOwner() { throw new NotImplementedException(); }
        public CSFError SetFolderNamingRule(nsFolderNamingRuleID rule) { throw new NotImplementedException(); }
        public void Dispose() { }
    }
}

/*
 * Stand-in for the camera-contents library's called surface (the outside library that the camera
 * companion talks to the camera through): its interfaces, enums, structs and delegates, declared
 * as the program's callers use them. Each enum carries every spelling that a caller file uses, as
 * aliases of one value. The working classes behind them are in the other files of this folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using DeviceAbsorptionLayer;

namespace DeviceAbsorptionLayer
{
    /// <summary>Object format of a file on the card.</summary>
    public enum PTPObjectFormat : ushort
    {
        PTP_OFC_UNKNOWN = 0x3000,
        PTP_OFC_ARCH = 0x3001,
        PTP_OFC_WAV = 0x3008, WAV = PTP_OFC_WAV,
        PTP_OFC_MP3 = 0x3009,
        PTP_OFC_AVI = 0x300A, AVI = PTP_OFC_AVI,
        PTP_OFC_MOV = 0x300D, MOV = PTP_OFC_MOV,
        PTP_OFC_JPEG = 0x3801, EXIF_JPEG = PTP_OFC_JPEG,
        PTP_OFC_RAW = 0xB101, CRW = PTP_OFC_RAW,
        PTP_OFC_CR2 = 0xB103, CR2 = PTP_OFC_CR2,
        PTP_OFC_MOV2 = 0xB104,
        PTP_OFC_THM = 0xB105,
    }
}

namespace C3SUtilNameSpace
{
    /// <summary>Result of every library call; a new value means no error.</summary>
    public struct c3sError
    {
        public bool IsError;
        public c3sErrorID ErrorID;
        public c3sErrorComponentID ComponentID;

        public c3sError(c3sErrorID id)
        {
            IsError = true;
            ErrorID = id;
            ComponentID = c3sErrorComponentID.CS_ERR_COM_CODE_UTILITY;
        }
    }

    public enum c3sErrorID
    {
        CS_ERR_FOLDER_ACCESS_FAILED = 1,
        CS_ERR_NO_SUFFICIENT_DISK_SPACE,
        CS_ERR_OPERATION_CANCELED,
        CS_ERR_TRANSFER_COUNT_OVER,
        CS_ERR_APP_MDP_NO_SUFFICIENT_DISK_SPACE,
        CS_ERR_NOT_SUPPORTED,
        CS_ERR_FILE_ACCESS_FAILED,
        CS_ERR_INVALID_PARAMETER,
        CS_ERR_DEVICE_NOT_FOUND,
    }

    public enum c3sErrorComponentID { CS_ERR_COM_CODE_UTILITY = 1, CS_ERR_COM_MDP }

    public static class CS_COM_CODE_UTIL_ERR_ID
    {
        public const int CS_UTIL_ERR_STREAM_NO_SPACE_ON_TARGET_STREAM = 0x0112;
    }

    /// <summary>An item handed to a progress callback.</summary>
    public interface IC3SItem { }

    public enum caProgressMsg { FILE_HEADER_END = 1, STREAM_READ_END, STREAM_WRITE_END }

    public struct caProgress
    {
        public caProgressMsg lMessage;
        public uint lOffset;
        public uint lLength;
    }

    public enum caCameraDOFunc { DO_TRANSFERRED = 1, DO_UPDATED }
    public enum caGenerationCamera { DigitalCamera = 0, DigitalVideoCamera }
    public enum caBatteryKind { Unknown = 0, AC }
    public enum caBatteryLevel { Unknown = 0, Empty, Half, Full }
    public enum caCardType : byte { Unknown = 0, Cf = 1, Sd = 2, Dv = 3 }
    public enum c3sMediaAccessCapability { W = 0, R, DLT }
    public enum c3sStreamType { PCDest = 0 }
    public enum c3sAppearStatus { Appear = 0, Disappear }

    public enum caRotationAngle { ANGLE_CANCEL = 0, RIGHT_90, RIGHT_180, RIGHT_270, LEFT_90, LEFT_180, LEFT_270 }

    public enum c3sutilMovieType { DC_Movie = 0, DC_Movie_HighSpeed, DC_Movie_Digest }
    public enum c3sutilFileCategory { DC = 0, DC_Movie, DS }
    public enum c3sutilEditType { INVALID_EDIT = 0, AUT, MET }

    /// <summary>
    /// Kind of a virtual-folder root. Each caller file spells the kinds its own way; the spellings
    /// are aliases (left out of XML, which keeps the first name of each value) of these values:
    /// CaptureDate (date tree), Folder (card folders), FileType (JPEG/RAW/MOV/WAV), Untransferred,
    /// ObjectFormat and Card (roots the views skip), then the category/keyword roots and Unknown.
    /// </summary>
    public enum C3SUtilFilterType
    {
        CaptureDate = 0,
        [XmlIgnore] TodateShooting = CaptureDate, [XmlIgnore] DATE_EX = CaptureDate,
        [XmlIgnore] c3sutil_FILTER_BY_CAPTURE_DATE = CaptureDate, [XmlIgnore] c3sutilFILTERTYPE_CAPTUREDATE = CaptureDate,
        [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_CAPTURE_DATE = CaptureDate,
        Folder = 1,
        [XmlIgnore] Movie = Folder, [XmlIgnore] REAL_FOLD = Folder, [XmlIgnore] c3sutil_FILTER_BY_FOLDER = Folder,
        [XmlIgnore] c3sutilFILTERTYPE_ROOTDIR = Folder, [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_FREESETTING_FOLDER = Folder,
        FileType = 2,
        [XmlIgnore] RAW = FileType, [XmlIgnore] FILE_FORMAT = FileType, [XmlIgnore] c3sutil_FILTER_BY_FILE_FORMAT_TYPE = FileType,
        [XmlIgnore] c3sutilFILTERTYPE_FILETYPE = FileType, [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_FILE_TYPE = FileType,
        Untransferred = 3,
        [XmlIgnore] Favorite = Untransferred, [XmlIgnore] TRANS = Untransferred,
        [XmlIgnore] c3sutil_FILTER_BY_TRANSFER_STATE = Untransferred, [XmlIgnore] c3sutilFILTERTYPE_UNTRANS = Untransferred,
        [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_USER_FILTER = Untransferred,
        ObjectFormat = 4,
        [XmlIgnore] AR_FOLD = ObjectFormat, [XmlIgnore] c3sutil_FILTER_BY_FILE_TYPE = ObjectFormat,
        [XmlIgnore] c3sutilFILTERTYPE_OBJECTFORMAT = ObjectFormat, [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_CAMERA_SETTING = ObjectFormat,
        Card = 5,
        [XmlIgnore] CARD = Card, [XmlIgnore] c3sutil_FILTER_BY_PLAY_CAMERA = Card,
        [XmlIgnore] c3sutilFILTERTYPE_OBJECTCOMMON = Card, [XmlIgnore] C3SUTIL_FILE_FILTER_TYPE_DATETIME_SETTING = Card,
        c3sutilFILTERTYPE_MYCATEGORY = 6,
        c3sutilFILTERTYPE_CATEGORY1, c3sutilFILTERTYPE_CATEGORY2, c3sutilFILTERTYPE_CATEGORY3,
        c3sutilFILTERTYPE_HKEYWORD1, c3sutilFILTERTYPE_HKEYWORD2, c3sutilFILTERTYPE_HKEYWORD3,
        c3sutilFILTERTYPE_VKEYWORD1, c3sutilFILTERTYPE_VKEYWORD2, c3sutilFILTERTYPE_VKEYWORD3,
        C3SUTIL_FILE_FILTER_TYPE_UNKNOWN,
    }

    public enum C3SUtilFileFormat
    {
        JPEG = 0, c3sutil_IMAGE_JPEG = JPEG, c3sutilFILEFORMAT_JPEG = JPEG, C3SUTIL_FILEFORMAT_JPEG = JPEG,
        RAW = 1, c3sutil_IMAGE_RAW = RAW, c3sutilFILEFORMAT_RAW = RAW, C3SUTIL_FILEFORMAT_RAW = RAW,
        MOV = 2, c3sutil_MOVIE = MOV, c3sutilFILEFORMAT_MOVIE = MOV, C3SUTIL_FILEFORMAT_MOV = MOV,
        WAV = 3, c3sutil_SOUND = WAV, c3sutilFILEFORMAT_SOUND = WAV, C3SUTIL_FILEFORMAT_WAV = WAV,
    }

    public enum c3sutilSortKind
    {
        PartitionDate = 0, CAPTURE_DATE_ASCEND = PartitionDate, c3sutil_SORT_FILE_DATE_ASCENDING = PartitionDate,
        c3sutilSORT_CAPTUREDATE_INCREMENT = PartitionDate, C3SUTIL_SORT_KIND_CAPTURE_DATE = PartitionDate,
        PartitionDateDesc = 1, CAPTURE_DATE_DESCEND = PartitionDateDesc, c3sutil_SORT_FILE_DATE_DESCENDING = PartitionDateDesc,
        c3sutilSORT_CAPTUREDATE_DECREMENT = PartitionDateDesc, C3SUTIL_SORT_REVERSE_KIND_CAPTURE_DATE = PartitionDateDesc,
        FILENAME_ASCEND = 2, c3sutil_SORT_PLAY_CARMERA_ASCENDING = FILENAME_ASCEND,
        c3sutilSORT_PLAYCAMERA_INCREMENT = FILENAME_ASCEND, C3SUTIL_SORT_KIND_PLAY_CAMERA = FILENAME_ASCEND,
        FILENAME_DESCEND = 3, c3sutil_SORT_PLAY_CARMERA_DESCENDING = FILENAME_DESCEND,
        c3sutilSORT_PLAYCAMERA_DECREMENT = FILENAME_DESCEND, C3SUTIL_SORT_REVERSE_KIND_PLAY_CAMERA = FILENAME_DESCEND,
        PIXEL_SIZE_ASCEND = 4, c3sutil_SORT_PIXEL_NUM_ASCENDING = PIXEL_SIZE_ASCEND,
        c3sutilSORT_SIZE_INCREMENT = PIXEL_SIZE_ASCEND, C3SUTIL_SORT_KIND_IMAGE_VOLUME = PIXEL_SIZE_ASCEND,
        PIXEL_SIZE_DESCEND = 5, c3sutil_SORT_PIXEL_NUM_DESCENDING = PIXEL_SIZE_DESCEND,
        c3sutilSORT_SIZE_DECREMENT = PIXEL_SIZE_DESCEND, C3SUTIL_SORT_REVERSE_KIND_IMAGE_VOLUME = PIXEL_SIZE_DESCEND,
        FILE_FORMAT_ASCEND = 6, c3sutil_SORT_FILE_FORMAT_ASCENDING = FILE_FORMAT_ASCEND,
        c3sutilSORT_OBJECTFORMAT_INCREMENT = FILE_FORMAT_ASCEND, C3SUTIL_SORT_KIND_FILE_FORMAT = FILE_FORMAT_ASCEND,
        FILE_FORMAT_DESCEND = 7, c3sutil_SORT_FILE_FORMAT_DESCENDING = FILE_FORMAT_DESCEND,
        c3sutilSORT_OBJECTFORMAT_DECREMENT = FILE_FORMAT_DESCEND, C3SUTIL_SORT_REVERSE_KIND_FILE_FORMAT = FILE_FORMAT_DESCEND,
    }

    public enum myCam_KIND_ID
    {
        MYCAM_KIND_IMAGE = 0, MYCAM_KIND_START_SOUND, MYCAM_KIND_RELEASE_SOUND, MYCAM_KIND_OPERATION_SOUND, MYCAM_KIND_TIMER_SOUND
    }

    public enum myCam_FORMAT_ID : uint
    {
        MYCAM_FMTID_FILE_JPEG = 1,
        myCam_FORMAT_ID_WAV_PCM_MONO = 2,
        MYCAM_FMTID_FILE_JPEG_FP16x9 = 3,
        MYCAM_FMTID_FILE_JPEG_FP16x9_FSQGA10 = 4,
        myCam_FORMAT_ID_WAV_8BIT_8k_MONO = 5,
        myCam_FORMAT_ID_WAV_16BIT_22_05k_MONO = 6,
        myCam_FORMAT_ID_OGG = 7,
    }

    public delegate c3sError C3SUtilLibElementCBR(IC3SUtilLibElement itfLibElement, c3sAppearStatus appearStatus);
    public delegate c3sError c3sDataProgressCBR(IC3SItem item, ref caProgress progress, object refer);
    public delegate c3sError c3sutilDOCBR4RequestTransfer(IC3SUtilLibElement itfLibElement, caCameraDOFunc doFunc);
    public delegate c3sError c3sutilDOCBR4CancelTransfer(IC3SUtilLibElement itfLibElement);

    public interface IC3SUtilLocalContentsLib { }

    public interface IC3SUtilCameraContentsLib
    {
        IC3SUtilLibElement ActiveCameraElement { get; }
        c3sError GetCameraLibElementArray(ref IC3SUtilLibElementArray itfArray);
        c3sError AddCamera(IC3SUtilLibElement itfElement, string cachePath, bool isDirectOperation);
        void BreakAll();
        c3sError CheckFreeSpace4CachelessTransDrive(ulong size, ulong margin);
        void DestroyIC3SUtilDirectOperation(ref IC3SUtilDirectOperation itfDO);
        c3sError GetGroupList(out IC3SUtilGroupArray itfGroupArray);
        c3sError SetCachelessTransPath(string path);
        c3sError Wait4GroupList();
        c3sError Wait4Matching();
        c3sError Wait4FragmentArray();
        c3sError GetIC3SUtilMyCamera(ref IC3SUtilMyCamera itfMyCamera);
        c3sError DestroyIC3SUtilMyCamera(ref IC3SUtilMyCamera itfMyCamera);
    }

    public interface IC3SUtilLibElementArray
    {
        int Count { get; }
        IC3SUtilLibElement this[int index] { get; }
    }

    public interface IC3SUtilLibElement
    {
        string ModelName { get; }
        string FirmwareVersion { get; }
        string InternalName { get; }
        caGenerationCamera GenerationType { get; }
        byte GenerationNo { get; }
        c3sError GetOwnerName(ref string ownerName);
        c3sError SetOwnerName(string ownerName);
        caBatteryKind Batterykind { get; }
        caBatteryLevel BatteryLevel { get; }
        c3sError IsSupportUploadMov();
        c3sError IsSupportUploadMov2();
        c3sError IsSupportReplaceTag();
        c3sError IsSupportReplaceRotationAngle();
        c3sError IsSupportMyCamera();
        c3sError IsSupportDirectOperation();
        bool IsSupportDelete { get; }
        uint TransSize_Camera2Pc { get; }
        uint TransSize_Pc2Camera { get; }
        caCardType CardType { get; }
        c3sError GetMediaInfo(out IC3SUtilMediaInfo itfMediaInfo);
        c3sError CheckSendBodyData(string path, out IC3SUtilGroup itfSameGroup);
        c3sError SendBodyData(string path, uint chunkSize, c3sDataProgressCBR progressCB, object refer,
                              ManualResetEvent cancelEvent, DateTime fileDate, out IC3SUtilGroup itfNewGroup);
    }

    public interface IC3SUtilMediaInfo
    {
        double FreeSpace { get; }
        double MaxCapacity { get; }
        c3sMediaAccessCapability AccessCapability { get; }
    }

    public interface IC3SUtilGroupArray
    {
        int Count { get; }
        IC3SUtilGroup this[int index] { get; }
        void Add(IC3SUtilGroup itfGroup);
        void AddArray(IC3SUtilGroupArray itfGroupArray);
        void Clear();
        IC3SUtilGroupArray Copy();
        void RemoveAt(int index);
    }

    public interface IC3SUtilGroupFilter
    {
        c3sError ByTransfered(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, bool isTransfered);
        c3sError ByObjectFormatCode(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, PTPObjectFormat[] formats, bool isInclude);
        c3sError GetIC3SUtilFilterElementList(C3SUtilFilterType[] filterTypes, out List<IC3SUtilFilterElement> elements);
        void DestroyIC3SUtilFilterElementList(ref List<IC3SUtilFilterElement> elements);
    }

    public interface IC3SUtilGroupSorter
    {
        c3sError ByKind(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, c3sutilSortKind sortKind);
    }

    public interface IC3SUtilFilterElement
    {
        c3sError GetFilterGroupList(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst);
        c3sError GetFilterElementList(IC3SUtilGroupArray src, out List<IC3SUtilFilterElement> elements);
        c3sError GetGroupCount(IC3SUtilGroupArray src, out int count);
        C3SUtilFilterType UtilFilterType { get; }
        int DateTimeLevel { get; }
        DateTime CaptureDate { get; }
        string Name { get; }
        C3SUtilFileFormat FileFormat { get; }
        bool IsWavOnly { get; }
        PTPObjectFormat ObjectFormatCode { get; }
    }

    public interface IC3SUtilGroup
    {
        PTPObjectFormat MainObjectFormatCode { get; }
        c3sError GetObjectFormatCodeList(out PTPObjectFormat[] formats);
        string MainName { get; }
        string ImageNumber { get; }
        DateTime MainCaptureDate { get; }
        ulong MainSize { get; }
        ulong SoundMemoSize { get; }
        ulong TotalSize { get; }
        int ThumbWidth { get; }
        int ThumbHeight { get; }
        int MainDispImgWidth { get; }
        int MainDispImgHeight { get; }
        int MainImgWidth { get; }
        int MainImgHeight { get; }
        bool IsThumbWide { get; }
        Rectangle ThumbViewArea { get; }
        c3sError GetThumbDataEx(out MemoryStream thumbStream);
        c3sError GetDispData(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent, out MemoryStream dispStream);
        caRotationAngle RotationAngle { get; }
        c3sError ReplaceRotationAngle(caRotationAngle angle);
        bool IsReadOnly { get; }
        c3sError SetReadOnly(bool isReadOnly);
        c3sError DeleteBodyData();
        c3sError GetExifDataEx();
        c3sError GetExifInfoList(out List<string> titles, out List<string> values);
        uint Rate { get; }
        uint CaptureRate32 { get; }
        uint Scale { get; }
        uint CaptureScale32 { get; }
        double PlayTime { get; }
        c3sError GetMovieType(out List<c3sutilMovieType> movieTypes);
        c3sError GetFileCategory(out c3sutilFileCategory category);
        c3sError GetEditType(out c3sutilEditType editType);
        bool IsTrans { get; set; }
        bool IsStitchName { get; }
        object AssistantData { get; set; }
        c3sError GetBodyDataByObjectFormatCode(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                               c3sStreamType streamType, out Stream bodyStream, PTPObjectFormat format);
        c3sError AutoTransferBodyData4Cacheless(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                                out List<string> destPaths);
        c3sError AutoTransferBodyData4Free(uint chunkSize, c3sDataProgressCBR progressCB, object refer, ManualResetEvent cancelEvent,
                                           string folder, out List<string> destPaths);
    }

    public interface IC3SUtilDirectOperation
    {
        void End();
        c3sError GetTargetList(out IC3SUtilGroupArray itfGroupArray);
        void NotifyCancelAccepted();
        c3sError NotifyProgress(uint offset, uint length);
    }

    public interface IC3SUtilMyCamera
    {
        c3sError StartMyCamera();
        void EndMyCamera();
        int CustomNum { get; }
        uint StartNum { get; }
        uint ItemKindNum { get; }
        uint DefaultSetName { get; }
        c3sError GetMyCameraData(uint index, myCam_KIND_ID kind, ref FileStream dataStream, ref string path);
        c3sError GetItemKindSpec(myCam_KIND_ID kind, ref uint bufferSize, ref uint kindNum, ref myCam_FORMAT_ID formatID);
        c3sError PrepareSetMyCameraData(uint index, myCam_KIND_ID kind, FileStream dataStream, string name);
        c3sError SetMyCameraData(uint index);
        c3sError EncodeJpeg4MyCamera(MemoryStream src, int width, int height, uint bufferSize, ref bool result, ref MemoryStream dst);
    }
}

namespace CommonServiceFramework
{
    public struct CSFError
    {
        public bool IsError;
    }

    /// <summary>How transferred files are put into subfolders of the destination.</summary>
    public enum nsFolderNamingRuleID
    {
        /// <summary>One subfolder per transfer day (yyyy_MM_dd), the files keep their numbers.</summary>
        CURRENT_DATE_SERIAL_NUMBER = 0,
    }
}

/*
 * Declares the managed views of a media player's COM interfaces so that .NET code can drive
 * playback and read media properties through runtime callable wrappers. IMDPDispatch6 carries the
 * player controls and hands out the property and frame-sample objects. IMDPMediaProp and its two
 * successors report stream details, and IMDPFrameSample describes a single frame sample. Every
 * interface is imported by its Guid. None of them sets InterfaceType, so the runtime treats each
 * as dual: it calls through vtable slots in declaration order, and the DispId values serve
 * late-bound IDispatch callers. Each successor interface restates its parent's methods before
 * adding its own, so the slots line up with the native layout.
 */
namespace MDPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Casting a player object to this interface makes the runtime call QueryInterface for this
    /// Guid. Its methods occupy vtable slots in the order written, so inserting, removing or
    /// reordering a member shifts every later call onto the wrong native method. DispIds run
    /// without gaps from 2 to 40 but mix hex and decimal: 0x13 is 19, the next is 20, and then 0x15
    /// is 21.
    /// </summary>
    [ComImport, Guid("D145F90D-DA0F-4C90-B7C8-96F312AC00DD"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IMDPDispatch6 : IMDPDispatch5
    {
        /// <summary>
        /// The string crosses as a BSTR that the marshaler allocates before the call and frees
        /// afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void put_URL([In, MarshalAs(UnmanagedType.BStr)] string bstrURL);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_URL();
        /// <summary>
        /// Flags such as fullScreen, autoStart and stretchToFit cross as plain 32-bit integers, so
        /// any nonzero value reaches native code unchanged rather than being normalised as a bool
        /// would be.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void put_fullScreen([In] int iFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        int get_fullScreen();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void put_autoStart([In] int bAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        int get_autoStart();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void put_stretchToFit([In] int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        int get_stretchToFit();
        /// <summary>
        /// ComAliasName only records the type-library name. The returned integer is converted to
        /// MDPPLAYERSTATE without a range check, so a state the managed enum lacks still arrives as
        /// its raw number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        [return: ComAliasName("MDPLib.MDPPLAYERSTATE")]
        MDPPLAYERSTATE get_playState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void put_rotateAngle([In] int angle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        int get_rotateAngle();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void put_backgroundText([In, MarshalAs(UnmanagedType.BStr)] string bstrText);
        /// <summary>
        /// The bitmap goes by reference as the _userHBITMAP wire structure that the wireHBITMAP
        /// alias names, not as a bare handle, so callers must fill that structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void put_backgroundBitmap([In, ComAliasName("MDPLib.wireHBITMAP")] ref _userHBITMAP hBitmap);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void play();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        void stop();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        void pause();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        void put_currentPosition([In] double dCurrentPosition);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        double get_currentPosition();
        /// <summary>
        /// Width and height come back through out parameters because the native result slot holds
        /// the HRESULT, which the runtime turns into an exception on failure. The same holds for
        /// every method here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        void get_controlPanelSize(out int width, out int height);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        void put_dblClkScreenChange([In] int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)]
        void get_mediaFileType(out int pMediaFlgs);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        void put_screenMode([In] int screenMode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)]
        int get_screenMode();
        /// <summary>
        /// Each call returns a wrapper around the COM object the player hands back. The wrapper
        /// keeps a native reference until it is released or collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPMediaProp get_mediaProp();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPSysProp get_systemProp();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        void put_volume([In] int volumePos);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        int get_volume();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        void put_muteState([In] int muteState);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1e)]
        int get_muteState();
        /// <summary>
        /// The four version parts arrive as separate unsigned 16-bit values. For example, major 1,
        /// minor 2, build 3 and revision 4 can be combined by the caller as new Version(1, 2, 3,
        /// 4).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)]
        void get_MDPVersion(out ushort pMajor, out ushort pMinor, out ushort pBuild, out ushort pRevision);
        /// <summary>
        /// The position is also exposed as a 64-bit integer beside the double-based currentPosition
        /// pair. This getter and the set_ method below are ordinary slot-ordered methods like the
        /// put_/get_ ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)]
        long get_currentPosLong();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)]
        void set_currentPosLong([In] long llPos);
        /// <summary>
        /// Returns a VARIANT unpacked into an object whose runtime type depends on what native code
        /// put in it, so callers must inspect it. This position-only overload has its own DispId,
        /// 0x22 (34).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_FrameSample([In] long pos);
        /// <summary>
        /// flag_value is packed into a VARIANT according to the boxed value's runtime type, so
        /// passing an int rather than a long changes what native code receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)]
        void set_MDPConfig([In] int flag_key, [In, MarshalAs(UnmanagedType.Struct)] object flag_value);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x24)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_MDPConfig([In] int flag_key);
        /// <summary>
        /// C# accepts this overload because the parameter lists differ. COM sees it as a separate
        /// slot with DispId 0x25 (37), distinct from the single-argument form at 0x22 (34).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x25)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_FrameSample([In] int format, [In] long pos);
        /// <summary>
        /// Returns the frame as an interface pointer rather than a VARIANT, which the runtime wraps
        /// and types as MDPFrameSample.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x26)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPFrameSample get_FrameSampleInterface([In] int format, [In] long pos);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        void put_rate([In] double dRate);
        /// <summary>
        /// DispId 40 is 0x28 and follows put_rate's 0x27 (39) directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        double get_rate();
    }

    /// <summary>
    /// Reports one frame sample's format id, position, dimensions, bit count and compression
    /// through separate getters, with the sample data itself returned as a VARIANT.
    /// </summary>
    [ComImport, Guid("4178C156-1981-46AE-964F-9A2D951C7A3A"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IMDPFrameSample
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        int get_FormatId();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        long get_Position();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        int get_Height();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        int get_Width();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_FrameSample();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        int get_BitCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        int get_Compression();
    }

    /// <summary>
    /// The base media-property interface has seventeen members at DispIds 1 to 0x11 (17). Its two
    /// successors below copy their order exactly.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("9B7BB4CD-5F0C-47AF-892F-4C148F29F342")]
    public interface IMDPMediaProp
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        ulong get_Duration();
        /// <summary>
        /// Both dimensions are unsigned 32-bit values written through out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void get_VideoOriginalSize(out uint plWidth, out uint plHeight);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        uint get_VideoBitCountPerPixel();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        double get_VideoFrameRate();
        /// <summary>
        /// GUID values come back as BSTR text, not System.Guid, so callers must parse them before
        /// comparing identities.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        uint get_AudioSamplesPerSec();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        uint get_AudioChannels();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        uint get_AudioBitRate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        bool isVideoInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        bool isAudioInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererName();
    }

    /// <summary>
    /// Restates all seventeen IMDPMediaProp methods with the same DispIds and order before adding
    /// two of its own. This is needed because a ComImport interface's vtable is built only from the
    /// members declared on it, so dropping the restated block would move the new methods into the
    /// base slots.
    /// </summary>
    [ComImport, Guid("F002DB65-F888-468F-95AE-C284C7616CEE"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IMDPMediaProp2 : IMDPMediaProp
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        ulong get_Duration();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void get_VideoOriginalSize(out uint plWidth, out uint plHeight);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        uint get_VideoBitCountPerPixel();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        double get_VideoFrameRate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        uint get_AudioSamplesPerSec();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        uint get_AudioChannels();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        uint get_AudioBitRate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        bool isVideoInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        bool isAudioInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererName();
        /// <summary>
        /// First member beyond the base interface, at DispId 0x12 (18).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        bool isSelnevelCameraMov();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        uint get_VideoSignalRange();
    }

    /// <summary>
    /// Repeats the nineteen IMDPMediaProp2 members in the same order and adds three more at DispIds
    /// 20, 0x15 and 0x16. That gives twenty-two methods after the IDispatch entries, and any edit
    /// to the repeated block must match the parent interface exactly.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("D4E53DD5-BE65-418C-97AD-EFB051A74401")]
    public interface IMDPMediaProp3 : IMDPMediaProp2
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        ulong get_Duration();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void get_VideoOriginalSize(out uint plWidth, out uint plHeight);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        uint get_VideoBitCountPerPixel();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        double get_VideoFrameRate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        uint get_AudioSamplesPerSec();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        uint get_AudioChannels();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        uint get_AudioBitRate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioTypeGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_AudioCodecName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        bool isVideoInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        bool isAudioInfoAvailable();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererGUID();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_VideoRendererName();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        bool isSelnevelCameraMov();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        uint get_VideoSignalRange();
        /// <summary>
        /// Rate and scale come back as two separate unsigned integers through out parameters, so
        /// any ratio between them is formed by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        void get_CaptureRateScale(out uint pulRate, out uint pulScale);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        void get_PlayRateScale(out uint pulRate, out uint pulScale);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)]
        bool isHighSpeedMovie();
    }
}

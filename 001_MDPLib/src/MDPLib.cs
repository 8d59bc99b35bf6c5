/*
 * Declares the managed COM interop view of a player component: three versions of a player
 * interface, an event dispatch interface with matching delegates, two frame-sample interfaces and
 * two system-property interfaces. The runtime builds every call from the attributes alone. The
 * Guid selects the interface for QueryInterface, declaration order fixes the vtable slot, and
 * MarshalAs decides how strings (BSTR), objects (VARIANT) and interface pointers cross the
 * boundary. Each later version repeats its base's members in the same order before adding its own.
 * No method sets PreserveSig, so a failing HRESULT surfaces as a COMException.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MDPLib
{
    /// <summary>
    /// Handler shape for the PlayStateChange event, with the same parameter list as DispId 1 in
    /// IMDPPlayerEvents. ComVisible(false) keeps the delegate out of what is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void IMDPPlayerEvents_PlayStateChangeEventHandler(int NewState);
    /// <summary>
    /// Handler shape for PlayerEventNotify (DispId 2): an event code plus one int argument, passed
    /// through as raw ints.
    /// </summary>
    [ComVisible(false)]
    public delegate void IMDPPlayerEvents_PlayerEventNotifyEventHandler(int EventID, int param);

    /// <summary>
    /// For an InterfaceIsIUnknown interface the CLR assigns vtable slots in declaration order after
    /// the three IUnknown slots. Reordering, inserting or removing a member here shifts every later
    /// slot, so calls would reach the wrong native method.
    /// </summary>
    [ComImport]
    [Guid("0085955F-CADC-484D-954E-141B0BD34542")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMDPPlayer
    {
        /// <summary>
        /// The string is marshalled as a BSTR for the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_URL([MarshalAs(UnmanagedType.BStr)] string bstrURL);
        /// <summary>
        /// The value comes back through the ref parameter rather than as a return value, so callers
        /// must pass an assignable variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_URL([MarshalAs(UnmanagedType.BStr)] ref string pbstrURL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_fullScreen(int iFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_fullScreen(ref int piFullScreen);
        /// <summary>
        /// Switches such as this are plain ints, so whatever value the caller passes reaches the
        /// native method unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_autoStart(int bAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_autoStart(ref int pbAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_stretchToFit(int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_stretchToFit(ref int pbEnabled);
        /// <summary>
        /// The state is written into the caller's MDPPLAYERSTATE variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_playState([ComAliasName("MDPLib.MDPPLAYERSTATE")] ref MDPPLAYERSTATE pmdpps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_rotateAngle(int angle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_rotateAngle(ref int pAngle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundText([MarshalAs(UnmanagedType.BStr)] string bstrText);
        /// <summary>
        /// The bitmap is passed by reference as the _userHBITMAP struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundBitmap([ComAliasName("MDPLib.wireHBITMAP")] ref _userHBITMAP hBitmap);
    }

    /// <summary>
    /// Base members are repeated in the base's order because the CLR does not lay out inherited
    /// members in a derived IUnknown interface's vtable. Without the repeats, put_screenMode would
    /// take slot 3, where the native object has put_URL.
    /// </summary>
    [ComImport]
    [Guid("AB1BC468-2135-47BC-9F41-149999E26D4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMDPPlayer2 : IMDPPlayer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_URL([MarshalAs(UnmanagedType.BStr)] string bstrURL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_URL([MarshalAs(UnmanagedType.BStr)] ref string pbstrURL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_fullScreen(int iFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_fullScreen(ref int piFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_autoStart(int bAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_autoStart(ref int pbAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_stretchToFit(int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_stretchToFit(ref int pbEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_playState([ComAliasName("MDPLib.MDPPLAYERSTATE")] ref MDPPLAYERSTATE pmdpps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_rotateAngle(int angle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_rotateAngle(ref int pAngle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundText([MarshalAs(UnmanagedType.BStr)] string bstrText);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundBitmap([ComAliasName("MDPLib.wireHBITMAP")] ref _userHBITMAP hBitmap);
        /// <summary>
        /// First member that exists only from this version on; its slot follows the thirteen
        /// repeated IMDPPlayer members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_screenMode(int screenMode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_screenMode(ref int pScreenMode);
        /// <summary>
        /// Both dimensions come back in one call through the two ref parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_controlPanelSize(ref int width, ref int height);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_dblClkScreenChange(int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_mediaFileType(ref int pMediaFlgs);
        /// <summary>
        /// The ref parameter receives an interface pointer, wrapped as an MDPMediaProp runtime
        /// callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_mediaProp([MarshalAs(UnmanagedType.Interface)] ref MDPMediaProp ppProp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_systemProp([MarshalAs(UnmanagedType.Interface)] ref MDPSysProp ppProp);
    }

    /// <summary>
    /// Repeats all nineteen IMDPPlayer2 members in order, then adds the version query and the two
    /// config accessors.
    /// </summary>
    [ComImport]
    [Guid("01AF268B-56A9-44BE-B72B-D47E0E8DB657")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMDPPlayer3 : IMDPPlayer2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_URL([MarshalAs(UnmanagedType.BStr)] string bstrURL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_URL([MarshalAs(UnmanagedType.BStr)] ref string pbstrURL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_fullScreen(int iFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_fullScreen(ref int piFullScreen);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_autoStart(int bAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_autoStart(ref int pbAutoStart);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_stretchToFit(int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_stretchToFit(ref int pbEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_playState([ComAliasName("MDPLib.MDPPLAYERSTATE")] ref MDPPLAYERSTATE pmdpps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_rotateAngle(int angle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_rotateAngle(ref int pAngle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundText([MarshalAs(UnmanagedType.BStr)] string bstrText);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_backgroundBitmap([ComAliasName("MDPLib.wireHBITMAP")] ref _userHBITMAP hBitmap);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_screenMode(int screenMode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_screenMode(ref int pScreenMode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_controlPanelSize(ref int width, ref int height);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_dblClkScreenChange(int bEnabled);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_mediaFileType(ref int pMediaFlgs);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_mediaProp([MarshalAs(UnmanagedType.Interface)] ref MDPMediaProp ppProp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_systemProp([MarshalAs(UnmanagedType.Interface)] ref MDPSysProp ppProp);
        /// <summary>
        /// Four ushort parts come back through separate ref parameters in a single call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_MDPVersion(ref ushort pMajor, ref ushort pMinor, ref ushort pBuild, ref ushort pRevision);
        /// <summary>
        /// UnmanagedType.Struct marshals the object as a VARIANT, so the value's runtime type fixes
        /// the VARIANT type the native side sees. For example, a boxed int goes as VT_I4 and a
        /// string as VT_BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void set_MDPConfig(int flag_key, [MarshalAs(UnmanagedType.Struct)] object flag_value);
        /// <summary>
        /// The VARIANT the native side fills in comes back boxed as a managed object, so the caller
        /// has to cast it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_MDPConfig(int flag_key, [MarshalAs(UnmanagedType.Struct)] ref object flag_value);
    }

    /// <summary>
    /// A pure IDispatch interface, so calls on it arrive through Invoke. The DispId values bind
    /// each method, not its declaration order.
    /// </summary>
    [ComImport]
    [Guid("24A4DCF6-AB31-4980-B14C-7CD5EB0C8439")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IMDPPlayerEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void PlayStateChange(int NewState);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void PlayerEventNotify(int EventID, int param);
    }

    /// <summary>
    /// Returns sample data for a 64-bit position as a VARIANT, which comes back as a boxed object.
    /// </summary>
    [ComImport]
    [Guid("52B65E8A-ECAB-4372-A3A7-6C71CAFEFD80")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMDPSampleGrabber
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_FrameSample(long pos, [MarshalAs(UnmanagedType.Struct)] ref object data);
    }

    /// <summary>
    /// Repeats get_FrameSample(long, ref object) first so it keeps its base slot. The format-taking
    /// overloads follow in the next slots.
    /// </summary>
    [ComImport]
    [Guid("0F856A67-6087-4E21-9411-25EE0ABD0302")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMDPSampleGrabber2 : IMDPSampleGrabber
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_FrameSample(long pos, [MarshalAs(UnmanagedType.Struct)] ref object data);
        /// <summary>
        /// Overload with an extra leading format argument. C# picks between the two get_FrameSample
        /// members by argument count, but each still maps to its own vtable slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_FrameSample(int format, long pos, [MarshalAs(UnmanagedType.Struct)] ref object data);
        /// <summary>
        /// Same inputs as the format overload, but the result comes back as an MDPFrameSample
        /// interface pointer instead of a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_FrameSampleInterface(int format, long pos, [MarshalAs(UnmanagedType.Interface)] ref MDPFrameSample ppFrameSample);
    }

    /// <summary>
    /// Without an InterfaceType attribute the interface is dual, as FDual also states. Early-bound
    /// calls use slots that follow the seven IUnknown and IDispatch slots, so order matters here as
    /// well as the DispIds.
    /// </summary>
    [ComImport]
    [Guid("5E40FBCC-18B3-4E48-AE47-785BD296532E")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMDPSysProp
    {
        /// <summary>
        /// Values come back as return values here, unlike the player interfaces, because the
        /// runtime maps the native retval to the managed result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SystemInfo([In] uint propId);
        /// <summary>
        /// Device counts and the index-based info calls below share the uint deviceIdx parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        uint get_DisplayDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_DisplayDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        uint get_SoundDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SoundDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_IEVersion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_WMPVersion();
        /// <summary>
        /// The filter is named by a GUID passed as a BSTR string rather than as a Guid struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        uint get_DShowFilterMeritByGUID([MarshalAs(UnmanagedType.BStr)][In] string filterGUID);
        /// <summary>
        /// Lookups by property name return a VARIANT as object, so the managed type of the result
        /// depends on what the native side returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_SystemInfoByName([MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DisplayDeviceInfoByName([In] uint deviceIdx, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_SoundDeviceInfoByName([In] uint deviceIdx, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        uint get_DShowFilterCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DShowFilterInfoByName([MarshalAs(UnmanagedType.BStr)][In] string filterGUID, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DShowFilterInfo([In] uint filterIdx, [In] uint propId);
    }

    /// <summary>
    /// Repeats IMDPSysProp's fourteen members with the same DispIds and order, then adds
    /// QueryContainer as DispId 15. The repeats keep both early- and late-bound calls on matching
    /// entries.
    /// </summary>
    [ComImport]
    [Guid("3EBED9C6-8631-47D3-90B2-ABA85DD79DBB")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMDPSysProp2 : IMDPSysProp
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SystemInfo([In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        uint get_DisplayDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_DisplayDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        uint get_SoundDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SoundDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_IEVersion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_WMPVersion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        uint get_DShowFilterMeritByGUID([MarshalAs(UnmanagedType.BStr)][In] string filterGUID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_SystemInfoByName([MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DisplayDeviceInfoByName([In] uint deviceIdx, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_SoundDeviceInfoByName([In] uint deviceIdx, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        uint get_DShowFilterCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DShowFilterInfoByName([MarshalAs(UnmanagedType.BStr)][In] string filterGUID, [MarshalAs(UnmanagedType.BStr)][In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_DShowFilterInfo([In] uint filterIdx, [In] uint propId);
        /// <summary>
        /// Takes a query string as a BSTR and returns an interface pointer wrapped as
        /// MDPSysPropContainer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPSysPropContainer QueryContainer([MarshalAs(UnmanagedType.BStr)][In] string bsQueryString);
    }
}

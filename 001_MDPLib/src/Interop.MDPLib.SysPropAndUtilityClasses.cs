/*
 * Exposes native COM components to .NET: creating any of these classes with new activates the COM
 * object registered under its Guid, and every extern member forwards its call to that object. The
 * interop marshaler converts BSTR strings and VARIANT objects in both directions. The first class
 * reads system, display, sound and DirectShow filter properties, either by numeric id as strings
 * or by name as VARIANTs, and hands out property containers through QueryContainer. The second
 * class walks those containers. The third class opens a path with an integer type and returns
 * frame samples by position and angle.
 */
namespace MDPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterface none means no class interface is generated, so COM clients see only the
    /// implemented interfaces. PreserveSig is not set, so a failing HRESULT from any call here
    /// surfaces as a .NET exception rather than a return code.
    /// </summary>
    [TypeLibType((short) 2), ComImport, Guid("B1E2FAB7-719B-4342-BCDC-A2ED267AF7E2"), ClassInterface((short) 0)]
    public class MDPSysPropClass : IMDPSysProp, MDPSysProp, IMDPSysProp2
    {
        /// <summary>
        /// Id-based lookups return the native BSTR converted to a .NET string, while the ByName
        /// getters below return a VARIANT instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern string get_SystemInfo([In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern uint get_DisplayDeviceCount();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern string get_DisplayDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern uint get_SoundDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_SoundDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_IEVersion();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern string get_WMPVersion();
        /// <summary>
        /// The filter GUID travels as a BSTR, not a System.Guid, so it must be in a text form the
        /// native side parses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern uint get_DShowFilterMeritByGUID([In, MarshalAs(UnmanagedType.BStr)] string filterGUID);
        /// <summary>
        /// MarshalAs Struct on an object return means a VARIANT, so the result can be any
        /// automation type, including null for VT_EMPTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_SystemInfoByName([In, MarshalAs(UnmanagedType.BStr)] string propName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_DisplayDeviceInfoByName([In] uint deviceIdx, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern object get_SoundDeviceInfoByName([In] uint deviceIdx, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern uint get_DShowFilterCount();
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern object get_DShowFilterInfoByName([In, MarshalAs(UnmanagedType.BStr)] string filterGUID, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        /// <summary>
        /// Unlike the other id-based getters, this one returns a VARIANT rather than a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_DShowFilterInfo([In] uint filterIdx, [In] uint propId);
        /// <summary>
        /// The explicit IMDPSysProp2 implementations repeat the public members without DispIds, and
        /// a call made through an IMDPSysProp2 reference binds here rather than to the public
        /// virtual method of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPSysProp2.get_SystemInfo([In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern uint IMDPSysProp2.get_DisplayDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPSysProp2.get_DisplayDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern uint IMDPSysProp2.get_SoundDeviceCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPSysProp2.get_SoundDeviceInfo([In] uint deviceIdx, [In] uint propId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern string IMDPSysProp2.get_IEVersion();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern string IMDPSysProp2.get_WMPVersion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern uint IMDPSysProp2.get_DShowFilterMeritByGUID([In, MarshalAs(UnmanagedType.BStr)] string filterGUID);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IMDPSysProp2.get_SystemInfoByName([In, MarshalAs(UnmanagedType.BStr)] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IMDPSysProp2.get_DisplayDeviceInfoByName([In] uint deviceIdx, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IMDPSysProp2.get_SoundDeviceInfoByName([In] uint deviceIdx, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern uint IMDPSysProp2.get_DShowFilterCount();
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IMDPSysProp2.get_DShowFilterInfoByName([In, MarshalAs(UnmanagedType.BStr)] string filterGUID, [In, MarshalAs(UnmanagedType.BStr)] string propName);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IMDPSysProp2.get_DShowFilterInfo([In] uint filterIdx, [In] uint propId);
        /// <summary>
        /// Only this public member takes a query string and returns a container; it is the entry
        /// point into the tree of containers walked by MDPSysPropContainerClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MDPSysPropContainer QueryContainer([In, MarshalAs(UnmanagedType.BStr)] string bsQueryString);
    }

    /// <summary>
    /// Children and properties are reached in two steps: an index yields a name, and that name then
    /// fetches the child container or the property's VARIANT value.
    /// </summary>
    [TypeLibType((short) 2), Guid("FBF551F4-0E86-422F-A266-39D30E372692"), ComImport, ClassInterface((short) 0)]
    public class MDPSysPropContainerClass : IMDPSysPropContainer, MDPSysPropContainer
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern uint get_NumberOfChildContainers();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern string get_ChildContainerName([In] uint dwIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MDPSysPropContainer get_ChildContainer([In, MarshalAs(UnmanagedType.BStr)] string bsContainer);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern uint get_NumberOfProps();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern string get_PropName([In] uint dwIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Prop([In, MarshalAs(UnmanagedType.BStr)] string bsPropName);
        /// <summary>
        /// Takes a query string rather than a plain child name, like QueryContainer does at the top
        /// level.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MDPSysPropContainer QueryChildContainer([In, MarshalAs(UnmanagedType.BStr)] string bsQueryString);
    }

    [TypeLibType((short) 2), Guid("8427FB59-1174-47E6-88C1-CFFED26D7BF5"), ComImport, ClassInterface((short) 0)]
    public class MDPUtilityClass : IMDPUtility, MDPUtility
    {
        /// <summary>
        /// mtype is an int passed straight to the native side, and its values are not defined here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void open([In, MarshalAs(UnmanagedType.BStr)] string bsPath, [In] int mtype);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void close();
        /// <summary>
        /// pos is a 64-bit integer passed by value, and the result is another COM interface
        /// wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern MDPFrameSample get_FrameSample([In] long pos, [In] int angle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_MoviePath();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern int get_MediaType();
        /// <summary>
        /// The bool return uses the default COM interop conversion from VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern bool is_CanonCameraMov();
    }
}

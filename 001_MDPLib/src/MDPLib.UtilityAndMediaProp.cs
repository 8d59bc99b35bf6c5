/*
 * Declares COM interop types whose calls the runtime forwards to native code. IMDPUtility takes a
 * path and media type in open and returns frame samples, the movie path and the media type.
 * IMDPSysPropContainer exposes a tree of named child containers and named properties.
 * MDPFrameSampleClass and MDPMediaPropClass are creatable COM classes whose extern members forward
 * to the native object, and MDPMediaPropClass answers through three interface versions. Strings
 * cross as BSTR, values of open type as VARIANT and objects as wrapped interface pointers, and
 * MDPPLAYERSTATE names player states as the ints 0 to 11.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace MDPLib
{
    /// <summary>
    /// This Guid is the IID, the same one that MDPUtility declares, so both names reach one COM
    /// interface. FDual allows calls through the vtable or by DispId through IDispatch.
    /// </summary>
    [Guid("C12CA746-9B28-497B-8C94-2DA12387BA8D")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMDPUtility
    {
        /// <summary>
        /// A ComImport interface binds its members to vtable slots in declaration order. Adding,
        /// removing or reordering members here sends every later call to the wrong native method.
        /// InternalCall with MethodCodeType.Runtime leaves no C# body, and bsPath goes in as a BSTR
        /// that the marshaler allocates and frees around the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        void open([MarshalAs(UnmanagedType.BStr), In] string bsPath, [In] int mtype);

        /// <summary>
        /// No member in this file uses PreserveSig, so a failing HRESULT from the native method
        /// comes back as an exception instead of a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        void close();

        /// <summary>
        /// The returned pointer is wrapped in a runtime callable wrapper typed as MDPFrameSample,
        /// whose CoClass is MDPFrameSampleClass; a null pointer comes back as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPFrameSample get_FrameSample([In] long pos, [In] int angle);

        /// <summary>
        /// The native side allocates the BSTR, and the marshaler copies it into a .NET string and
        /// frees it, so the caller has nothing to release.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_MoviePath();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        int get_MediaType();

        /// <summary>
        /// With no MarshalAs, a bool on a COM interface crosses as VARIANT_BOOL, where 0 reads as
        /// false and VARIANT_TRUE (-1) as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        bool is_CanonCameraMov();
    }

    /// <summary>
    /// This is the same IID as MDPSysPropContainer. Children and props are each found in two steps,
    /// a name by index and then content by that name, so a full walk reads the count, asks for a
    /// name per index and looks each name up.
    /// </summary>
    [Guid("32B7B075-4531-47AF-9C4A-BE616426FDC4")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMDPSysPropContainer
    {
        /// <summary>
        /// The count is a uint, so an empty container gives 0, and a loop bound written as count -
        /// 1 would wrap to 4294967295 rather than become -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        uint get_NumberOfChildContainers();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_ChildContainerName([In] uint dwIndex);

        /// <summary>
        /// The name goes in as a BSTR that exists only for the call, and the child comes back as a
        /// wrapped interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPSysPropContainer get_ChildContainer([In, MarshalAs(UnmanagedType.BStr)] string bsContainer);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        uint get_NumberOfProps();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_PropName([In] uint dwIndex);

        /// <summary>
        /// UnmanagedType.Struct on an object return marshals a VARIANT. The .NET type that arrives,
        /// such as string, int or array, follows the variant type the native side set, so a caller
        /// needs to check it before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Prop([In, MarshalAs(UnmanagedType.BStr)] string bsPropName);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MDPSysPropContainer QueryChildContainer([In, MarshalAs(UnmanagedType.BStr)] string bsQueryString);
    }

    /// <summary>
    /// For a ComImport class, new MDPFrameSampleClass() creates the COM object whose CLSID is this
    /// Guid. ClassInterface None generates no class interface, so the object is reached only
    /// through the listed interfaces.
    /// </summary>
    [Guid("735EC7CE-6504-4038-8579-06041BB194EE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class MDPFrameSampleClass : IMDPFrameSample, MDPFrameSample
    {
        /// <summary>
        /// An extern member here has no managed body; a call on a class reference goes to the
        /// native object through the interface that declares the member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern int get_FormatId();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public virtual extern long get_Position();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        public virtual extern int get_Height();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern int get_Width();

        /// <summary>
        /// The value is marshaled as a VARIANT: one holding a byte SAFEARRAY arrives as byte[], and
        /// other variant types arrive as their matching .NET type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_FrameSample();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        public virtual extern int get_BitCount();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(7)]
        public virtual extern int get_Compression();
    }

    /// <summary>
    /// Values follow declaration order from 0, so inserting or reordering a member renumbers every
    /// later one and breaks agreement with any int the native side uses.
    /// </summary>
    public enum MDPPLAYERSTATE
    {
        /// <summary>
        /// Value 0, which is also what an unset MDPPLAYERSTATE field holds.
        /// </summary>
        STATE_NONE,
        STATE_STANDBY,
        STATE_PLAY,
        STATE_PAUSING,
        STATE_PAUSE,
        STATE_STOPPING,
        STATE_STOP,
        STATE_PLAYERSTOPPED,
        STATE_PLAYSTARTING,
        STATE_PLAYCOMPLETED,
        STATE_ABORTING,
        /// <summary>
        /// Value 11, equal to the number of states declared before it, so it can size an array or
        /// bound a loop over them.
        /// </summary>
        STATE_MAX
    }

    /// <summary>
    /// Implements three versions of the media property interface. The runtime keeps a separate
    /// vtable for each interface, so the explicit blocks below route calls made through
    /// IMDPMediaProp2 or IMDPMediaProp3 to that interface's own slots.
    /// </summary>
    [Guid("61E8DE56-D04E-4574-8C3E-706E05A6241B")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public class MDPMediaPropClass : IMDPMediaProp, MDPMediaProp, IMDPMediaProp2, IMDPMediaProp3
    {
        /// <summary>
        /// The public members carry DispIds 1 to 17; the explicit IMDPMediaProp2 and IMDPMediaProp3
        /// blocks repeat these 17 names without DispIds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern ulong get_Duration();

        /// <summary>
        /// Width and height come back through two out parameters rather than a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public virtual extern void get_VideoOriginalSize(out uint plWidth, out uint plHeight);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        public virtual extern uint get_VideoBitCountPerPixel();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern double get_VideoFrameRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_VideoTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_VideoCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_VideoCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(8)]
        public virtual extern uint get_AudioSamplesPerSec();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(9)]
        public virtual extern uint get_AudioChannels();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(10)]
        public virtual extern uint get_AudioBitRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_AudioTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_AudioCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_AudioCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(14)]
        public virtual extern bool isVideoInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(15)]
        public virtual extern bool isAudioInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_VideoRendererGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_VideoRendererName();

        /// <summary>
        /// Calls made through an IMDPMediaProp2 reference land on these explicit implementations,
        /// not on the public members above.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern ulong IMDPMediaProp2.get_Duration();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern void IMDPMediaProp2.get_VideoOriginalSize(out uint plWidth, out uint plHeight);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp2.get_VideoBitCountPerPixel();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern double IMDPMediaProp2.get_VideoFrameRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_VideoTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_VideoCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_VideoCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp2.get_AudioSamplesPerSec();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp2.get_AudioChannels();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp2.get_AudioBitRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_AudioTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_AudioCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_AudioCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern bool IMDPMediaProp2.isVideoInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern bool IMDPMediaProp2.isAudioInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_VideoRendererGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp2.get_VideoRendererName();

        /// <summary>
        /// Public and without a DispId. By C# rules, a public member also implements a
        /// same-signature member of any listed interface that has no explicit implementation here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern bool isSelnevelCameraMov();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern uint get_VideoSignalRange();

        /// <summary>
        /// IMDPMediaProp3 gets its own explicit copies of 19 members: the 17 above plus
        /// isSelnevelCameraMov and get_VideoSignalRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern ulong IMDPMediaProp3.get_Duration();

        /// <summary>
        /// MDPController.GetPair calls this slot through IMDPMediaProp3 and widens the two uints to
        /// width and height; both are 0 there when the call throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern void IMDPMediaProp3.get_VideoOriginalSize(out uint plWidth, out uint plHeight);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp3.get_VideoBitCountPerPixel();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern double IMDPMediaProp3.get_VideoFrameRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_VideoTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_VideoCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_VideoCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp3.get_AudioSamplesPerSec();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp3.get_AudioChannels();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp3.get_AudioBitRate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_AudioTypeGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_AudioCodecGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_AudioCodecName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern bool IMDPMediaProp3.isVideoInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern bool IMDPMediaProp3.isAudioInfoAvailable();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_VideoRendererGUID();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IMDPMediaProp3.get_VideoRendererName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern bool IMDPMediaProp3.isSelnevelCameraMov();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        extern uint IMDPMediaProp3.get_VideoSignalRange();

        /// <summary>
        /// Rate and scale come back as two uints through out parameters. MDPController reads them
        /// through IMDPMediaProp3 with GetPair, which leaves both at 0 when the call throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void get_CaptureRateScale(out uint pulRate, out uint pulScale);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void get_PlayRateScale(out uint pulRate, out uint pulScale);

        /// <summary>
        /// Crosses as VARIANT_BOOL like the other bool members; MDPController.isHighSpeedMovie
        /// reads it through MediaProp.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern bool isHighSpeedMovie();
    }
}

/*
 * Declares COM interop types: four interfaces that each pair a COM interface with a creatable
 * class, one empty dual interface, and a struct whose fields share storage.
 */
namespace MDPLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Through CoClass, writing new MDPSysPropContainer() in C# creates an
    /// MDPSysPropContainerClass. The four interfaces below work the same way.
    /// </summary>
    [ComImport, Guid("32B7B075-4531-47AF-9C4A-BE616426FDC4"), CoClass(typeof(MDPSysPropContainerClass))]
    public interface MDPSysPropContainer : IMDPSysPropContainer
    {
    }

    [ComImport, Guid("C12CA746-9B28-497B-8C94-2DA12387BA8D"), CoClass(typeof(MDPUtilityClass))]
    public interface MDPUtility : IMDPUtility
    {
    }

    [ComImport, Guid("4178C156-1981-46AE-964F-9A2D951C7A3A"), CoClass(typeof(MDPFrameSampleClass))]
    public interface MDPFrameSample : IMDPFrameSample
    {
    }

    [ComImport, Guid("5E40FBCC-18B3-4E48-AE47-785BD296532E"), CoClass(typeof(MDPSysPropClass))]
    public interface MDPSysProp : IMDPSysProp
    {
    }

    [ComImport, Guid("9B7BB4CD-5F0C-47AF-892F-4C148F29F342"), CoClass(typeof(MDPMediaPropClass))]
    public interface MDPMediaProp : IMDPMediaProp
    {
    }

    [ComImport, Guid("05CBDD52-35E8-48F1-BFFD-3AC08E255181"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IMDPDispatch5
    {
    }

    /// <summary>
    /// All three fields start at offset 0, so they overlap like a C union. Writing one overwrites
    /// the others, and the struct is as large as its largest field, 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 8)]
    public struct __MIDL_IWinTypes_0007
    {
        [FieldOffset(0)]
        public int hInproc;
        [FieldOffset(0)]
        public System.IntPtr hRemote;
        [FieldOffset(0)]
        public long hInproc64;
    }
}

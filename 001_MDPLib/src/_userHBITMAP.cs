/*
 * Sequential, eight-byte-packed layout: an int context field, then a nested field.
 */
namespace MDPLib
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct _userHBITMAP
    {
        public int fContext;
        public __MIDL_IWinTypes_0007 u;
    }
}

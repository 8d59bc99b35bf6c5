/*
 * Mirrors a bitmap header followed by a byte count and a raw buffer pointer, laid out in order
 * with four-byte packing for marshaling.
 */
namespace MDPLib
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack=4), ComConversionLoss]
    public struct _userBITMAP
    {
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        public ushort bmPlanes;
        public ushort bmBitsPixel;
        public uint cbSize;
        [ComConversionLoss]
        public IntPtr pBuffer;
    }
}

/*
 * Mirrors a native imaging COM interface and the structures and flags it exchanges, so image size,
 * pixel format and per-image flags can be read into managed code.
 */
namespace Renderer
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;


    #region unmanaged IImage interface and structures
    /// <summary>
    /// Imported through IUnknown, so the declared order of the methods fixes their vtable slots;
    /// reordering or removing one would call the wrong native function.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    public interface IImage
    {
        uint GetPhysicalDimension(out Size size);
        uint GetImageInfo(out ImageInfo info);
        uint SetImageFlags(uint flags);
        uint Draw(IntPtr hdc, ref RECT dstRect, IntPtr srcRect);
        uint PushIntoSink();
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    public enum InterpolationHint
    {
        Default = 0,
        NearestNeighbor = 1,
        Bilinear = 2,
        Averaging = 3,
        Bicubic = 4
    }

    /// <summary>
    /// Sequential layout keeps field order and sizes matching the native structure that
    /// GetImageInfo fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ImageInfo
    {
        /// <summary>
        /// Private, but kept so that the following fields stay at their native offsets.
        /// </summary>
        private Guid RawDataFormat;
        public RawPixelFormat PixelFormat;
        public Int32 Width;
        public Int32 Height;
        public Int32 TileWidth;
        public Int32 TileHeight;
        public double Xdpi;
        public double Ydpi;
        public SinkFlags Flags;
    }

    /// <summary>
    /// Bits may combine; for example, HasAlpha with ColorSpaceRGB gives 0x12. The Undef entries
    /// name bits that are given no meaning here.
    /// </summary>
    [Flags]
    public enum SinkFlags : uint
    {
        None = 0x00000000,
        Scalable = 0x00000001,  // Then you can use the DecodeScale or EncodeScale with various sizes to scale to before drawing / saving.
        HasAlpha = 0x00000002,  // Image contains partial alpha information, worth noting.
        HasTranslucent = 0x00000004,
        PartiallyScalable = 0x00000008,
        ColorSpaceRGB = 0x00000010,
        ColorSpaceCMYK = 0x00000020,
        ColorSpaceGray = 0x00000040,
        ColorSpaceYCBCR = 0x00000080,
        ColorSpaceYCCK = 0x00000100,
        Undef200 = 0x00000200,
        Undef400 = 0x00000400,
        Undef800 = 0x00000800,
        HasReaplDPI = 0x00001000,
        HasRealPixelSize = 0x00002000,
        FullWidth = 0x00004000,
        Multipass = 0x00008000,
        TopDown = 0x00010000,
        BottumUp = 0x00020000,
        Undef40000 = 0x00040000,
        Unddef80000 = 0x00080000,
        Composite = 0x00100000,
        WantProps = 0x00200000
    }

    // These are essentially copied from the .NET Bitmap class
    [Flags]
    public enum glImageLockMode
    {
        Read = 0x0001,
        Write = 0x0002,
        ReadWrite = Read | Write,
        UserInputBuffer = 0x0004
    }
    #endregion
}

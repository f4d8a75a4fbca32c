/*
 * Declares a COM image interface imported through IUnknown. Member order defines the native vtable
 * slots, so methods must not be reordered. LockBits fills a BitmapImageData that is later passed
 * back to UnlockBits.
 */
namespace Renderer
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

  #region IBitmapImage
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
    public interface IBitmapImage
    {
        uint GetSize(out Size size);
        uint GetPixelFormatID(out RawPixelFormat pixelFormat);
        uint LockBits(ref RECT rect, glImageLockMode flags, RawPixelFormat pixelFormat, out BitmapImageData lockedBitmapData);
        uint UnlockBits(ref BitmapImageData lockedBitmapData);
        uint GetPalette();
        uint SetPalette();
    }
  #endregion
}

#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace Renderer
{
	/// <summary>
	/// Defines the format of a bitmap image, the stride (offset to
	/// the start a data row), the pointer to the bitmap data, and a reserved field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BitmapImageData
	{
		/// <summary>Interger representing the width of the bitmap.</summary>
		public Int32 Width;
		/// <summary>Interger representing the height of the bitmap.</summary>
		public Int32 Height;
		/// <summary>Intervar holding the stride (offset) to the start of the pixel data.</summary>
		public Int32 Stride;
		/// <summary>The <see cref="RawPixelFormat">pixel format of the image data.</see></summary>
		public RawPixelFormat PixelFormat;
		/// <summary>Pointer to the start of the pixel data.</summary>
		public IntPtr Scan0;
		/// <summary>Reserved for future use.</summary>
		public IntPtr Reserved;
	}
}

#region Using directives

using System;

#endregion

namespace Renderer
{
	/// <summary>
	/// Specifies the action to take after the system releases
	/// the buffer.
	/// </summary>
	public enum BufferDisposalFlag
	{
		/// <summary>Leave the buffer as is.</summary>
		None = 0,
		/// <summary>Call <see cref="Memory.GlobalFree(IntPtr,bool)"/>.</summary>
		GlobalFree,
		/// <summary>Call <see cref="Memory.CoTaskMemFree"/>.</summary>
		CoTaskMemFree,
		/// <summary>Call <see cref="Memory.UnmapViewOfFile"/>.</summary>
		UnmapView,
	}
}

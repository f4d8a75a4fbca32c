using System;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls
{
	/// <summary>
	/// Pages of a page change: the one left and the one shown
	/// </summary>
	public class PageEventArgs : EventArgs
	{
		/// <summary>
		/// Both pages are plain settable properties, and neither is checked for null.
		/// </summary>
		public IPage OldPage { get; set; }
		public IPage NewPage { get; set; }
	}
}

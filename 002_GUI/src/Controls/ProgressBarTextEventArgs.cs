using System;

namespace Renderer.Controls
{
	/// <summary>
	/// Carries the text a <see cref="ProgressBar"/> displays for its value.
	/// </summary>
	public class ProgressBarTextEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the text to display.
		/// </summary>
		public string Text { get; set; }
	}
}

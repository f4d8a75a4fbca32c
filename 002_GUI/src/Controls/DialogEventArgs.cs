/*
 * Carries a dialog's result and an optional value to event handlers.
 */
using System;
using Renderer.Controls.Classes;

namespace Renderer.Controls
{
	public class DialogEventArgs : EventArgs
	{
		public DialogResult Result { get; internal set; }
		public object Value { get; internal set; }
	}
}

#region Using directives

using System;
using System.Windows.Forms;

using Renderer.Animations;
using Renderer.Controls.Interfaces;

#endregion

namespace Renderer.Controls
{
	partial class ContextMenu //IDialogControl members.
	{
		/// <summary>
		/// Gets transitionMode for a non modal dialog.
		/// </summary>
		/// <param name="transitionMode">Dialog transition.</param>
		/// <returns></returns>
		private static TransitionMode GetTransitionMode(DialogTransition transitionMode)
		{
			switch (transitionMode)
			{
				case DialogTransition.Zoom:
					return TransitionMode.Show | TransitionMode.Zoom;
				case DialogTransition.SwipeUp:
					return TransitionMode.Show | TransitionMode.SwipeUp;
				case DialogTransition.SwipeToRight:
					return TransitionMode.Show | TransitionMode.SwipeToRight;
				default:
					throw new ApplicationException();
			}
		}

		/// <summary>
		/// Gets the reverse transitionMode for a non modal dialog,
		/// </summary>
		/// <param name="transitionMode">Dialog transition.</param>
		/// <returns></returns>
		private static TransitionMode GetReverseTransitionMode(DialogTransition transitionMode)
		{
			switch (transitionMode)
			{
				case DialogTransition.Zoom:
					return TransitionMode.Hide | TransitionMode.Zoom;
				case DialogTransition.SwipeUp:
					return TransitionMode.Hide | TransitionMode.SwipeDown;
				case DialogTransition.SwipeToRight:
					return TransitionMode.Hide | TransitionMode.SwipeToLeft;
				default:
					throw new ApplicationException();
			}
		}
	}
}

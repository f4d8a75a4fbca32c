using System.Collections.Generic;
using Renderer.Animations;
using Renderer.Core;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Classes;
using Renderer.Visuals;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// Base class for create modal dialog-like forms
    /// </summary>
	public abstract class DialogBase: FormBase, IForm, ICompositeControl
	{
		private readonly DialogControlCollection controls;

		/// <summary>
		/// Default transitions duration
		/// </summary>
		/// <remarks>Result value: 375 ms</remarks>
		public const int DefaultDuration = 375;

		/// <summary>
		/// Intialize new instanse of DialogBase object
		/// </summary>
		public DialogBase()
		{
			// The collection is given this dialog as its owner, so the children it holds belong to
			// this dialog.
			controls = new DialogControlCollection(this);
			this.Margin = new Margin(0);
            // Hide() without arguments uses this property, so FadeOut applies until a caller
            // replaces it.
            HideTransition = TransitionMode.FadeOut;
		}

        public TransitionMode HideTransition { get; set; }
        public override void Show()
        {
            // Show() without arguments always combines Show with SwipeDown and Fade; it has no
            // matching property, unlike HideTransition.
            Show(TransitionMode.Show | TransitionMode.SwipeDown | TransitionMode.Fade);
        }
        public override void Hide()
        {
            Hide(HideTransition);
        }

        /// <summary>
		/// Dialog result
		/// </summary>
		public DialogResult Result { get; set; }

		/// <summary>
		/// Get child controls
		/// </summary>
		/// <remarks>Result value: DialogControlCollection instanse</remarks>
		public override System.Collections.Generic.IList<Control> Controls
		{
			get { return controls; }
		}

		/// <summary>
        /// Get inner controls collection
        /// </summary>
        /// <remarks>Result value: DialogControlCollection instanse</remarks>
        protected internal override System.Collections.Generic.IList<Control> SubControls
        {
            // This returns the same collection as Controls, so adding through either one changes
            // both.
            get { return Controls; }
        }
	}
}

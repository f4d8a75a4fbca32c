/*
 * Builds a modal confirmation dialog with a scrollable message label and two buttons, one giving
 * DialogResult.OK and the other DialogResult.Cancel. The constructors create the children and add
 * them to Controls. The static Show builds an instance, sets the button texts, centres it
 * vertically in the current view area and opens it modally, passing the handler that Dialog calls
 * once the hide has finished. OnLayout keeps the button pair horizontally centred, and ApplySkin
 * pushes the skin's label and button skins onto the children.
 */
using System.Drawing;
using Renderer.Animations;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using WindowsMobile.Led;

namespace Renderer.Controls
{
	/// <summary>
	/// Dialog with message, buttons OK and Cancel
	/// </summary>
	public class ConfirmDialog : Dialog
    {
        #region Variables

        /// <summary>
        /// Nominal height used only by Show to work out the vertical margins; the constructors
        /// never set Height to it.
        /// </summary>
        const int DialogHeight = 340;

        private TouchScrollLabel label;
        private DialogButton btnOk;
		private DialogButton btnCancel;

		#endregion

		/// <summary>
		/// Initializes an instance of ConfirmDialog with message text
		/// </summary>
		/// <param name="message">Message text</param>
		public ConfirmDialog(FormBaseSkin DialogSkin, Vibration vibrator, string title, string message)
			:this(DialogSkin, vibrator)
		{
            StringTitle = title;
			Message = message;
		}

        public ConfirmDialog(FormBaseSkin DialogSkin, Vibration vibrator)
			: base(DialogSkin)
		{
            // Starting margins of Screen.Height / 8 top and bottom; Show replaces them with
            // margins computed from the view area height.
            Margin = new Margin(10, Screen.Height / 8, 10, Screen.Height / 8);
			Alpha = 220;

            HideTransition = TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical;
			// 330 is two 160-pixel buttons plus a 10-pixel gap, so a 480-pixel screen gives (480 -
			// 330) / 2 = 75 pixels on each side.
			int xOffset = (Screen.Width - 330)/2;

            // OK is placed by its left and bottom margins only, and Cancel by its right and bottom
            // margins, so the pair sits side by side 16 pixels above the bottom edge.
            btnOk = new DialogButton
            {
                Text = "OK",
                Size = new Size(160, 64),
                Margin = new Margin(xOffset, null, null, 16),
                Result = DialogResult.OK,
                Style = RenderStyle.Chrome,
                Skin = Skin.ButtonSkin,
                Vibrator = vibrator
            };

            btnCancel = new DialogButton
            {
                Text = "Cancel",
                Size = new Size(160, 64),
                Margin = new Margin(null, null, xOffset, 16),
                Result = DialogResult.Cancel,
                Style = RenderStyle.Chrome,
                Skin = Skin.ButtonSkin,
                Vibrator = vibrator
            };


            Controls.Add(btnOk);
            Controls.Add(btnCancel);

            // The 70-pixel top margin clears the header, which is 60 pixels high unless the skin
            // sets it, and the 90-pixel bottom margin clears the 64-pixel buttons and their
            // 16-pixel bottom margin.
            label = new TouchScrollLabel
            {
                Margin = new Margin(16, 70, 16, 90),
                Height = 180,
                Visible = true,
                Skin = Skin.LabelSkin

            };
            Controls.Add(label);
        }

		/// <summary>
		/// Message text
		/// </summary>
		public string Message 
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		/// <summary>
		/// Text of OK button
		/// </summary>
		public string StringOk
		{
			get { return btnOk.Text; }
			set { btnOk.Text = value; }
		}

		/// <summary>
		/// Text of Cancel button
		/// </summary>
		public string StringCancel
		{
			get { return btnCancel.Text; }
			set { btnCancel.Text = value; }
		}

        /// <summary>
        /// The setter gives the label and both buttons the same font, while the getter reports only
        /// the label's font.
        /// </summary>
        public new OGLFont Font
        {
            get { return label.Font; }
            set
            {
                if (label != null) label.Font = value;
                if (btnCancel != null) btnCancel.Font = value;
                if (btnOk != null) btnOk.Font = value;
            }
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();

            // The null checks cover calls made before this class's constructor has created the
            // children.
            if (label != null) label.Skin = Skin.LabelSkin;
            if (btnCancel != null) btnCancel.Skin = Skin.ButtonSkin;
            if (btnOk != null) btnOk.Skin = Skin.ButtonSkin;

            Invalidate(InvalidationFlag.Appearance);
        }

        /// <summary>
        /// Show new confirmation dialog
        /// </summary>
        public static void Show(FormBaseSkin DialogSkin, Vibration vibrator, string Caption, string Message, string OkButton, string CancelButton, DialogResultEventHandler Handler)
        {
            ConfirmDialog Dialog = new ConfirmDialog(DialogSkin, vibrator, Caption, Message);
            Dialog.StringOk = OkButton;
            Dialog.StringCancel = CancelButton;
            // Centres the dialog vertically, e.g. a view area 800 pixels high gives (800 - 340) /
            // 2 = 230 pixels above and below, with no side margins.
            int Height = ViewArea.Current.Height;
            int MarginTop = (Height - DialogHeight) / 2;
            Dialog.Margin = new Margin(0, MarginTop, 0, MarginTop);
            // The handler is stored by Dialog and is called after the hide transition with the
            // button's result.
            Dialog.ShowModal(TransitionMode.ZoomIn, Handler);
        }

        protected override void OnLayout()
        {
            // Recomputed from the real button width, so a width of 160 gives the same 330-pixel
            // span as the constructor.
            int xOffset = (Screen.Width - (btnOk.Width * 2 + 10)) / 2;
            btnOk.Margin = new Margin(xOffset, null, null, 16);
            btnCancel.Margin = new Margin(null, null, xOffset, 16);
            base.OnLayout();
        }

	}
}

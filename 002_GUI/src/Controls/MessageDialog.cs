/*
 * Builds a modal message dialog with a scrollable label and a single OK button, following the same
 * layout scheme as ConfirmDialog. Its static Show centres the dialog vertically in the current
 * view area and opens it modally with a handler. NAGDialog extends it: its Show picks a random
 * number of seconds, opens the dialog, then starts a background thread. That thread keeps the OK
 * button disabled and counts down in the button text until the time has passed.
 */
using System;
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
	/// Dialog with message, button OK
	/// </summary>
	public class MessageDialog : Dialog
    {
        #region Variables

        /// <summary>
        /// Protected so NAGDialog.Show can centre its dialog the same way.
        /// </summary>
        protected const int DialogHeight = 340;

        private TouchScrollLabel label;
        protected DialogButton btnOk;

		#endregion

		/// <summary>
		/// Initializes an instance of MessageDialog with message text
		/// </summary>
		/// <param name="message">Message text</param>
        public MessageDialog(FormBaseSkin DialogSkin, Vibration vibrator, string title, string message)
			:this(DialogSkin, vibrator)
		{
            StringTitle = title;
			Message = message;
		}

        public MessageDialog(FormBaseSkin DialogSkin, Vibration vibrator)
			: base(DialogSkin)
		{
            // Unlike ConfirmDialog, the height is set to the nominal dialog height here.
            Height = DialogHeight;
            Margin = new Margin(10, Screen.Height / 8, 10, Screen.Height / 8);

			Alpha = 220;

            HideTransition = TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical;
			btnOk = new DialogButton
            {
                Text = "OK",
                Size = new Size(160, 64),
				Margin = new Margin((Screen.Width - Margin.Left - 160) / 2, null, null, 16),
				Result = DialogResult.OK,
                Style = RenderStyle.Chrome,
                Skin = DialogSkin.ButtonSkin,
                Vibrator = vibrator
            };

            Controls.Add(btnOk);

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

        public new OGLFont Font
        {
            get { return label.Font; }
            set
            {
                if (label != null) label.Font = value;
                if (btnOk != null) btnOk.Font = value;
            }
        }

		/// <summary>
		/// Display message dialog with specified text value and OK button.
		/// </summary>
		/// <param name="Message">Message text</param>
		public static void Show(FormBaseSkin DialogSkin, Vibration vibrator, string Caption, string Message, string OkButton, DialogResultEventHandler Handler)
		{
            MessageDialog Dialog = new MessageDialog(DialogSkin, vibrator, Caption, Message);
		    Dialog.StringOk = OkButton;
            int Height = ViewArea.Current.Height;
            // A view area 800 pixels high gives (800 - 340) / 2 = 230 pixels above and below.
            int MarganTop = (Height - DialogHeight) / 2;
            Dialog.Margin = new Margin(0, MarganTop, 0, MarganTop);
            
            Dialog.ShowModal(TransitionMode.ZoomIn, Handler);
        }

        protected override void OnLayout()
        {
            // Recomputed from the current margin and button width; after Show sets a left margin
            // of 0, a 480-pixel screen gives (480 - 0 - 160) / 2 = 160.
            btnOk.Margin = new Margin((Screen.Width - Margin.Left - btnOk.Width) / 2, null, null, 16);
            base.OnLayout();
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();

            // The null checks cover calls made before the constructor has created the label and
            // button.
            if (label != null) label.Skin = Skin.LabelSkin;
            if (btnOk != null) btnOk.Skin = Skin.ButtonSkin;

            Invalidate(InvalidationFlag.Appearance);
        }

	}

    public class NAGDialog : MessageDialog 
    {
        /// <summary>
        /// Countdown length in seconds; Show overwrites the default of 10.
        /// </summary>
        internal int WaitCount = 10;
        /// <summary>
        /// Base OK text; Worker appends the remaining seconds in parentheses and restores it when
        /// the countdown ends.
        /// </summary>
        internal string ButtonTextPattern;
        public NAGDialog(FormBaseSkin DialogSkin, Vibration vibrator, string title, string message)
            : base(DialogSkin, vibrator, title, message)
        {
        }

        public override void ShowModal(TransitionMode mode, DialogResultEventHandler onClose)
        {
            base.ShowModal(mode, onClose);
        }

        public static void Show(FormBaseSkin DialogSkin, Vibration vibrator, string Caption, string Message, string OkButton, int MinWait, int MaxWait, DialogResultEventHandler Handler)
        {
            Random rnd = new Random(System.DateTime.Now.Second);
            NAGDialog Dialog = new NAGDialog(DialogSkin, vibrator, Caption, Message);
            Dialog.ButtonTextPattern = OkButton;
            // Random.Next returns at least MinWait and less than MaxWait, so 5 and 10 give a wait
            // of 5 to 9 seconds.
            Dialog.WaitCount = rnd.Next(MinWait, MaxWait);

            int Height = ViewArea.Current.Height;
            int MarganTop = (Height - DialogHeight) / 2;
            Dialog.Margin = new Margin(0, MarganTop, 0, MarganTop);

            Dialog.ShowModal(TransitionMode.ZoomIn, Handler);
            // Started after the modal show; IsBackground keeps this thread from holding the
            // process open.
            new System.Threading.Thread(Dialog.Worker) { IsBackground = true }.Start();
        }

        private static void Show(FormBaseSkin DialogSkin, Vibration vibrator, string Caption, string Message, string OkButton, DialogResultEventHandler Handler)
        {
        }

        /// <summary>
        /// Disables OK and wakes every 400 ms to recompute the remaining whole seconds from the
        /// stopwatch, e.g. WaitCount 5 after 2.3 s gives 5 - 2 = 3 and the text "OK (3)". Once the
        /// count reaches zero or below, it restores the plain text and enables the button.
        /// </summary>
        protected void Worker()
        {
            System.Diagnostics.Stopwatch SW = new System.Diagnostics.Stopwatch();
            btnOk.Enabled = false;
            SW.Start();
            int CountSecs = WaitCount;
            while (CountSecs > 0)
            {
                System.Threading.Thread.Sleep(400);
                // ElapsedMilliseconds / 1000 is integer division, so partial seconds are dropped
                // before the subtraction.
                CountSecs = WaitCount - Convert.ToInt32(SW.ElapsedMilliseconds / 1000);
                this.StringOk = ButtonTextPattern + " (" + CountSecs.ToString() + ")";
            }
            this.StringOk = ButtonTextPattern;
            btnOk.Enabled = true;
         
        }
    }
}

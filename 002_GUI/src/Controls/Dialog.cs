/*
 * Dialog-like form that draws a background and a header strip holding a title label, and can be
 * shown either normally or modally. Modal showing attaches a ModalBackground to the current view
 * area and fades its alpha along with the dialog's transition. When the hide completes, OnHidden
 * detaches and disposes that background, then reports Result first to the delegate passed to
 * ShowModal and then to Closed subscribers. ApplySkin maps the skin's textures and colors onto the
 * visuals, and OnLayout resizes them to the form.
 */
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Core;
using Renderer.Animations;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;


using System;
using System.Drawing;
using WindowsMobile.Led;

namespace Renderer.Controls
{
    /// <summary>
    /// Dialog-like form
    /// </summary>
    public class Dialog : DialogBase
    {
        /// <summary>
        /// Backing delegate for Closed; MethodImplOptions.Synchronized makes add and remove lock on
        /// this instance.
        /// </summary>
        DialogResultEventHandler closedHandler;
        public event DialogResultEventHandler Closed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { closedHandler = closedHandler + value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { closedHandler = closedHandler - value; }
        }

        /// <summary>
        /// Delegate given to ShowModal(mode, onClose); OnClosed calls it before the Closed
        /// subscribers.
        /// </summary>
        protected DialogResultEventHandler onClose;

        /// <summary>
        /// Initialize new instanse of Dialog object
        /// </summary>
        public Dialog(FormBaseSkin Skin)
        {
            background = new BackgroundVisual();
            background.Beveled = false;
            ModalColor = Color.Black;

            // The header is 60 pixels high unless the skin's header skin gives a positive height.
            int HeaderHeight = 60;
            if (Skin.HeaderSkin.Height > 0) HeaderHeight = Skin.HeaderSkin.Height;
            header = new BackgroundVisual();
            // Width is whatever the form has at construction; OnLayout resets the header width to
            // the current Width.
            header.Bounds = new Rectangle(0, 0, Width, HeaderHeight);
            header.Colors = ColorUtil.CreatePlasticColors(Skin.HeaderSkin.BackgroundColor);
            header.Texture = Skin.HeaderSkin.Background;

            Visuals = new Visual[] { background, header };
            titleBox = new Label
            {
                Text = "Message",
                Margin = new Margin(16, 0, 16,default(int?)),
                Enabled = false,
                Skin = Skin.LabelSkin,
                Bounds = header.Bounds,
                Alignment = Alignment.Near,
                LineAlignment = Alignment.Center
                        
            };

            Controls.Add(titleBox);
            // The skin is assigned last, after the background, header and title label exist.
            this.Skin = Skin;
        }

        /// <summary>
        /// Releases the background and any modal background, then clears Visuals before the base
        /// dispose runs.
        /// </summary>
        public override void  Dispose()
        {
            if (background != null) background.Dispose();
            if (modalBackground != null) modalBackground.Dispose();
            Visuals = null;
            base.Dispose();
        }
  
		/// <summary>
		/// Background transparency value for modal state
		/// </summary>
        /// <remarks>Setting value: Alpha value in range [0..255]</remarks>
		public int ModalAlpha
		{
			get { return modalAlpha; }
			// The value passes through ValidateAlpha before being stored; it becomes the alpha of
			// a new modal background and the peak alpha of its fade.
			set { modalAlpha = ValidateAlpha(value); }
		}
		private int modalAlpha = 190;

		/// <summary>
		/// Dummy area fill color for modal state
		/// </summary>
		public Color ModalColor { get; set; }

		/// <summary>
		/// Form background color
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				// Invalidation only happens on a real change; the Color flag makes OnLayout
				// rebuild the background colors.
				if (color != value)
				{
					color = value;
					Invalidate(InvalidationFlag.Color);
				}
			}
		}
		private Color color;

        public string StringTitle
        {
            get { return titleBox.Text; }
            set 
            {
                titleBox.Text = value;
                // A null or empty title hides the title label, and any other text shows it.
                if (string.IsNullOrEmpty(titleBox.Text)) titleBox.Visible = false;
                else titleBox.Visible = true;
            }
        }


		/// <summary>
		/// Show dialog with animation in specified display mode.
		/// </summary>
		/// <param name="mode">Display mode</param>
		/// <remarks>Default duration: DefaultDuration value.</remarks>
		public override void Show(TransitionMode mode)
		{
			// Clearing isModal stops OnTransitionProgress from fading a modal background.
			isModal = false;
			base.Show(mode);
		}

		/// <summary>
		/// Show dialog with animation in modal state
		/// </summary>
		/// <param name="mode">Display mode</param>
        /// <remarks>Default duration: DefaultDuration value</remarks>
		public virtual void ShowModal(TransitionMode mode)
		{
			isModal = true;
			// An existing modal background is reused, but its color is refreshed from ModalColor
			// on every modal show.
			if (modalBackground == null)
				modalBackground = new ModalBackground
				{
					Alpha = modalAlpha,
				};

			modalBackground.Color = ModalColor;
			// Attached before the transition starts, so the first progress callback already finds
			// it.
			ViewArea.Current.Attach(modalBackground);

			base.Show(mode);
		}

		/// <summary>
		/// Show dialog with animation in modal state
		/// </summary>
		/// <param name="mode">Display mode</param>
		/// <param name="onClose">Delegate to execute when OnHide event raised</param>
		public virtual void ShowModal(TransitionMode mode, DialogResultEventHandler onClose)
		{
			this.onClose = onClose;
			ShowModal(mode);
		}

		protected override void OnHidden()
		{
			// Runs once the hide transition has finished; the modal background is detached and
			// disposed before the close handlers run.
			if (modalBackground != null)
			{
				ViewArea.Current.Detach(modalBackground);

				modalBackground.Dispose();
				modalBackground = null;
			}
			base.OnHidden();

			OnClosed(Result);
		}

		protected virtual void OnClosed(DialogResult result)
		{
			// Both receivers get a new DialogEventArgs carrying the same Result.
			if (onClose != null) onClose(this, new DialogEventArgs { Result = result });
            if (closedHandler != null) closedHandler(this, new DialogEventArgs { Result = result });
		}

		protected override void OnTransitionProgress(object sender, AnimEventArgs e)
		{
			if (isModal && modalBackground != null)
			{
				// On a hide the progress is reversed, e.g. EndValue 100 and Value 25 give 75 and
				// an alpha of 190 * 75 / 100 = 142; on a show the same step gives 190 * 25 / 100 =
				// 47.
				int fixedValue = (CurrentTransition & TransitionMode.Hide) != 0 ? e.EndValue - e.Value : e.Value;

				modalBackground.Alpha = modalAlpha * fixedValue / e.EndValue;
			}
			base.OnTransitionProgress(sender, e);
		}

		protected override void OnLayout()
		{
			background.Size = size;
			header.Bounds = new Rectangle(0, 0, Width, header.Height);
			// Background colors are rebuilt only when the Color flag is set, which the Color
			// setter does on change.
			if (CheckFlag(InvalidationFlag.Color))
			{
				background.Colors = Renderer.Utils.ColorUtil.CreatePlasticColors(color);
			}
			base.OnLayout();
		}

        protected override void ApplySkin()
        {
            base.ApplySkin();
            background.Texture = Skin.Background;

            header.Texture = Skin.HeaderSkin.Background;
            Color = this.Skin.BackgroundColor;
            ModalColor = this.Skin.FogColor;

            // After skinning, the title label uses the skin's ButtonSkin in place of the LabelSkin
            // set in the constructor.
            titleBox.Skin = Skin.ButtonSkin;

        }

        #region Private

        /// <summary>
        /// Protected so subclasses can reach the header visual and title label.
        /// </summary>
        protected BackgroundVisual header;
        protected Label titleBox;

        #endregion

        private BackgroundVisual background;

		/// <summary>
		/// Set by ShowModal and cleared by Show; it decides whether transitions fade the modal
		/// background.
		/// </summary>
		private bool isModal;
		private ModalBackground modalBackground;

    }
}

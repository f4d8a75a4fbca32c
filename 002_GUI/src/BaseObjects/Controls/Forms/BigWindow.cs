/*
 * Builds a window whose top strip is a centred caption as wide as the screen, with a main-menu
 * toolbar, and a text-entry dialog built on top of it. When the header skin has a border, the
 * caption is wrapped in a texture decorator and only the decorator is added to the controls.
 * Resizing and CaptionHeight check the decorator first, so they act on whichever one was added.
 * InputTextWindow places an input box below the caption and maps the toolbar's left and right
 * buttons to OK and Cancel. It is opened through ShowEditor, whose callback runs after the window
 * starts hiding.
 */
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Classes;
using Renderer.Core;
using Renderer.Images;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Renderer.Utils;
using Renderer.Controls.Base;


namespace Renderer.BaseObjects.Controls.Forms
{
    public class BigWindow : Window
    {
        protected MainMenuToolbar toolbar;
        protected TouchLabelValue Caption;
        protected TextureDecorator captionDecorator;

        /// <summary>
        /// Caption.Height and Screen.Width are read here to size the strip. In the bordered case
        /// the caption gets the skin's inner border margin and is hosted by the decorator, which
        /// takes the header background color.
        /// </summary>
        public BigWindow(FormBaseSkin Skin, string Caption)
        {
            this.Skin = Skin;
            this.Caption = new TouchLabelValue();
            this.Caption.Skin = Skin.HeaderSkin;
            this.Caption.ValueAligment = Alignment.Center;
            this.Caption.Value = Caption;
            

            if (this.Caption.Skin.Border != null)
            {
                this.captionDecorator = new TextureDecorator(this.Caption.Skin.Border);
                this.captionDecorator.Bounds = new System.Drawing.Rectangle(0, 0, this.Screen.Width, this.Caption.Height);
                this.captionDecorator.Color = this.Caption.Skin.BackgroundColor;
                this.Caption.Margin = new Margin(this.Caption.Skin.InBorderMargin);
                this.captionDecorator.Control = this.Caption;
                this.Controls.Add(this.captionDecorator);
            }
            else
            {
                this.Caption.Bounds = new System.Drawing.Rectangle(0, 0, this.Screen.Width, this.Caption.Height);
                this.Controls.Add(this.Caption);
            }

            toolbar = new MainMenuToolbar(null);
            toolbar.Color = System.Drawing.Color.Black;

            // The typed field stays available so subclasses can set the button texts and handlers,
            // while the Toolbar property hands the same object to the base window.
            this.Toolbar = this.toolbar;
            this.toolbar.Skin = Skin.MainMenuToolbarSkin;
            this.Color = Skin.BackgroundColor;
        }

        /// <summary>
        /// Stretches the caption strip to the current screen width and keeps its height, before the
        /// base size handling runs.
        /// </summary>
        protected override void OnSizeChanged()
        {
            if (this.captionDecorator != null)
                this.captionDecorator.Bounds = new System.Drawing.Rectangle(0, 0, this.Screen.Width, this.captionDecorator.Height);
            else if (Caption != null)
                this.Caption.Bounds = new System.Drawing.Rectangle(0, 0, this.Screen.Width, this.Caption.Height);

            base.OnSizeChanged();
        }
        /// <summary>
        /// Returns the decorator's height when there is one, and 0 only when neither a decorator
        /// nor a caption exists.
        /// </summary>
        public int CaptionHeight
        {
            get
            {
                if (this.captionDecorator != null) return this.captionDecorator.Height;
                else if (Caption != null) return Caption.Height;
                else return 0;
            }
        }
    }



    public class InputTextWindow : BigWindow
    {
        public delegate void EditDoneHandler(InputTextWindow sender);

        private TouchInputBox inputBox;
        private EditDoneHandler onDone;
        /// <summary>
        /// Stays Cancel until a button is pressed, and each button sets it again before hiding.
        /// </summary>
        public DialogResult Result = DialogResult.Cancel;

        public InputTextWindow(FormBaseSkin Skin, string Caption, string Ok, string Cancel, TouchInputBoxSkin textskin)
            : base(Skin, Caption)
         {

            this.toolbar.LeftButton.Text = Ok;
            this.toolbar.RightButton.Text = Cancel;
            this.toolbar.ShowKeyboardButton = true;

            this.toolbar.RightButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.toolbar.LeftButton.Click += new System.EventHandler(this.OkButton_Click);


            this.inputBox = new TouchInputBox();
            this.inputBox.LineAligment = Alignment.Center;
            this.inputBox.CaptionLineAligment = Alignment.Center;
            this.inputBox.CaptionAligment = Alignment.Near;
            this.inputBox.Skin = textskin;
            this.Controls.Add(this.inputBox);

            this.Color = Skin.BackgroundColor;

        }

        /// <summary>
        /// OK and Cancel differ only in the Result they store. Both turn the keyboard button off,
        /// hide with the combined fade and stretch transition, and then call the stored callback,
        /// so the callback can read Result.
        /// </summary>
        void OkButton_Click(object sender, System.EventArgs e)
        {
            this.Result = DialogResult.OK;
            this.toolbar.KeyboardButtonState = false;
            this.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
            if (onDone != null)
                this.onDone(this);
        }

        void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.Result = DialogResult.Cancel;
            this.toolbar.KeyboardButtonState = false;
            this.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
            if (onDone != null)
                this.onDone(this);
        }

        protected override void OnLayout()
        {

            if (CheckFlag(InvalidationFlag.Size))
            {
                // Only when the size is invalidated is the box placed 50 units below the caption's
                // bottom, spanning the window width at its own height.
                this.inputBox.Bounds = new System.Drawing.Rectangle(0, this.Caption.Bottom + 50, this.Width, inputBox.Height);
            }

            base.OnLayout();
        }

        /// <summary>
        /// Sets the caption, the parent and the initial text, and replaces any earlier callback,
        /// all before Show is called.
        /// </summary>
        public void ShowEditor(Window Parent, TransitionMode mode, string Caption, string Text, EditDoneHandler OnDone)
        {
            this.Caption.Value = Caption;
            this.Parent = Parent;
            this.inputBox.Text = Text;
            this.onDone = OnDone;
            this.Show(mode);
        }

        public string Text
        {
            get { return this.inputBox.Text; }
            set { this.inputBox.Text = value; }
        }

        /// <summary>
        /// Once shown, the input box takes focus and its preset text starts out selected.
        /// </summary>
        protected override void OnShown()
        {
            base.OnShown();
            this.inputBox.Focus();
            this.inputBox.SelectAll();
        }

    }
}

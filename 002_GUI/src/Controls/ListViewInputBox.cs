/*
 * A list view row that hosts one TouchInputBox filling the row's client area. Layout, enabled
 * state, vibrator and skin settings set on the row are passed on to the input box, so callers
 * configure the row and the embedded box follows.
 */
using System.Drawing;
using Renderer.OGL1Engine;
using WindowsMobile.Led;

namespace Renderer.Controls
{
    public class ListViewInputBox : ListViewItem
    {
        public TouchInputBox InputBox;

        private TouchInputBoxSkin skin;


        public ListViewInputBox(string Text)
        {
            // Starts with a fixed height of 60 and zero width; ApplySkin may later replace these
            // bounds.
            Bounds = new Rectangle(0, 0, 0, 60);
            InputBox = new TouchInputBox();
            InputBox.Margin = new Margin(0);
            InputBox.CaptionText = Text;
            InputBox.LineAligment = Alignment.Center;
            Controls.Add(InputBox);
        }

        public ListViewInputBox()
            : this("")
        {

        }

      
        protected override void OnLayout()
        {
            base.OnLayout();

            // The input box is resized on every layout pass, so it always covers the row's client
            // area.
            InputBox.Bounds = ClientBounds;  
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            // Keeps the input box's enabled state in step with the row after the base handling
            // runs.
            InputBox.Enabled = Enabled;
        }

        public override Vibration Vibrator
        {
            get
            {
                return base.Vibrator;
            }
            set
            {
                // Both the input box and the row get the same vibration object.
                InputBox.Vibrator = value;
                base.Vibrator = value;
            }
        }


        public TouchInputBoxSkin Skin
        {
            get
            {
                return skin;
            }
            set
            {
                // Assigning the same skin again is ignored, so ApplySkin runs only when the skin
                // actually changes.
                if (this.skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }

        

        #region Skin

        protected override void ApplySkin()
        {
            base.ApplySkin();


            // Skin must already be set here, or this throws a NullReferenceException.
            Bounds = Skin.RefreshBounds(Bounds, true);
        }

        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // skinName and SkinContainer are set before Skin, because the Skin setter runs
            // ApplySkin straight away. The input box is then skinned from the same container and
            // name.
            Skin = (TouchInputBoxSkin)SkinContainer.Skin(skinName);
            InputBox.SetSkinInfo(SkinContainer, skinName);
           
        }


        #endregion

    }
}

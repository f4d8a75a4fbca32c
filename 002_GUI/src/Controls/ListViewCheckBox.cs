/*
 * A list item that hosts one TouchCheckBox filling its client area and forwards Checked, the
 * enabled state and the vibrator to it. SetSkinInfo gives both the same named skin: the item uses
 * it for its bounds and the check box for its own appearance.
 */
namespace Renderer.Controls
{
    using Renderer.Controls.Base;
    using Renderer.Visuals;
    using WindowsMobile.Led;
    

    public class ListViewCheckBox : ListViewItem
    {
        public TouchCheckBox CheckBox;
        public ListViewCheckBox(string Text): base()
        {
            // The item starts 60 high and 0 wide.
            this.Bounds = new System.Drawing.Rectangle(0, 0, 0, 60);
            this.CheckBox = new TouchCheckBox() { Margin = new Margin(0), Text = Text,
                Aligment = Renderer.OGL1Engine.Alignment.Near, LineAligment = Renderer.OGL1Engine.Alignment.Center };
            this.Controls.Add(this.CheckBox);
        }
        public ListViewCheckBox() : this("")
        {
        }

        public bool Checked
        {
            get { return this.CheckBox.Checked; }
            set { this.CheckBox.Checked = value; }

        }
        protected override void OnLayout()
        {
            // The base layout runs first so that ClientBounds is current when the check box is
            // sized to it.
            base.OnLayout();
            CheckBox.Bounds = this.ClientBounds;
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            CheckBox.Enabled = Enabled;
        }
        public override Vibration Vibrator
        {
            get            {
                return base.Vibrator;
            }
            set            {
                CheckBox.Vibrator = value;
                base.Vibrator = value;
            }
        }
        TouchCheckBoxSkin skin=null;
        public TouchCheckBoxSkin Skin
        {
            set
            {
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
            get
            {
                return skin;
            }
        }

        protected override void ApplySkin()
        {
            // The base skinning runs first, then the skin refreshes the item's bounds.
            base.ApplySkin();
            this.Bounds = Skin.RefreshBounds(Bounds, true);
        }

        /// <summary>
        /// Declared with new, so a call through a ListViewItem reference reaches the base method,
        /// not this one.
        /// </summary>
        public new void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (TouchCheckBoxSkin)SkinContainer.Skin(skinName);
            CheckBox.SetSkinInfo(SkinContainer, skinName);
        }
    }
    
}

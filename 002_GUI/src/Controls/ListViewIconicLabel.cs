/*
 * List view item that wraps one TouchIconicLabel, makes it fill the item's client area, and
 * forwards enabled state, skin and skin lookup details to it.
 */
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Renderer.Core;

namespace Renderer.Controls
{
    public class ListViewIconicLabel : ListViewItem
    {
        public TouchIconicLabel IconicLabel;
        TouchIconicLabelSkin skin = null;
        public ListViewIconicLabel(object Id, string TypeKey, string Text, bool CanSelect)
        {
            // Starts 60 pixels high; ApplySkin later replaces Bounds with what the skin's
            // RefreshBounds returns.
            Bounds = new System.Drawing.Rectangle(0, 0, 0, 60);
            IconicLabel = new TouchIconicLabel(Id, TypeKey, Text, CanSelect);
            
            
            IconicLabel.Margin = new Margin(0); 
            
            this.Controls.Add(IconicLabel);
        }

        protected override void OnLayout()
        {
            base.OnLayout();
            // Runs after the base layout so ClientBounds reflects the item's current size.
            IconicLabel.Bounds = ClientBounds;
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            IconicLabel.Enabled = Enabled;
        }

        public TouchIconicLabelSkin Skin
        {
            get { return skin; }
            set
            {
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();
            IconicLabel.Skin = skin;
            this.Bounds = Skin.RefreshBounds(this.Bounds, true);
        }

        /// <summary>
        /// Resolves the named skin from the container for this item, then hands the inner label the
        /// same container and name so it resolves its own skin.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = ((TouchIconicLabelSkin)SkinContainer.Skin(skinName));
            IconicLabel.SetSkinInfo(SkinContainer, skinName);
        }
    }
}

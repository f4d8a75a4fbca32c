/*
 * Shows text inside a ListView that holds one text item sized to its text; the list always shows
 * its scrollbar and is stretched to fill the control on each layout. Text and Font pass straight
 * through to that item. The colors set in the constructor stay until a skin is applied.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Renderer.Visuals;
using Renderer.OGL1Engine;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Animations;
using Renderer.Core;
using Renderer.Utils;
using Renderer.Controls.Utils;
using System.Collections;
using Renderer.Controls.Interfaces;
using Renderer;

namespace Renderer.Controls
{
    class TouchScrollLabel : NotifyEventControl, IInputEventBehavior, ISkinned<Renderer.Controls.Base.ListViewBaseSkin>
    {
        ListView label;
        ListViewTextItem titem;
        protected ControlCollection subControls;
        ListViewBaseSkin skin;
        string skinName;
        UniversalSkinContainer SkinContainer;
        public TouchScrollLabel()
        {
            // Created first because the SubControls getter returns this collection, and the list
            // is added through it below.
            subControls = new ControlCollection(this);
            label = new ListView();
            label.Margin = new Margin(16);
            label.AlwaysShowScrollbar = true;
            label.Color = Color.Tomato;
            titem = new ListViewTextItem("");
            titem.BackgroundColor = Color.Yellow;
            titem.Color = Color.Violet;
            titem.ResizeToText = true;
            titem.Alpha = 255;
            label.Items.Add(titem);
            SubControls.Add(label);
        }
        protected internal override IList<Control> SubControls
        {
            get { return subControls; }
        }
        public string Text { get { return titem.Text; } set { titem.Text = value; } }
        public OGLFont Font { get { return titem.Font; } set { titem.Font = value; } }

        protected override void OnLayout()
        {
            label.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }

        #region IInputEventBehavior Members

        public void OnKeyDown(KeyEventArgs e)
        {
        }

        public void OnKeyUp(KeyEventArgs e)
        {
        }

        public void OnKeyPress(KeyPressEventArgs e)
        {
        }

        #endregion
        #region ISkinned<ListViewBaseSkin> Members

        /// <summary>
        /// Created lazily, so reads before any skin is assigned get a default ListViewBaseSkin.
        /// </summary>
        public ListViewBaseSkin Skin
        {
            get {
                if (skin == null)
                {
                    skin = new ListViewBaseSkin();
                }
                return skin; 
            }
            set
            {
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }
        /// <summary>
        /// Gives the skin's text color to the control and to both the item's text and main colors,
        /// and its background color to the item and the list; the item's font also comes from the
        /// skin.
        /// </summary>
        protected virtual void ApplySkin()
        {
            this.TextColor = Skin.TextColor;
            titem.TextColor = Skin.TextColor;
            titem.Color = Skin.TextColor;
            titem.BackgroundColor = Skin.BackgroundColor;
            label.Color = Skin.BackgroundColor;
            titem.Font = Skin.Font;
            titem.Alpha = 255;
        }
        /// <summary>
        /// Looks up the named skin in the container and applies it; the cast throws for a skin of
        /// another type.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (ListViewBaseSkin)SkinContainer.Skin(skinName);
        }

        #endregion
    }
}

/*
 * A soft-keyboard key. Ordinary keys show the one character of Characters picked by ShiftState,
 * while system keys show the whole string. It draws over a plastic gradient, using the skin's
 * normal or focused bitmap depending on IsSelected. KeyPress sends the first character of
 * Character, or of the label, to the message server. GetKey returns the text the key stands for.
 * The skin is created on demand, or looked up by name through SetSkinInfo.
 */
using System;
using System.Drawing;
using Renderer.Controls;
using Renderer.Core;
using Renderer.Visuals;
using Renderer.OGL1Engine;

namespace Renderer.Controls.Sys
{
    /// <summary>
    /// Represents a key button to be used in the soft keyboard.
    /// </summary>
    public class KeyButton : Control, ISkinned<ImageSchema>
    {
        /// <summary>
        /// Built once and shared by every key.
        /// </summary>
        static readonly Color[] selectedButtonColors = Renderer.Utils.ColorUtil.CreatePlasticColors(Color.FromArgb(20, 172, 255));
        static readonly Color[] normalButtonColors = Renderer.Utils.ColorUtil.CreatePlasticColors(Color.Black);
        static readonly Color[] sysButtonColors = Renderer.Utils.ColorUtil.CreatePlasticColors(Color.Blue);

        BackgroundVisual background;
        StringVisual label;
        bool isSelected;
        /// <summary>
        /// Index into characters. OnLayout clamps it to the last character.
        /// </summary>
        int shiftState;
        protected ImageSchema skin;
        /// <summary>
        /// A non-empty default, so indexing in OnLayout has at least one character.
        /// </summary>
        private string characters = ".";
        private string skinName;
        private UniversalSkinContainer SkinContainer;

        public KeyButton()
        {
            this.background = new BackgroundVisual();
            this.label = new StringVisual()
            {
                LineMode = LineMode.SingleLine,
                LineAlignment = Alignment.Center,
                Alignment = Alignment.Center,
                Font = OGLFont.Bold
            };
            this.Visuals = new Visual[] { background, label };
            this.TextColor = Color.White;
        }
        public bool IsSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the shift state.
        /// </summary>
        /// <value>The state of the shift.</value>
        public int ShiftState
        {
            get { return shiftState; }
            set
            {
                if (this.shiftState != value)
                {
                    this.shiftState = value;
                    this.Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }
        public string Characters
        {
            get { return this.characters; }
            set
            {
                // Null or empty becomes a single space, so characters never has length 0.
                if (string.IsNullOrEmpty(value))
                    value = " ";
                if (this.characters != value)
                {
                    this.characters = value;
                    Invalidate(InvalidationFlag.Text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the character.
        /// </summary>
        /// <value>The character.</value>
        public string Character
        {
            // When set, it overrides the label text as the character that KeyPress and GetKey
            // return.
            get;
            set;
        }


        protected override void OnLayout()
        {
            // Only the geometry depends on the Size flag. Text, colors and textures are reassigned
            // on every layout.
            if (CheckFlag(InvalidationFlag.Size))
            {
                background.Size = Control.Scale(this.size);
                label.Bounds = Control.ScaledRect(1, 1, Width - 2, Height - 2);
            }
            string text = characters;
            int index = ShiftState;
            // An out-of-range shift picks the last character, for example Characters "aA" with
            // ShiftState 2 shows "A".
            if (index >= text.Length) index = text.Length - 1;
            if (!IsSystem) text = text[index].ToString();
            label.Text = text;
            if (!isSelected)
            {
                background.Colors = IsSystem ? sysButtonColors : normalButtonColors;
                background.Texture = Skin.NormalBitmap;
            }
            else
            {
                background.Colors = selectedButtonColors;
                background.Texture = Skin.FocusedBitmap;
            }
            base.OnLayout();
        }

        public void KeyPress()
        {
            // Only the first character is sent.
            String ch = Character ?? label.Text;
            ViewArea.Current.MessageServer.KeyPress(ch[0]);
        }

        internal string GetKey()
        {
            // A system key returns its whole Characters string. Any other key returns one
            // character.
            if (this.IsSystem)
                return this.Characters;
            String ch = Character ?? label.Text;
            return ch[0].ToString();
        }
        #region ISkinned<ImageSchema> Members

        public ImageSchema Skin
        {
            get
            {
                // An empty ImageSchema is created on demand, so Skin never returns null.
                if (skin == null)
                {
                    skin = new ImageSchema();
                }
                return skin;
            }
            set
            {
                // Compared by reference, so ApplySkin runs only for a different instance.
                if (!Object.ReferenceEquals(skin, value))
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }

        protected virtual void ApplySkin()
        {
            this.TextColor = Skin.TextColor;
        }
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;

            // The cast throws InvalidCastException if the container returns a skin that is not an
            // ImageSchema.
            Skin = (ImageSchema)SkinContainer.Skin(skinName);

        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;

namespace Renderer.Controls
{
	/// <summary>
	/// Control containing text preceded by icon
	/// </summary>
	public class TouchIconicLabel : NotifyEventControl, IInputEventBehavior
	{
        private BkgImageVisual background;
        private ImageVisual icon;
        private StringVisual text;
        private ImageVisual selector;

        public object Id;
        public string TypeKey;
        protected bool selected;

        public int Index;

        public bool canSelect;

		public bool Selected
		{
			get { return selected; }
			set 
			{ 
				if (selected != value) 
				{
					selected = value;
					Invalidate(InvalidationFlag.Appearance);
				}
			}
		}
		public TouchIconicLabel(object Id, string TypeKey, string Text)
            :this(Id, TypeKey, Text, true)
		{
		}
		public TouchIconicLabel(object Id, string TypeKey, string Text, bool canSelect)
		{
            background = new BkgImageVisual();
            background.Colors = ColorUtil.SingleColor(Color.White);

            text = new StringVisual();
            text.LineMode = OGL1Engine.LineMode.MultiLine;
            text.Alignment = OGL1Engine.Alignment.Near;
            text.LineAlignment = OGL1Engine.Alignment.Center;

            icon = new ImageVisual();
            icon.Color = Color.White;

            selector = new ImageVisual();
            selector.Color = Color.White;
            selector.Alpha = 200;

            Visuals = new Visual[] { background, icon, text, selector };
            this.Id = Id;
            this.TypeKey = TypeKey;
            this.canSelect = canSelect;
            text.Text = Text;
		}
        public OGLImage Background
        {
            get { return background.Texture; }
            set 
            { 
                if (background.Texture != value)
                {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        public OGLImage Selector
        {
            get { return selector .Image; }
            set
            {
                if (selector.Image != value)
                {
                    selector .Image = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        public OGLImage Icon
        {
            get { return icon.Image; }
            set 
            {
                if (icon.Image != value)
                {
                    icon.Image = value;
                    if (Skin != null) Skin.SetIconSize(this);
                    else if (icon.Image != null) icon.Size = new Size(icon.Image.SourceImageInfo.Width, icon.Image.SourceImageInfo.Height);

                    icon.Visible = (icon.Image == null) ? false : true;
                    Invalidate(InvalidationFlag.Texture); 
                }
            }
        }

        public Size IconSize
        {
            get { return icon.Size; }
            set
            {
                if (value.Width != icon.Width || value.Height != icon.Height)
                {
                    icon.Size = value;
                    Invalidate(InvalidationFlag.Size);
                }
            }
        }

        public Alignment TextAligment
        {
            get { return text.Alignment; }
            set { text.Alignment = value; }
        }

        protected int spacing = 3;
        public int Spacing
        {
            get { return spacing; }
            set
            {
                if (spacing != value)
                {
                    spacing = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        public OGLFont Font
        {
            get { return text.Font; }
            set { text.Font = value; }
        }

        public Color BackgroundColor
        {
            get 
            {
                if (background.UseImage) return Color.Empty;
                else return background.Colors[0]; 
            }
            set { background.Colors = ColorUtil.SingleColor(value); background.UseImage = false; }
        }

        protected override void OnLayout()
        {
            int X = spacing;
            int Y = spacing;

            if (icon.Image != null) Y = (Height - icon.Height) / 2;
                
            icon.Location = ScaledPoint(X, Y);

            int w = icon.Location.X + icon.Width + spacing;
            text.Bounds = new Rectangle(w, spacing, Width - w - spacing, Height - 2*spacing);

            background.Bounds = new Rectangle(0, 0, Width, Height);
            selector.Bounds = background.Bounds;
            selector.Visible = this.Selected; 
            base.OnLayout();
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            if (Skin == null) return;
            if (Enabled) text.Color = Skin.TextColor;
            else text.Color = Converter.GetDisabledFontColor(Skin.TextColor);
        }

        public override void OnGotFocus()
        {
            base.OnGotFocus();
            if (Skin != null) text.Font = Skin.FocusedFont; 
        }

        public override void OnLostFocus()
        {
            if (Skin != null) text.Font = Skin.Font;
            base.OnLostFocus();
        }

        TouchIconicLabelSkin skin = null;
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

        protected void ApplySkin()
        {
            if (Skin == null) return;
            Bounds = Skin.RefreshBounds(this.Bounds, true);
            Skin.ApplyBackground(background);

            Font = skin.Font;
            if (Enabled) text.Color = Skin.TextColor;
            else text.Color = Converter.GetDisabledFontColor(Skin.TextColor);

            ImageSchema itemType = null;
            Skin.ItemTypes.TryGetValue(TypeKey, out itemType);
            if (itemType == null) Skin.ItemTypes.TryGetValue("", out itemType);
            if (itemType != null && icon.Image != itemType.NormalBitmap)
            {
                icon.Image = itemType.NormalBitmap;
                Skin.SetIconSize(this);
                icon.Visible = true; 
            }
            else if (itemType == null) icon.Visible = false;

            Selector = skin.Selector;
            if (Selector != null) selector.Size = new Size(Selector.SourceImageInfo.Width, Selector.SourceImageInfo.Height);
        }

        public UniversalSkinContainer SkinContainer = null;
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            this.skinName = SkinName;
            SkinContainer = Container;
            Skin = ((TouchIconicLabelSkin)SkinContainer.Skin(this.skinName));
        }

        private string skinName;


        #region IInputEventBehavior Members

        public void OnKeyDown(KeyEventArgs e)
        {
        }

        public void OnKeyUp(KeyEventArgs e)
        {
        }

        public void OnKeyPress(KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)Keys.Enter:
                case (char)Keys.Space:
                    e.Handled = true;
                    if (Enabled && this.canSelect)
                    {
                        Selected = !Selected;
                        this.Invalidate(InvalidationFlag.Appearance);
                    }
                    break;
            }
        }

        public override void OnMouseClick(MouseClickEventArgs e)
        {
            base.OnMouseClick(e);
            e.Handled = false;
        }

        #endregion

        protected override void OnClick()
        {
            if (Enabled && Vibrator != null) Vibrator.ShortVibrate();
            if (Enabled && this.canSelect)
            {
                Selected = !Selected;
                this.Invalidate(InvalidationFlag.Appearance);
            }
        }

    }

    public class TouchIconicLabelSkin : UniversalSkin, IXMLLoadedSkin
    {
        
        #region Bitmaps

        internal string sSelector;
        public OGLImage Selector
        {
            get
            {
                try { return fContainer.GetTexture(sSelector); }
                catch { }
                return null;
            }
        }
        #endregion

        public int IconHeight, IconWidth;
        public Dictionary<string, ImageSchema> ItemTypes = new Dictionary<string, ImageSchema>();

        public TouchIconicLabelSkin() : base() {}

        #region XML Reading and Implementing IXMLLoadedSkin Interface

        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // Call base LoadFromXML ()
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();
            Boolean EmptyElement = reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("selector") == 0 && !string.IsNullOrEmpty(reader.Value))
                    sSelector = ImagesPath + reader.Value.ToString();
                else if (reader.Name.ToLower().CompareTo("iconheight") == 0)
                {
                    try { IconHeight = Convert.ToInt32(reader.Value); }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("iconwidth") == 0)
                {
                    try { IconWidth = Convert.ToInt32(reader.Value); }
                    catch { }
                }
            }

            #region Begin Of Element Children
            // If has children - continue
            if (!EmptyElement)
            {
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) &&
                        (reader.Name.ToLower().StartsWith("itemtype_")))
                    {
                        string TypeKey = reader.Name.ToLower().Substring(9);

                        ItemTypes.Add(TypeKey, new ImageSchema());
                        ItemTypes[TypeKey].Container = this.Container;
#if DEBUG
                        try
                        {
#endif
                        ItemTypes[TypeKey].LoadFromXML(reader, ImagesPath);
                        if (ItemTypes[TypeKey].BackgroundColor == Color.Transparent) ItemTypes[TypeKey].BackgroundColor = this.BackgroundColor;
#if DEBUG
                        }
                        catch (Exception Ex)
                        {
                            throw new Exception("Error while loading " + TypeKey + "\r\n" + Ex.Message, Ex);
                        }
#endif
                    }
                    if (reader.NodeType == XmlNodeType.EndElement)
                        break;
                }
            }

            #endregion End Of Element Children
            return true;
        }

        #endregion XML Reading and Implementing IXMLLoadedSkin Interface

        public void SetIconSize(TouchIconicLabel ico)
        {
            int W=IconWidth, H=IconHeight;
            if (W == 0 && ico.Icon != null) W = ico.Icon.SourceImageInfo.Width;
            if (H == 0 && ico.Icon != null) H = ico.Icon.SourceImageInfo.Height;
            ico.IconSize = new Size(W, H);
        }
    }
}

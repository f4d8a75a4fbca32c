using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Renderer.Utils;

using ImageAttributes = System.Drawing.Imaging.ImageAttributes;
using Color = System.Drawing.Color;

namespace Renderer.Controls
{
    /// <summary>
    /// This class define the basic skin all controls with skin ability the derived from this class
    /// </summary>
    public class UniversalSkin : IXMLLoadedSkin
    {
        /// <summary>
        /// Access to the main skin currently there is only one skin for all controls
        /// so this is required
        /// </summary>
        public static UniversalSkin MainSkin;
        /// <summary>
        /// Background color when container is not defining a skin
        /// </summary>
        public Color BackgroundColor = BaseColor;
        /// <summary>
        /// Text color when container is not defining a skin
        /// </summary>
        public Color TextColor = Color.White;
        /// <summary>
        /// Image attributes
        /// </summary>
        public ImageAttributes ImgAttr = new ImageAttributes();
        /// <summary>
        /// Font name
        /// </summary>
        public string FontName = "Tahoma";
        /// <summary>
        /// Font size
        /// </summary>
        public int FontSize = 9;
        /// <summary>
        /// Background texture name
        /// </summary>
        internal string sBackground;
        /// <summary>
        /// Border id, used for cells for instance
        /// </summary>
        internal string sBorder;
        /// <summary>
        /// Check if this image need transparency or not
        /// </summary>
        public bool SupportAlphaChannel = true;
        /// <summary>
        /// Border margin
        /// </summary>
        public int InBorderMargin;
        /// <summary>
        /// Font style
        /// </summary>
        public FontStyle FontStyle;
        /// <summary>
        /// Focus Font style
        /// </summary>
        public FontStyle FocusFontStyle;
        /// <summary>
        /// Control X
        /// </summary>
        public int X = -1;
        /// <summary>
        /// Control Y
        /// </summary>
        public int Y = -1;
        /// <summary>
        /// Control Text
        /// </summary>
        public string Text = "";
        /// <summary>
        /// Control Height
        /// </summary>
        public int Height;
        /// <summary>
        /// Control Width
        /// </summary>
        public int Width;

        /// <summary>
        /// Background texture
        /// </summary>
        public OGLImage Background
        {
            // Resolved through Container on every read. Any exception gives null instead of
            // throwing.
            get
            {
                try
                {
                    return Container.GetTexture(sBackground);
                }
                catch { }
                return null;
            }
            // Only null has an effect: it clears the texture name. Any other value is ignored.
            set
            {
                if (value == null)//remove reference
                {
                    sBackground = "";
                }
            }
        }
        /// <summary>
        /// Border texture, used for instance in cells
        /// </summary>
        public OGLImage Border
        {
            get
            {
                try
                {
                    return Container.GetTexture(sBorder);
                }
                catch { }
                return null;
            }
            set
            {
                if (value == null)//remove reference
                {
                    sBorder = "";
                }
            }
        }
        /// <summary>
        /// By default will load the skin from the current XML
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ImagesPath"></param>
        /// <returns></returns>
        public virtual bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // Reads only the attributes of the element the reader is on. Names are compared
            // case-insensitively, and unknown names are skipped.
            while (reader.MoveToNextAttribute())
            {
                //colors
                if (reader.Name.ToLower().CompareTo("backgroundcolor") == 0)
                {
                    // A value that fails to parse leaves the field as it was. The same holds for
                    // every attribute below.
                    try
                    {
                        this.BackgroundColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("foregroundcolor") == 0)
                {
                    try
                    {
                        this.TextColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                    continue;
                }
                //Images/Textures
                if (reader.Name.ToLower().CompareTo("background") == 0)
                {
                    // An empty value keeps the earlier texture. ImagesPath is prefixed as is, so
                    // it must end with a separator.
                    if (!string.IsNullOrEmpty(reader.Value))
                        sBackground = ImagesPath + reader.Value;
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("border") == 0)
                {
                    if (!string.IsNullOrEmpty(reader.Value))
                        sBorder = ImagesPath + reader.Value;
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("inbordermargin") == 0)
                {
                    try
                    {
                        this.InBorderMargin = Convert.ToInt32(reader.Value);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("fontsize") == 0)
                {
                    try
                    {
                        this.FontSize = Convert.ToInt32(reader.Value);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("fontname") == 0)
                {
                    try
                    {
                        this.FontName = reader.Value;
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("fontstyle") == 0)
                {
                    try
                    {
                        this.FontStyle = Converter.FontStyleFromString(reader.Value);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("focusfontstyle") == 0)
                {
                    try
                    {
                        this.FocusFontStyle = Converter.FontStyleFromString(reader.Value);
                    }
                    catch { }
                    continue;
                }
                // The attribute name is supportpngalpha. Convert.ToBoolean accepts only "true" or
                // "false", so "1" leaves the field unchanged.
                if (reader.Name.ToLower().CompareTo("supportpngalpha") == 0)
                {
                    try
                    {
                        this.SupportAlphaChannel = Convert.ToBoolean(reader.Value);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("transparencycolor") == 0)
                {
                    try
                    {
                        Color Tmp = Converter.ColorFromString(reader.Value.ToString());
                        // The same color is used as the low and high key, so only that exact color
                        // becomes transparent.
                        this.ImgAttr.SetColorKey(Tmp, Tmp);
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("height") == 0)
                {
                    try
                    {
                        this.Height = Convert.ToInt32(reader.Value.ToString());
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("width") == 0)
                {
                    try
                    {
                        this.Width = Convert.ToInt32(reader.Value.ToString());
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("x") == 0)
                {
                    try
                    {
                        // -1, the default for X and Y, means "not set" to RefreshBounds.
                        this.X = Convert.ToInt32(reader.Value.ToString());
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("y") == 0)
                {
                    try
                    {
                        this.Y = Convert.ToInt32(reader.Value.ToString());
                    }
                    catch { }
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("text") == 0)
                {
                    try
                    {
                        this.Text = reader.Value;
                    }
                    catch { }
                    continue;
                }

            }//End of while

            // Always true. Bad values are skipped, not reported.
            return true;
        }
        /// <summary>
        /// Copy current skin to Dest skin
        /// </summary>
        /// <param name="Dest"></param>
        /// <returns></returns>
        public virtual bool CopyTo(UniversalSkin Dest)
        {
            // Copies only part of the skin. Border, InBorderMargin, Width, X, Y, Text and cached
            // fonts are not copied.
            Dest.sBackground = this.sBackground;
            Dest.BackgroundColor = this.BackgroundColor;
            Dest.TextColor = this.TextColor;
            // Shared by reference, so a later SetColorKey on either skin changes both.
            Dest.ImgAttr = this.ImgAttr;
            Dest.FontName = this.FontName;
            Dest.FontSize = this.FontSize;
            Dest.FontStyle = this.FontStyle;
            Dest.FocusFontStyle = this.FocusFontStyle;
            Dest.SupportAlphaChannel = this.SupportAlphaChannel;
            Dest.Height = Height;
            return true;
        }

        /// <summary>
        /// Main conainer
        /// </summary>
        public UniversalSkinContainer Container
        {
            get
            {
                if (fContainer != null)
                    return fContainer;
                // With no container set, the static main container is used.
                return UniversalSkinContainer.MainContainer;

            }
            set
            {
                fContainer = value;
            }
        }

        /// <summary>
        /// Apply X,Y,Width,Height,BackgroundColor,TextColor,FontName,FontSize,FontStyle
        /// to control C
        /// </summary>
        /// <param name="C"></param>
        public void ApplySkinTo(Control C)
        {
            C.Top = Y;
            C.Left = X;
            C.Width = Width;
            C.Height = Height;
            C.BackColor = this.BackgroundColor;
            C.TextColor = this.TextColor;
            // A new Font is created on every call.
            C.Font = new Font(FontName, FontSize, FontStyle);

        }

        /// <summary>
        /// Refresh X, Y, Width, Height to be the same of Background
        /// </summary>
        /// <param name="Current"></param>
        /// <param name="InheritFromBackgound"></param>
        public Rectangle RefreshBounds(Rectangle Current, bool InheritFromBackgound)
        {
            return RefreshBounds(Current, InheritFromBackgound, false);
        }
        /// <summary>
        /// Refresh X, Y, Width, Height to be the same of Background
        /// </summary>
        /// <param name="Current"></param>
        /// <param name="InheritHeightFromBackgound"></param>
        /// <param name="InheritWidthFromBackgound"></param>
        /// <returns></returns>
        public Rectangle RefreshBounds(Rectangle Current, bool InheritHeightFromBackgound, bool InheritWidthFromBackgound)
        {
            int nWidth = Current.Width;
            int nHeight = Current.Height;

            int nX = Current.X;
            int nY = Current.Y;

            // Height priority: the image height when asked for, else the skin Height if above 0,
            // else the current height. Width follows the same rule.
            if (this.Height > 0)
                nHeight = this.Height;
            if (InheritHeightFromBackgound && Background != null)
                nHeight = Background.SourceImageInfo.Height;

            if (this.Width > 0)
                nWidth = this.Width;
            if (InheritWidthFromBackgound && Background != null)
                nWidth = Background.SourceImageInfo.Width;

            // X and Y are taken only when they are not -1. For example, Current (10,20,100,30)
            // with Height 40 and X = Y = -1 gives (10,20,100,40).
            if (this.X > -1)
                nX = this.X;
            if (this.Y > -1)
                nY = this.Y;

            // Current is returned as is when nothing changed.
            if (nWidth != Current.Width
                || nHeight != Current.Height
                || nX != Current.X
                || nY != Current.Y)
            return new Rectangle(nX, nY, nWidth, nHeight);
            return Current;
        }

        protected UniversalSkinContainer fContainer;
        protected OGLFont fFont;
        public virtual OGLFont Font
        {
            get
            {
                if (fFont != null)
                    return fFont;
                // Cached after the first read. Later changes to FontName, FontSize or FontStyle do
                // not rebuild the sprite.
                return fFont = Container.GetFontSprite(new Font(FontName, FontSize, FontStyle));

            }
        }
        protected OGLFont fFocusedFont;
        public OGLFont FocusedFont
        {
            get
            {
                if (fFocusedFont != null)
                    return fFocusedFont;
                // Cached the same way as Font. Only the style differs.
                return fFocusedFont = Container.GetFontSprite(new Font(FontName, FontSize, FocusFontStyle));
            }
        }
        /// <summary>
        /// Return the base color defined inside the project
        /// </summary>
        private static Color BaseColor = Color.Black;

        /// <summary>
        /// Apply background and background color and background texture to the provided 
        /// image visual.
        /// </summary>
        /// <param name="bkg"></param>
        public void ApplyBackground(BkgImageVisual bkg)
        {
            bkg.Texture = Background;

            if (bkg.Texture != null)
            {
                // With a texture the color is white, so BackgroundColor is used only when no
                // texture resolves.
                bkg.Colors = ColorUtil.SingleColor(Color.White);
                bkg.UseImage = true;
                return;
            }

            bkg.Colors = ColorUtil.SingleColor(BackgroundColor);
            bkg.UseImage = false;
        }
        /// <summary>
        /// Apply background and background color and background texture to the provided 
        /// image visual.
        /// </summary>
        /// <param name="bkg"></param>
        public void ApplyBackground(BackgroundVisual bkg)
        {
            bkg.Texture = Background;

            if (bkg.Texture != null)
            {
                bkg.Colors = ColorUtil.SingleColor(Color.White);
                return;
            }

            bkg.Colors = ColorUtil.SingleColor(BackgroundColor);
        }
    }
}

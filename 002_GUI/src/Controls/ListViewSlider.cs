/*
 * Defines a slider skin that reads three image names from XML attributes, and a list-view row that
 * holds one TouchSlider. The skin keeps path strings at load time and looks up textures in its
 * container on every property read. The row sizes the slider to its client area and passes on its
 * enabled state. SetSkinInfo gives the same container and skin name to both the row and its
 * slider.
 */
using System;

using Renderer.Visuals;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Images;
using Renderer.Animations;
using Renderer.Controls;

namespace Renderer.Controls
{
    public class TouchSliderSkin
        : UniversalSkin, IXMLLoadedSkin
    {
        #region Public propertis
        /// <summary>
        /// Any exception during the lookup is swallowed and yields null.
        /// </summary>
        public OGLImage Piece
        {
            get { try { return this.fContainer.GetTexture(this.sPiece); } catch { } return null; }
        }
        /// <summary>
        /// Falls back to Piece when no disabled texture is found, but an exception during the
        /// lookup returns null instead of falling back.
        /// </summary>
        public OGLImage PieceDisabled
        {
            get
            {
                try
                {
                    OGLImage result = this.fContainer.GetTexture(this.sPieceDisabled);
                    return result == null ? this.Piece : result;
                }
                catch
                {
                }
                return null;
            }
        }
        public OGLImage PieceBackground
        {
            get { try { return this.fContainer.GetTexture(this.sPieceBackground); } catch { } return null; }
        }


        #endregion

        #region XMLLoadStaff
        private String sPiece = "";
        private String sPieceDisabled = "";
        private String sPieceBackground = "";

        /// <summary>
        /// Base attributes are read first, then the reader returns to the element and scans the
        /// attributes again, matching names case-insensitively. Each value is prefixed with
        /// ImagesPath, so ImagesPath "img/" and piece="knob.png" give "img/knob.png". Unknown
        /// attributes are ignored, and the result is always true.
        /// </summary>
        public override Boolean LoadFromXML(System.Xml.XmlReader reader,String ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("piece") == 0)
                {
                    this.sPiece = ImagesPath + reader.Value.ToString();
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("piecedisabled") == 0)
                {
                    this.sPieceDisabled = ImagesPath + reader.Value.ToString();
                    continue;
                }
                if (reader.Name.ToLower().CompareTo("piecebackground") == 0)
                {
                    this.sPieceBackground = ImagesPath + reader.Value.ToString();
                    continue;
                }
                
            }
            return true;
        }
        #endregion
    }

    public class ListViewSlider : ListViewItem
    {
        public TouchSlider Slider;
        private TouchSliderSkin skin;

        public ListViewSlider(String Text)
        {
            // The row starts at height 60 with zero width, until layout or the skin's
            // RefreshBounds changes its bounds.
            this.Bounds = new System.Drawing.Rectangle(0, 0, 0, 60);
            this.Slider = new TouchSlider();
            this.Slider.Margin = new Margin(0);
            this.Slider.CaptionText = Text;
            this.Slider.LineAligment = Alignment.Center;
            this.Controls.Add(this.Slider);
        }
        public ListViewSlider()
            : this("")
        { }

        protected override void OnLayout()
        {
            base.OnLayout();
            // Reads ClientBounds after the base layout has run.
            this.Slider.Bounds = this.ClientBounds;
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            this.Slider.Enabled = this.Enabled;
        }

        public TouchSliderSkin Skin
        {
            get
            {
                return this.skin;
            }
            set
            {
                // Assigning the current skin again does nothing. A different skin triggers
                // ApplySkin, which lets that skin recompute the row's bounds.
                if (this.skin != value)
                {
                    this.skin = value;
                    this.ApplySkin();
                }
            }
        }
        protected override void ApplySkin()
        {
            base.ApplySkin();
            this.Bounds = this.Skin.RefreshBounds(this.Bounds, true);
        }

        /// <summary>
        /// The container's result is cast to TouchSliderSkin, so the name must refer to a skin of
        /// that type or the cast throws.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, String SkinName)
        {
            this.skinName = SkinName;
            this.SkinContainer = Container;
            this.Skin = (TouchSliderSkin)this.SkinContainer.Skin(this.skinName);
            this.Slider.SetSkinInfo(this.SkinContainer, this.skinName);
        }

    }

}

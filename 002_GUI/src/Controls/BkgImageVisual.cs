/*
 * Draws a rectangular background in one of two ways, using fixed-function GL calls with
 * client-side arrays. The first is a gradient mesh that can be textured. The second is one
 * stretched image. CreateElements calls Initialize, which builds a per-vertex color array and a
 * vertex array for the current Style: Plastic has 16 vertices in four corner blocks, and Chrome
 * has 24 vertices in six rows of four. Render then picks RenderImage or RenderTexture, and
 * RenderTexture pairs those arrays with the static texture-coordinate and index tables of the same
 * style. Setting Style, Texture, Colors or Beveled to a new value calls Invalidate.
 */
using System;
using System.Drawing;
using Renderer.Core;
using Renderer.Visuals;
using Renderer.OGL1Engine;
using Renderer.Utils;

namespace Renderer.Controls
{
    public class BkgImageVisual : Visual
    {
        /// <summary>
        /// Null, or 1, 4 or 5 colors as the Colors setter enforces; only the first four are read
        /// when building colorArray, and fewer than four leaves colorArray null.
        /// </summary>
        private Color[] colors;
        /// <summary>
        /// One packed color per vertex (16 for Plastic, 24 for Chrome) with Alpha folded in; when
        /// null, RenderTexture draws with the flat color only.
        /// </summary>
        private int[] colorArray;
        /// <summary>
        /// Vertex positions as x,y short pairs in pixels, in the vertex order the active style's
        /// index and texture tables expect.
        /// </summary>
        protected short[] vertexArray;
        private OGLImage texture;
        private bool beveled;
        private RenderStyle style;
        /// <summary>
        /// Four corners in triangle-strip order, used only by RenderImage.
        /// </summary>
        private short[] rectangleVertex;
        /// <summary>
        /// Takes effect only when a texture is set; then Render draws the texture as one stretched
        /// rectangle instead of the mesh.
        /// </summary>
        public bool UseImage;

        /// <summary>
        /// One u,v pair for each of the 16 Plastic vertices, in CreatePlasticVertexArray order;
        /// each corner block of four vertices samples one quarter of the texture.
        /// </summary>
        private static readonly float[] textureArrayPlastic = new float[] {
            0F,-1F, .5F,-1F, 0F,-.5F, .5F,-.5F,
            .5F,-1F, 1F,-1F, .5F,-.5F, 1F,-.5F,
             0F,-.5F, .5F,-.5F, 0F, 0F, .5F, 0F,
            .5F,-.5F, 1F,-.5F, .5F, 0F, 1F, 0F
        };

        /// <summary>
        /// One u,v pair for each of the 24 Chrome vertices; the four inner rows all use v = -0.5,
        /// so the band between the Top and Bottom rows samples a single texture row.
        /// </summary>
        private static readonly float[] textureArrayChrome = new float[] {
            0F,-1F, .5F,-1F,
            .5F,-1F, 1F,-1F,
            0F,-.5F, .5F,-.5F,
            .5F,-.5F, 1F,-.5F,
            0F,-.5F, .5F,-.5F,
            .5F,-.5F, 1F,-.5F,
            0F,-.5F, .5F,-.5F,
            .5F,-.5F, 1F,-.5F,
            0F,-.5F, .5F,-.5F,
            .5F,-.5F, 1F,-.5F,
             0F, 0F, .5F, 0F,
             .5F, 0F, 1F, 0F
        };

        /// <summary>
        /// 54 indices forming 18 triangles, two per quad: the four corner blocks, the four strips
        /// between them and the centre.
        /// </summary>
        private static readonly short[] plasticIndexes = new short[]{
            3, 1, 0,   3, 2, 0,   7, 5, 4,   7, 6, 4, 
		    11, 9 ,8,  11,10, 8,  15,13,12,  15,14,12, 
              6, 4, 1,   6, 3, 1,  14,12, 9,  14,11, 9,
              9, 3, 2,   9, 8, 2,  13, 7, 6,  13,12, 6,
              12,6, 3,  12, 9, 3
            };
        /// <summary>
        /// 72 indices forming 24 triangles over three columns and four row bands; no triangle joins
        /// rows 2 and 3, the two rows that both sit at Middle.
        /// </summary>
        private static readonly short[] chromeIndexes = new short[]{
            5,  1,  0,   5,  4,  0,
	        9,  5,  4,   9,  8,  4,
		    17, 13, 12,  17, 16, 12,
		    21, 17, 16,  21, 20, 16,
             6,  2,  1,   6,  5,  1,
            10,  6,  5,  10,  9,  5,
            18, 14, 13,  18, 17, 13,
            22, 18, 17,  22, 21, 17,
             7,  3,  2,   7,  6,  2,
            11,  7,  6,  11, 10,  6,
            19, 15, 14,  19, 18, 14,
            23, 19, 18,  23, 22, 18
            };

        public BkgImageVisual()
        {
            // Goes through the Colors setter, so the length check and Invalidate apply from the
            // start.
            this.Colors = ColorUtil.SingleColor(Color.White);
        }

        public RenderStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                if (style != value)
                {
                    style = value;
                    Invalidate();
                }
            }
        }

        public OGLImage Texture
        {
            get
            {
                return texture;
            }
            set
            {
                if (texture != value)
                {
                    texture = value;
                    Invalidate();
                }
            }
        }


        public Color[] Colors
        {
            get
            {
                return colors;
            }
            set
            {
                if (value != colors)
                {
                    // Null is accepted, but an empty array throws, so Colors[0] exists whenever
                    // Colors is not null.
                    if (value != null && value.Length != 4 && value.Length != 1 && value.Length != 5)
                        throw new System.IndexOutOfRangeException("ColorGradient expects 1, 4 or 5 Color values");
                    colors = value;
                    Invalidate();
                }
            }
        }

        public bool Beveled
        {
            get
            {
                return beveled;
            }
            set
            {
                if (beveled != value)
                {
                    beveled = value;
                    Invalidate();
                }
            }
        }
        public Size TextureSize
        {
            get
            {
                if (texture == null) return Size.Empty;
                return texture.Size;
            }
        }

        /// <summary>
        /// GetPrimitiveColor uses this when Colors gives no usable first color, returning the
        /// renderer's text color instead of Color.Empty.
        /// </summary>
        public bool UseTextColor { get; set; }

        /// <summary>
        /// Reads Size, Style, Texture, Colors, Beveled and Alpha, so it must run after they are
        /// set; CreateElements calls it first.
        /// </summary>
        public void Initialize()
        {
            this.CreateColorArray();
            if (style == RenderStyle.Chrome)
                this.CreateCromeVertexArray();
            else
                this.CreatePlasticVertexArray();
        }

        private void CreateColorArray()
        {
            if (colors == null || colors.Length < 4)
            {
                colorArray = null;
                return;
            }

            // Any style other than Plastic gets the 24-entry Chrome color layout.
            if (style == RenderStyle.Plastic)
                CreatePlasticColorArray();
            else
                CreateChromeColorArray();
        }

        private void CreatePlasticColorArray()
        {
            // Keeps the buffer when it already has the Plastic length, so a rebuild after an alpha
            // change reuses it.
            if (colorArray == null || colorArray.Length != 16)
                colorArray = new int[16];

            // Vertices 0,1,4,5 lie at y = 0, vertices 2,3,6,7 at y = midy, vertices 8,9,12,13 at y
            // = height - midy and vertices 10,11,14,15 at y = height, so the four colors run top
            // to bottom.
            colorArray[0] = colorArray[1] = colorArray[4] = colorArray[5] = ColorUtil.AlphaSwapBRColor(colors[0], Alpha).ToArgb();
            colorArray[2] = colorArray[3] = colorArray[6] = colorArray[7] = ColorUtil.AlphaSwapBRColor(colors[1], Alpha).ToArgb();
            colorArray[8] = colorArray[9] = colorArray[12] = colorArray[13] = ColorUtil.AlphaSwapBRColor(colors[2], Alpha).ToArgb();
            colorArray[10] = colorArray[11] = colorArray[14] = colorArray[15] = ColorUtil.AlphaSwapBRColor(colors[3], Alpha).ToArgb();
            // The inner corners of the two top blocks take the top color, and the inner corners of
            // the two bottom blocks take the bottom color.
            if (beveled)
            {
                colorArray[3] = colorArray[6] = colorArray[0];
                colorArray[9] = colorArray[12] = colorArray[10];
            }
        }

        private void CreateChromeColorArray()
        {
            if (colorArray == null || colorArray.Length != 24)
                colorArray = new int[24];

            // Third argument to InterpolateColor for the Top and Bottom rows: with a texture it is
            // 256 times the texture height over Height, e.g. 32 over 64 gives 128; without a
            // texture it is a fixed 128.
            int v = texture != null ? 256 * texture.TextureSize.Height / Height : 128;
            Color Top = ColorUtil.InterpolateColor(colors[0], colors[1], v);
            Color Bottom = ColorUtil.InterpolateColor(colors[3], colors[2], v);

            // One color per row of four vertices. Rows 2 and 3 share the Middle y, so the color
            // steps from colors[1] to colors[2] at mid-height instead of blending.
            colorArray[0] = colorArray[1] = colorArray[2] = colorArray[3] = ColorUtil.AlphaSwapBRColor(colors[0], Alpha).ToArgb();
            colorArray[4] = colorArray[5] = colorArray[6] = colorArray[7] = ColorUtil.AlphaSwapBRColor(Top, Alpha).ToArgb();
            colorArray[8] = colorArray[9] = colorArray[10] = colorArray[11] = ColorUtil.AlphaSwapBRColor(colors[1], Alpha).ToArgb();
            colorArray[12] = colorArray[13] = colorArray[14] = colorArray[15] = ColorUtil.AlphaSwapBRColor(colors[2], Alpha).ToArgb();
            colorArray[16] = colorArray[17] = colorArray[18] = colorArray[19] = ColorUtil.AlphaSwapBRColor(Bottom, Alpha).ToArgb();
            colorArray[20] = colorArray[21] = colorArray[22] = colorArray[23] = ColorUtil.AlphaSwapBRColor(colors[3], Alpha).ToArgb();
        }

        private void CreatePlasticVertexArray()
        {
            // Sizes are cast to short, so they must fit in 16 bits for the positions to come out
            // right.
            short width = (short)Size.Width;
            short height = (short)Size.Height;
            // Corner blocks are half the texture's TextureSize. Without a texture they are a third
            // of the visual, e.g. width 90 gives midx 30, and the right blocks start at x 60.
            short midx = texture != null ? (short)(texture.TextureSize.Width / 2) : (short)(width / 3);
            short midy = texture != null ? (short)(texture.TextureSize.Height / 2) : (short)(height / 3);
            vertexArray = new short[]{
                0, 0, midx, 0, 0, midy, midx, midy,
                (short)(width - midx), 0, width, 0, (short)(width - midx), midy, width, midy,
                0, (short)(height - midy), midx, (short)(height - midy), 0, height, midx, height,
                (short)(width - midx), (short)(height - midy), width, (short)(height - midy), (short)(width - midx), height, width, height};
        }

        private void CreateCromeVertexArray()
        {
            short width = (short)Size.Width;
            short height = (short)Size.Height;
            // Left and Top size the outer columns and the first and last row bands: half the
            // texture's TextureSize, or a quarter of the visual without a texture.
            short Left = (short)(texture != null ? texture.TextureSize.Width / 2 : width / 4);
            short Top = (short)(texture != null ? texture.TextureSize.Height / 2 : height / 4);
            short Right = (short)(width - Left);
            short Bottom = (short)(height - Top);
            // Used for two rows, so the color can change sharply at mid-height.
            short Middle = (short)(height / 2);
            vertexArray = new short[]{
                0, 0, Left,  0,  Right,  0,  width,  0,
                0, Top, Left,  Top, Right,  Top,  width,  Top, 
                0, Middle, Left,  Middle,  Right,  Middle,  width,  Middle,
                0, Middle, Left,  Middle,  Right,  Middle,  width,  Middle,
                0, Bottom, Left,  Bottom,  Right,  Bottom,  width,  Bottom,
                0, height, Left,  height,  Right,  height,  width,  height
                           };
        }

        protected override Color GetPrimitiveColor()
        {
            if (Colors != null && !Colors[0].IsEmpty) return Colors[0];
            return UseTextColor ? ViewArea.Current.Renderer.TextColor : Color.Empty;
        }

        protected override void CreateElements()
        {
            Initialize();
            Size s = Size;
            short width = (short)s.Width;
            short height = (short)s.Height;
            // The order (w,h), (w,0), (0,h), (0,0) lets a four-vertex triangle strip cover the
            // whole rectangle.
            rectangleVertex = new short[] { width, height, width, 0, 0, height, 0, 0 };
            base.CreateElements();
        }

        public override void Render(OGLRenderer renderer)
        {
            if (UseImage && texture != null)
                RenderImage(renderer);
            else
                RenderTexture(renderer);
        }

        /// <summary>
        /// Renders this graident.
        /// </summary>
        protected void RenderTexture(OGLRenderer renderer)
        {
            // colorArray has Alpha baked in, so a change in the renderer's alpha forces a rebuild
            // before drawing.
            Int32 globalAlpha = renderer.Alpha;
            if (Alpha != globalAlpha)
            {
                Alpha = globalAlpha;
                CreateColorArray();
            }
            if (texture != null)
            {
                gl.BindTexture(TargetTexture.Texture2D, texture.Name);
                gl.TexCoordPointer(2,glValueType.Float , 0, style == RenderStyle.Plastic ? textureArrayPlastic : textureArrayChrome);
            }
            else
            {
                // Texturing is switched off only for this draw and switched back on after
                // DrawElements.
                gl.DisableClientState(ClientStateArray.TextureCoord);
                gl.Disable(Capability.Texture2D);
            }
            if (colorArray != null)
            {
                gl.EnableClientState(ClientStateArray.Color);
                gl.ColorPointer(4, glValueType.UnsignedByte, 0, colorArray);
            }
            //We know we only have FLAT colors.
            if (colors != null && colors.Length == 1)
            {
                Color c = colors[0];
                gl.Color4x(c.R << 8, c.G << 8, c.B << 8, c.A * globalAlpha);
            }
            // The index table must match the style the vertex array was built for; Chrome indices
            // reach 23, past the 16 Plastic vertices.
            short[] indexArray = style == RenderStyle.Plastic ? plasticIndexes : chromeIndexes;
            gl.VertexPointer(2, glValueType.Short, 0, vertexArray);
            gl.DrawElements(PrimitiveType.Triangles, indexArray.Length, glValueType.UnsignedShort, indexArray);
            if (texture == null)
            {
                gl.EnableClientState(ClientStateArray.TextureCoord);
                gl.Enable(Capability.Texture2D);
            }
        }

        protected void RenderImage(OGLRenderer renderer)
        {
            // Binding and texture coordinates come from texture.Render; only the four corner
            // positions are supplied here.
            if (texture == null) return;
            texture.Render();
            gl.VertexPointer(2, glValueType.Short, 0, rectangleVertex);
            gl.DrawArrays(PrimitiveType.TriangleStrip, 0, rectangleVertex.Length / 2);
        }
    }
}

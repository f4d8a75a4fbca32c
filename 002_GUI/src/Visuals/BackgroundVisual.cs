/*
 * Draws a rectangle as a grid of indexed triangles with OpenGL ES 1 calls, optionally textured and
 * colored per vertex. Style picks one of two layouts. Plastic is a 4x4 grid of 16 vertices forming
 * 9 cells, and Chrome is 6 rows of 4 vertices, each row sharing one color. Changing Style,
 * Texture, Colors or Beveled invalidates the visual, and CreateElements then calls Initialize to
 * rebuild the color and vertex arrays from the current size and texture. Render rebuilds the
 * colors only when the renderer's alpha changes, then switches texturing on or off, sets the
 * colors and draws from the static index table for the style.
 */
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Core;

using gl = Renderer.OGL1Engine.gl;
using System.Drawing;

namespace Renderer.Visuals
{
    public class BackgroundVisual : Visual
    {
        /// <summary>
        /// Texture coordinates listed in vertex-array order. Each group of four maps one corner
        /// cell to one quarter of the texture. Neighbouring corners share their inner coordinates,
        /// so the cells between them stretch the texture's middle line.
        /// </summary>
        private static readonly float[] textureArrayPlastic = new float[] {
            0.0f,-1.0f, 
            0.5f,-1.0f, 
            0.0f,-0.5f, 
            0.5f,-0.5f,

            0.5f,-1.0f,
            1.0f,-1.0f, 
            0.5f,-0.5f, 
            1.0f,-0.5f, 

            0.0f, -0.5f,
            0.5f, -0.5f,
            0.0f, 0.0f,
            0.5f, 0.0f,

            0.5f, -0.5f, 
            1.0f, -0.5f,
            0.5f,  0.0f,
            1.0f,  0.0f
        };

        /// <summary>
        /// The columns map to u values 0, 0.5, 0.5 and 1. The top row maps to v -1, the bottom row
        /// to 0, and the four middle rows all map to v -0.5.
        /// </summary>
        private static readonly float[] textureArrayChrome = new float[] {
            0.0f,-1.0f, 
            0.5f,-1.0f, 
            0.5f,-1.0f, 
            1.0f,-1.0f, 

            0.0f, -0.5f, 
            0.5f, -0.5f,
            0.5f, -0.5f,
            1.0f, -0.5f,

            0.0f, -0.5f, 
            0.5f, -0.5f,
            0.5f, -0.5f,
            1.0f, -0.5f,

            0.0f, -0.5f, 
            0.5f, -0.5f,
            0.5f, -0.5f,
            1.0f, -0.5f,

            0.0f, -0.5f, 
            0.5f, -0.5f,
            0.5f, -0.5f,
            1.0f, -0.5f,

            0.0f, 0.0f,
            0.5f, 0.0f,
            0.5f, 0.0f,
            1.0f, 0.0f
        };

        /// <summary>
        /// Two triangles for each of the 9 grid cells: the four corner cells first, then the five
        /// cells between them. That makes 54 indices.
        /// </summary>
        private static readonly short[] plasticIndexes = new short[] 
        { 
            3, 1, 0,
            3, 2, 0,

            7, 5, 4,
            7, 6, 4,

            11, 9, 8,
            11, 10, 8,

            15, 13, 12,
            15, 14, 12,

            //Center
            6, 4, 1,
            6, 3, 1,
            14, 12, 9, 
            14, 11, 9,

            //Left 
            9, 3, 2,
            9, 8, 2,
            13, 7, 6,
            13, 12, 6,
            //Right
            12, 6, 3,
            12, 9, 3 
        };
        /// <summary>
        /// Twelve cells in three columns and four bands, 72 indices. No triangle joins rows 2 and
        /// 3, vertices 8 to 15, which share the centre height, so the color can change sharply at
        /// the midline.
        /// </summary>
        private static readonly short[] chromeIndexes = new short[] 
        { 
            5,1,0,
            5,4,0,  
    
            9,5,4,
            9,8,4,  
    
            17,13,12,
            17,16,12, 
            
            21,17,16,
            21,20,16, 

            6,2,1,
            6,5,1,  
    
            10,6,5,
            10,9,5,  
    
            18,14,13,
            18,17,13, 
            
            22,18,17,
            22,21,17, 
        
            7,3,2,
            7,6,2,  
    
            11,7,6,
            11,10,6,  
    
            19,15,14,
            19,18,14, 
            
            23,19,18,
            23,22,18
        };

        /// <summary>
        /// Null, or 1, 4 or 5 colors, as enforced by the Colors setter.
        /// </summary>
        private Color[] colors;
        /// <summary>
        /// One packed ARGB value per vertex after AlphaSwapBRColor: 16 for plastic and 24 for
        /// chrome. It is null when fewer than four colors are set.
        /// </summary>
        private int[] colorArray;
        /// <summary>
        /// Shorts in x, y pairs, 32 entries for plastic and 48 for chrome.
        /// </summary>
        protected short[] vertexArray;
        private OGLImage texture;
        private bool beveled;
        private RenderStyle style = RenderStyle.Plastic;

        // Constructor
        public BackgroundVisual() { }

        public RenderStyle Style
        {
            get { return style; }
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
            get { return texture; }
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
            get { return colors; }
            set
            {
                // The new array is compared by reference, so editing the current array in place
                // neither validates nor invalidates.
                if (value != colors)
                {
                    if (value != null && value.Length != 4 && value.Length != 1 && value.Length != 5)
                    {
                        throw new System.IndexOutOfRangeException("ColorGradient expects 1, 4 or 5 Color values");
                    }

                    colors = value;

                    Invalidate();
                }
            }
        }


        public bool Beveled
        {
            get { return beveled; }
            set
            {
                if (beveled != value)
                {
                    beveled = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Colors are built before the vertices. Both read the style, the texture and the size, so
        /// these must be set before this runs.
        /// </summary>
        public void Initialize()
        {
            CreateColorArray(); 

            if (style == RenderStyle.Chrome)
            {
                CreateChromeVertexArray();
                return;
            }

            CreatePlasticVertexArray(); 
        }

        private void CreateColorArray()
        {
            // With no colors or a single color, no per-vertex array is kept, and Render then
            // applies a single color as a constant color.
            if (colors == null || colors.Length < 4)
            {
                colorArray = null;
                return;
            }

            if (style == RenderStyle.Plastic)
            {
                CreatePlasticColorArray();
                return;
            } 

            CreateChromeColorArray();
        }

        private void CreatePlasticColorArray()
        {
            // The colors follow the grid rows. The top row, the second row, the third row and the
            // bottom row take colors 0 to 3.
            if (colorArray == null || colorArray.Length != 16) colorArray = new int[16];


            colorArray[0] = colorArray[1] = colorArray[4] = colorArray[5] = colors[0].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[2] = colorArray[3] = colorArray[6] = colorArray[7] = colors[1].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[8] = colorArray[9] = colorArray[12] = colorArray[13] = colors[2].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[10] = colorArray[11] = colorArray[14] = colorArray[15] = colors[3].AlphaSwapBRColor(Alpha).ToArgb();

            // Beveled gives the two inner top corners, vertices 3 and 6, the top-row color. The
            // two inner bottom corners, vertices 9 and 12, get the bottom-row color.
            if (beveled)
            {
                colorArray[3] = colorArray[6] = colorArray[0];

                colorArray[9] = colorArray[12] = colorArray[10];
            }

        }

        private void CreateChromeColorArray()
        {
            if (colorArray == null || colorArray.Length != 24) colorArray = new int[24];

            // Without a texture the blend amount is 128. With one it is 256 times the texture
            // height over the visual height, so a 32-high texture on a 64-high visual also gives
            // 128.
            int textureOffset = texture == null ? 128 : 256 * texture.TextureSize.Height / Height;

            Color MiddleLeftColor = ColorUtil.InterpolateColor(colors[0], colors[1], textureOffset);
            Color MiddleRightColor = ColorUtil.InterpolateColor(colors[3], colors[2], textureOffset);

            // From top to bottom the rows take colors[0], the blend of colors 0 and 1, colors[1],
            // colors[2], the blend of colors 3 and 2, and colors[3].
            colorArray[0] = colorArray[1] = colorArray[2] = colorArray[3] = colors[0].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[4] = colorArray[5] = colorArray[6] = colorArray[7] = MiddleLeftColor.AlphaSwapBRColor(Alpha).ToArgb(); 
            colorArray[8] = colorArray[9] = colorArray[10] = colorArray[11] = colors[1].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[12] = colorArray[13] = colorArray[14] = colorArray[15] = colors[2].AlphaSwapBRColor(Alpha).ToArgb();
            colorArray[16] = colorArray[17] = colorArray[18] = colorArray[19] = MiddleRightColor.AlphaSwapBRColor(Alpha).ToArgb(); 
            colorArray[20] = colorArray[21] = colorArray[22] = colorArray[23] = colors[3].AlphaSwapBRColor(Alpha).ToArgb();
        }

        private void CreatePlasticVertexArray()
        {
            short width, height; 
            width = (short)this.Size.Width;
            height = (short)this.Size.Height;

            // Without a texture the corner cells are a third of the size. With one they are half
            // the texture, so the corners draw at texture resolution. Example: 120x60 with no
            // texture gives corners 40x20, with inner lines at x 40 and 80 and y 20 and 40.
            short smallerWidth = texture == null ? (short)(width / 3) : (short)(texture.TextureSize.Width / 2);
            short smallerHeight = texture == null ? (short)(height / 3) : (short)(texture.TextureSize.Height / 2);

            vertexArray = new short[32] 
            {
                0, 0, 
                smallerWidth, 0,  
                0, smallerHeight, 
                smallerWidth, smallerHeight,

                (short)(width - smallerWidth), 0, 
                width, 0, 
                (short)(width - smallerWidth), smallerHeight, 
                width, smallerHeight, 

                0, (short)(height - smallerHeight),
                smallerWidth, (short)(height - smallerHeight), 
                0, height,
                smallerWidth, height,

                (short)(width - smallerWidth), (short)(height - smallerHeight),
                width, (short)(height - smallerHeight), 
                (short)(width - smallerWidth), height,
                width, height
            };

        }

        private void CreateChromeVertexArray()
        {
            short width, height
                , right, lower, center;

            width = (short)this.Size.Width;
            height = (short)this.Size.Height;

            // Without a texture the corners are a quarter of the size. Example: 100x80 gives
            // corners 25x20, right 75, lower 60 and center 40, and rows 2 and 3 both lie at the
            // center.
            short smallerWidth = texture == null ? (short)(width / 4) : (short)(texture.TextureSize.Width / 2);
            short smallerHeight = texture == null ? (short)(height / 4) : (short)(texture.TextureSize.Height / 2);

            right = (short)(width - smallerWidth);
            lower = (short)(height - smallerHeight);
            center = (short)((height / 2));

            vertexArray = new short[48] 
            {
                0, 0, 
                smallerWidth, 0, 
                right, 0,
                width, 0, 

                0, smallerHeight, 
                smallerWidth, smallerHeight, 
                right, smallerHeight,
                width, smallerHeight,

                0, center, 
                smallerWidth, center,
                right, center, 
                width, center,

                0, center, 
                smallerWidth, center,
                right, center,
                width, center,

                0, lower,
                smallerWidth, lower,
                right, lower,
                width, lower,
                
                0, height,
                smallerWidth, height,
                right, height,
                width, height,
            };

        }

        protected override void CreateElements()
        {
            // Both arrays are rebuilt before the base creates its elements.
            this.Initialize();

            base.CreateElements();
        }

        public override void Render(OGLRenderer renderer)
        {
            // Alpha is baked into the packed colors, so the color array is rebuilt only when the
            // renderer's alpha differs from the cached one.
            int rendererAlpha = renderer.Alpha;
            if (this.Alpha != rendererAlpha)
            {
                this.Alpha = rendererAlpha;
                CreateColorArray();
            }

            if (this.texture != null)
            {
                gl.BindTexture(TargetTexture.Texture2D, this.texture.Name);
                gl.TexCoordPointer(2, glValueType.Float, 0, style == RenderStyle.Plastic ? textureArrayPlastic : textureArrayChrome);
            }
            else
            {
                // Texture coordinates and 2D texturing are off only for this untextured draw and
                // are switched back on at the end.
                gl.DisableClientState(ClientStateArray.TextureCoord);
                gl.Disable(Capability.Texture2D);
            }

            if (colorArray != null)
            {
                gl.EnableClientState(ClientStateArray.Color);
                gl.ColorPointer(4, glValueType.UnsignedByte, 0, colorArray);
            }
            if (colors != null && colors.Length == 1)
            {
                Color c = colors[0];
                // Color4x takes fixed-point values: each channel is shifted left by 8, so 255
                // becomes 65280, and alpha is multiplied by this visual's alpha.
                gl.Color4x(c.R << 8, c.G << 8, c.B << 8, (c.A * this.Alpha));
            }

            short[] elementIndexes = style == RenderStyle.Plastic ? plasticIndexes : chromeIndexes;

            gl.VertexPointer(2, glValueType.Short, 0, vertexArray);
            // The index count comes from the table for the style, 54 for plastic and 72 for
            // chrome.
            gl.DrawElements(PrimitiveType.Triangles, elementIndexes.Length, glValueType.UnsignedShort, elementIndexes);

            if (this.texture == null)
            {
                gl.EnableClientState(ClientStateArray.TextureCoord);
                gl.Enable(Capability.Texture2D);
            }
        }
    }
}

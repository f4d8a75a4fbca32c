/*
 * Wraps OpenGL ES enum values in typed enums so that GL calls take named values instead of raw
 * numbers. The calls covered include texture setup, client-state arrays, clearing, depth
 * comparison, culling, blending, capability toggles, fog, hints, matrix stacks, state queries,
 * pixel store and texture unit selection.
 */
using System;

namespace Renderer.OGL1Engine
{
    #region GLES Enums
    public enum TargetTexture : uint
    {
        Texture2D = 0x0DE1,
        TextureEnv = 0x2300
    }

    /// <summary>
    /// Wrap and filter values are given in decimal; for example, Linear is 9729, which is 0x2601.
    /// </summary>
    public enum TextureParam : int
    {
        Repeat = 10497,
        ClampToEdge = 33071,
        Nearest = 9728,
        Linear = 9729,
        NearestMipmapNearest = 9984,
        LinearMipmapNearest = 9985,
        NearestMipmapLinear = 9986,
        LinearMipmapLinear = 9987,
        /// <summary>
        /// These Max entries hold values of a different kind from the ones above; MaxTextureUnits
        /// repeats ParameterName.MaxTextureUnits, 0x84E2.
        /// </summary>
        MaxModelViewStackDepth = 0x0D36,
        MaxProjectionStackDepth = 0x0D38,
        MaxTextureStackDepth = 0x0D39,
        MaxViewPortDims = 0x0D3A,
        MaxTextureUnits = 0x84E2
    }
    /// <summary>
    /// Names the texture parameter being set, while the value to store comes from TextureParam; for
    /// example, Minifying is set to Linear.
    /// </summary>
    public enum TextureFilter : uint
    {
        Minifying = 0x2801,
        Magnification = 0x2800,
        WrapS = 0x2802,
        WrapT = 0x2803,
    }

    public enum ClientStateArray : uint
    {
        Color = 0x8076,
        Normal = 0x8075,
        TextureCoord = 0x8078,
        Vertex = 0x8074,
    }

    /// <summary>
    /// Bits combine for a single clear call: Color | Depth is 0x4100.
    /// </summary>
    [Flags]
    public enum ColorBufferBit
    {
        Color = 0x00004000,
        Depth = 0x00000100,
        Stencil = 0x00000400
    }
    /// <summary>
    /// Test functions run from Never at 0x0200 up to Always at 0x0207.
    /// </summary>
    public enum Comparison
    {
        Always = 0x0207,
        Never = 0x0200,
        Less = 0x0201,
        Equal = 0x0202,
        LessOrEqual = 0x0203,
        Greater = 0x0204,
        NotEqual = 0x0205,
        GreaterOrEqual = 0x0206,
    }

    public enum CullFaceMode : uint
    {
        Front = 0x404,
        Back = 0x405,
        FrontAndBack = 0x408
    }
    /// <summary>
    /// Zero and One are the plain numbers 0 and 1, while the rest sit in the 0x0300 range, such as
    /// SrcAlpha paired with OneMinusSrcAlpha.
    /// </summary>
    public enum BlendFactor : uint
    {
        Zero = 0,
        One = 1,
        SrcColor = 0x0300,
        OneMinusSrcColor = 0x0301,
        SrcAlpha = 0x0302,
        OneMinusSrcAlpha = 0x0303,
        DstAlpha = 0x0304,
        OneMinusDstAlpha = 0x0305,
        DstColor = 0x0306,
        OneMinusDstColor = 0x0307,
        SrcAlphaSaturate = 0x0308
    }

    public enum Capability
        : uint
    {
        AlphaTest = 0x0BC0,
        Blend = 0x0BE2,
        /// <summary>
        /// Clip planes and lights are given in decimal: ClipPlane0 is 12288 (0x3000) and Light0 is
        /// 16384 (0x4000), and each following plane or light adds one.
        /// </summary>
        ClipPlane0 = 12288,
        ClipPlane1 = 12289,
        ClipPlane2 = 12290,
        ClipPlane3 = 12291,
        ClipPlane4 = 12292,
        ClipPlane5 = 12293,
        ColorLogicOp = 0x0BF2,
        ColorMaterial = 0x0B57,
        CullFace = 0x0B44,
        DepthTest = 0x0B71,
        Dither = 0x0BD0,
        Fog = 0x0B60,
        IndexLogicOpMode = 0x0BF0,
        Light0 = 16384,
        Light1 = 16385,
        Light2 = 16386,
        Light3 = 16387,
        Light4 = 16388,
        Light5 = 16389,
        Light6 = 16390,
        Light7 = 16391,
        Lightening = 0x0B50,
        LineSmooth = 0x0B20,
        LogicOpMode = 0x0BF0,
        Normalize = 0x0BA1,
        PointSmooth = 0x0B10,
        PolygonOffsetFill = 0x8037,
        ScissorBox = 0x0C10,
        ScissorTest = 0x0C11,
        StencilTest = 0x0B90,
        Texture2D = 0x0DE1,
    }

    public enum FogMode : uint
    {
        /// <summary>
        /// Fog falloff choices; Linear reuses 0x2601, the same number as TextureParam.Linear.
        /// </summary>
        Exp = 0x0800,
        Exp2 = 0x0801,
        Nearest = 0x2600,
        Linear = 0x2601,
    }

    public enum FogParam : uint
    {
        Density = 0x0B62,
        Start = 0x0B63,
        End = 0x0B64,
        Mode = 0x0B65,
        Color = 0x0B66,
    }
    public enum HintMode : uint
    {
        DontCare = 0x1100,
        Fastest = 0x1101,
        Nicest = 0x1102
    }

    public enum HintTarget : uint
    {
        Fog = 0x0C54,
        LineSmooth = 0x0C52,
        PerspectiveCorrection = 0x0C50,
        PointSmooth = 0x0C51
    }


    /// <summary>
    /// Selects which matrix stack later matrix calls change.
    /// </summary>
    public enum MatrixMode : uint
    {
        ModelView = 0x1700,
        Projection = 0x1701,
        Texture = 0x1702
    }

    /// <summary>
    /// Names values read from GL state; several repeat Capability numbers, such as AlphaTest and
    /// Blend.
    /// </summary>
    public enum ParameterName : uint
    {
        AlphaBits = 0x0D55,
        AlphaScale = 0x0D1C,
        AlphaTest = 0x0BC0,
        AlphaTestFunc = 0x0BC1,
        AlphaTestRef = 0x0BC2,
        Blend = 0x0BE2,
        BlendSrc = 0x0BE1,
        BlendDst = 0x0BE0,
        MaxTextureUnits = 0x84E2,
        StencilBits = 0x0D57,
        MaxClipPlanes = 0x0D32,
        MaxTextureSize = 0x0D33,
    }
    public enum PixelStoreParam
        : uint
    {
        UnpackAlignment = 0x0CF5,
        PackAlignment = 0x0D05,
    }

    /// <summary>
    /// Row alignment in bytes for pixel transfers: 1, 2, 4 or 8.
    /// </summary>
    public enum PixelStoreValue
        : uint
    {
        ByteAlignment = 1,
        EvenNumberedAlignment = 2,
        WordAlignment = 4,
        DWordAlignment = 8,
    }

    public enum ShadeModel : int
    {
        Smoth = 0x1D01,
        Flat = 0x1D00,
    }

    /// <summary>
    /// Texture units count up from 0x84C0, so Texture1 is 0x84C1.
    /// </summary>
    public enum TextureUnit : uint
    {
        Texture0 = 0x84C0,
        Texture1 = 0x84C1,
    }

    #endregion
}

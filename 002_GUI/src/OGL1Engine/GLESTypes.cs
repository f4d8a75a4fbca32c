/*
 * Enumerates primitive, texture-format, data-type and pixel-format values for the OpenGL ES
 * renderer; all of them except TextureFormat hold raw GL constant values.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Renderer.OGL1Engine
{
    #region GLES Enums
    public enum PrimitiveType : int
    {
        Points = 0,
        Lines = 1,
        /// <summary>
        /// Declared out of numeric order: LineStrip is 3 and LineLoop is 2.
        /// </summary>
        LineStrip = 3,
        LineLoop = 2,
        Triangles = 4,
        TriangleStrip = 5,
        TriangleFan = 6,
    }

    /// <summary>
    /// Specifies the GL internal texture format to use for glTexImage2D calls
    /// </summary>
    public enum TextureFormat : int
    {
        /// <summary>
        /// Allow DirectDraw to choose the best format
        /// </summary>
        Automatic = 0,
        /// <summary>
        /// Members after Automatic count up implicitly, so RGB555 is 1 and Alpha2 is 10. These are
        /// not GL constants, so inserting a member renumbers all the later ones.
        /// </summary>
        RGB555,
        RGB565,
        RGB24,
        RGBA5551,
        RGBA4444,
        RGBA8888,
        Alpha,
        Luminance,
        LuminanceAlpha,
        Alpha2,
    }

    public enum glValueType : uint
    {
        Byte = 0x1400,
        UnsignedByte = 0x1401,
        Short = 0x1402,
        UnsignedShort = 0x1403,
        Float = 0x1406,
        Fixed = 0x140C,
        UnsignedShort4444 = 0x8033,   // GL_UNSIGNED_SHORT_4_4_4_4
        UnsignedShort5551 = 0x8034,   // GL_UNSIGNED_SHORT_5_5_5_1
        UnsignedShort565 = 0x8363,   // GL_UNSIGNED_SHORT_5_6_5
    }

    public enum GlesPixelFormat
        : uint
    {
        RGB = 0x1907,
        RGBA = 0x1908,
        Alpha = 0x1906,
        Luminance = 0x1909,
        LuminanceAlpha = 0x190A
    }
    #endregion
}

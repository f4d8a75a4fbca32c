/*
 * Exposes the OpenGL ES 1.x common-profile functions as static methods over P/Invoke, each bound
 * to its native entry point by name. They are called on the thread whose context is current, as
 * Device sets it up. The vertex, texture-coordinate and color pointer functions are wrapped: the
 * wrapper pins the managed array with a GCHandle kept in a static field per array kind and hands
 * GL its address, because GL keeps that address and reads it later at draw time. GetIntegerValue
 * likewise wraps glGetIntegerv to return a single value.
 */
using System;
using System.Runtime.InteropServices;

namespace Renderer.OGL1Engine
{
    /// <summary>
    /// OpenGL ES 1.x common profile entry points (libGLES_CM).
    /// </summary>
    public static class gl
    {
        /// <summary>
        /// Library name without extension, resolved by the platform loader at the first call.
        /// </summary>
        private const string Library = "libGLES_CM";

        // Arrays handed to the *Pointer functions are read by GL at draw time,
        // so they stay pinned until the next array of the same kind replaces them.
        private static GCHandle vertexArray;
        private static GCHandle texCoordArray;
        private static GCHandle colorArray;

        #region Matrices
        /// <summary>
        /// EntryPoint binds each C# method, named without the gl prefix, to the native function;
        /// enum arguments reach the native side as their underlying values.
        /// </summary>
        [DllImport(Library, EntryPoint = "glMatrixMode")]
        public static extern void MatrixMode(MatrixMode mode);

        [DllImport(Library, EntryPoint = "glLoadIdentity")]
        public static extern void LoadIdentity();

        [DllImport(Library, EntryPoint = "glOrthof")]
        public static extern void Orthof(float left, float right, float bottom, float top, float zNear, float zFar);

        [DllImport(Library, EntryPoint = "glFrustumf")]
        public static extern void Frustumf(float left, float right, float bottom, float top, float zNear, float zFar);

        [DllImport(Library, EntryPoint = "glTranslatef")]
        public static extern void Translatef(float x, float y, float z);

        [DllImport(Library, EntryPoint = "glScalef")]
        public static extern void Scalef(float x, float y, float z);

        [DllImport(Library, EntryPoint = "glRotatef")]
        public static extern void Rotatef(float angle, float x, float y, float z);

        /// <summary>
        /// Push and pop must be paired; they save and restore the matrix of the current matrix
        /// mode.
        /// </summary>
        [DllImport(Library, EntryPoint = "glPushMatrix")]
        public static extern void PushMatrix();

        [DllImport(Library, EntryPoint = "glPopMatrix")]
        public static extern void PopMatrix();
        #endregion

        #region State
        [DllImport(Library, EntryPoint = "glEnable")]
        public static extern void Enable(Capability cap);

        [DllImport(Library, EntryPoint = "glDisable")]
        public static extern void Disable(Capability cap);

        /// <summary>
        /// Returns the native GLboolean as a byte: nonzero means enabled.
        /// </summary>
        [DllImport(Library, EntryPoint = "glIsEnabled")]
        public static extern byte IsEnabled(Capability cap);

        [DllImport(Library, EntryPoint = "glEnableClientState")]
        public static extern void EnableClientState(ClientStateArray array);

        [DllImport(Library, EntryPoint = "glDisableClientState")]
        public static extern void DisableClientState(ClientStateArray array);

        [DllImport(Library, EntryPoint = "glActiveTexture")]
        public static extern void ActiveTexture(TextureUnit texture);

        [DllImport(Library, EntryPoint = "glClientActiveTexture")]
        public static extern void ClientActiveTexture(TextureUnit texture);

        [DllImport(Library, EntryPoint = "glShadeModel")]
        public static extern void ShadeModel(ShadeModel mode);

        /// <summary>
        /// Components are floats in the 0-1 range; Device.ClearColor converts from byte colors.
        /// </summary>
        [DllImport(Library, EntryPoint = "glClearColor")]
        public static extern void ClearColor(float red, float green, float blue, float alpha);

        [DllImport(Library, EntryPoint = "glClearDepthf")]
        public static extern void ClearDepthf(float depth);

        /// <summary>
        /// The mask selects which buffers are reset; the values they are reset to come from
        /// ClearColor and ClearDepthf.
        /// </summary>
        [DllImport(Library, EntryPoint = "glClear")]
        public static extern void Clear(ColorBufferBit mask);

        [DllImport(Library, EntryPoint = "glColorMask")]
        public static extern void ColorMask(bool red, bool green, bool blue, bool alpha);

        [DllImport(Library, EntryPoint = "glAlphaFunc")]
        public static extern void AlphaFunc(Comparison func, float reference);

        [DllImport(Library, EntryPoint = "glBlendFunc")]
        public static extern void BlendFunc(BlendFactor sfactor, BlendFactor dfactor);

        [DllImport(Library, EntryPoint = "glDepthFunc")]
        public static extern void DepthFunc(Comparison func);

        [DllImport(Library, EntryPoint = "glHint")]
        public static extern void Hint(HintTarget target, HintMode mode);

        [DllImport(Library, EntryPoint = "glScissor")]
        public static extern void Scissor(int x, int y, int width, int height);

        [DllImport(Library, EntryPoint = "glViewport")]
        public static extern void Viewport(int x, int y, int width, int height);

        /// <summary>
        /// Returns and resets a recorded error flag; zero means no error, which is what
        /// OGLImage.Capture checks after ReadPixels.
        /// </summary>
        [DllImport(Library, EntryPoint = "glGetError")]
        public static extern uint GetError();

        [DllImport(Library, EntryPoint = "glGetIntegerv")]
        private static extern void GetIntegerv(ParameterName name, int[] values);

        public static int GetIntegerValue(ParameterName name)
        {
            // Four slots leave room for parameters that report several values, such as the
            // viewport; only the first one is returned.
            int[] values = new int[4];
            GetIntegerv(name, values);
            return values[0];
        }
        #endregion

        #region Drawing
        [DllImport(Library, EntryPoint = "glColor4f")]
        public static extern void Color4f(float red, float green, float blue, float alpha);

        /// <summary>
        /// Takes 16.16 fixed-point components, so 65536 means full intensity.
        /// </summary>
        [DllImport(Library, EntryPoint = "glColor4x")]
        public static extern void Color4x(int red, int green, int blue, int alpha);

        /// <summary>
        /// The raw pointer imports are private; callers go through the wrappers below, which keep
        /// the array pinned.
        /// </summary>
        [DllImport(Library, EntryPoint = "glVertexPointer")]
        private static extern void glVertexPointer(int size, glValueType type, int stride, IntPtr pointer);

        [DllImport(Library, EntryPoint = "glTexCoordPointer")]
        private static extern void glTexCoordPointer(int size, glValueType type, int stride, IntPtr pointer);

        [DllImport(Library, EntryPoint = "glColorPointer")]
        private static extern void glColorPointer(int size, glValueType type, int stride, IntPtr pointer);

        public static void VertexPointer(int size, glValueType type, int stride, short[] pointer)
        {
            // Vertex coordinates come in a short array, so the type argument has to name shorts
            // for GL to read them correctly.
            glVertexPointer(size, type, stride, Pin(ref vertexArray, pointer));
        }

        public static void TexCoordPointer(int size, glValueType type, int stride, float[] pointer)
        {
            glTexCoordPointer(size, type, stride, Pin(ref texCoordArray, pointer));
        }

        public static void ColorPointer(int size, glValueType type, int stride, int[] pointer)
        {
            glColorPointer(size, type, stride, Pin(ref colorArray, pointer));
        }

        private static IntPtr Pin(ref GCHandle handle, Array array)
        {
            // Same array as last time: its pin is reused, so passing one array every frame
            // allocates no new handle.
            if (handle.IsAllocated)
            {
                if (ReferenceEquals(handle.Target, array))
                    return handle.AddrOfPinnedObject();
                // A different array releases the old pin first, so at most one array of each kind
                // is pinned at a time.
                handle.Free();
            }
            // A null array leaves nothing pinned and passes a zero pointer.
            if (array == null)
                return IntPtr.Zero;
            handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            return handle.AddrOfPinnedObject();
        }

        /// <summary>
        /// Draws count vertices starting at first from the enabled arrays, whose pinned pointers
        /// must still be valid at this point.
        /// </summary>
        [DllImport(Library, EntryPoint = "glDrawArrays")]
        public static extern void DrawArrays(PrimitiveType mode, int first, int count);

        /// <summary>
        /// The indices are marshaled just for the call, which is enough because GL reads them
        /// before it returns.
        /// </summary>
        [DllImport(Library, EntryPoint = "glDrawElements")]
        public static extern void DrawElements(PrimitiveType mode, int count, glValueType type, short[] indices);
        #endregion

        #region Textures
        [DllImport(Library, EntryPoint = "glGenTextures")]
        public static extern void GenTextures(int n, uint[] textures);

        [DllImport(Library, EntryPoint = "glDeleteTextures")]
        public static extern void DeleteTextures(int n, uint[] textures);

        [DllImport(Library, EntryPoint = "glBindTexture")]
        public static extern void BindTexture(TargetTexture target, uint texture);

        /// <summary>
        /// OGLImage sets linear filters for both minifying and magnifying, so the textures need no
        /// mipmaps.
        /// </summary>
        [DllImport(Library, EntryPoint = "glTexParameteri")]
        public static extern void TexParameteri(TargetTexture target, TextureFilter name, TextureParam param);

        [DllImport(Library, EntryPoint = "glPixelStorei")]
        public static extern void PixelStorei(PixelStoreParam name, PixelStoreValue param);

        /// <summary>
        /// OpenGL ES 1.x needs internalFormat to equal format; OGLImage passes the same value for
        /// both.
        /// </summary>
        [DllImport(Library, EntryPoint = "glTexImage2D")]
        public static extern void TexImage2D(TargetTexture target, int level, GlesPixelFormat internalFormat, int width, int height, int border, GlesPixelFormat format, glValueType type, byte[] pixels);

        /// <summary>
        /// Writes into the caller's array, which must hold width*height pixels of the format at the
        /// pack alignment; for RGBA bytes a 10x4 rectangle needs 160 bytes.
        /// </summary>
        [DllImport(Library, EntryPoint = "glReadPixels")]
        public static extern void ReadPixels(int x, int y, int width, int height, GlesPixelFormat format, glValueType type, byte[] pixels);
        #endregion
    }
}

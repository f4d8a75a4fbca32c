/*
 * Sets up an OpenGL ES rendering target for a Windows Forms window through EGL. The display,
 * config and context are static and made once by the first Device. Every Device then creates its
 * own window surface and makes that shared context current on it, so later gl calls draw into the
 * newest device's window. The properties and setters forward state to the static gl class, and
 * Present swaps the finished frame onto the window. Dispose destroys the surface only and leaves
 * the context for later devices.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Renderer.OGL1Engine
{
    /// <summary>
    /// The OpenGL ES device of a window: EGL display, window surface and context.
    /// </summary>
    public class Device : IDisposable
    {
        #region EGL
        private const string EglLibrary = "libEGL";
        private const int EGL_NONE = 0x3038;
        private const int EGL_RED_SIZE = 0x3024;
        private const int EGL_GREEN_SIZE = 0x3023;
        private const int EGL_BLUE_SIZE = 0x3022;
        private const int EGL_SURFACE_TYPE = 0x3033;
        private const int EGL_WINDOW_BIT = 0x0004;
        private const int EGL_RENDERABLE_TYPE = 0x3040;
        private const int EGL_OPENGL_ES_BIT = 0x0001;

        [DllImport(EglLibrary)]
        private static extern IntPtr eglGetDisplay(IntPtr displayId);

        [DllImport(EglLibrary)]
        private static extern bool eglInitialize(IntPtr display, out int major, out int minor);

        [DllImport(EglLibrary)]
        private static extern bool eglChooseConfig(IntPtr display, int[] attribList, IntPtr[] configs, int configSize, out int numConfig);

        [DllImport(EglLibrary)]
        private static extern IntPtr eglCreateWindowSurface(IntPtr display, IntPtr config, IntPtr window, int[] attribList);

        [DllImport(EglLibrary)]
        private static extern IntPtr eglCreateContext(IntPtr display, IntPtr config, IntPtr shareContext, int[] attribList);

        [DllImport(EglLibrary)]
        private static extern bool eglMakeCurrent(IntPtr display, IntPtr draw, IntPtr read, IntPtr context);

        [DllImport(EglLibrary)]
        private static extern bool eglSwapBuffers(IntPtr display, IntPtr surface);

        [DllImport(EglLibrary)]
        private static extern bool eglDestroySurface(IntPtr display, IntPtr surface);

        [DllImport(EglLibrary)]
        private static extern int eglGetError();
        #endregion

        // One context per process: textures (the font cache) outlive a window's surface.
        private static IntPtr display;
        /// <summary>
        /// Chosen and created by the first Device only; later devices reuse them, so every window
        /// surface is made with this one config.
        /// </summary>
        private static IntPtr config;
        private static IntPtr context;

        /// <summary>
        /// Each instance has its own surface; it is zero again after Dispose, which also makes a
        /// second Dispose do nothing.
        /// </summary>
        private IntPtr surface;
        private Form window;
        /// <summary>
        /// The last values set through the properties; the getters return these and never query GL,
        /// so before the first set they hold the enum's default value.
        /// </summary>
        private ShadeModel shadeModel;
        private Comparison depthFunction;

        public Device(Form window)
        {
            // Only the first Device in the process runs the EGL setup; the static fields stay set
            // after Dispose.
            if (display == IntPtr.Zero)
            {
                display = eglGetDisplay(EGLNativeDisplayType.Default.Pointer);
                int major, minor;
                if (display == IntPtr.Zero || !eglInitialize(display, out major, out minor))
                    throw new OpenGlException((uint)eglGetError(), "eglInitialize");

                // Key/value attribute pairs ending with EGL_NONE: 5-6-5 bit color, window surfaces
                // and OpenGL ES 1.x rendering.
                int[] attributes = new int[] {
                    EGL_RED_SIZE, 5, EGL_GREEN_SIZE, 6, EGL_BLUE_SIZE, 5,
                    EGL_SURFACE_TYPE, EGL_WINDOW_BIT, EGL_RENDERABLE_TYPE, EGL_OPENGL_ES_BIT, EGL_NONE };
                IntPtr[] configs = new IntPtr[1];
                int count;
                // Asks for at most one matching config; a true return with a count of 0 means none
                // matched and is treated as a failure too.
                if (!eglChooseConfig(display, attributes, configs, 1, out count) || count == 0)
                    throw new OpenGlException((uint)eglGetError(), "eglChooseConfig");
                config = configs[0];

                // No share context and no attribute list, so EGL's defaults apply to the context.
                context = eglCreateContext(display, config, IntPtr.Zero, null);
                if (context == IntPtr.Zero)
                    throw new OpenGlException((uint)eglGetError(), "eglCreateContext");
            }

            // Each window gets its own surface; making the shared context current on it sends all
            // later gl calls to this window.
            surface = eglCreateWindowSurface(display, config, window.Handle, null);
            if (surface == IntPtr.Zero)
                throw new OpenGlException((uint)eglGetError(), "eglCreateWindowSurface");
            if (!eglMakeCurrent(display, surface, surface, context))
                throw new OpenGlException((uint)eglGetError(), "eglMakeCurrent");

            Capabilities = new Capabilities();
            ClientState = new ClientState();

            // the window may not have its final size yet when the surface is made
            this.window = window;
            // Sets the GL viewport now and on every Resize so it covers the whole client area; for
            // example a 480x272 client area gives glViewport(0, 0, 480, 272).
            OnWindowResize(window, EventArgs.Empty);
            window.Resize += OnWindowResize;
        }

        private void OnWindowResize(object sender, EventArgs e)
        {
            Size size = this.window.ClientSize;
            gl.Viewport(0, 0, size.Width, size.Height);
        }

        public Capabilities Capabilities { get; private set; }

        public ClientState ClientState { get; private set; }

        public Comparison DepthFunction
        {
            get { return this.depthFunction; }
            set
            {
                this.depthFunction = value;
                gl.DepthFunc(value);
            }
        }

        public ShadeModel ShadeModel
        {
            get { return this.shadeModel; }
            set
            {
                this.shadeModel = value;
                gl.ShadeModel(value);
            }
        }

        public void ClearColor(Color color)
        {
            // Converts each 0-255 byte channel to the 0-1 float range GL expects, so R=128 becomes
            // about 0.502.
            gl.ClearColor(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        public void SetClearDepthf(float depth)
        {
            gl.ClearDepthf(depth);
        }

        public void SetAlphaFunction(Comparison function, BlendFactor reference)
        {
            gl.AlphaFunc(function, (float)reference);
        }

        public void SetBlendFunction(BlendFactor source, BlendFactor destination)
        {
            gl.BlendFunc(source, destination);
        }

        public void SetHint(HintTarget target, HintMode mode)
        {
            gl.Hint(target, mode);
        }

        public void SetMatrixMode(MatrixMode mode)
        {
            gl.MatrixMode(mode);
        }

        public void LoadIdentity()
        {
            gl.LoadIdentity();
        }

        public void Orthof(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            gl.Orthof(left, right, bottom, top, zNear, zFar);
        }

        public void SetColorMask(bool red, bool green, bool blue, bool alpha)
        {
            gl.ColorMask(red, green, blue, alpha);
        }

        /// <summary>
        /// Shows the rendered frame.
        /// </summary>
        public void Present()
        {
            // Swaps the back buffer of this window's surface onto the window.
            eglSwapBuffers(display, surface);
        }

        public void Dispose()
        {
            if (surface != IntPtr.Zero)
            {
                window.Resize -= OnWindowResize;
                // Unbinds the context before destroying its surface; the context, display and
                // config stay alive for other devices and the textures they share.
                eglMakeCurrent(display, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                eglDestroySurface(display, surface);
                surface = IntPtr.Zero;
            }
        }
    }
}

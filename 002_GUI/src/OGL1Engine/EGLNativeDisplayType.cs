using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Renderer.OGL1Engine
{
    /// <summary>
    /// Native display handle passed to eglGetDisplay.
    /// </summary>
    public struct EGLNativeDisplayType
    {
        internal IntPtr Pointer;

        [DllImport("coredll")]
        static extern IntPtr GetDC(IntPtr hwnd);

        /// <summary>
        /// Wraps an existing GDI Display Context.
        /// </summary>
        public EGLNativeDisplayType(IntPtr hdc)
        {
            Pointer = hdc;
        }

        /// <summary>
        /// Uses the GDI Display Context of the given control.
        /// </summary>
        public EGLNativeDisplayType(Control control)
        {
            // Takes the device context of the control's window handle.
            Pointer = EGLNativeDisplayType.GetDC(control.Handle);
        }

        /// <summary>
        /// Creates a new instance of the system default GDI Display Context.
        /// </summary>
        public EGLNativeDisplayType(bool isDefault)
        {
            // GetDC with a zero handle returns the device context of the whole screen.
            Pointer = EGLNativeDisplayType.GetDC(IntPtr.Zero);
        }

        /// <summary>
        /// Static initializers run in textual order, so defaultHdc must stay above Default. If the
        /// order were swapped, Default would wrap IntPtr.Zero.
        /// </summary>
        static IntPtr defaultHdc = GetDC(IntPtr.Zero);
        public static readonly EGLNativeDisplayType Default = new EGLNativeDisplayType(defaultHdc);
    }
}

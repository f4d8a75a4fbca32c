using System;
using System.Drawing;
using System.Collections.Generic;
using Renderer.Core;
using Renderer.OGL1Engine;

namespace Renderer.Visuals
{
    public abstract class Visual : IDisposable
    {
        #region Constructor
        /// <summary>
        /// A new visual starts uninitialized, so the first PreLoad builds its elements.
        /// </summary>
        public Visual()
        {
            IsInitialized = false;
            Visible = true;
        }
        #endregion
        #region Interface
        /// <summary>
        /// Called to release allocated resources
        /// </summary>
        public virtual void Dispose()
        {
        }
        /// <summary>
        /// Indicate whether this visual is visible or not
        /// </summary>
        public bool Visible { get; set; }
        private Point location;
        /// <summary>
        /// Get/set this visual location, setting the location does not mean
        /// initialization will be called
        /// Call invalidate instead.
        /// </summary>
        public Point Location { get { return location; } set { location = value; } }
        /// <summary>
        /// Returns the boundaries of this visual
        /// </summary>
        public Rectangle Bounds
        {
            // A new Rectangle is built on each read, so changing the returned value does not move
            // or resize the visual.
            get { return new Rectangle(location.X, location.Y, size.Width, size.Height); }
            // Unlike the Size setter, this always invalidates, even when the bounds are unchanged.
            set { location.X = value.X; location.Y = value.Y; Size = new Size(value.Width, value.Height); Invalidate(); }
        }     
        /// <summary>
        /// Returns this visual X
        /// </summary>
        public int X { get { return location.X; } }
        /// <summary>
        /// Returns this visual Y
        /// </summary>
        public int Y { get { return location.Y; } }
        /// <summary>
        /// Returns this visual Width
        /// </summary>
        public int Width { get { return size.Width; } }
        /// <summary>
        /// Returns this visual height
        /// </summary>
        public int Height { get { return size.Height; } }
        /// <summary>
        /// The value is not clamped. Values outside 0..255 are stored as given.
        /// </summary>
        int alpha = 255;
        /// <summary>
        /// Get/sets alpha transparency of the visual
        /// 0: will render visual transparent
        /// 255: will make the visual opague
        /// If you want to change this value animate return aniamtion
        /// So a lot of visual can be faded all together instead of one by one
        /// </summary>
        public int Alpha
        {
            get { return alpha; }
            set
            {
                // Setting the same value skips invalidation, so the elements are not rebuilt for
                // nothing.
                if (alpha == value)
                    return;
                alpha = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Gets/sets the size of this visual, setting a new size invalidates
        /// the visual
        /// </summary>
        private Size size;
        public virtual Size Size
        {
            get { return size; }
            set
            {
                if (size == value)
                    return;
                size = value;
                Invalidate();
            }
        }
        /// <summary>
        /// retuns wther this visual is already initialized or not
        /// </summary>
        public bool IsInitialized { get; protected set; }
        /// <summary>
        /// Binds one or more transformations to this visual
        /// </summary>
        public IEnumerable<Transformation> Transformations { get; set; }
        /// <summary>
        /// Called to create visual elements, if you want to do so, create GL_TRIANGLES
        /// store it in double array, then create pointers using gl
        /// 
        /// If you want to create textures, and call pointers on the texture, create
        /// texture using OGLImage then call texture.Render(), then 
        /// float[] vertex = new float[]{..}
        /// gl.VertexPointer(2, glValueType.Float, 0,vertex);
        /// gl.DrawArrays(PrimitiveType.TriangleStrip, 0, vertex.Length/2);
        /// 
        /// This way gl will know how to map the texture.
        /// 
        /// vertex can contain 2, 3 or 4 value for each vertex.
        /// these values are x, y, [,z], [,w]
        /// </summary>
        protected virtual void CreateElements()
        {
            // Overrides must call this or set IsInitialized. Otherwise PreLoad rebuilds the
            // elements on every call.
            IsInitialized = true;
        }
        /// <summary>
        /// Called to preload the visual before rendering it. 
        /// this may allow the visual to be initialized
        /// by this time, you may call visual.Preload to cause initialization
        /// of internal primitives/textures
        /// </summary>
        public virtual void PreLoad()
        {
            // Elements are built once and rebuilt only after Invalidate clears the flag.
            if (IsInitialized)
                return;
            CreateElements();
        }
        /// <summary>
        /// Called to invalidata internal visual primitives, this
        /// will cause visual to call the CreateElements
        /// </summary>
        public virtual void Invalidate()
        {
            IsInitialized = false;
        }
        /// <summary>
        /// Called to maintain size minimum for visual/texture dimensions
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Size MinSize(Size size)
        {
            int width = size.Width, height = size.Height;
            // Zero or negative dimensions become 1 before conversion, so a 0 by -5 size is
            // converted as 1 by 1.
            if (width < 1)
                width = 1;
            if (height < 1)
                height = 1;

            size.Width = OGLImage.ConvertToValidTextureDimension(width);
            size.Height = OGLImage.ConvertToValidTextureDimension(height);
            return size;
        }
        /// <summary>
        /// Called to return color with primitive that doesn't have colors 
        /// either because you are using texture, or because you want
        /// to control the color of such primitive from the visual
        /// the primitive it self
        /// </summary>
        /// <returns></returns>
        protected virtual Color GetPrimitiveColor()
        {
            // Color.Empty means the visual supplies no color of its own.
            return Color.Empty;
        }
        /// <summary>
        /// Return the text color of the current style used for rendring
        /// </summary>
        internal Color PrimitiveColor { get { return GetPrimitiveColor(); } }
        /// <summary>
        /// Called when it is ready to render this visual, visuals appear from bottom to top
        /// </summary>
        public virtual void Render(OGLRenderer renderer)
        {
        }
        #endregion
    }
}

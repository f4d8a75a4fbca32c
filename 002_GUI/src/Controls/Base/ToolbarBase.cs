using System.Windows.Forms;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// This is a base class that you can use as base for a toolbar
    /// it defines the things a toolbar most have and adds skin capability to it.
    /// </summary>
    public abstract class ToolbarBase : Control, IToolbar, ISkinned<ToolbarBaseSkin>
    {
        // Used to keep track of the current top level window
        private Window window;

        /// <summary>
        /// Disposes the object
        /// </summary>
        public override void Dispose()
        {
            // Make sure we release our reference to the main window 
            ((IToolbar)this).Window = null;
            // Clearing the window through the interface setter lets OnWindowChanging see the old
            // window and null before the control is disposed.
            base.Dispose();
        }
        /// <summary>
        /// Called use to get access to current window
        /// </summary>
        public Window Window
        {
            get { return window; }
        }

        /// <summary>
        /// Called to ask for the space the toolbar require without hiding the control behind
        /// </summary>
        protected virtual int OverlaySize
        {
            get { return 0; }
        }

        /// <summary>
        /// Called to set the window
        /// </summary>
        Window IToolbar.Window
        {
            get { return window; }
            set
            {
                // Assigning the window already held does nothing, so OnWindowChanging fires only
                // on a real change.
                if (window != value)
                {
                    // Overrides run before the field is updated, so Window still returns the old
                    // value during the call.
                    OnWindowChanging(window, value);
                    window = value;
                }
            }
        }

        /// <summary>
        /// Called to notify gui about window change before the value changed
        /// </summary>
        protected virtual void OnWindowChanging(Window oldValue, Window newValue)
        { }

        /// <summary>
        /// Called to expose the overlay size
        /// </summary>
        int IToolbar.OverlaySize
        {
            get { return OverlaySize; }
        }

        // Used as a default skin for this toolbar
        private ToolbarBaseSkin skin;
        /// <summary>
        /// Gets/Sets skin for this toolbar
        /// </summary>
        public ToolbarBaseSkin Skin
        {
            get
            {
                // A default skin is created on first read so ApplySkin never reads a null skin;
                // this path does not call ApplySkin.
                if (skin == null)
                    skin = new ToolbarBaseSkin();
                return skin;
            }
            set
            {
                // The skin is applied only when the reference changes. Setting null stores null,
                // and ApplySkin then reads a fresh default skin through the getter.
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }

        /// <summary>
        /// Called to apply skin variables to this toolbar object
        /// </summary>
        protected virtual void ApplySkin()
        {
            TextColor = Skin.TextColor;
            // A skin height of zero or less leaves the current Height as it is.
            if (Skin.Height > 0)
                Height = Skin.Height;
        }

        // Used as the default skin name for this toolbar
        private string skinName;
        // Used to keep a reference to the skin container used with this toolbar
        private UniversalSkinContainer SkinContainer;
        /// <summary>
        /// Used to set the skin, and to specify the container of this skin to access
        /// textures.
        /// you need to override it in the derived class and load the skin from the 
        /// container then call base function
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="SkinName"></param>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The container must not be null, and the cast throws if the named skin is not a
            // ToolbarBaseSkin.
            Skin = (ToolbarBaseSkin)SkinContainer.Skin(skinName);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Base;

namespace Renderer.Controls
{
    /// <summary>
    /// This is a base class tthat you can use as a base for an item.
    /// Item all the basic and most common item operation/appearance, 
    /// that will be used when you decide to implement anything you want.
    /// 
    /// Each ItemBase instance is attached to visual that represent the display
    /// of the item, Each ItemBase implementation is responsible for
    /// rendering the visual through OpenGL library. This will allow you
    /// to use six degrees of motion, visual alpha and animation possibilities
    /// 
    /// If you want to use a visual of the item, call the virtual thing
    /// NormalVisual. Visual instance code is very small so it is not required
    /// to dispose it, so when ever you created a new visual, you can keep it
    /// without worrying to get it disposed again.
    /// 
    /// There are many visual variables you can use with item they are:
    /// NormalVisual: This is the normal visual that doesn't represent any state.
    /// PressedVisual: This is the visual while item is pressed
    /// FocusVisual: This is the visual while the list view is focused and this is the
    /// selected item.
    /// DisabledVisual: This is the visual while the item is not enabled
    /// FocusInactiveVisual This is the visual while the list/view is the currently selected
    /// item but not having the focus
    /// 
    /// Each item object, is attached automatically to the ListViewObject, if you want 
    /// the item to be drawn correctly and mouse works correct too, use ListView.Items.Add 
    /// function.
    /// 
    /// Item is sharing the same skin model as controls with skin enabled.
    /// but shares them in both instance and type levels.
    /// so for instance, if you added a new item of the same type in the list, after
    /// changing the skin, it will use the new skin directed in skin implementation
    /// or the skin you sent, but you can have multiple instances of the Item type and each
    /// instance skin can be isolated from other instances of the same type as follow:
    /// ButtonItem.Skin = new Skin(); // This will isolate the skin.
    /// 
    /// The Skin Of the item must be derived from ItemBaseSkin 
    /// </summary>
    public abstract class ItemBase : Control, IMouseEventBehavior, IContextMenuBehavior, ISkinned<ItemBaseSkin>
    {
        /// <summary>
        /// Last height seen by OnSizeChanged, so a change of width alone raises no height
        /// notification.
        /// </summary>
        private int height;
        /// <summary>
        /// gets/set the color used to render the background in highlighted selection mode.
        /// </summary>
        public Color HighlightedColor { get; set; }
        /// <summary>
        /// gets/set the color used to render text in highlighted selection mode.
        /// </summary>
        public Color HighlightedTextColor { get; set; }
        /// <summary>
        /// Gets or sets an object responsible for providing controlling vibration
        /// of this item
        /// </summary>
        public virtual WindowsMobile.Led.Vibration Vibrator { get; set; }
        private Rectangle actualBounds;
        /// <summary>
        /// Overrides base function to return actual bounds even when item
        /// is animating its size through the height
        /// </summary>
        public override Rectangle ActualBounds
        {
            get
            {
                // An empty rectangle means no bounds were set, so the layout bounds are used.
                // Assigning Rectangle.Empty restores this fallback.
                if (!actualBounds.IsEmpty)
                    return actualBounds;
                return new Rectangle(location.X, location.Y, size.Width, size.Height);
            }
            set
            {
                actualBounds = value;
            }
        }
        /// <summary>
        /// Returns the ListView attached to this item instance. returns null when item
        /// is not regitered inside the listview
        /// </summary>
        public ListViewBase ListView { get; internal set; }
        /// <summary>
        /// returns wether this item is selected or not
        /// </summary>
        public bool IsFocused { get; private set; }
        /// <summary>
        /// Returns the actual height of the item when it is rendered.
        /// </summary>
        public virtual int ActualHeight { get { return Height; } }
        /// <summary>
        /// Gets/sets a a value that indicate wether this item is selected
        /// or not, use this method get item selected state or to item selected
        /// on/off.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                // Selection state is kept by the list view, so an item that is not attached always
                // reports false.
                if (ListView == null)
                    return false;
                return ListView.IsItemSelected(this);
            }
            set
            {
                // The setter can only select. Assigning false is ignored, as is assigning true on
                // an unattached or already selected item, so deselection has to go through the
                // list view.
                if (!value || ListView == null || value == IsSelected)
                    return;
                // The list view must record the selection first, because OnSelectedChanged reads
                // IsSelected to decide whether to set SelectedItem.
                ListView.SelectItem(this);
                OnSelectedChanged();
                Invalidate(InvalidationFlag.Appearance);
            }
        }

        /// <summary>
        /// Gets zero based index of this item inside the atatched listview, otherwise -1.
        /// </summary>
        public int ItemIndex { get { return ListView == null ? -1 : ListView.IndexOfItem(this); } }
        /// <summary>
        /// Returns wether this instance is already attached to atatched instance or not
        /// </summary>
        public bool IsAttached { get { return ListView != null; } }
        /// <summary>
        /// Overrides it for correctly animating height
        /// </summary>
        protected override void OnSizeChanged()
        {
            // The cached height is updated before notifying, so a handler that resizes again is
            // compared against the new value rather than the old one.
            if (height != Height)
            {
                height = Height;
                OnHeightChanged();
            }
            base.OnSizeChanged();
        }
        /// <summary>
        /// Called whenever height changes to allow the host listview to depend
        /// its scheduling
        /// </summary>
        protected virtual void OnHeightChanged()
        {
            // The list view recalculates its heights before HeightChanged subscribers run, so they
            // see the list already updated.
            if (ListView != null)//to refresh items actual sessions in listview
                ListView.Items.UpdateHeight(this);
            if (heightChanged != null)
                heightChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called whenever this item is reqested to be Removed from the list
        /// This will only callend if item had its location on the screen.
        /// If you want to animate it, create the animation in this function and
        /// start him.
        /// </summary>
        public virtual void Removing()
        {
            //start animation here when we need to animate the removing
            //otherwise do nothing

        }
        /// <summary>
        /// Called whenever this item is reqested to be inserted into the list
        /// This will only callend if item had its location on the screen.
        /// If you want to animate it, create the animation in this function and
        /// start him.
        /// </summary>
        public virtual void Inserting()
        {
            //start animation here when we need to animate.
            //otherwise do nothing
        }
        /// <summary>
        /// This will indicate that item selection had changed
        /// this function do not hold any trace to implementation
        /// but this only work if the ListView ID not null    
        /// </summary>
        public virtual void OnSelectedChanged()
        {
            // ListView is not checked for null here, but IsSelected is false when the item is
            // unattached, so the dereference only happens on an attached item.
            if (IsSelected)
                ListView.SelectedItem = this;
        }
        /// <summary>
        /// Called when item is removed from the items, you need to clear
        /// references in this function to objects inside containers
        /// and you are going to need be canceling all your ongoing motion
        /// animation other wise the object will be leaked.
        /// 
        /// Function overrides should also call base class implementation.
        /// </summary>
        /// <param name="index"></param>
        public virtual void OnDetach(int index)
        {
            //make sure to clear any animation, you may want not to dispose the native visual object
            //only set its reference to null, visual object are so small in code so no need to
            //release them
            //make sure to clear any reference from container to this instance
            //so it does not get leaked for the Garbage collector.
        }
        /// <summary>
        /// The backing delegate is kept explicitly so OnHeightChanged can raise the event directly.
        /// </summary>
        EventHandler heightChanged;
        public event EventHandler HeightChanged
        {
            add { heightChanged += value; }
            remove { heightChanged -= value; }
        }
        EventHandler clickHandler;
        public event EventHandler Click
        {
            add { clickHandler += value; }
            remove { clickHandler -= value; }
        }
        #region Mouse
        /// <summary>
        /// Called when ever mouse down occur on the listview.
        /// this function will do the job to select item whenever
        /// its down is applied to it.
        /// 
        /// Function overrides should also call base class.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMouseDown(MouseDownEventArgs e)
        {
            // A press on an item always selects it, and the event is marked handled so the
            // container does not process it again.
            e.Handled = true;
            IsSelected = true;
        }
        /// <summary>
        /// Called when mouse up occured, this function only mark the
        /// event to be handled to disallow the container from checking
        /// it out
        /// 
        /// make sure to call base function in overrides
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMouseUp(MouseUpEventArgs e)
        {
            //if this item had a button that prevent the double click
            //from occuring
            e.AllowDoubleClick = false;
            e.Handled = true;
        }
        /// <summary>
        /// Called to handle mouse click like a single click
        /// cliking on a visual, or like a double click. since
        /// you may use a visual that doens't recive a double click like
        /// a button so we want the button to recive a single click
        /// at the end of double/single click operation
        /// 
        /// this function overrides should also call base class
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMouseClick(MouseClickEventArgs e)
        {
            // A click already handled, for example by a sub control, never reaches OnClick.
            if (e.Handled)
                return;
            e.Handled = true;
            // Only a single click raises OnClick. Other click types are marked handled and
            // otherwise ignored.
            switch (e.MouseClickType)
            {
                case MouseClickType.SingleClick:
                    OnClick();
                    break;
            }
        }
        /// <summary>
        /// Called when item is clicked, for overrides please consider
        /// calling base implementation
        /// </summary>
        public virtual void OnClick()
        {
            // A disabled item notifies neither the list view nor Click subscribers. When enabled,
            // the list view is notified before the subscribers.
            if (!Enabled)
                return;
            if (ListView != null)
                ListView.OnItemClick(this);
            if (clickHandler != null)
                clickHandler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called when ever mouse move started, this functions shouldn't
        /// caputre any movement so others could deal with it.
        /// 
        /// don't forget to call base funciton in overrides
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMouseMove(MouseMoveEventArgs e)
        {
        }
        #endregion
        #region Keyword control
        /// <summary>
        /// Called when ever this control recived a focus
        /// </summary>
        public virtual void OnGotFocus()
        {
            IsFocused = true;
        }
        /// <summary>
        /// Called when the control lost the focus
        /// </summary>
        public virtual void OnLostFocus()
        {
            IsFocused = false;
        }
        #endregion
        /// <summary>
        /// Gets/sets a value indicateing the context menu shown having mouse down/touch
        /// </summary>
        public ContextMenu ContextMenu { get; set; }
        private ItemBaseSkin skin;
        /// <summary>
        /// Gets/sets skin for this item
        /// </summary>
        public ItemBaseSkin Skin
        {
            get
            {
                // The default skin is created lazily and stored without going through the setter,
                // so ApplySkin is not run for it.
                if (skin == null)
                    skin = new ItemBaseSkin();
                return skin;
            }
            set
            {
                // The check compares references, so assigning the same instance does not reapply
                // it. Assigning null ends with a new default skin being applied, because ApplySkin
                // reads through the lazy getter.
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }
        /// <summary>
        /// Called to apply skin variables to this item object
        /// </summary>
        protected virtual void ApplySkin()
        {
            TextColor = Skin.TextColor;
            HighlightedColor = Skin.HighlightedColor;
            HighlightedTextColor = Skin.HighlightedTextColor;
            // A skin height of zero or less keeps the item's current height.
            if (Skin.Height > 0)
                Height = Skin.Height;
        }
        /// <summary>
        /// Used as the default skin name for this item
        /// </summary>
        protected string skinName;
        /// <summary>
        /// Used to keep a reference to the skin container used with this item
        /// </summary>
        protected UniversalSkinContainer SkinContainer;
        /// <summary>
        /// Used to set the skin, and to specify the container of this skin to access
        /// textures.
        /// you need to override it in the derived class and load the skin from the 
        /// container then call base function
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="SkinName"></param>
        public void SetSkinInfo(UniversalSkinContainer Container, String SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The fields are set before the skin so an overridden ApplySkin can use them. The cast
            // throws if the container returns a skin that is not an ItemBaseSkin.
            Skin = (ItemBaseSkin)SkinContainer.Skin(skinName);
        }
    }
}

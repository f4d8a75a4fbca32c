/*
 * Provides a retained GUI control model. Setters record pending work as bits in a control's
 * InvalidationMask through Invalidate, which also asks the current ViewArea to redraw. PreLoad
 * later consumes the mask: it recomputes client bounds, calls OnLayout, preloads visuals, lays out
 * and preloads subcontrols, calls Loaded, clears the mask, and may call Initialized. Static
 * helpers convert between logical and scaled pixels using ViewArea.ControlScaleFactor. ScrollPanel
 * keeps its children in a collection and attaches only those in view to an inner panel that it
 * shifts by -TopOffset. Label forwards its text properties to one StringVisual.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

using Renderer.Core;
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.OGL1Engine;
using Renderer.Visuals;
#region NestedTypes

namespace Renderer.Controls
{
    public abstract partial class Control : IDisposable, IVisualControl, IControlAnimation
    {
        private ControlFlags flags;
        /// <summary>
        /// Created lazily by IControlAnimation.AnimationTransformations, so it stays null until an
        /// animation asks for it; IsAnimated treats null and empty alike.
        /// </summary>
        private List<Transformation> animTransforms;
        /// <summary>
        /// Protected so subclasses can write location and size directly, but doing so skips the
        /// change handlers and the invalidation the property setters perform.
        /// </summary>
        protected System.Drawing.Point location;
        protected System.Drawing.Size size;
        /// <summary>
        /// Local rectangle computed by PreLayout from size minus the clipping insets; it remains
        /// all zero until a PreLoad runs with Size or Clipping pending.
        /// </summary>
        private System.Drawing.Rectangle clientBounds;
        private bool visible = true;
        /// <summary>
        /// Setting Clipping does not invalidate, so new insets reach clientBounds only at the next
        /// PreLayout that sees a Size or Clipping bit.
        /// </summary>
        protected Margin clipping;
        private Margin margin;
        /// <summary>
        /// Kept within 0..255 by ValidateAlpha; 255 is fully opaque.
        /// </summary>
        private int alpha = 255;
        /// <summary>
        /// Color.Empty until TextColor is assigned; the setter compares against it, so the first
        /// non-empty assignment always counts as a change.
        /// </summary>
        protected System.Drawing.Color textColor = System.Drawing.Color.Empty;
        private bool enabled = true;
        public object Tag;

        public Control()
        {
            // A new control starts with every flag pending, so its first PreLoad runs a full self
            // layout, visual preload and child layout.
            this.InvalidationMask = InvalidationFlag.All;
        }

        /// <summary>
        /// Disposed is raised before visuals and subcontrols are released, so handlers still see
        /// the children intact; disposal then recurses into each subcontrol.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.Disposed != null)
            {
                this.Disposed(this, EventArgs.Empty);
            }
            
            if (this.Visuals != null)
            {
                foreach (Visual v in this.Visuals)
                {
                    v.Dispose();
                }
            }

            if (this.SubControls != null)
            {
                foreach (Control c in this.SubControls)
                {
                    c.Dispose();
                }
            }
        }

        /// <summary>
        /// The base returns null, meaning a leaf control; Dispose, PreLoad and GetControls all
        /// accept null here, and overrides supply the list they recurse into.
        /// </summary>
        protected internal virtual IList<Control> SubControls
        {
            get { return null; }
        }

        public ControlFlags Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        /// <summary>
        /// True once the Uninitialized bit is gone; the first PreLoad clears the whole mask, so it
        /// becomes true after that call.
        /// </summary>
        public bool Created
        {
            get { return !CheckFlag(InvalidationFlag.Uninitialized); }
        }

        public bool IsAnimated
        {
            get { return this.animTransforms != null && this.animTransforms.Count > 0; }
        }

        /// <summary>
        /// Bits are added only through Invalidate, cleared in bulk at the end of PreLoad, and
        /// OnVisibleChanged also removes the Location bit.
        /// </summary>
        public InvalidationFlag InvalidationMask { get; private set; }

        /// <summary>
        /// The setter invalidates even when the value is unchanged; out-of-range input is clamped,
        /// for example 300 is stored as 255 and -5 as 0.
        /// </summary>
        public int Alpha
        {
            get { return this.alpha; }
            set
            {
                this.alpha = ValidateAlpha(value);
                Invalidate(InvalidationFlag.Alpha);
            }
        }

        protected int ValidateAlpha(int value)
        {
            if (value < 0)
                return 0;

            if (value > 255)
                return 255;

            return value;
        }

        /// <summary>
        /// Reads the visible field rather than the virtual Visible property, so an override of
        /// Visible does not change this result.
        /// </summary>
        public bool VisibleAndEnabled
        {
            get{ return this.Enabled && this.visible; }
        }

        /// <summary>
        /// EnabledChanged fires only on an actual change; assigning the current value does nothing.
        /// </summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        /// <summary>
        /// HasTransformations only checks this for null, so an empty sequence still counts as
        /// having transformations.
        /// </summary>
        public IEnumerable<Transformation> Transformations { get; set; }

        /// <summary>
        /// Null in the base; PreLoad and Dispose skip a null sequence, and PreLoad also skips null
        /// entries inside it.
        /// </summary>
        public virtual IEnumerable<Visual> Visuals { get; protected set; }

        public event EventHandler LocationChanged;
        /// <summary>
        /// Compares the whole point, then copies both coordinates before raising a single
        /// LocationChanged, so a diagonal move produces one event.
        /// </summary>
        public System.Drawing.Point Location
        {
            get { return this.location; }
            set
            {
                if (this.location != value)
                {
                    this.location.X = value.X;
                    this.location.Y = value.Y;
                    OnLocationChanged();
                }
            }
        }

        /// <summary>
        /// The client values are in the control's own coordinates, offset from (0,0) by the
        /// clipping's left and top insets; see PreLayout.
        /// </summary>
        public int ClientHeight
        {
            get{ return this.clientBounds.Height; }
        }

        public int ClientWidth
        {
            get { return this.clientBounds.Width; }
        }

        public int ClientLeft
        {
            get { return this.clientBounds.Left; }
        }

        public int ClientTop
        {
            get { return this.clientBounds.Top; }
        }

        /// <summary>
        /// Width and Height store any value, negatives included; only the Bounds setter clamps to
        /// zero.
        /// </summary>
        public int Width
        {
            get { return this.size.Width; }
            set
            {
                if (this.size.Width != value)
                {
                    this.size.Width = value;
                    OnSizeChanged();
                }
            }
        }

        public int Height
        {
            get { return this.size.Height; }
            set
            {
                if (this.size.Height != value)
                {
                    this.size.Height = value;
                    OnSizeChanged();
                }
            }
        }

        public event EventHandler SizeChanged;
        public System.Drawing.Size Size
        {
            get { return this.size; }
            set
            {
                if (this.size != value)
                {
                    this.size.Width = value.Width;
                    this.size.Height = value.Height;
                    OnSizeChanged();
                }
            }
        }

        /// <summary>
        /// The setter ignores its value; only overrides can give ActualBounds a meaning different
        /// from Bounds.
        /// </summary>
        public virtual System.Drawing.Rectangle ActualBounds
        {
            get { return new System.Drawing.Rectangle(this.location.X, this.location.Y, this.size.Width, this.size.Height); }
            set {  }
        }

        public int X
        {
            get { return this.location.X; }
        }

        public int Y
        {
            get { return this.location.Y; }
        }

        public int Left
        {
            get { return this.location.X; }
            set
            {
                if (this.location.X != value)
                {
                    this.location.X = value;
                    OnLocationChanged();
                }
            }
        }

        public int Top
        {
            get { return this.location.Y; }
            set
            {
                if (this.location.Y != value)
                {
                    this.location.Y = value;
                    OnLocationChanged();
                }
            }
        }

        /// <summary>
        /// Right and Bottom are exclusive edges: X 10 with Width 30 gives Right 40. ScrollPanel
        /// uses Bottom as the extent of its content.
        /// </summary>
        public int Right
        {
            get { return this.location.X + this.size.Width;}
        }

        public int Bottom
        {
            get { return this.location.Y + this.size.Height;}
        }

        public bool Invalidated
        {
            get { return InvalidationMask != InvalidationFlag.Empty; }
        }

        /// <summary>
        /// Always the static current view area, not one bound to this control; Invalidate, Focus
        /// and HasFocus go through the same static.
        /// </summary>
        public ViewArea Screen { get { return ViewArea.Current; } }


        /// <summary>
        /// Size is applied before location, and each part that differs raises its own event, so a
        /// SizeChanged handler still sees the old location. Negative sizes become zero; for example
        /// (5, 5, -10, 20) stores Width 0 and Height 20. The comparison uses the unclamped value,
        /// so passing -10 while Width is already 0 still raises SizeChanged.
        /// </summary>
        public System.Drawing.Rectangle Bounds
        {
            get { return new System.Drawing.Rectangle(this.location.X, this.location.Y, this.size.Width, this.size.Height); }
            set
            {
                if (this.size.Width != value.Width || this.size.Height != value.Height)
                {
                    this.size.Width = value.Width > 0 ? value.Width : 0;
                    this.size.Height = value.Height > 0 ? value.Height : 0;
                    OnSizeChanged();
                }

                if (this.location.X != value.X || this.location.Y != value.Y)
                {
                    this.location.X = value.X;
                    this.location.Y = value.Y;
                    OnLocationChanged();
                }
            }
        }

        /// <summary>
        /// The protected setter lets subclasses place the client area themselves; PreLayout
        /// overwrites it whenever Size or Clipping is pending.
        /// </summary>
        public System.Drawing.Rectangle ClientBounds
        {
            get { return this.clientBounds; }
            protected set { this.clientBounds = value; }
        }

        /// <summary>
        /// Assigning Margin does not invalidate; PreLoad reacts to a Margin bit only when some
        /// other code sets it.
        /// </summary>
        public Margin Margin
        {
            get { return this.margin; }
            set { this.margin = value; }
        }

        public Margin Clipping
        {
            get { return this.clipping; }
            set { this.clipping = value; }
        }

        /// <summary>
        /// Unlike Enabled, this raises VisibleChanged and invalidates on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public virtual bool Visible
        {
            get { return this.visible; }
            set
            {
                this.visible = value;
                OnVisibleChanged();
            }
        }

        /// <summary>
        /// Invalidates before calling OnTextColorChanged, so an override such as Label's sees the
        /// TextColor bit already pending.
        /// </summary>
        public System.Drawing.Color TextColor
        {
            get { return this.textColor; }
            set
            {
                if (this.textColor != value)
                {
                    this.textColor = value;
                    Invalidate(InvalidationFlag.TextColor);
                    OnTextColorChanged();
                }
            }
        }

        public virtual bool HasFocus
        {
            get { return ViewArea.Current.HasFocus(this); }
        }

        public event EventHandler EnabledChanged;
        public event EventHandler VisibleChanged;
        public event EventHandler Disposed;

        public bool HasTransformations
        {
            get { return this.Transformations != null; }
        }

        /// <summary>
        /// Invalidation comes before the event, so LocationChanged handlers already observe the
        /// Location bit in InvalidationMask.
        /// </summary>
        protected virtual void OnLocationChanged()
        {
            Invalidate(InvalidationFlag.Location);

            if (LocationChanged != null)
                LocationChanged(this,EventArgs.Empty);
        }

        protected virtual void OnSizeChanged()
        {
            Invalidate(InvalidationFlag.Size);

            if (this.SizeChanged != null)
                SizeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// On becoming visible, a pending Location-only mark is dropped; the Visible bit added
        /// right after it still makes PreLoad run a full self layout. Other pending bits are kept.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
            if (this.visible)
            {
                //mask off dimensions attributes
                this.InvalidationMask &= ~InvalidationFlag.Location;
            }

            Invalidate(InvalidationFlag.Visible);

            if (this.VisibleChanged != null)
                this.VisibleChanged(this, EventArgs.Empty);
        }

        protected virtual void OnEnabledChanged()
        {
            Invalidate(InvalidationFlag.Enabled);

            if (this.EnabledChanged != null)
                this.EnabledChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Performs initial actions before layouting.
        /// </summary>
        protected virtual void PreLayout()
        {
            // Example: Size 100x50 with clipping LeftZero 4, TopZero 2, RightZero 6 and BottomZero
            // 3 gives clientBounds (4, 2, 90, 45).
            if ((this.InvalidationMask & (InvalidationFlag.Size | InvalidationFlag.Clipping)) != 0)
            {
                this.clientBounds = new System.Drawing.Rectangle(0, 0, this.size.Width, this.size.Height);

                var clip = this.clipping;

                int left = clip.LeftZero;
                int top = clip.TopZero;
                this.clientBounds.Offset(left, top);

                this.clientBounds.Width -= left + clip.RightZero;
                this.clientBounds.Height -= top + clip.BottomZero;
            }
        }

        /// <summary>
        /// Called by PreLoad right after PreLayout, only when bits other than Location are pending,
        /// so clientBounds is current here and CheckFlag still reports what changed.
        /// </summary>
        protected virtual void OnLayout()
        {
        }

        /// <summary>
        /// Runs on every PreLoad, even when nothing is pending, and before the mask is cleared, so
        /// overrides can still use CheckFlag.
        /// </summary>
        protected virtual void Loaded()
        {
        }

        /// <summary>
        /// Runs after the mask is cleared and only if the Initialized bit was pending, so any
        /// Invalidate done here waits for the next PreLoad.
        /// </summary>
        protected virtual void Initialized()
        {
        }

        /// <summary>
        /// Applies and resets control's states which became invalidated. 
        /// Like ReLayout,CheckSubElements,CheckState etc. methhods in old versions.
        /// </summary>
        public virtual void PreLoad()
        {
            // Note! Order matter.
            if (Invalidated && CheckFlag(InvalidationFlag.Size | InvalidationFlag.Custom | InvalidationFlag.Color | InvalidationFlag.Enabled
                | InvalidationFlag.Visible | InvalidationFlag.Margin | InvalidationFlag.Padding | InvalidationFlag.TextColor | InvalidationFlag.Appearance
                | InvalidationFlag.Layout | InvalidationFlag.Texture | InvalidationFlag.Transformation))
            {
                // If enough to LayoutChildren without layouting main object
                bool needselflayout = (this.InvalidationMask & ~InvalidationFlag.Location) != 0;

                // Location is not among the flags tested above, so a move on its own skips this
                // block entirely and goes straight to Loaded and the mask reset.
                if (needselflayout)
                {
                    PreLayout();
                    OnLayout();
                }

                // item positions must be calculated before checking its subelements
                if (this.Visuals != null)
                {
                    // Visuals are preloaded after this control's own OnLayout so they work from
                    // the sizes and positions it just computed.
                    foreach (Visual v in this.Visuals)
                    {
                        if (v != null)
                        {
                            v.PreLoad();
                        }
                    }
                }

                // Children are laid out only after a self layout. A composite arranges all of its
                // children; a decorator sizes its single wrapped control to this Size. Composite
                // is checked first, so a class that implements both is treated as a composite.
                // Every subcontrol then runs its own PreLoad and clears its own mask.
                if (needselflayout && this.SubControls != null)
                {
                    if (this.CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin | InvalidationFlag.Padding))
                    {
                        var composite = this as ICompositeControl;
                        if (composite != null)
                        {
                            LayoutEngine.LayoutChildren(this);
                        }
                        else
                        {
                            var decorator = this as IDecorator;
                            if (decorator != null)
                            {
                                LayoutEngine.Layout(decorator.Control, this.Size);
                            }
                        }
                    }

                    foreach (Control c in this.SubControls)
                    {
                        c.PreLoad();
                    }
                }
            }

            Loaded();

            // Read before the reset below, since clearing the mask would lose the bit.
            bool wasInitialized = (this.InvalidationMask & InvalidationFlag.Initialized) != 0;

            //Clears flags
            this.InvalidationMask = InvalidationFlag.Empty;

            if (wasInitialized)
            {
                Initialized();
            }
        }

        /// <summary>
        /// Bits accumulate until the next PreLoad, so repeated calls combine. When no ViewArea is
        /// current, only the mask is updated and no redraw is requested.
        /// </summary>
        public void Invalidate(InvalidationFlag flags)
        {
            this.InvalidationMask |= flags;

            if(ViewArea.Current!=null)
                ViewArea.Current.Invalidate();
        }

        protected virtual void OnTextColorChanged()
        {
        }
        
        public virtual void Focus()
        {
            ViewArea.Current.Focus(this);
        }

        /// <summary>
        /// True when any of the given bits is pending, not all of them: CheckFlag(Size | Margin) is
        /// true when only Margin is set.
        /// </summary>
        public bool CheckFlag(InvalidationFlag flag)
        {
            return (this.InvalidationMask & flag) != 0;
        }
        
        /// <summary>
        /// The view area's screen rectangle is converted back to logical units with
        /// Unscale(Rectangle), which truncates each component.
        /// </summary>
        public System.Drawing.Rectangle ToScreenBounds()
        {
            return Unscale(ViewArea.Current.ToScreenBounds(this));
        }

        /// <summary>
        /// Returns SubControls as is, so callers get null for a leaf control.
        /// </summary>
        public IList<Control> GetControls()
        {
            return this.SubControls;
        }

        public OGLImage Capture()
        {
            return this.Screen.Renderer.Capture(this);
        }

#region ...Inherited...
        /// <summary>
        /// IsAnimated stays false until some caller adds a transformation to the list below, even
        /// after the list has been created.
        /// </summary>
        bool IControlAnimation.IsAnimated { get { return this.IsAnimated; } }

        IList<Transformation> IControlAnimation.AnimationTransformations
        {
            get
            {
                if (this.animTransforms == null)
                {
                    this.animTransforms = new List<Transformation>();
                }

                return this.animTransforms;
            }
        }
#endregion

#region Aux functions for scaling

        /// <summary>
        /// Scaling truncates: with a factor of 1.5, ScaleX(5) gives 7.
        /// </summary>
        public static int ScaleX(int x)
        {
            if (!ViewArea.IsScaled)
                return x;

            return (int)(ViewArea.ControlScaleFactor.Width * x);
        }

        public static int ScaleY(int y)
        {
            if (!ViewArea.IsScaled)
                return y;

            return (int)(ViewArea.ControlScaleFactor.Height * y);
        }

        /// <summary>
        /// Uses only the horizontal factor, so with unequal factors Scale(10) can differ from
        /// ScaleY(10).
        /// </summary>
        public static int Scale(int xy)
        {
            if (!ViewArea.IsScaled)
                return xy;

            return (int)(xy * ViewArea.ControlScaleFactor.Width);
        }

        public static System.Drawing.Size Scale(System.Drawing.Size size)
        {
            if (!ViewArea.IsScaled)
                return size;

            SizeF scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Size((int)(size.Width * scale.Width), (int)(size.Height * scale.Height));
        }

        /// <summary>
        /// Adding 0.5 before the int cast rounds non-negative results to nearest: 7 / 1.5 = 4.67
        /// becomes 5, so ScaleX(5) = 7 unscales back to 5.
        /// </summary>
        public static System.Drawing.Size Unscale(System.Drawing.Size size)
        {
            if (!ViewArea.IsScaled)
                return size;

            SizeF scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Size((int)(size.Width / scale.Width + 0.5f), (int)(size.Height / scale.Height + 0.5f));
        }

        public static System.Drawing.Point Unscale(System.Drawing.Point p)
        {
            if (!ViewArea.IsScaled)
                return p;

            SizeF scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Point((int)(p.X / scale.Width + 0.5f), (int)(p.Y / scale.Height + 0.5f));
        }

        /// <summary>
        /// Unlike Scale(Size) and ScaleX, this rounds: 5 * 1.5 = 7.5 becomes 8 here but 7 there.
        /// </summary>
        public static System.Drawing.Point Scale(System.Drawing.Point p)
        {
            if (!ViewArea.IsScaled)
                return p;

            SizeF scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Point((int)(p.X * scale.Width + 0.5f), (int)(p.Y * scale.Height + 0.5f));
        }

        public static int UnscaleX(int x)
        {
            if (!ViewArea.IsScaled)
                return x;

            SizeF scale = ViewArea.ControlScaleFactor;
            return (int)(x / scale.Width + 0.5f);
        }

        public static int UnscaleY(int y)
        {
            if (!ViewArea.IsScaled)
                return y;

            SizeF scale = ViewArea.ControlScaleFactor;
            return (int)(y / scale.Height + 0.5f);
        }

        public static System.Drawing.Size ScaledSize(int width, int height)
        {
            if (!ViewArea.IsScaled)
                return new System.Drawing.Size(width, height);

            var scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Size((int)(scale.Width * width), (int)(scale.Height * height));
        }

        public static System.Drawing.Point ScaledPoint(int x, int y)
        {
            if (!ViewArea.IsScaled)
                return new System.Drawing.Point(x, y);

            var scale = ViewArea.ControlScaleFactor;
            return new System.Drawing.Point((int)(scale.Width * x), (int)(scale.Height * y));
        }

        public static System.Drawing.Rectangle Scale(System.Drawing.Rectangle bounds)
        {
            if (!ViewArea.IsScaled)
                return bounds;

            var scale = ViewArea.ControlScaleFactor;
            float scaleX = scale.Width;
            float scaleY = scale.Height;
            return new System.Drawing.Rectangle((int)(scaleX * bounds.X), (int)(scaleY * bounds.Y), (int)(scaleX * bounds.Width), (int)(scaleY * bounds.Height));
        }

        /// <summary>
        /// Truncates, unlike the Size and Point overloads of Unscale: a width of 7 at factor 1.5
        /// gives 4 here but 5 from Unscale(Size).
        /// </summary>
        public static System.Drawing.Rectangle Unscale(System.Drawing.Rectangle bounds)
        {
            if (!ViewArea.IsScaled)
                return bounds;

            var scale = ViewArea.ControlScaleFactor;
            float scaleX = scale.Width;
            float scaleY = scale.Height;
            return new System.Drawing.Rectangle((int)(bounds.X / scaleX), (int)(bounds.Y / scaleY), (int)(bounds.Width / scaleX), (int)(bounds.Height / scaleY));
        }

        /// <summary>
        /// ScaledRect and UnscaledRect follow the truncating Rectangle overloads, not the rounding
        /// Point ones.
        /// </summary>
        public static System.Drawing.Rectangle ScaledRect(int x, int y, int w, int h)
        {
            if (!ViewArea.IsScaled)
                return new System.Drawing.Rectangle(x, y, w, h);

            var scale = ViewArea.ControlScaleFactor;
            float scaleX = scale.Width;
            float scaleY = scale.Height;
            return new System.Drawing.Rectangle((int)(scaleX * x), (int)(scaleY * y), (int)(scaleX * w), (int)(scaleY * h));
        }

        public static System.Drawing.Rectangle UnscaledRect(int x, int y, int w, int h)
        {
            if (!ViewArea.IsScaled)
                return new System.Drawing.Rectangle(x, y, w, h);

            var scale = ViewArea.ControlScaleFactor;
            float scaleX = scale.Width;
            float scaleY = scale.Height;
            return new System.Drawing.Rectangle((int)(x / scaleX), (int)(y / scaleY), (int)(w / scaleX), (int)(h / scaleY));
        }

        public static Margin ScaleMargin(int? left, int? top, int? right, int? bottom)
        {
            //scaling property is currently not used
            //for margin because it led to inaccurate
            //calculation of clientbounds
            return new Margin(left, top, right, bottom);
        	
        }

#endregion
    }

    /// <summary>
    /// The mouse hooks do nothing by default. IsFocused is kept only by OnGotFocus and OnLostFocus,
    /// separately from HasFocus, which asks the view area; overrides must call base to keep it
    /// accurate.
    /// </summary>
    public abstract class EventControl : Control, IMouseEventBehavior
    {
        public virtual void OnMouseDown(MouseDownEventArgs e)
        {
        }

        public virtual void OnMouseUp(MouseUpEventArgs e)
        {
        }

        public virtual void OnMouseClick(MouseClickEventArgs e)
        {
        }

        public virtual void OnMouseMove(MouseMoveEventArgs e)
        {
        }

        public virtual void OnGotFocus()
        {
            this.IsFocused = true;
        }

        public virtual void OnLostFocus()
        {
            this.IsFocused = false; 
        }

        public bool IsFocused { get; private set; }
    }

    public class ScrollPanel : EventControl, ICompositeControl, IScrollEventBehavior, INotifyControlCollection
    {
        /// <summary>
        /// Delay before the scrollbar starts to fade; hideScrollbarTick is read from
        /// Environment.TickCount, which counts milliseconds.
        /// </summary>
        private const int HideScrollbarDelayValue = 1200;
        private int hideScrollbarTick;
        /// <summary>
        /// The full logical child list; it reports additions, removals and clears back to this
        /// panel through INotifyControlCollection.
        /// </summary>
        private ControlCollection controls;
        /// <summary>
        /// Holds only the children currently in view; AttachSubControls refills it on each layout.
        /// </summary>
        private Panel container;
        /// <summary>
        /// The container is always present; the scrollbar is added while shown and removed when its
        /// fade completes.
        /// </summary>
        private List<Control> subControls;

        /// <summary>
        /// Pixels scrolled from the top in content coordinates. It can go below zero or past the
        /// end while dragging, and BounceToDefaultPosition pulls it back.
        /// </summary>
        private int topOffset;
        private int mouseTop;
        /// <summary>
        /// Cached content height; null means it is recomputed on the next read of TotalHeight.
        /// </summary>
        private int? totalHeight;
        private Animation moveAnimation;
        private VScrollBar vScrollBar;
        private bool showScrollBar;
        /// <summary>
        /// True from a vertical-dominant begin-scroll until the end-scroll; OnScroll ignores events
        /// otherwise.
        /// </summary>
        private bool scrolling;

        public ScrollPanel()
        {
            this.controls = new ControlCollection(this);
            this.container = new Panel();
            // The container starts as the only subcontrol; PreLoad and Dispose reach the content
            // through it.
            this.subControls = new List<Control>(2) { this.container };
        }

        public override void Dispose()
        {
            // Aborts any running scroll animation before the base disposes the container and, if
            // present, the scrollbar.
            StopScrolling();
            base.Dispose();
        }

        /// <summary>
        /// Creating the scrollbar on first access; OnLayout reads the field instead, so it does not
        /// create one that was never shown.
        /// </summary>
        protected VScrollBar VScrollBar
        {
            get
            {
                if (this.vScrollBar == null)
                {
                    this.vScrollBar = new VScrollBar();
                }

                return this.vScrollBar;
            }
        }

        public virtual bool ShowScrollbar
        {
            get { return this.showScrollBar; }
            set
            {
                if (this.showScrollBar != value)
                {
                    this.showScrollBar = value;
                    OnShowScrollbarChanged();
                }
            }
        }

        protected internal override IList<Control> SubControls
        {
            get { return this.subControls; }
        }

        /// <summary>
        /// The largest Bottom among children, cached until the private setter or ControlRemoved
        /// resets it; the setter invalidates only on a real change.
        /// </summary>
        public int TotalHeight
        {
            get
            {
                //hw optimization
                if (this.totalHeight == null)
                {
                    this.totalHeight = GetTotalHeight();
                }

                return this.totalHeight.Value;
            }
            private set
            {
                //hw optimization
                if (this.totalHeight != value)
                {
                    this.totalHeight = value;
                    this.Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// Each change invalidates LayoutAppearance, so every animation step triggers a relayout
        /// and reattachment of children.
        /// </summary>
        public int TopOffset
        {
            get { return this.topOffset; }
            set
            {
                if (this.topOffset != value)
                {
                    this.topOffset = value;
                    this.Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        protected override void OnLayout()
        {
            if (this.CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout))
            {
                // The container sits at -TopOffset with the full content height: at TopOffset 120,
                // a child at Y 150 appears 30 pixels below the panel's top.
                this.container.Bounds = new Rectangle(0, -this.topOffset, this.Width, this.TotalHeight);
                AttachSubControls();

                // Only an already shown scrollbar is synchronized; its range is the content
                // height, its page is the panel height and its position is the offset.
                if (this.vScrollBar != null && this.vScrollBar.Visible)
                {
                    this.VScrollBar.Bounds = this.GetVScrollbarBounds();
                    this.VScrollBar.Maximum = this.TotalHeight;
                    this.VScrollBar.LargeChange = Height;
                    this.VScrollBar.Value = this.TopOffset;
                }
            }

            base.OnLayout();
        }

        protected virtual Rectangle GetVScrollbarBounds()
        {
            return new Rectangle(this.Width - this.VScrollBar.Width, 0, this.VScrollBar.Width, this.Height);
        }

        protected virtual void AttachSubControls()
        {
            // The visible window in content coordinates. With TopOffset 100 and Height 200 it
            // covers 100..300: a child spanning 280..320 is attached, but one starting at 300 is
            // not, because IntersectsWith treats edges as exclusive.
            var screen = new Rectangle(0, this.TopOffset, Width, Height);
            var children = this.container.Controls;
            children.Clear();
            foreach (Control c in this.controls)
            {
                if (c.Visible && screen.IntersectsWith(c.Bounds))
                {
                    children.Add(c);
                }
            }
        }

        protected virtual int GetTotalHeight()
        {
            // Starts at zero, so an empty collection gives 0 and children lying entirely above the
            // origin add nothing.
            int height = 0;
            int count = this.controls.Count;
            for (int i = 0; i < count; i++)
            {
                var c = this.controls[i];
                height = Math.Max(height, c.Bottom);
            }

            return height;
        }

        public override void OnMouseUp(MouseUpEventArgs e)
        {
            base.OnMouseUp(e);
            BounceToDefaultPosition();
            this.ShowScrollbar = false;
        }

        /// <summary>
        /// Example: Height 200 and TotalHeight 500 allow offsets 0..300. An offset of 350 animates
        /// back to 300, and -40 animates to 0. When the content fits within Height, any nonzero
        /// offset returns to 0.
        /// </summary>
        protected virtual void BounceToDefaultPosition()
        {
            var screen = new Rectangle(0, 0, Width, Height);

            //If total height PanelControl needs is less than its height
            //top offset of the container panel will be zero, which means
            //container will not show at all.
            if (TotalHeight > screen.Height)
            {
                const int bouncePadding = 0;

                //scroll as normal, check bottom and top borders
                int topBound = 0;
                int bottomBound = screen.Bottom;

                if (TopOffset < topBound)
                {
                    this.ScrollTo(topBound);
                }
                else if (TopOffset + bottomBound + bouncePadding > this.TotalHeight)
                {
                    this.ScrollTo(this.TotalHeight - bottomBound - bouncePadding);
                }
            }
            else if (this.TopOffset != 0)
            {
                this.ScrollTo(0);
            }
        }

        public void ScrollTo(int top)
        {
            StopScrolling();

            // Starts a fresh animation from the current offset to the target; each Progress value
            // is written into TopOffset by OnScrolling.
            this.moveAnimation = new Animation(200, this.TopOffset, top, 0);
            this.moveAnimation.Progress += OnScrolling;
            this.moveAnimation.InvokeAsync();
        }

        private void OnScrolling(object sender, AnimEventArgs e)
        {
            this.TopOffset = e.Value;
        }

        /// <summary>
        /// Besides aborting the animation, this hides the scrollbar, which starts its delayed fade.
        /// </summary>
        private void StopScrolling()
        {
            this.ShowScrollbar = false;
            if (this.moveAnimation != null)
                this.moveAnimation.Abort();
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
            // After a resize, the offset is pulled back into range and the focused child is
            // scrolled into view.
            BounceToDefaultPosition();
            MakeFocusedControlVisible();
        }

        protected virtual void MakeFocusedControlVisible()
        {
            //scrolls to make focused control visible
            //in case OSK was shown or after vertical scroll
            if (this.container.HasFocus)
            {
                //Support only VerticalScroll
                foreach (Control v in Controls)
                {
                    // Only the first visible, enabled, focused child is handled. With Height 200
                    // and TopOffset 100, a child with Bottom 350 sets TopOffset to 150; a child
                    // with Top 40 sets it to 40. TopOffset is set directly, without animation.
                    if (v.VisibleAndEnabled && v.HasFocus)
                    {
                        Rectangle b = v.Bounds;

                        //There can be below two cases:
                        //Case 1: Focused control top is up to screen bound but bottom one is down to the screen.
                        //It has problem if the element is too large.
                        //For example:
                        //Suppose the container height is 400 and TopOffset is equal to 200.
                        //If rectangle of a visual is top:40, bottom:400, its bounds will be top:40 - 200 = -160, bottom:400 - 200 = 200
                        //Bounce to default position allows you up to 160 TopOffset so this element will not shown to user.

                        //Case 2: Focused control top is under the screen. Then Make this element to be shown on the screen.

                        //For Case 1:
                        //Calculate CurrentFocused visual top and bottom
                        if (b.Top < TopOffset)
                        {
                            TopOffset = b.Top;
                            break;
                        }
                        
                        //For Case 2:
                        if (b.Bottom <= TopOffset + Height)
                        {
                            break;
                        }

                        TopOffset = b.Bottom - Height;
                        break;
                    }
                }
            }
        }

        public override void OnLostFocus()
        {
            this.ShowScrollbar = false;
            base.OnLostFocus();
        }

        /// <summary>
        /// Showing restores full alpha and cancels a pending fade by removing the tick handler; the
        /// Contains check adds the scrollbar only once. Hiding records the start time and lets the
        /// tick handler fade it. The setter fires only on a change, so repeated hides do not
        /// subscribe twice.
        /// </summary>
        protected virtual void OnShowScrollbarChanged()
        {
            if (this.showScrollBar)
            {
                this.VScrollBar.Alpha = 255;
                this.VScrollBar.Visible = true;
                Screen.Tick -= HideScrollbarDelay;
                if (!subControls.Contains(this.VScrollBar))
                    subControls.Add(this.VScrollBar);
            }
            else
            {
                this.hideScrollbarTick = Environment.TickCount;
                //We should this notification because timer can be invoked after because of that
                //vertical scrollbar remains
                Screen.Tick += HideScrollbarDelay;
            }
            this.Invalidate(InvalidationFlag.LayoutAppearance);
        }

        private void HideScrollbarDelay(object sender, TimeEventArgs e)
        {
            // Fading starts after the delay, with alpha dropping by one every 4 ticks: at dt 1600,
            // alpha is 255 - 400 / 4 = 155. At dt 2220 alpha reaches 0, and the scrollbar is
            // hidden, removed and unsubscribed.
            Int32 dt = e.Tick - this.hideScrollbarTick;
            if (dt > HideScrollbarDelayValue)
            {
                dt -= HideScrollbarDelayValue;

                int alpha = 255 - dt / 4;

                if (alpha < 0)
                    alpha = 0;

                this.VScrollBar.Alpha = alpha;

                if (alpha <= 0)
                { 
                    Screen.Tick -= HideScrollbarDelay;
                    subControls.Remove(this.VScrollBar);
                    this.VScrollBar.Visible = false;
                }
            }
        }

        /// <summary>
        /// Exposes the notifying collection, so additions and removals made through it keep
        /// TotalHeight and the bounds handlers up to date.
        /// </summary>
        public IList<Control> Controls
        {
            get { return this.controls; }
        }

        public virtual void OnScroll(ScrollEventArgs e)
        {
            if (!e.Handled && scrolling)
            {
                // The new offset is the start offset minus the drag distance: starting at 100, a
                // drag of 30 pixels gives 70. When the mouse is not down, an offset outside
                // 0..TotalHeight-ClientHeight sets Cancel.
                int dy = e.Dy;

                ShowScrollbar = true;
                TopOffset = mouseTop - dy;
                int top = this.TopOffset;

                if (!e.IsMouseDown)
                {
                    if (top < 0 || top + ClientHeight > this.TotalHeight)
                    {
                        e.Cancel = true;
                    }
                }

                e.Handled = true;
            }
        }

        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
        {
            // The gesture is claimed only when vertical movement is larger than horizontal (ties
            // are left to others), and the starting offset is recorded for OnScroll.
            if (!e.Handled && e.Ay > e.Ax)
            {
                mouseTop = this.TopOffset;
                scrolling = true;
                e.Handled = true;
            }
        }

        public virtual void OnEndScrollData(EndScrollEventArgs e)
        {
            // Marks the event handled even if this panel never claimed the gesture, then clamps
            // the offset and starts the scrollbar fade.
            scrolling = false;
            e.Handled = true;
            BounceToDefaultPosition();
            this.ShowScrollbar = false;
        }

        void INotifyControlCollection.ControlAdded(Control c)
        {
            // Reads the current total first, then widens it with the new child; later moves or
            // resizes of that child trigger a full recomputation.
            int totalHeight = this.TotalHeight;
            c.SizeChanged += OnControlBoundsChanged;
            c.LocationChanged += OnControlBoundsChanged;
            this.TotalHeight = Math.Max(totalHeight, c.Bottom);
        }

        private void OnControlBoundsChanged(object sender, EventArgs e)
        {
            this.TotalHeight = GetTotalHeight();
        }

        void INotifyControlCollection.CollectionCleared()
        {
            // Zero matches the empty collection; the setter invalidates only if the total was
            // nonzero.
            this.TotalHeight = 0;
        }

        void INotifyControlCollection.ControlRemoved(Control c)
        {
            c.SizeChanged -= OnControlBoundsChanged;
            c.LocationChanged -= OnControlBoundsChanged;
            // Only a child that defined the bottom drops the cache. The field is written directly,
            // so nothing is invalidated here and the next TotalHeight read recomputes.
            if (c.Bottom == this.TotalHeight)
            {
                //need to be recalculated     
                this.totalHeight = null;
            }
        }
    }

    /// <summary>
    /// All drawing goes through one StringVisual. Text, Font and ScaleFactor invalidate on change,
    /// while the alignment and line-mode properties write through without invalidating.
    /// </summary>
    public class Label : Control, ISkinned<UniversalSkin>
    {
        private StringVisual stringVisual;
        private bool shadowed;

        private UniversalSkin skin;
        private string skinName;
        private UniversalSkinContainer SkinContainer;

        public Label()
        {
            // The visual is created as MultiLine, but the constructor then sets LineMode to
            // SingleLineEndElipsis, so a new Label ends up with the latter.
            this.stringVisual = new StringVisual
            {
                LineMode = LineMode.MultiLine,
            };

            this.LineAlignment = Alignment.Center;
            this.LineMode = LineMode.SingleLineEndElipsis;
        }

        public bool Shadowed
        {
            get { return this.shadowed; }
            set
            {
                if (this.shadowed!=value)
                {
                    this.shadowed = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        public Alignment LineAlignment
        {
            get { return this.stringVisual.LineAlignment; }
            set { this.stringVisual.LineAlignment = value; }
        }

        public Alignment Alignment
        {
            get { return this.stringVisual.Alignment; }
            set { this.stringVisual.Alignment = value; }
        }

        public LineMode LineMode
        {
            get { return this.stringVisual.LineMode; }
            set { this.stringVisual.LineMode = value; }
        }
        
        /// <summary>
        /// The iterator yields the same single visual on every enumeration; the base class's
        /// protected setter is not used.
        /// </summary>
        public override IEnumerable<Visual> Visuals
        {
            get
            {
                yield return this.stringVisual;
            }
        }

        public string Text
        {
            get { return this.stringVisual.Text; }
            set
            {
                if (this.stringVisual.Text != value)
                {
                    this.stringVisual.Text = value;
                    Invalidate(InvalidationFlag.Text);
                }
            }
        }

        public OGLFont Font
        {
            get { return this.stringVisual.Font; }
            set
            {
                if (this.stringVisual.Font != value)
                {
                    this.stringVisual.Font = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// Returned in logical units, using Unscale(Size), which rounds.
        /// </summary>
        public System.Drawing.Size TextSize
        {
            get { return Unscale(this.stringVisual.TextSize); }
        }

        public float ScaleFactor
        {
            get { return this.stringVisual.ScaleFactor; }
            set
            {
                if (this.stringVisual.ScaleFactor != value)
                {
                    this.stringVisual.ScaleFactor = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        protected override void OnLayout()
        {
            // Shadowed is copied on every layout; the visual gets the scaled device size only when
            // Size or Margin is pending, for example 100x20 becomes 150x30 at a factor of 1.5.
            stringVisual.Shadowed = Shadowed;

            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin))
            {
                this.stringVisual.Size = Scale(Size);
            }

            base.OnLayout();
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
        }

        protected override void OnTextColorChanged()
        {
            // Keeps the visual's color in step with TextColor; it runs only when the property
            // value actually changes.
            stringVisual.Color = TextColor;
        }

        /// <summary>
        /// Sets the visual's color without updating TextColor or invalidating, so the next
        /// TextColor change with a different value overwrites it.
        /// </summary>
        internal void SetTextColor(System.Drawing.Color color)
        {
            stringVisual.Color = color;
        }

#region ISkinned Members

        public UniversalSkin Skin
        {
            // The getter creates a default skin lazily but does not apply it; only the setter
            // calls ApplySkin, and only for a different skin object.
            get
            {
                if (this.skin == null)
                    this.skin = new UniversalSkin();

                return this.skin;
            }

            set
            {
                if (this.skin != value)
                {
                    this.skin = value;
                    ApplySkin();
                }
            }
        }

        protected virtual void ApplySkin()
        {
            // Reads the field set just before by the Skin setter; Font and TextColor invalidate
            // only when their values differ.
            Font = this.skin.Font;
            TextColor = this.skin.TextColor;
        }

        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            this.skinName = SkinName;
            this.SkinContainer = Container;
            // The container's result is cast to UniversalSkin, which throws InvalidCastException
            // for any other type; assigning through Skin applies it when it is a different object.
            this.Skin = (UniversalSkin)SkinContainer.Skin(skinName);
        }

#endregion
    }

}
#endregion

/*
 * Owns the single OpenGL ES surface bound to a Form. It holds the device, the renderer, the
 * message server for input, the timer that drives ticks, and the list of top-level controls that
 * render, layout and lookups walk. Initialize creates the instance and publishes it as Current,
 * refusing a second one while Current is set. Window resize rebuilds the renderer and relays out
 * controls. Activation toggles the timer. Closing, window disposal or any unhandled exception
 * calls Dispose.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;
using Renderer.Controls;
using Control = Renderer.Controls.Control;

namespace Renderer.Core
{
    /// <summary>
    /// Represents an OpenGL ES based surface.
    /// </summary>
    public sealed class ViewArea : IDisposable
    {
        #region Fields
        private const float ScaleDPI = 192F;
        private InputPanel inputPanel;
        private BusyControl cursor;
        private BusyControl contextMenuDelayControl;
        private bool showBusyCursor;
        private TimeEventServer eventTimer;
        private MessageServer messageServer;
        private System.Drawing.Size clientSize;
        private List<Control> internalControls;
        #endregion

        #region Constructors

        static ViewArea()
        {
            // The factor is fixed at 1:1, so IsScaled is false here. Initialize resets both again.
            ControlScaleFactor = new SizeF(1F, 1F);
            IsScaled = ControlScaleFactor.Width != 1F || ControlScaleFactor.Height != 1F;
        }

        public ViewArea(Form window)
        {
            if (window == null)
                throw new ArgumentNullException("window");

            // Current is published before the device and renderer exist.
            Current = this;

            AppDomain.CurrentDomain.UnhandledException += OnGlobalException;

            Window = window;
            window.Disposed += OnWindowDisposed;
            window.Resize += OnResize;

            // Walks to the outermost parent. Closing and activation are hooked only when that root
            // is a Form.
            System.Windows.Forms.Control parent = window;
            while (parent.Parent != null)
                parent = parent.Parent;
            Form top = parent as Form;
            if (top != null)
            {
                top.Closing += OnWindowClosing;
                top.Deactivate += OnDeactivate;
                top.Activated += OnActivated;
            }

            // Cached so OnResize can tell a real size change from a spurious event.
            clientSize = window.ClientSize;
            Device = new OGL1Engine.Device(window);
            Renderer = new OGLRenderer(this.Device, window.ClientRectangle);
            this.internalControls = new List<Controls.Control>();

            // A zero-size TextBox is added and focused, and handed to the message server with the
            // window.
            System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
            tb.Size = new Size(0, 0);
            window.Controls.Add(tb);
            tb.Focus();
            inputPanel = new InputPanel();
            inputPanel.Enabled = false;
            this.messageServer = new MessageServer(window, tb) { Controls = this.internalControls };

            // Start the event-timer (Tick-event)
            eventTimer = new TimeEventServer(this);
            // The UI thread runs at below-normal priority while the timer is active. OnDeactivate
            // restores Normal.
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            // OnLoadedTick unsubscribes itself, so Loaded is raised once, on the first tick.
            eventTimer.Tick += OnLoadedTick;
            eventTimer.Enabled = true;
        }

        /// <summary>
        /// Gets the input panel.
        /// </summary>
        /// <value>The input panel.</value>
        public InputPanel InputPanel
        {
            get { return this.inputPanel; }
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Call to destroy the OpenGL objects
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first so no tick runs during teardown. Fields are nulled after
            // disposal and null-checked, so a later call skips them.
            if (eventTimer != null)
            {
                this.eventTimer.Enabled = false;
                eventTimer.Dispose();
                this.eventTimer = null;
            }

            if (Device != null)
                Device.Dispose();
            Device = null;

            if (cursor != null)
                cursor.Dispose();
            cursor = null;

            if (this.contextMenuDelayControl != null)
                this.contextMenuDelayControl.Dispose();
            this.contextMenuDelayControl = null;

            // Clearing Current stops RenderCurrent and lets Initialize create a new instance.
            Current = null;

            if (messageServer != null)
                messageServer.Dispose();
            messageServer = null;

            inputPanel.Dispose();

            Renderer = null;

            AppDomain.CurrentDomain.UnhandledException -= OnGlobalException;
        }
        #endregion

        #region Properties / Methods

        /// <summary>
        /// Gets a value indicating whether this <see cref="ViewArea"/> is landscape.
        /// </summary>
        /// <value><c>true</c> if landscape; otherwise, <c>false</c>.</value>
        public bool Landscape
        {
            // Uses the cached client size: 320x240 is landscape, and a square is not.
            get { return this.clientSize.Width > this.clientSize.Height; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ViewArea"/> is busy.
        /// </summary>
        /// <value><c>true</c> if busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get
            {
                return showBusyCursor;
            }

            set
            {
                // ChangeBusyCursor runs only on an actual change.
                if (showBusyCursor != value)
                    ChangeBusyCursor(value);
            }
        }

        /// <summary>
        /// Gets the ticks per frame.
        /// </summary>
        /// <value>The ticks per frame.</value>
        public float TicksPerFrame
        {
            get
            {
                // After Dispose the timer is null, and 1 is returned.
                return (this.eventTimer == null ? 1 : eventTimer.TicksPerFrame);
            }
        }


        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get { return this.clientSize.Width; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get { return this.clientSize.Height; }
        }

        /// <summary>
        /// Gets the size; the client area of the underlying window.
        /// </summary>
        /// <value>The size.</value>
        public System.Drawing.Size Size
        {
            get { return clientSize; }
        }

        public void HideToolTip()
        {
            this.MessageServer.HideToolTip();
        }

        private Viewport currentViewport = new Viewport();
        /// <summary>
        /// Gets the viewport that menus are shown in.
        /// </summary>
        /// <value>The viewport.</value>
        public Viewport CurrentViewport
        {
            get { return this.currentViewport; }
        }


        public static ViewArea Current
        {
            get;
            private set;
        }
        public OGL1Engine.Device Device
        {
            get;
            private set;
        }
        public OGLRenderer Renderer
        {
            get;
            private set;
        }
        public Form Window
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the window's control scale factor.
        /// </summary>
        /// <value>The scale factor.</value>
        public static System.Drawing.SizeF ControlScaleFactor
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="ViewArea"/> is scaled.
        /// </summary>
        /// <value><c>true</c> if scaled; otherwise, <c>false</c>.</value>
        public static bool IsScaled
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the focused control.
        /// </summary>
        /// <value>The focused control.</value>
        public Controls.Control FocusedControl
        {
            // The mouse-focus control of the message server.
            get { return messageServer.MouseFocusControl; }
        }
        /// <summary>
        /// Gets the message server.
        /// </summary>
        /// <value>The message server.</value>
        public MessageServer MessageServer
        {
            get { return this.messageServer; }
        }
        #endregion

        #region Event Forwarding
        private void OnActivated(object sender, EventArgs e)
        {
            // Null-checked because activation can arrive after Dispose.
            if (this.eventTimer != null)
            {
                eventTimer.Enabled = true;
                Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            }
        }

        private void OnDeactivate(object sender, EventArgs e)
        {
            if (eventTimer != null)
            {
                eventTimer.Enabled = false;
                Thread.CurrentThread.Priority = ThreadPriority.Normal;
            }
        }

        private void OnGlobalException(object sender, UnhandledExceptionEventArgs e)
        {
            Dispose();
        }

        private void OnResize(object sender, EventArgs e)
        {
            // A new renderer is built for the new client rectangle. Only Perspective and
            // BackgroundColor are carried over. Every top-level control is then laid out to the
            // new size.
            if (this.clientSize != Window.ClientSize)
            {
                bool perspective = Renderer.Perspective;
                Color backColor = Renderer.BackgroundColor;
                Renderer = new OGLRenderer(Device, Window.ClientRectangle);
                Renderer.Perspective = perspective;
                Renderer.BackgroundColor = backColor;
                this.clientSize = Window.ClientSize;
                foreach (Control c in internalControls)
                    LayoutEngine.Layout(c, clientSize);
            }
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Dispose();
        }

        #region OnLoaded
        private void OnLoadedTick(object sender, TimeEventArgs e)
        {
            this.eventTimer.Tick -= OnLoadedTick;
            OnLoaded();
        }

        #endregion
        private void OnWindowDisposed(object sender, EventArgs e)
        {
            // Current is cleared before Dispose runs.
            Current = null;
            Dispose();
        }

        /// <summary>
        /// Hiding disables and detaches the cursor but keeps it for reuse. Showing centres it: on
        /// 240x320 a 64x64 cursor is placed at (88, 128).
        /// </summary>
        private void ChangeBusyCursor(bool value)
        {
            this.showBusyCursor = value;
            if (!value)
            {
                if (cursor != null)
                {
                    cursor.Enabled = false;
                    Detach(cursor);
                    Invalidate();
                }
            }
            else
            {
                if (cursor == null)
                    cursor = new BusyControl();
                cursor.Location = new Point((Width - cursor.Width) / 2, (Height - cursor.Height) / 2);
                cursor.Visible = true;
                cursor.Enabled = true;
                Attach(cursor);
                Invalidate();
            }
        }
        /// <summary>
        /// The control is built once with a 300 show delay, a scaled 160x160 size and alpha 180. It
        /// is centred on position each time, so (100, 100) places it at (20, 20) when unscaled.
        /// </summary>
        internal void SetContextMenuDelay(bool visible, Point position)
        {
            if (!visible)
            {
                if (contextMenuDelayControl != null)
                {
                    contextMenuDelayControl.Enabled = false;
                    Detach(contextMenuDelayControl);
                }
            }
            else
            {
                if (contextMenuDelayControl == null)
                {
                    contextMenuDelayControl = new BusyControl() { ShowDelay = 300 };
                    this.contextMenuDelayControl.Size = Controls.Control.ScaledSize(160, 160);
                    this.contextMenuDelayControl.Alpha = 180;
                    this.contextMenuDelayControl.Invalidate(InvalidationFlag.All);
                }
                contextMenuDelayControl.Location = new Point(position.X - contextMenuDelayControl.Width / 2, position.Y - contextMenuDelayControl.Height / 2);
                contextMenuDelayControl.Visible = true;
                contextMenuDelayControl.Enabled = true;
                Attach(contextMenuDelayControl);
            }
        }
        #endregion
        #region Drawing / Timer
        public void Invalidate()
        {
            // Only marks the renderer dirty. Render draws on the next call.
            this.Renderer.Invalidated = true;
        }

        public void Render()
        {
            // Draws nothing when disposed or when nothing was invalidated since the last frame.
            if (this.Renderer != null && this.Renderer.Invalidated)
                this.Renderer.Render(internalControls);
        }

        public bool IsRendering
        {
            get { return this.Renderer == null ? false : this.Renderer.IsRendering; }
        }
        #endregion

        #region Instance Initializer
        public static ViewArea Initialize(Form window)
        {
            // Reset the control scale factor before 
            // other objects are initialized
            ControlScaleFactor = new SizeF(1F, 1F);
            IsScaled = ControlScaleFactor.Width != 1F || ControlScaleFactor.Height != 1F;


            if (Current != null)
                throw new SystemException("Instance is already initialized.");
            return Current = new ViewArea(window);
        }
        #endregion


        public bool Focus(Control control)
        {
            return this.MessageServer.Focus(control);
        }

        public static void RenderCurrent()
        {
            if (Current != null)
                Current.Render();
        }

        internal bool HasFocus(Control control)
        {
            return messageServer.HasFocus(control);
        }

        private void OnLoaded()
        {
            if (this.Loaded != null)
                this.Loaded(this, EventArgs.Empty);
        }
        internal void ProgressTimer()
        {
            eventTimer.Progress();
        }
        /// <summary>
        /// Adds up the positions of each enclosing control. A top-level control keeps its own X and
        /// Y. A child at (5, 5) inside a window at (10, 20) maps to (15, 25). A control not in the
        /// tree yields Rectangle.Empty.
        /// </summary>
        public Rectangle ToScreenBounds(Control control)
        {
            Point sp = new Point(control.X, control.Y);
            if (GetScreenBounds(control, internalControls, ref sp))
                return new Rectangle(sp.X, sp.Y, control.Width, control.Height);
            return Rectangle.Empty;
        }

        /// <summary>
        /// A depth-first search. p is updated only along the branch that contains the control.
        /// </summary>
        private bool GetScreenBounds(Control control, IEnumerable<Control> controls, ref Point p)
        {
            foreach (Control c in controls)
            {
                if (ReferenceEquals(c, control))
                    return true;
                IEnumerable<Control> subControls = c.SubControls;
                if (subControls != null)
                {
                    Point p0 = new Point(p.X + c.X, p.Y + c.Y);
                    if (GetScreenBounds(control, c.SubControls, ref p0))
                    {
                        p = p0;
                        return true;
                    }
                }
            }
            return false;
        }

        internal void Attach(Control control)
        {
            // Duplicates are ignored. A newly added control is laid out to the full view size.
            if (!this.internalControls.Contains(control))
            {
                this.internalControls.Add(control);
                LayoutEngine.Layout(control, Size);
            }
        }
        internal void Detach(Control control)
        {
            this.internalControls.Remove(control);
        }

        public void Close()
        {
            Window.Close();
        }

        /// <summary>
        /// If the window was not in the list it is added anyway, at the front here and at the end
        /// in BringToFront.
        /// </summary>
        internal void SendToBack(Window window)
        {
            this.internalControls.Remove(window);
            this.internalControls.Insert(0, window);
        }
        internal void BringToFront(Window window)
        {
            this.internalControls.Remove(window);
            this.internalControls.Add(window);
        }

        public OGL1Engine.OGLImage Capture(Control c)
        {
            return Renderer.Capture(c);
        }

        /// <summary>
        /// A backtracking helper. Each control is pushed before descending and popped on a miss, so
        /// on success the list holds the path down to and including find.
        /// </summary>
        private bool GetAncestors(Control find, Control control, IList<Control> ancestors)
        {
            if (ReferenceEquals(find, control))
                return true;
            IEnumerable<Control> subControls = control.SubControls;
            if (subControls != null)
            {
                foreach (Control c in subControls)
                {
                    ancestors.Add(c);
                    if (GetAncestors(find, c, ancestors))
                        return true;
                    ancestors.RemoveAt(ancestors.Count - 1);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the path from a top-level control down to the control itself. When the control
        /// is not found the list has been emptied, and an empty array is returned.
        /// </summary>
        public IEnumerable<Control> GetAncestors(Control control)
        {
            List<Control> ancestors = new List<Control>();
            foreach (Control c in internalControls)
            {
                ancestors.Add(c);
                if (GetAncestors(control, c, ancestors))
                    return ancestors;
                ancestors.RemoveAt(ancestors.Count - 1);
            }
            return ancestors.ToArray();
        }

        /// <summary>
        /// Walks the path from outermost to the control. The last non-empty TextColor wins, so the
        /// nearest setting, including the control's own, overrides outer ones. If all are empty,
        /// the renderer's StartTextColor is used.
        /// </summary>
        public System.Drawing.Color GetTextColor(Control control)
        {
            Color color = Renderer.StartTextColor;
            foreach (Control c in GetAncestors(control))
            {
                Color CurrentColor = c.TextColor;
                if (!CurrentColor.IsEmpty)
                    color = CurrentColor;
            }
            return color;
        }
        #region Event Forwarding esque
        public event EventHandler InputPanelEnabledChanged;

        public void HideInputPanel()
        {
            // The event is raised only when the panel was actually enabled, and it is raised with
            // null sender and arguments.
            if (inputPanel.Enabled)
            {
                inputPanel.Enabled = false;

                if (this.InputPanelEnabledChanged != null)
                    this.InputPanelEnabledChanged(null, null);
            }
        }

        public event EventHandler Loaded;


        public event EventHandler<TimeEventArgs> Tick
        {
            add
            {
                // Subscribing enables the timer, even after OnDeactivate has paused it.
                this.eventTimer.Enabled = true;
                this.eventTimer.Tick += value;
            }
            remove
            {
                if (this.eventTimer != null)
                    this.eventTimer.Tick -= value;
            }
        }

        public event EventHandler InputFocusChanged
        {
            // Forwarded to the message server, which owns the focus state.
            add { this.messageServer.InputFocusChanged += value; }
            remove { this.messageServer.InputFocusChanged -= value; }
        }
        public event EventHandler MouseFocusChanged
        {
            add { this.messageServer.MouseFocusChanged += value; }
            remove { this.messageServer.MouseFocusChanged -= value; }
        }
        #endregion
    }
}

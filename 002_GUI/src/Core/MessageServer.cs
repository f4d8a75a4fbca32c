/*
 * Translates raw Windows Forms mouse and key events from a host control into events on the
 * renderer's own control tree. On each press it hit-tests the tree into a parent stack ordered
 * outermost first. Mouse events then go from the innermost control outward until one cancels.
 * Movement past a distance threshold turns the press into begin-scroll, scroll and end-scroll
 * events, and a fast release continues as a tick-driven auto scroll. Short releases feed click
 * counting, where a one-shot timer separates single from double clicks, and a held press shows a
 * context menu or a long-press notice; key events go to a separate focus stack.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Renderer.Controls;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Control = Renderer.Controls.Control;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using ScrollEventArgs = Renderer.Controls.ScrollEventArgs;

namespace Renderer.Core
{
	public class MessageServer : IDisposable
	{
		/// <summary>
		/// Milliseconds a press must be held, measured against view area ticks in
		/// OnDelayContextMenu, before the context menu or long-press notice fires.
		/// </summary>
		public const int ContextMenuDelay = 750;
		/// <summary>
		/// Used both as the single-click timer's due time and as a press-duration limit in
		/// HandleClickEvents; a press longer than this restarts click counting and is raised at
		/// once as a single click.
		/// </summary>
		public const int MaxDoubleClickPeriod = 200;
		/// <summary>
		/// Straight-line distance in unscaled units from the press point that must be exceeded
		/// before begin-scroll is raised; e.g. a move of (40, 50) gives 64, which passes.
		/// </summary>
		public const int DragThreshold = 60;
		public const int DefaultScrollDuration = 2500; // 2.5 seconds
		public const int ScrollDetectionDurationThreshold = 400; // milliseconds
		/// <summary>
		/// Units per millisecond over the last move; e.g. 50 units in 100 ms gives 0.5, which
		/// qualifies as a fling if that interval is also under the 400 ms above.
		/// </summary>
		public const double ScrollDetectionSpeedThreshold = .1;
		/// <summary>
		/// Presses held longer than this are not counted as clicks at all.
		/// </summary>
		public const int ClickExpiredDuration = 950; // milliseconds

		/// <summary>
		/// Press point, in unscaled coordinates.
		/// </summary>
		Point startPosition;
		/// <summary>
		/// Latest pointer position, or the auto scroll position while scrolling by ticks.
		/// </summary>
		Point currentPosition;
		/// <summary>
		/// Position before the latest move, used to measure the last step for fling detection.
		/// </summary>
		Point moveDeltaPos;

		Control toolTipControl;
		/// <summary>
		/// Pending one-shot timer that raises a delayed single click if no second click arrives in
		/// time.
		/// </summary>
		System.Threading.Timer singleClickExpirationTimer;
		/// <summary>
		/// Seeded by Reset in StartAutoScroll and advanced by Step on each tick in OnScroll.
		/// </summary>
		ScrollData scrollData;

		Control inputFocusedControl;

		/// <summary>
		/// These argument objects are reused for every dispatch, and each raise resets Handled and
		/// Cancel first, so handlers must not keep references to them.
		/// </summary>
		MouseDownEventArgs mouseDownEventArgs = new MouseDownEventArgs();
		MouseUpEventArgs mouseUpEventArgs = new MouseUpEventArgs();
		MouseMoveEventArgs mouseMoveEventArgs = new MouseMoveEventArgs();
		ScrollEventArgs scrollEventArgs = new ScrollEventArgs();
		MouseClickEventArgs mouseClickEventArgs = new MouseClickEventArgs();
		BeginScrollEventArgs beginScrollEventArgs = new BeginScrollEventArgs();
		EndScrollEventArgs endScrollEventArgs = new EndScrollEventArgs();

		int mouseDownTime;
		/// <summary>
		/// Sum of the distance from the press point measured at each update, not the path length;
		/// reset on press and reported as MouseUpEventArgs.Distance.
		/// </summary>
		int distance;
		/// <summary>
		/// Set when a handler cancels a move event; mutes later moves until the next press.
		/// </summary>
		bool ignoreMouseMoves;
		bool ignoreMouseClick;
		/// <summary>
		/// True once a begin-scroll was handled and not cancelled; while set, moves become scroll
		/// events and releases raise no clicks.
		/// </summary>
		bool isDraggingOrScrolling;
		/// <summary>
		/// Whether the current press is still delivered to controls as a press; cleared when it
		/// becomes a scroll, a context menu or a release.
		/// </summary>
		bool isVirtualMouseDown;
		bool isMouseDown;
		/// <summary>
		/// Milliseconds between the last two updates, kept at least 1 so speed and velocity
		/// divisions never divide by zero.
		/// </summary>
		int lastDuration;
		int lastMoveTick;
		int clickCount;
		int contextMenuStartTime;
		/// <summary>
		/// IMouseEventBehavior controls hit by the last press, outermost first; controlSize holds
		/// their screen bounds at matching indexes.
		/// </summary>
		List<Control> mouseParentStack = new List<Control>();
		/// <summary>
		/// Lineage that receives key events, outermost first.
		/// </summary>
		List<Control> focusParentStack = new List<Control>();
		List<Rectangle> controlSize = new List<Rectangle>();

		internal MessageServer(System.Windows.Forms.Control host, System.Windows.Forms.Control inputControl)
		{
			this.Host = host;
			this.Screen = ViewArea.Current;
			host.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			host.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			host.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);

			host.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
			host.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
			host.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);

			// Keys may arrive at a separate input control, so its key events are sent to the same
			// handlers.
			if (inputControl != host)
			{
				inputControl.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
				inputControl.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
				inputControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
			}

			// Point is a value type, so these lines copy the still-empty points; the fields are
			// assigned again before every begin-scroll raise.
			beginScrollEventArgs.Position = currentPosition;
			beginScrollEventArgs.StartPosition = startPosition;
		}

		public void Dispose()
		{
			// Cancels any pending delayed single click before the handlers are detached.
			StopSingleClickTimer();

			// Removing a newly built delegate works because delegates to the same method and
			// target compare equal.
			Host.MouseDown -= new MouseEventHandler(OnMouseDown);
			Host.MouseUp -= new MouseEventHandler(OnMouseUp);
			Host.MouseMove -= new MouseEventHandler(OnMouseMove);
			Host.KeyDown -= new KeyEventHandler(OnKeyDown);
			Host.KeyUp -= new KeyEventHandler(OnKeyUp);
			Host.KeyPress -= new KeyPressEventHandler(OnKeyPress);

		}

		/// <summary>
		/// Control whose context menu or long press is pending; null when none is armed.
		/// </summary>
		protected Control ContextMenuControl { get; set; }
		protected Control LongMouseControl { get; set; }

		public ViewArea Screen { get; private set; }
		
		public System.Windows.Forms.Control Host { get; private set; }
		public bool IsMouseDown { get { return isMouseDown; } }

		/// <summary>
		/// Root list for hit testing and Focus; when null, a press hits nothing.
		/// </summary>
		public IList<Control> Controls { get; set; }

		Control mouseFocusControl;
		public Control MouseFocusControl 
		{ 
			get 
			{ 
				return mouseFocusControl;
			}
			set
			{
				// MouseFocusChanged is raised only when the value actually changes.
				if (mouseFocusControl != value)
				{
					mouseFocusControl = value;
					OnMouseFocusChanged();
				}
			}
		}

		public Control InputFocusControl
		{
			get { return inputFocusedControl; }
			set
			{
				// OnInputFocusChanged runs while the old control is still stored, so its handlers
				// see the old value; then the old control loses focus and the new one gains it.
				if (inputFocusedControl != value)
				{
					OnInputFocusChanged(inputFocusedControl, value);
					IMouseEventBehavior prev = inputFocusedControl as IMouseEventBehavior;
					if (prev != null)
					{
						prev.OnLostFocus();
					}

					inputFocusedControl = value;

					IMouseEventBehavior next = inputFocusedControl as IMouseEventBehavior;
					if (next != null)
					{
						next.OnGotFocus();
					}
				}
			}
		}
		public void StartSingleClickTimer()
		{
			StopSingleClickTimer();
			// One-shot timer due after MaxDoubleClickPeriod with no repeat; when it fires it
			// resets the click count and raises a single click on the current mouse stack.
			singleClickExpirationTimer = new System.Threading.Timer(
				(state) =>
				{
					// Expiration event must occur on main thread because it will fire graphics events.
					StopSingleClickTimer();
					// Control.Invoke blocks the timer thread until the UI thread has run the
					// delegate.
					Host.Invoke(new Action(
						delegate
						{
							clickCount = 0;
							// The shared mouseUpEventArgs still holds the release position of the
							// click that started the timer, which RaiseClickEvent tests against
							// each control's bounds.
							RaiseMouseEvent<MouseUpEventArgs>(mouseUpEventArgs, (c, evt) =>
							{
								RaiseClickEvent(c, evt, MouseClickType.SingleClick);
							});
						})
						);
				}, null, MaxDoubleClickPeriod, System.Threading.Timeout.Infinite);
		}

		public void StopSingleClickTimer()
		{
			// With no pending timer this only clears the field.
			if (singleClickExpirationTimer != null)
			{
				singleClickExpirationTimer.Dispose();
			}
			singleClickExpirationTimer = null;
		}

		/// <summary>
		/// Invoked when a mouse moves.
		/// </summary>
		/// <param name="sender">
		/// Parameter not used.
		/// </param>
		/// <param name="e">
		/// Event arguments.
		/// </param>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Only left-button drags are tracked; moves with other buttons are ignored.
			if (e.Button == MouseButtons.Left)
			{
				// Passing true shifts the previous position into moveDeltaPos so the fling speed
				// reflects only the last step.
				UpdateStatistics(e, true);

				// Don't fire mouse move events when dragging or scrolling...
				if (isVirtualMouseDown == true && !isDraggingOrScrolling)
				{
					RaiseMouseMoveEvent();
				}

				// send regardless to check for direction!
				DetermineScrollOrBeginScrollEvents();
			}
		}

		/// <summary>
		/// A handler that sets Cancel stops the event reaching outer controls and mutes further
		/// moves until the next press.
		/// </summary>
		private void RaiseMouseMoveEvent()
		{
			if (!ignoreMouseMoves)
			{
				MouseMoveEventArgs args = mouseMoveEventArgs;

				args.Handled = false;
				args.Cancel = false;
				args.StartPosition = startPosition;
				args.Position = currentPosition;

				RaiseMouseEvent<MouseMoveEventArgs>(args, (c, evt) =>
				{
					c.OnMouseMove(evt);
				});

				if (args.Cancel)
				{
					ignoreMouseMoves = true;
				}
			}
		}

		private void RaiseScrollEvents()
		{
			HideToolTip();

			ScrollEventArgs ev = scrollEventArgs;

			// Cancel persists between moves: once a handler, or a begin-scroll nobody handled,
			// sets it, scroll events are skipped until OnMouseDown clears it.
			if (ev.Cancel)
			{
				return;
			}

			// Reads the live button state, so ticks after release report the button as up.
			ev.IsMouseDown = System.Windows.Forms.Control.MouseButtons == MouseButtons.Left;
			ev.Handled = false;
			ev.StartPosition = startPosition;
			ev.Position = currentPosition;

			RaiseScrollEvent<ScrollEventArgs>(ev, (c, evt) =>
			{
				c.OnScroll(ev);
			});

			// A handler cancelling mid-scroll ends scroll mode through an end-scroll event.
			if (ev.Cancel)
			{
				RaiseEndScrollEvent();
			}
		}

		private void DetermineAndRaiseBeginScrollEvents()
		{
			// Nothing happens until the pointer is more than DragThreshold from the press point;
			// below that each move simply checks again.
			int delta = GetOriginDeltaDistance();

			if (delta > DragThreshold)
			{
				// Movement past the threshold abandons any pending context menu or long press.
				RemoveContextMenuDelay();

				BeginScrollEventArgs ev = beginScrollEventArgs;

				DetermineScrollDirection(ev);

				ev.Duration = DefaultScrollDuration;
				ev.Handled = false;
				ev.Cancel = false;
				ev.Position = currentPosition;
				ev.StartPosition = startPosition;

				RaiseScrollEvent<BeginScrollEventArgs>(ev, (c, evt) =>
				{
					c.OnBeginScrollData(ev);
				});

				// If no handler takes the scroll, later scroll events are blocked and click
				// counting restarts.
				if (ev.Cancel || !ev.Handled)
				{
					scrollEventArgs.Cancel = true;
					clickCount = 0;
				}

				// Pressed controls get a drag-type release, which raises no click, and the press
				// ends.
				if (!ev.Cancel && !isDraggingOrScrolling)
				{
					RaiseMouseUpEvent(false);
					isVirtualMouseDown = false;
				}
				// Scroll mode starts only when a handler both handled and did not cancel.
				isDraggingOrScrolling = !ev.Cancel && ev.Handled;
				ev.Cancel = false; // Propagate ends here!
			}
		}

		/// <summary>
		/// Direction comes from the dominant axis of total movement, with ties going vertical; e.g.
		/// (-30, 20) gives Left and (10, 10) gives Down.
		/// </summary>
		private void DetermineScrollDirection(BeginScrollEventArgs ev)
		{
			int dx = currentPosition.X - startPosition.X;
			int dy = currentPosition.Y - startPosition.Y;

			int absX = Math.Abs(dx);
			int absY = Math.Abs(dy);

			if (absX > absY)
			{
				ev.ScrollDirection = dx > 0 ? ScrollDirection.Right : ScrollDirection.Left;
			}
			else
			{
				ev.ScrollDirection = dy > 0 ? ScrollDirection.Down : ScrollDirection.Up;
			}
		}

		private void DetermineScrollOrBeginScrollEvents()
		{
			// In scroll mode moves become scroll events; otherwise each move checks the drag
			// threshold.
			if (isDraggingOrScrolling)
			{
				RaiseScrollEvents();
			}
			else
			{
				DetermineAndRaiseBeginScrollEvents();
			}
		}

		private void RaiseEndScrollEvent()
		{
			// Clears scroll mode after the handlers run, so further calls raise nothing until
			// scrolling starts again.
			if (isDraggingOrScrolling)
			{
				EndScrollEventArgs ev = endScrollEventArgs;
				ev.Handled = false;

				RaiseScrollEvent<EndScrollEventArgs>(ev, (c, evt) =>
				{
					c.OnEndScrollData(ev);
				});
				isDraggingOrScrolling = false;
			}
		}


		/// <summary>
		/// Movement since the previous update; on release moveDeltaPos is not shifted, so this
		/// spans the last move plus the release.
		/// </summary>
		private Point GetLastDeltaMove()
		{
			return new Point(currentPosition.X - moveDeltaPos.X, currentPosition.Y - moveDeltaPos.Y);
		}


		private Point GetOriginDelta()
		{
			return new Point(currentPosition.X - startPosition.X, currentPosition.Y - startPosition.Y);
		}

		private int GetOriginDeltaDistance()
		{
			Point delta = GetOriginDelta();
			// Euclidean length truncated to int; e.g. (3, 4) gives 5.
			return (int)Math.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
		}

		private int GetLastDeltaDistance()
		{
			Point delta = GetLastDeltaMove();
			return (int)Math.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
		}

		private void UpdateStatistics(MouseEventArgs e, bool mouseDown)
		{
			int tick = Environment.TickCount;
			// Math.Max keeps the interval positive when two updates fall in the same tick.
			lastDuration = Math.Max(tick - lastMoveTick, 1);
			lastMoveTick = tick;
			if (mouseDown)
			{
				moveDeltaPos.X = currentPosition.X;
				moveDeltaPos.Y = currentPosition.Y;
			}

			// Positions pass through Control.UnscaleX and UnscaleY, so every threshold compares
			// unscaled units.
			int x = Control.UnscaleX(e.X);
			int y = Control.UnscaleY(e.Y);
			currentPosition.X = x;
			currentPosition.Y = y;

			int dx = startPosition.X - x;
			int dy = startPosition.Y - y;

			// Adds the distance from the press point, not the step; e.g. updates 10 and then 20
			// units away add up to 30.
			distance += (int)Math.Sqrt(dx * dx + dy * dy);
		}

		private bool ScrollDetected(MouseEventArgs e, out int dx, out int dy, out double speed)
		{
			Point delta = GetLastDeltaMove();
			dx = delta.X;
			dy = delta.Y;
			int duration = lastDuration;
			// E.g. a last step of (30, 40) over 100 ms gives 50 / 100 = 0.5, which counts as a
			// fling when the interval is under 400 ms.
			speed = Math.Sqrt(dx * dx + dy * dy) / duration;

			return speed > ScrollDetectionSpeedThreshold && duration < ScrollDetectionDurationThreshold;
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			// clear all pending actions no matter what!
			isMouseDown = false;
			// Pending context menu and click timer are cleared first so neither fires after the
			// release.
			RemoveContextMenuDelay();
			StopSingleClickTimer();

			UpdateStatistics(e, false);

			// Captures whether the press is still live, so controls get a release only if
			// scrolling or a context menu has not already ended it.
			bool releaseMouse = isVirtualMouseDown;
			isVirtualMouseDown = false;
			mouseClickEventArgs.Handled = false;

			if (isDraggingOrScrolling)
			{
				int dx;
				int dy;
				double speed;

				// A fast release keeps scroll mode on and hands the motion to auto scroll; a slow
				// one ends scrolling with an end-scroll event.
				if (ScrollDetected(e, out dx, out dy, out speed))
				{
					if(releaseMouse) RaiseMouseUpEvent(false);
					StartAutoScroll(dx, dy, speed);
				}
				else
				{
					if(releaseMouse) RaiseMouseUpEvent(false);
					StopAutoScroll();
					releaseMouse = false;
				}
			}
			else
			{
				// Outside scroll mode any leftover auto scroll is stopped and the release is a
				// click candidate.
				StopAutoScroll();
				isDraggingOrScrolling = false;
				if(releaseMouse) RaiseMouseUpEvent(true);
			}
		}

		private void RaiseMouseUpEvent(bool raiseMouseClickEvents)
		{
			// Duration from press to release in milliseconds.
			int duration = Environment.TickCount - mouseDownTime;

			MouseUpEventArgs ev = mouseUpEventArgs;
			ev.Reason = raiseMouseClickEvents? MouseUpReason.MouseUpAsClick : MouseUpReason.MouseUpAsDrag;
			ev.AllowDoubleClick = true;
			ev.Handled = false;
			ev.Distance = distance;
			ev.DownPosition = startPosition;
			ev.UpPosition = currentPosition;
			ev.Duration = duration;

			RaiseMouseEvent<MouseUpEventArgs>(ev, (c, evt) =>
			{
				c.OnMouseUp(evt);
			});

			// Click counting runs only for click-type releases outside scroll mode.
			if (raiseMouseClickEvents && !isDraggingOrScrolling)
			{
				HandleClickEvents(ev);
			}

			isVirtualMouseDown = false;
		}

		private void HandleClickEvents(MouseUpEventArgs ev)
		{
			// E.g. a 120 ms press makes the count 1 and starts the timer; a second 150 ms press
			// before it fires makes the count 2 and raises a double click. A 300 ms first press
			// resets the count and is raised at once as a single click; one over 950 ms counts as
			// nothing.
			if (ev.Duration > MaxDoubleClickPeriod)
			{
				clickCount = 0;
			}

			if (ev.Duration > ClickExpiredDuration)
			{
				return;
			}

			clickCount++;
			if (!ignoreMouseClick)
			{
				mouseClickEventArgs.Handled = false;
				mouseClickEventArgs.Position = ev.DownPosition;

				if (clickCount == 1)
				{
					if (ev.Duration >= MaxDoubleClickPeriod || !ev.AllowDoubleClick)
					{
						StopSingleClickTimer();
						clickCount = 0;
						// fire single click here.
						RaiseMouseEvent<MouseUpEventArgs>(ev, (c, evt) =>
						{
							RaiseClickEvent(c, evt, MouseClickType.SingleClick);
						});
					}
					else
					{
						StartSingleClickTimer();
					}
				}

				else if (clickCount == 2)
				{
					StopSingleClickTimer();
					clickCount = 0;
					// Double click detected!
					RaiseMouseEvent<MouseUpEventArgs>(ev, (c, evt) =>
					{
						// The second press is at most MaxDoubleClickPeriod here because longer
						// ones reset the count above, so DelayedDoubleClick arises only when it
						// lasts exactly that long.
						RaiseClickEvent(c, evt, ev.Duration < MaxDoubleClickPeriod ? MouseClickType.DoubleClick : MouseClickType.DelayedDoubleClick);
					});
				}
				else
				{
					// Any higher count restarts the sequence without raising a click.
					clickCount = 0;
					StopSingleClickTimer();
				}
			}
		}

		public void RaiseClickEvent(IMouseEventBehavior c, MouseUpEventArgs e, MouseClickType type)
		{
			// ScreenBounds is set per control by RaiseMouseEvent, so a control gets the click only
			// if the release lies inside it.
			if (e.ScreenBounds.Contains(e.UpPosition))
			{
				MouseClickEventArgs ev = mouseClickEventArgs;
				ev.MouseClickType = type;
				c.OnMouseClick(ev);
			}
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			ViewArea.Current.HideInputPanel();

			isMouseDown = true;
			StopSingleClickTimer();

			// A press during scrolling only stops the scroll and is not delivered to controls as a
			// press.
			isVirtualMouseDown = !isDraggingOrScrolling;
			StopAutoScroll();
			isDraggingOrScrolling = false;

			int x = Control.UnscaleX(e.X);
			int y = Control.UnscaleY(e.Y);

			distance = 0;
			scrollEventArgs.Cancel = false;
			ignoreMouseMoves = false;
			startPosition.X = x;
			startPosition.Y = y;
			mouseDownTime = Environment.TickCount;

			MouseDownEventArgs ev = mouseDownEventArgs;
			ev.Position = startPosition;
			ev.Handled = false;

			// Must run before the raise because it rebuilds mouseParentStack, which
			// RaiseMouseEvent walks, and it may move input focus.
			DetermineTargetControl(x, y);

			if (isVirtualMouseDown)
			{
				Control hit = RaiseMouseEvent<MouseDownEventArgs>(ev, (c, evt) =>
				{
					c.OnMouseDown(evt);
				});

				HandleContextMenu(hit);
			}
		}

		private void HandleContextMenu(Control mouseControl)
		{
			// check if context menu if handled the mouse down event
			if (!isVirtualMouseDown)
			{
				return;
			}

			// Walks innermost outward and arms the delay for the first control that has a context
			// menu or wants long-press notices.
			for (int i = mouseParentStack.Count - 1; i >= 0; i--)
			{
				Control c = mouseParentStack[i];
				IContextMenuBehavior cxt = c as IContextMenuBehavior;
				if (cxt != null && cxt.ContextMenu != null)
				{
					ContextMenuControl = c;

					contextMenuStartTime = Environment.TickCount;
					Screen.SetContextMenuDelay(true, startPosition);
					// Removing before adding keeps a single Tick subscription if the delay is
					// already armed.
					Screen.Tick -= OnDelayContextMenu;
					Screen.Tick += OnDelayContextMenu;
					break;
				}

				IExMouseEventBehavior ex = c as IExMouseEventBehavior;
				if (ex != null && ex.NotifyLongMouseDown)
				{
					ContextMenuControl = c;
					contextMenuStartTime = Environment.TickCount;
					Screen.SetContextMenuDelay(true, startPosition);
					Screen.Tick -= OnDelayContextMenu;
					Screen.Tick += OnDelayContextMenu;
					break;
				}
			}
		}

		private void OnDelayContextMenu(object sender, TimeEventArgs e)
		{
			// Runs on every view tick while armed; movement past the drag threshold or a release
			// disarms it first.
			int delta = e.Tick - contextMenuStartTime;
			if (delta >= ContextMenuDelay)
			{
				// Captured before RemoveContextMenuDelay clears ContextMenuControl.
				Control control = ContextMenuControl;
				RemoveContextMenuDelay();
				// Ends the press with a drag-type release so no click follows the menu.
				RaiseMouseUpEvent(false);

				isVirtualMouseDown = false;
				MouseFocusControl = null;

				IContextMenuBehavior context = control as IContextMenuBehavior;
				if (context != null && context.ContextMenu != null)
				{
					context.ContextMenu.Show(control);
				}

				// A control implementing both interfaces gets both the menu and the long-press
				// notice.
				IExMouseEventBehavior ex = control as IExMouseEventBehavior;

				if (ex != null && ex.NotifyLongMouseDown)
				{
					ex.OnLongMouseDown(control);
				}
			}
		}

		private void RemoveContextMenuDelay()
		{
			Screen.SetContextMenuDelay(false, Point.Empty);
			Screen.Tick -= OnDelayContextMenu;
			ContextMenuControl = null;
		}

		private void DetermineTargetControl(int x, int y)
		{
			mouseParentStack.Clear();
			controlSize.Clear();

			Control mouseFocusControl = null;
			IList<Control> controls = Controls;
			// A new list on each press, because it may become focusParentStack and must not be
			// shared with a later hit test.
			List<Control> focusedControls = new List<Control>();

			if (controls != null)
			{
				mouseFocusControl = HitTestControlLoop(x, y, null, controls, 0, 0, focusedControls);
			}

			// The innermost hit control, the last entry of the stack, becomes mouse focus.
			mouseFocusControl = mouseParentStack.Count > 0 ? mouseParentStack[mouseParentStack.Count - 1] : null;
			MouseFocusControl = mouseFocusControl;
			// Input focus moves to the innermost hit mouse control only if some hit input control
			// can take focus; otherwise the previous focus and its stack remain.
			foreach (Control c in focusedControls)
			{
				if (c is IInputEventBehavior && ((IInputEventBehavior)c).CanFocus)
				{
					InputFocusControl = mouseFocusControl;
					focusParentStack = focusedControls;
					break;
				}
			}
		}

		private Control HitTestControlLoop(int x, int y, Control mouseFocusControl, IList<Control> controls, int xOffset, int yOffset, List<Control> focusedControls)
		{
			IList<Control> childControls = controls;
			controls = null; // Make sure the previous controls are forgotten
			// Siblings are scanned last to first, so later entries in the list lie on top. E.g. a
			// parent at (10, 20) with a child at (5, 5) gives child bounds starting at (15, 25).
			for (int i = childControls.Count - 1; i >= 0; i--)
			{
				Control control = childControls[i];
				if (control.Visible)
				{
					Rectangle bounds = new Rectangle(xOffset + control.X, yOffset + control.Y, control.Width, control.Height);

					if (bounds.Contains(x, y))
					{
						if (control is IMouseEventBehavior)
						{
							mouseFocusControl = control;
							mouseParentStack.Add(control);
							controlSize.Add(bounds);
						}

						if (control is IInputEventBehavior)
						{
							focusedControls.Add(control);
						}

						if (control.SubControls != null)
						{
							Margin margin = control.Clipping;
							Rectangle subBounds = new Rectangle(xOffset + control.X + margin.LeftZero, yOffset + control.Y + margin.TopZero, control.Width - margin.Width, control.Height - margin.Height);

							// Children are searched only when the point falls inside the parent's
							// area inset by its clipping margin.
							if (subBounds.Contains(x, y))
							{
								HitTestControlLoop(x, y, mouseFocusControl, control.SubControls, bounds.X, bounds.Y, focusedControls);
							}
						}

						// DisableHitTest lets the scan go on to siblings below this one.
						if ((control.Flags & ControlFlags.DisableHitTest) == 0)
						{
							break;
						}
					}
				}
			}
			return mouseFocusControl;
		}

		// Returns touched control!
		private Control RaiseMouseEvent<T>(T e, RaiseMouseEventFunc<T> func) where T : Renderer.Controls.MouseEventArgs
		{
			Control touchedControl = null;
			e.Cancel = false;
			// Iterates a snapshot, so changes to the stack during dispatch do not affect this
			// loop.
			Control[] stack = mouseParentStack.ToArray();
			for (int i = stack.Length - 1; i >= 0; i--)
			{
				Control c = stack[i];
				if (c.Visible)
				{
					// Index i matches controlSize because both lists are filled together during
					// hit testing.
					e.ScreenBounds = GetControlsScreenBounds(i);
					if (c is IMouseEventBehavior)
					{
						func((IMouseEventBehavior)c, e);
					}

					// Handled is not reset between controls, so outer ones still receive an
					// already handled event; the first control to set it is returned.
					if (e.Handled && touchedControl == null)
					{
						touchedControl = c;
					}

					if (e.Cancel)
					{
						break;
					}
				}
			}

			return touchedControl;
		}

		private void RaiseScrollEvent<T>(T e, RaiseScrollEventFunc<T> func) where T : HandledEventArgs
		{
			// Walks the live stack innermost outward over visible and enabled controls; only
			// scroll-behavior controls are called, and Cancel stops the walk.
			for (int i = mouseParentStack.Count - 1; i >= 0; i--)
			{
				Control c = mouseParentStack[i];
				if (c.VisibleAndEnabled)
				{
					IScrollEventBehavior cs = c as IScrollEventBehavior;
					ScrollEventArgs se = e as ScrollEventArgs;
					if (se != null)
					{
						se.ScreenBounds = GetControlsScreenBounds(i);
					}

					if (cs != null)
					{
						func(cs, e);
						if (e.Cancel)
						{
							break;
						}
					}
				}
			}
		}

		private Rectangle GetControlsScreenBounds(int index)
		{
			if (index >= 0 && index < controlSize.Count)
			{
				return controlSize[index];
			}
			// Rectangle.Empty contains no point, so RaiseClickEvent raises no click for an
			// out-of-range index.
			return Rectangle.Empty;
		}

		private void StopAutoScroll()
		{
			// Removing a handler that is not subscribed has no effect, so this is harmless when no
			// auto scroll runs.
			ViewArea.Current.Tick -= OnScroll;

			if (isDraggingOrScrolling)
			{
				RaiseEndScrollEvent();
			}
		}

		private void StartAutoScroll(int scrollDx, int scrollDy, double speed)
		{
			// lastDuration is in milliseconds and time between event.
			float duration = lastDuration;
			// Velocity is the last step divided by its interval, doubled; e.g. dx 30 over 100 ms
			// is passed as 0.6.
			scrollData.Reset(currentPosition.X, currentPosition.Y, scrollDx / duration * 2f, scrollDy / duration * 2f);
			ViewArea.Current.Tick += OnScroll;
		}

		protected virtual void OnScroll(object sender, EventArgs e)
		{
			if (isDraggingOrScrolling)
			{
				// Auto scroll ends when Step returns false or when scroll mode was turned off,
				// e.g. by a handler cancelling.
				if (!scrollData.Step())
				{
					StopAutoScroll();
					return;
				}

				currentPosition.Y = scrollData.Y;
				currentPosition.X = scrollData.X;
				scrollEventArgs.IsMouseDown = false;

				// Tick positions go through the same scroll path as real pointer moves.
				DetermineScrollOrBeginScrollEvents();
			}
			else
			{
				StopAutoScroll();
			}
		}

		#region Keyboard

		IInputEventBehavior GetInputControl()
		{
			return InputFocusControl as IInputEventBehavior;
		}

		public void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			RaiseInputEvent<KeyPressEventArgs>(e, (c) => c.OnKeyPress(e));
		}

		public void OnKeyUp(object sender, KeyEventArgs e)
		{
			RaiseInputEvent<KeyEventArgs>(e, (c) => c.OnKeyUp(e));
		}

		public void OnKeyDown(object sender, KeyEventArgs e)
		{
			// A key press stops any running auto scroll before dispatch.
			StopAutoScroll();
			RaiseInputEvent<KeyEventArgs>(e, (c) => c.OnKeyDown(e));
		}

		public void KeyPress(char key)
		{
			// Lets callers feed characters as if typed on the host.
			OnKeyPress(this, new KeyPressEventArgs(key));
		}

		void RaiseInputEvent<T>(T e, RaiseInputEventFunc func) where T : EventArgs
		{
			// Every input control in the focus stack gets the event, innermost first; no Handled
			// check stops it, and a snapshot is iterated.
			Control[] stack = focusParentStack.ToArray();
			for (int i = stack.Length - 1; i >= 0; i--)
			{
				Control c = stack[i];
				var ec = c as IInputEventBehavior;
				if (ec != null)
				{
					func(ec);
				}
			}
		}

		public bool Focus(Control control)
		{
			// Null clears focus; an already focused control returns true without rebuilding the
			// stack.
			if (control == null)
			{
				focusParentStack.Clear();
				InputFocusControl = null;
			}
			else if (InputFocusControl != control)
			{
				// find new focus stack
				List<Control> focusedControls = new List<Control>();
				bool found = Focus(Controls, control, focusedControls);

				// Focus and stack change only when a visible, enabled path to the control exists;
				// mouse focus is cleared so later hits start fresh.
				if (found)
				{
					MouseFocusControl = null;
					InputFocusControl = control;
					focusParentStack = focusedControls;
				}

				return found;
			}
			return true;
		}

		#endregion

		public void HideToolTip()
		{
			// Hides the tracked control's tool tip and detaches the visibility handlers added in
			// CheckShowToolTip.
			if (toolTipControl != null)
			{
				((IToolTip)toolTipControl).ToolTip.Visible = false;
				toolTipControl.VisibleChanged -= ToolTipVisibleOrEnabled;
				toolTipControl.EnabledChanged -= ToolTipVisibleOrEnabled;
				toolTipControl = null;
			}
		}

		protected virtual void OnInputFocusChanged(Control oldValue, Control newValue)
		{
			// Runs before InputFocusControl changes, so InputFocusChanged handlers still read the
			// old control.
			HideToolTip();
			if (InputFocusChanged != null)
			{
				InputFocusChanged(this, EventArgs.Empty);
			}
			CheckShowToolTip(newValue);
		}

		/// <summary>
		/// To avoid cluttering the screen a control with focused must be enabled and visible to render a tool tip.
		/// While control is invisible and/or disabled tool tip will exist its state will not change!
		/// </summary>
		/// <param name="newValue"></param>
		private void CheckShowToolTip(Control newValue)
		{
			// The control is tracked even when its tool tip is not shown, so HideToolTip still
			// clears it later.
			IToolTip tool = newValue as IToolTip;
			if (tool != null && tool.ToolTip != null)
			{
				toolTipControl = newValue;
				if (newValue.VisibleAndEnabled && tool.ToolTip.Enabled)
				{
					newValue.VisibleChanged += new EventHandler(ToolTipVisibleOrEnabled);
					newValue.EnabledChanged += new EventHandler(ToolTipVisibleOrEnabled);
					tool.ToolTip.Show(newValue);
				}
			}
		}

		private void ToolTipVisibleOrEnabled(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			IToolTip tool = (IToolTip)sender;
			// The sender is the tracked control, which implements IToolTip; its tool tip follows
			// both flags.
			tool.ToolTip.Visible = c.Enabled && c.Visible;
		}

		protected virtual void OnMouseFocusChanged()
		{
			if (MouseFocusChanged != null)
			{
				MouseFocusChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler InputFocusChanged;
		public event EventHandler MouseFocusChanged;

		/// <summary>
		/// Focus a control via recursive function. Stores in a Control stack the lineage to the root parent.
		/// There is a loss of performance, as this function is recursive, but the worth is in fast touch 
		/// handling since we always have the input control in the stack.
		/// </summary>
		/// <returns>True if control was found, false otherwise</returns>
		private bool Focus(IList<Control> controls, Control controlToFocus, IList<Control> controlStack)
		{
			// Depth-first in list order, only through visible and enabled controls; ancestors are
			// inserted at the front while unwinding, so root A, child B and target C give [A, B,
			// C].
			foreach (Control c in controls)
			{
				if (c.VisibleAndEnabled)
				{
					if (c == controlToFocus)
					{
						controlStack.Add(c);
						return true;
					}
					else
					{
						if (c.SubControls != null && Focus(c.SubControls, controlToFocus, controlStack))
						{
							controlStack.Insert(0, c);
							return true;
						}
					}
				}
			}
			return false;
		}

		internal bool HasFocus(Control control)
		{
			// True when the control was among the mouse-behavior controls hit by the last press.
			foreach (Control c in mouseParentStack)
			{
				if (c == control)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Callbacks that let one dispatch loop call different handler methods.
		/// </summary>
		delegate void RaiseMouseEventFunc<T>(IMouseEventBehavior c, T e) where T : Renderer.Controls.MouseEventArgs;
		delegate void RaiseInputEventFunc(IInputEventBehavior c);
		delegate void RaiseScrollEventFunc<T>(IScrollEventBehavior c, T e) where T : EventArgs;
	}
}

/*
 * Event argument types for pointer input. Each type carries a Handled and Cancel pair.
 * MouseEventArgs adds screen bounds for converting points to client coordinates, and the derived
 * types add positions for down, up, move, scroll and click events. Most setters are internal, so
 * only this assembly fills the values in. Handled, Cancel, AllowDoubleClick and
 * BeginScrollEventArgs.Duration stay writable by handlers.
 */
using System;
using System.Drawing;
using Renderer.Controls;
using Renderer.Core;

namespace Renderer.Controls
{
    public class HandledEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public bool Cancel { get; set; }
    }

    public class MouseEventArgs : HandledEventArgs
    {
        public Rectangle ScreenBounds { get; internal set; }

        /// <summary>
        /// Subtracts the bounds' top-left corner, e.g. screen point (120, 80) with bounds at (100,
        /// 50) gives (20, 30).
        /// </summary>
        public Point ScreenToClient(Point point)
        {
            return new Point(point.X - ScreenBounds.Left, point.Y - ScreenBounds.Top);
        }
    }

    public class MouseDownEventArgs : MouseEventArgs
    {
        internal MouseDownEventArgs() { }

        public MouseDownEventArgs(Point position)
        {
            Position = position;
        }

        public Point Position { get; internal set; }
    }

    public class MouseUpEventArgs : MouseEventArgs
    {
        internal MouseUpEventArgs() { }
        public MouseUpEventArgs(Point downPos, Point upPos, int duration, int distance)
        {
            DownPosition = downPos;
            UpPosition = upPos;
            Duration = duration;
            Distance = distance;
        }

        public MouseUpReason Reason { get; internal set; }
        public Point DownPosition { get; internal set; }
        public Point UpPosition { get; internal set; }
        public int Duration { get; internal set; }
        public int Distance { get; internal set; }
        public bool AllowDoubleClick { get; set; }
    }

    public class MouseMoveEventArgs : MouseEventArgs
    {
        public Point StartPosition { get; internal set; }
        public Point Position { get; internal set; }

        /// <summary>
        /// Offset from StartPosition to Position, e.g. start (10, 40) and position (25, 30) give
        /// (15, -10). Dx and Dy return the same two values, and Ax, Ay and GetAbsDeltaPos return
        /// their magnitudes.
        /// </summary>
        public Point GetDeltaPos()
        {
            return new Point(Position.X - StartPosition.X, Position.Y - StartPosition.Y);
        }

        public Point GetAbsDeltaPos()
        {
            return new Point(Math.Abs(Position.X - StartPosition.X), Math.Abs(Position.Y - StartPosition.Y));
        }

        public int Dx
        {
            get
            {
                return Position.X - StartPosition.X;
            }
        }

        public int Dy
        {
            get
            {
                return Position.Y - StartPosition.Y;
            }
        }

        public int Ax
        {
            get
            {
                return Math.Abs(Dx);
            }
        }

        public int Ay
        {
            get
            {
                return Math.Abs(Dy);
            }
        }
    }

    public class ScrollEventArgs : MouseMoveEventArgs
    {
        public bool IsMouseDown { get; internal set; }
    }

    public class BeginScrollEventArgs : MouseMoveEventArgs
    {
        public int Duration { get; set; }
        public ScrollDirection ScrollDirection { get; internal set; }
    }

    public class EndScrollEventArgs : HandledEventArgs
    {
    }

    public class MouseClickEventArgs : HandledEventArgs
    {
        public Point Position { get; internal set; }
        public MouseClickType MouseClickType { get; internal set; }
    }
}

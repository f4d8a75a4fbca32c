using System;
using System.Windows.Forms;

namespace Renderer.Core
{
    /// <summary>
    /// The clock of a <see cref="ViewArea"/>: raises <see cref="Tick"/> on the UI thread
    /// and renders the invalidated frame after each tick.
    /// </summary>
    public class TimeEventServer : IDisposable
    {
        /// <summary>
        /// Milliseconds between ticks, about 50 per second at most; also the starting estimate of
        /// TicksPerFrame.
        /// </summary>
        private const int Interval = 20;
        private readonly ViewArea viewArea;
        private Timer timer;
        private int lastTick;

        public TimeEventServer(ViewArea viewArea)
        {
            this.viewArea = viewArea;
            this.TicksPerFrame = Interval;
            this.timer = new Timer();
            this.timer.Interval = Interval;
            this.timer.Tick += OnTimerTick;
            this.viewArea.Window.Paint += OnWindowPaint;
        }

        /// <summary>
        /// Raised on every tick of the clock.
        /// </summary>
        public event EventHandler<TimeEventArgs> Tick;

        /// <summary>
        /// Gets or sets whether the clock runs.
        /// </summary>
        public bool Enabled
        {
            get { return this.timer != null && this.timer.Enabled; }
            set
            {
                if (this.timer != null)
                    this.timer.Enabled = value;
            }
        }

        /// <summary>
        /// Gets the measured milliseconds between two frames.
        /// </summary>
        public float TicksPerFrame { get; private set; }

        /// <summary>
        /// Raises a tick now (used while the caller keeps the UI thread busy).
        /// </summary>
        public void Progress()
        {
            RaiseTick();
        }

        /// <summary>
        /// A second call finds the timer null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Enabled = false;
                this.timer.Tick -= OnTimerTick;
                this.timer.Dispose();
                this.viewArea.Window.Paint -= OnWindowPaint;
            }
            this.timer = null;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The tick is raised before rendering, so changes made by handlers show in the same
            // frame.
            RaiseTick();
            this.viewArea.Render();
        }

        /// <summary>
        /// The window painted over the frame (shown, uncovered): the next tick renders it again.
        /// </summary>
        private void OnWindowPaint(object sender, PaintEventArgs e)
        {
            this.viewArea.Invalidate();
        }

        private void RaiseTick()
        {
            int tick = Environment.TickCount;
            // A lastTick of 0 means no earlier tick. The moving average weighs the newest interval
            // by 1/8, e.g. an average of 20 and a gap of 60 give (140 + 60) / 8 = 25.
            if (this.lastTick != 0)
                this.TicksPerFrame = (this.TicksPerFrame * 7 + (tick - this.lastTick)) / 8;
            this.lastTick = tick;

            EventHandler<TimeEventArgs> handler = this.Tick;
            if (handler != null)
                handler(this, new TimeEventArgs(tick));
        }
    }
}

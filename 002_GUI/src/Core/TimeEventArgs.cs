using System;

namespace Renderer.Core
{
    /// <summary>
    /// Arguments of the <see cref="TimeEventServer.Tick"/> event.
    /// </summary>
    public class TimeEventArgs : EventArgs
    {
        /// <summary>
        /// tick is a raw Environment.TickCount value, so it wraps and can be negative.
        /// </summary>
        public TimeEventArgs(int tick)
        {
            this.Tick = tick;
        }

        /// <summary>
        /// Gets the time of the tick in milliseconds (<see cref="Environment.TickCount"/>).
        /// </summary>
        public int Tick { get; private set; }
    }
}

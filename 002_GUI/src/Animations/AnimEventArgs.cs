/*
 * Runs a timed integer animation from BeginValue to EndValue, and is also the event argument
 * passed to its own Progress and Complete handlers. Timing comes from ViewArea.Current.Tick. Each
 * tick measures elapsed time from the first tick seen, subtracts StartDelay and hands the result
 * to OnProgress. OnProgress maps it onto an ease-out curve and raises Progress. At Duration it
 * detaches from the timer and raises Complete. Invoke drives that same timer and rendering in a
 * blocking loop, while InvokeAsync only subscribes and lets the rendering thread's ticks advance
 * it.
 */
using System;
using System.Threading;
using Renderer.Core;
using Renderer.Visuals;

namespace Renderer.Animations
{
    public class AnimEventArgs:EventArgs
    {
        /// <summary>
        /// Duration raised to the acceleration power, cached as the easing curve's denominator; it
        /// is set in the constructor and refreshed by the Acceleration setter.
        /// </summary>
        float smax;
        /// <summary>
        /// Tick of the first timer event after starting; 0 means not started yet, and OnComplete
        /// resets it so a later run measures from its own first tick.
        /// </summary>
        int startTime;

        public double Acceleration
        {
            get { return acceleration; }
            set
            {
                if (acceleration != value)
                {
                    if (value <= 0)
                        throw new ArgumentOutOfRangeException("Acceleration", "Value must be positive.");

                    acceleration = value;
                    // Refreshed because it depends on the exponent; a stale value would make the
                    // curve miss BeginValue at time zero.
                    smax = CalculateS(Duration);
                }
            }
        }


        /// <summary>
        /// Field initializers run before the constructor body, so the constructor's CalculateS call
        /// already uses this exponent.
        /// </summary>
        double acceleration = 3.8f;

        /// <summary>
        /// Elapsed time since animation started.
        /// </summary>
        public int Elapsed
        {
            get;
            private set;
        }
        public int StartDelay
        {
            get;
            private set;
        }
        public int Duration
        {
            get;
            private set;
        }
        public int BeginValue
        {
            get;
            private set;
        }
        public int EndValue
        {
            get;
            private set;
        }
        public int Value
        {
            get;
            private set;
        }

        public bool IsCompleted
        {
            get;
            private set;
        }

        public bool IsRunning
        {
            get;
            private set;
        }

        internal AnimEventArgs(int duration, int beginValue, int endValue,int startDelay)
        {
            Duration = duration;
            BeginValue = beginValue;
            EndValue = endValue;
            StartDelay = startDelay;

            // For smaller precalculation.
            smax = CalculateS(duration);
        }

        /// <summary>
        /// Invokes animation asynchronously.
        /// </summary>
        /// <remarks>
        /// Animation starts whenever called from the rendering thread, rather than the moment of the method call.
        /// </remarks>
        public void InvokeAsync()
        {
            IsRunning = true;
            ViewArea.Current.Tick += OnTimerTick;
        }

        /// <summary>
        /// Invokes animation synchrounously.
        /// </summary>
        /// <remarks>
        /// Animation starts and ends at the moment of method call.
        /// </remarks>
        public void Invoke()
        {
            // Cleared so a previously completed instance loops again instead of returning at once.
            IsCompleted = false;
            IsRunning = true;
            ViewArea.Current.Tick += OnTimerTick;

            ViewArea viewArea = ViewArea.Current;

            // Each pass advances the shared timer, which raises Tick and so OnTimerTick, then
            // renders and sleeps 2 ms; it ends when OnProgress reaches Duration or Abort clears
            // IsRunning.
            while (!IsCompleted)
            {
                viewArea.ProgressTimer();

                if (!IsRunning) // Aborted, we're cancelled.
                    return;
                
                viewArea.Render();

                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Abort animation and gracefully stop it.
        /// </summary>
        public void Abort()
        {
            ViewArea.Current.Tick -= OnTimerTick;
            // Only a running animation raises Complete, so aborting an idle one stays silent.
            if (IsRunning)
                OnComplete();

            IsRunning = false;
        }

        /// <summary>
        /// Stop animation immediately at its final value.
        /// </summary>
        public void Finish()
        {
            ViewArea.Current.Tick -= OnTimerTick;
            // Jumps straight to the end, which sets Value to EndValue and raises Progress and then
            // Complete.
            OnProgress(Duration);

            IsRunning = false;
        }

        void OnTimerTick(object sender, TimeEventArgs e)
        {
            Tick(e.Tick);
        }

        void Tick(int tick)
        {
            if (!IsRunning)
                return;

            if (startTime == 0)
            {
                startTime = tick;
                IsRunning = true;
            }

            int elapsed = tick - startTime;
            Elapsed = elapsed;
            // Until the delay has passed nothing is reported, so Value keeps its previous value.
            if (elapsed >= StartDelay)
            {
                OnProgress(elapsed - StartDelay);
            }
        }

        public event EventHandler<AnimEventArgs> Progress;

        protected virtual void OnProgress(int time)
        {
            try
            {
                // Clamped because ticks rarely land exactly on Duration; without this the last
                // frame could overshoot and Complete would never fire.
                if (time > Duration)
                    time = Duration;

                Value = GetValueFromDuration(time);
                IsCompleted = time == Duration;
                if (IsCompleted)
                    ViewArea.Current.Tick -= OnTimerTick;

                if (Progress != null)
                    Progress(this, this);

                if (time == Duration)
                    OnComplete();
                
            }
            catch (Exception)
            {
                // A throwing handler still detaches the animation from the timer and resets its
                // state before the exception propagates.
                OnComplete();
                throw;
            }

        }

        public event EventHandler<AnimEventArgs> Complete;

        protected virtual void OnComplete()
        {
            ViewArea.Current.Tick -= OnTimerTick;
            this.startTime = 0;
            IsRunning = false;

            if (Complete != null)
                Complete(this, this);
        }

        int GetValueFromDuration(int t)
        {
            float s = CalculateS(Duration - t);
            // Ease-out: the remaining fraction (Duration - t)^a / Duration^a shrinks fast near the
            // end. With Duration 350, 0 to 255 and exponent 3.8, t = 175 gives 0.5^3.8 ≈ 0.072, so
            // Value = (int)(255 - 18.3) = 236. t = 0 gives BeginValue and t = Duration gives
            // EndValue.
            return (int)(EndValue - s / smax * (EndValue- BeginValue));
        }

        float CalculateS(int t)
        {
            return (float)Math.Pow(t, acceleration); 
        }
    }
}

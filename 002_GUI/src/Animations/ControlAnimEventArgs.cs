using System.Collections.Generic;
using Renderer.Controls;

namespace Renderer.Animations
{
    /// <summary>
    /// Animation of a transition that moves, fades or zooms a set of controls.
    /// </summary>
    public class ControlAnimEventArgs : AnimEventArgs
    {
        internal ControlAnimEventArgs(int duration, int beginValue, int endValue, int startDelay, IEnumerable<Control> controls, TransitionMode mode)
            : base(duration, beginValue, endValue, startDelay)
        {
            // Controls is enumerated again for attaching, for every frame and for detaching, so it
            // must yield the same controls each time.
            Controls = controls;
            Mode = mode;
        }

        /// <summary>
        /// Controls the transition animates.
        /// </summary>
        public IEnumerable<Control> Controls
        {
            get;
            private set;
        }

        /// <summary>
        /// Transition mode.
        /// </summary>
        public TransitionMode Mode
        {
            get;
            private set;
        }

        /// <summary>
        /// Transformations attached to the controls while the transition runs.
        /// </summary>
        public IEnumerable<Transformation> Transformations
        {
            get;
            set;
        }
    }
}

using System;

namespace Renderer.Controls
{
    /// <summary>
    /// Lists the behaviours of a control.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BehaviorsAttribute : Attribute
    {
        /// <summary>
        /// The array is stored as passed. Called with no types it is empty, not null.
        /// </summary>
        public BehaviorsAttribute(params Type[] behaviors)
        {
            this.Behaviors = behaviors;
        }

        public Type[] Behaviors { get; private set; }
    }

    /// <summary>
    /// The control takes mouse input.
    /// </summary>
    public class MouseBehavior
    {
    }

    /// <summary>
    /// The control takes the focus while the mouse is on it.
    /// </summary>
    public class MouseHoverFocusBehavior
    {
    }

    /// <summary>
    /// The control takes the key focus.
    /// </summary>
    public class KeyFocusBehavior
    {
    }
}

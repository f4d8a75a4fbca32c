using Renderer.Core;
using Renderer.Controls.Base;
using Renderer.Visuals;

namespace Renderer.Controls
{
    /// <summary>
    /// Represents a control that has the same behavior a modal window.
    /// </summary>
    public class ModalBackground : BackgroundDecorator, IMouseEventBehavior
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ModalBackground()
        {
            // Zero margin so the background covers its whole area.
            this.Margin = new Margin(0);
        }

        #region Methods
        /// <summary>
        /// We accept the OnMouseDown. Otherwise it is transfered to
        /// this controls SubControls.
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseDown(MouseDownEventArgs e)
        {
            // Every mouse event is marked handled, including up, click and move, which is what
            // gives this control its modal behavior.
            e.Handled = true;
        }

        /// <summary>
        /// We accept the OnMouseUp. Otherwise it is transfered to
        /// this controls SubControls.
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseUp(MouseUpEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// We accept the OnMouseClick. Otherwise it is transfered to
        /// this controls SubControls.
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseClick(MouseClickEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// We accept the OnMouseMove. Otherwise it is transfered to
        /// this controls SubControls.
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseMove(MouseMoveEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Focus notifications need no action here.
        /// </summary>
        public void OnGotFocus()
        {
        }
        public void OnLostFocus()
        {
        }

        /// <summary>
        /// We cannot loose focus
        /// </summary>
        public bool IsFocused
        {
            // Always reports unfocused, whatever focus notifications were received.
            get { return false; }
        }
        #endregion
    }
}

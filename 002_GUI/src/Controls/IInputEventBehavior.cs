using System.Windows.Forms;

namespace Renderer.Controls
{
    /// <summary>
    /// A control that takes the keyboard input when it has the input focus.
    /// </summary>
    public interface IInputEventBehavior
    {
        /// <summary>
        /// CanFocus tells whether the control can take the input focus at all.
        /// </summary>
        bool CanFocus { get; }
        void OnKeyDown(KeyEventArgs e);
        void OnKeyUp(KeyEventArgs e);
        void OnKeyPress(KeyPressEventArgs e);
    }
}

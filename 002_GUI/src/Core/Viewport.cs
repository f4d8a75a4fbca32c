using Renderer.Animations;
using Renderer.Controls;

namespace Renderer.Core
{
    /// <summary>
    /// The part of the <see cref="ViewArea"/> that menus are shown in.
    /// </summary>
    public class Viewport
    {
        /// <summary>
        /// Shows a menu in the viewport with the specified transition.
        /// </summary>
        public void Add(ContextMenu menu, TransitionMode mode)
        {
            // The viewport keeps no list of menus; showing and hiding are left entirely to the
            // menu itself.
            menu.Show(mode);
        }

        /// <summary>
        /// Takes a menu off the viewport with the specified transition.
        /// </summary>
        public void Remove(ContextMenu menu, TransitionMode mode)
        {
            // Because nothing is tracked here, removing a menu that was never added still calls
            // Hide.
            menu.Hide(mode);
        }
    }
}

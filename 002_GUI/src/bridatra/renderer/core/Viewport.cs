using Renderer.Animations;
using Renderer.Controls.Interfaces;

namespace Renderer.Core
{
    /// <summary>
    /// The part of the <see cref="ViewArea"/> that menus and dialogs are shown in.
    /// </summary>
    public class Viewport
    {
        /// <summary>
        /// Shows a form in the viewport with the specified transition.
        /// </summary>
        public void Add(IForm form, TransitionMode mode)
        {
            form.Show(mode);
        }

        /// <summary>
        /// Takes a form off the viewport with the specified transition.
        /// </summary>
        public void Remove(IForm form, TransitionMode mode)
        {
            form.Hide(mode);
        }
    }
}

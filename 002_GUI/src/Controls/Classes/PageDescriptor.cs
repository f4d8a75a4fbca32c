/*
 * Describes one page: its title, the button that stands for it, the control it shows and its
 * parent page.
 */
using Renderer.Controls.Interfaces;
using Renderer.Controls.Base;

namespace Renderer.Controls.Classes
{
    public class PageDescriptor :IPage
    {
        public ButtonBase Button { get; set; }
        public string Title { get; set; }
        public IPage ParentPage { get; set; }
        public Control Control { get; set; }
    }
}

/*
 * Declares a hook that takes a RenderContext and a Windows Forms control and may rewrite text,
 * value and handled through ref.
 */
namespace ControlHooks
{
    using System.Windows.Forms;

    public interface IControlHandler
    {
        bool HandleControl(RenderContext context, Control control, ref string text, ref string value, object[] args, string name, ref bool handled);
    }
}

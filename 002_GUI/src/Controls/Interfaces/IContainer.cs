namespace Renderer.Controls.Interfaces
{
    /// <summary>
    /// The owner of a menu.
    /// </summary>
    public interface IContainer
    {
    }
}

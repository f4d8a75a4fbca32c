namespace Renderer.Controls.Interfaces
{
    /// <summary>
    /// Marks an item that a list can select.
    /// </summary>
    public interface ISelectable
    {
    }
}

namespace Renderer.Controls.Interfaces
{
    /// <summary>
    /// A menu that can be shown and closed.
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// Implementations decide what showing means; the interface fixes no order between Show and
        /// Close.
        /// </summary>
        void Show();
        void Close();
    }
}

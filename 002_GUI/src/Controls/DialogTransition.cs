namespace Renderer.Controls
{
    /// <summary>
    /// Transition of a non modal dialog.
    /// </summary>
    public enum DialogTransition
    {
        /// <summary>
        /// Underlying values follow declaration order from zero; reordering changes them.
        /// </summary>
        Zoom,
        SwipeUp,
        SwipeToRight
    }
}

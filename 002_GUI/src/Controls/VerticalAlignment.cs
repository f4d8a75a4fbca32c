/*
 * Vertical placement choices, internal to the assembly; Top is zero and the default.
 */
using Renderer.Visuals;
using Renderer.Controls.Base;
using Renderer.Animations;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Classes;

namespace Renderer.Controls
{
    #region Enums
    enum VerticalAlignment
    { Top, Middle, Bottom }
    #endregion
}

#region Using directives


#endregion

namespace Renderer.Controls.Classes
{
	/// <summary>
	/// Defines context menu position.
	/// </summary>
	public enum MenuPosition
	{
		Top,
		Bottom,
		Left,
		Right,
		Custom,

		/// <summary>
		/// Two-part positions follow Custom, so TopLeft is 5; reordering renumbers them.
		/// </summary>
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		RightTop,
		RightBottom,
		LeftTop,
		LeftBottom,
	}
}

namespace Renderer.Controls
{
	/// <summary>
	/// The list of items a <see cref="DropDownButton"/> opens.
	/// </summary>
	public class DropDownMenu : ContextMenu
	{
	}
}

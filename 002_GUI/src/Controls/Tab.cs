/*
 * Plain data for one tab: its text, index, caller tag and caption label.
 */
namespace Renderer.Controls
{
	public class Tab
	{
		public string Text;
		public int Index;
		public object Tag;
		public Label Caption;
	}
}

using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using SharedState;

namespace Reminders
{
	internal static partial class AppState
	{
		/// <summary>Creates the program's one file dialog and one text entry window, which the editors share.</summary>
		public static void CreateDialogs()
		{
			openDialog = new OpenDialog(Skins, "fileitem", "windowcaption", "tabbar", "mainmenutoolbar", Vibrator);
			inputTextWindow = new InputTextWindow((FormBaseSkin)Skins["form"], string.Empty,
				SharedRenderState.Context.GetString("Common.Ok"), SharedRenderState.Context.GetString("Common.Cancel"),
				(TouchInputBoxSkin)Skins["inputbox"]);
		}
	}
}

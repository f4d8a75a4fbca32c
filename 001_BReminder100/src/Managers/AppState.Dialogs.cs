using Renderer.Animations;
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
			// Must run before EditText or SelectImage, which use these fields without a null
			// check.
			openDialog = new OpenDialog(Skins, "fileitem", "windowcaption", "tabbar", "mainmenutoolbar", Vibrator);
			inputTextWindow = new InputTextWindow((FormBaseSkin)Skins["form"], string.Empty,
				SharedRenderState.Context.GetString("Common.Ok"), SharedRenderState.Context.GetString("Common.Cancel"),
				(TouchInputBoxSkin)Skins["inputbox"]);
		}

		/// <summary>Shows the shared text window over the owner to edit a text; done is told when it closes.</summary>
		public static void EditText(Window owner, string caption, string text, InputTextWindow.EditDoneHandler done)
		{
			inputTextWindow.ShowEditor(owner, TransitionMode.Show | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical, caption, text, done);
		}

		/// <summary>Shows the shared file dialog over the owner to pick a picture file (imagePatterns); keeps the last one picked.</summary>
		public static void SelectImage(Window owner, string caption, object target, OpenDialog.SelectingDoneHandler done)
		{
			openDialog.CaptionText = caption;
			openDialog.SelectText = SharedRenderState.Context.GetString("Common.Ok");
			openDialog.CancelText = SharedRenderState.Context.GetString("Common.Cancel");
			// The localized label, a bar, then the patterns joined by commas, as in
			// "<label>|*.png,*.jpg".
			openDialog.Filter = SharedRenderState.Context.GetString("Editor.Images") + "|" + string.Join(",", imagePatterns);
			// done is called for OK and Cancel alike and must check sender.Result. lastPath
			// changes only on OK, so a cancel keeps the previous starting point.
			openDialog.SelectFile(owner, target, delegate(OpenDialog sender, object selected)
			{
				if (sender.Result == Renderer.Controls.Classes.DialogResult.OK)
				{
					lastPath = sender.SelectedItem;
				}
				done(sender, selected);
			}, lastPath);
		}

		/// <summary>Whether the list shows the item, by the settings (AppConfig) of what it shows.</summary>
		public static bool IsListed(CalendarItem item)
		{
			switch (item.Kind)
			{
				case CalendarItem.CalendarItemKind.Birthday:
					// Sequence is compared with the days-ahead limit. With the default 365, an
					// item with Sequence 366 is not listed.
					return Config.ShowBirthdays && item.Sequence <= Config.DaysAhead;
				case CalendarItem.CalendarItemKind.Anniversary:
					return Config.ShowAnniversaries && item.Sequence <= Config.DaysAhead;
				case CalendarItem.CalendarItemKind.Task:
					// Undated tasks ignore TaskDaysAhead and depend only on the two flags.
					if (EventRepository.IsNoDate(item.SortDate))
					{
						return Config.ShowTasks && Config.ShowUndatedTasks;
					}
					return Config.ShowTasks && item.Sequence <= Config.TaskDaysAhead;
				// Every other kind, including special and free-standing events, uses ShowEvents
				// and DaysAhead.
				default:
					return Config.ShowEvents && item.Sequence <= Config.DaysAhead;
			}
		}
	}
}

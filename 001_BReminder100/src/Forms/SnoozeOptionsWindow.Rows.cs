/*
 * Builds the two rows of the snooze settings window, holds the chosen minutes and repeat count in
 * fields while the user edits, and writes them to the shared config on save. FillList creates the
 * rows through AddRow and links each row's keyboard button to EditSnooze or EditRepeat. ShowValues
 * is the single place where both fields and both row texts change. Edits use one scroll dialog
 * that is created on first use. Accepted edits, the defaults entry, cancel and save all pass
 * through ShowValues and set or clear the changed flag. OnSave then reschedules reminders only if
 * that flag is set.
 */
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Drawing;

namespace Reminders
{
	internal partial class SnoozeOptionsWindow
	{
		private TouchLabelValue snoozeValue;
		private TouchLabelValue repeatValue;
		/// <summary>
		/// These hold the values being edited. AppState.Config keeps the saved ones until OnSave
		/// copies these in.
		/// </summary>
		private int snoozeMinutes;
		private int snoozeRepeat;

		// Fills the list with the snooze settings the reminders use; the right soft key opens the menu.
		private void FillList()
		{
			TouchLabelValueSkin touchLabelValueSkin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");
			// A skin height of zero or less falls back to 100, so a row never ends up with no
			// height.
			int rowHeight = (touchLabelValueSkin.Height > 0) ? touchLabelValueSkin.Height : 100;
			this.snoozeValue = this.AddRow(touchLabelValueSkin, rowHeight, "Snooze.Minutes");
			this.snoozeValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.EditSnooze);
			this.repeatValue = this.AddRow(touchLabelValueSkin, rowHeight, "Snooze.Repeat");
			this.repeatValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.EditRepeat);
			// This must run after both rows exist, because ShowValues writes to both of them.
			this.ShowValues(AppState.Config.SnoozeMinutes, AppState.Config.SnoozeRepeat);

			this.menu = new Menu();
			this.menu.AddItem(SharedRenderState.Context.GetString("Snooze.Defaults")).Click += new EventHandler(this.OnDefaults);
			this.menu.AddItem(SharedRenderState.Context.GetString("Common.Cancel")).Click += new EventHandler(this.OnCancel);
			this.toolbar.RightMenu = this.menu;
		}

		private TouchLabelValue AddRow(TouchLabelValueSkin skin, int height, string key)
		{
			TouchLabelValue touchLabelValue = new TouchLabelValue();
			touchLabelValue.Text = SharedRenderState.Context.GetString(key);
			touchLabelValue.HorizontalMargin = 15;
			touchLabelValue.TextWidth = 140;
			touchLabelValue.Skin = skin;
			Button touchButton = new Button
			{
				Vibrator = AppState.Vibrator,
				IconAligment = Alignment.Center,
				NotifyLongMouseDown = false
			};
			touchButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("KeyboardBtn");
			touchLabelValue.AddButton("keyboard", touchButton);
			this.listView.Items.Add(new ListViewContainerItem(touchLabelValue)
			{
				Height = height,
				HighlightedColor = Color.Transparent
			});
			return touchLabelValue;
		}

		private void ShowValues(int minutes, int repeat)
		{
			// The fields and the displayed texts change together here, so what is shown always
			// matches what OnSave will store.
			this.snoozeMinutes = minutes;
			this.snoozeRepeat = repeat;
			this.snoozeValue.Value = minutes.ToString();
			this.repeatValue.Value = repeat.ToString();
		}

		private ScrollInputDialog GetInputDialog()
		{
			// The dialog is created on first use and then shared by both rows.
			if (this.inputDialog == null)
			{
				this.inputDialog = ScrollInputDialog.CreateDialog((FormBaseSkin)AppState.Skins["dialog"]);
			}
			return this.inputDialog;
		}

		// The snooze time row.
		private void EditSnooze(object sender, string key)
		{
			// The range is 1 to 120 minutes, and the row's label becomes the dialog caption. Only
			// an OK result keeps the value, and the repeat count is passed through unchanged.
			ScrollInputDialog.ShowInt(this.GetInputDialog(), this.snoozeValue.Text, this.snoozeMinutes, 1, 120, delegate(object s, DialogEventArgs e)
			{
				if (e.Result == DialogResult.OK)
				{
					this.ShowValues((int)e.Value, this.snoozeRepeat);
					this.changed = true;
				}
			});
		}

		// The repeat row.
		private void EditRepeat(object sender, string key)
		{
			// The range is 0 to 10 repeats. Only an OK result keeps the value, and the minutes are
			// passed through unchanged.
			ScrollInputDialog.ShowInt(this.GetInputDialog(), this.repeatValue.Text, this.snoozeRepeat, 0, 10, delegate(object s, DialogEventArgs e)
			{
				if (e.Result == DialogResult.OK)
				{
					this.ShowValues(this.snoozeMinutes, (int)e.Value);
					this.changed = true;
				}
			});
		}

		// Menu: the default snooze settings.
		private void OnDefaults(object sender, EventArgs e)
		{
			// A new AppConfig carries the field defaults, which are 10 minutes and 2 repeats.
			// Nothing is written until OnSave.
			AppConfig defaults = new AppConfig();
			this.ShowValues(defaults.SnoozeMinutes, defaults.SnoozeRepeat);
			this.changed = true;
		}

		// Menu: close without saving.
		private void OnCancel(object sender, EventArgs e)
		{
			// The saved values are restored, so the rows match the config again the next time the
			// window is shown.
			this.ShowValues(AppState.Config.SnoozeMinutes, AppState.Config.SnoozeRepeat);
			this.changed = false;
			base.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
		}

		// Save: the settings are stored and the reminders scheduled with them.
		private void OnSave(object sender, EventArgs e)
		{
			AppState.Config.SnoozeMinutes = this.snoozeMinutes;
			AppState.Config.SnoozeRepeat = this.snoozeRepeat;
			AppState.Config.Save();
			// The config is saved either way, but scheduling runs only after a change. For
			// example, saving with no edits writes the file and leaves the notifications as they
			// are.
			if (this.changed && AppState.Scheduler != null)
			{
				AppState.Scheduler.Schedule();
			}
			this.changed = false;
			base.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
		}
	}
}

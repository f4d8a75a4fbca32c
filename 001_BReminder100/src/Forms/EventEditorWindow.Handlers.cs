/*
 * Handles the events of the free-standing event editor. When the editor is shown, the edited event
 * is copied into a fresh EventData and shown in the rows. Each row's handler then edits that copy
 * through EventData, and OK copies it back into the event. Cancel, or any close before OK, leaves
 * Result at Cancel and the event unchanged.
 */
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using System;

namespace Reminders
{
	internal partial class EventEditorWindow
	{
		// Shown: the rows show the event's values.
		private void ShowValues(object sender, EventArgs e)
		{
			// A new EventData on every show drops edits left over from an earlier opening that was
			// cancelled.
			this.eventData = new EventData();
			this.eventData.Name = this.EditedEvent.Title;
			this.eventData.Description = this.EditedEvent.Detail;
			this.eventData.Date = this.EditedEvent.Date;
			this.eventData.Image = this.EditedEvent.Source;
			this.eventData.Icon = this.EditedEvent.IconPath;
			this.eventData.ShowCounter = this.EditedEvent.ShowCounter;
			// The zodiac check box is stored in the event's IsBirthday.
			this.eventData.ShowZodiac = this.EditedEvent.IsBirthday;
			this.eventData.Show(this.nameValue, this.descriptionValue, this.dateValue, this.imageValue, this.iconValue, this.showCounterCheckBox, this.showZodiacCheckBox);
			this.selectedDate = this.eventData.Date;
			this.IsModified = false;
			// Result starts as Cancel, so a window closed any way other than OK reports Cancel to
			// the list's Hiding handler.
			this.Result = DialogResult.Cancel;
		}

		// Cancel.
		private void anuluj_Click(object sender, EventArgs e)
		{
			this.Result = DialogResult.Cancel;
			EventData.Close(this);
		}

		// OK.
		private void zapisz_Click(object sender, EventArgs e)
		{
			// The check boxes are read only here; the other rows wrote into eventData as they were
			// edited.
			this.eventData.Read(this.showCounterCheckBox, this.showZodiacCheckBox);
			this.EditedEvent.Title = this.eventData.Name;
			this.EditedEvent.Detail = this.eventData.Description;
			this.EditedEvent.Date = this.eventData.Date;
			this.EditedEvent.Source = this.eventData.Image;
			this.EditedEvent.IconPath = this.eventData.Icon;
			// The icon texture comes from the row, where IconChanged loaded it from the chosen
			// file; it is null when no file is chosen.
			this.EditedEvent.Icon = this.iconValue.Image;
			this.EditedEvent.ShowCounter = this.eventData.ShowCounter;
			this.EditedEvent.IsBirthday = this.eventData.ShowZodiac;
			this.EditedEvent.IsEnabled = true; // a new event is disabled until it is saved from the editor
			this.selectedDate = this.eventData.Date;

			this.IsModified = true;
			this.Result = DialogResult.OK;
			EventData.Close(this);
		}

		// Description row.
		private void EditDescription(object sender, string key)
		{
			this.eventData.EditText(this, this.descriptionValue, delegate(string text) { this.eventData.Description = text; });
		}

		// Name row.
		private void EditName(object sender, string key)
		{
			this.eventData.EditText(this, this.nameValue, delegate(string text) { this.eventData.Name = text; });
		}

		// Date row.
		private void EditDate(object sender, string key)
		{
			// The date dialog is made once and reused for later date edits.
			if (this.inputDialog == null)
			{
				this.inputDialog = ScrollInputDialog.CreateDialog((FormBaseSkin)AppState.Skins["dialog"]);
			}
			this.eventData.EditDate(this.inputDialog, this.dateValue);
		}

		// The image row's file changed.
		private void ImageChanged(object sender, EventArgs e)
		{
			EventData.ImageChanged(sender);
		}

		// Image row.
		private void SelectImage(object sender, string key)
		{
			this.eventData.SelectImage(this, this.imageValue, delegate(string path) { this.eventData.Image = path; });
		}

		// Icon row.
		private void SelectIcon(object sender, string key)
		{
			this.eventData.SelectImage(this, this.iconValue, delegate(string path) { this.eventData.Icon = path; });
		}

		// The icon row's file changed.
		private void IconChanged(object sender, EventArgs e)
		{
			EventData.ImageChanged(sender);
		}
	}
}

/*
 * Links the special-event editor's rows to an EventData working copy. ShowValues builds the copy
 * from Options each time the window is shown and fills the rows from it. The edit handlers change
 * the copy through dialogs, and the save handler copies it back into Options. The cancel handler
 * leaves Options untouched and only sets the result. Each showing starts with IsChanged false and
 * Result Cancel, and here only the save handler sets them to true and OK.
 */
using System;
using Renderer.Controls;
using Renderer.Controls.Classes;
using SharedState;

namespace Reminders
{
    partial class SpecialEventEditorWindow
    {
        // Shown: the rows show the event's values.
        private void ShowValues(object sender, EventArgs e)
        {
            // A fresh EventData is built on each showing, so edits left from an earlier showing do
            // not carry over.
            this.eventData = new EventData();
            this.eventData.Name = this.Options.Title;
            this.eventData.Date = this.Options.Date;
            this.eventData.Icon = this.Options.IconPath;
            this.eventData.ShowCounter = this.Options.ShowCounter;
            // IsBirthday travels as ShowZodiac while editing and is copied back to IsBirthday on
            // save.
            this.eventData.ShowZodiac = this.Options.IsBirthday;
            this.eventData.Show(this.tlvName, null, this.tlvDate, null, this.ivPicture, this.tcbShowCounter, this.tcbShowZodiac);

            this.tilIcon.Text = this.Model.DisplayName;
            this.tilIcon.Icon = this.Model.GetPicture();
            this.IsChanged = false;
            this.Result = DialogResult.Cancel;
        }

        private void EditName(object sender, string key)
        {
            this.eventData.EditText(this, this.tlvName, delegate(string text) { this.eventData.Name = text; });
        }

        private void EditDate(object sender, string key)
        {
            // The date dialog is created on first use and reused for later date edits.
            if (this.sidDate == null)
                this.sidDate = ScrollInputDialog.CreateDialog((Renderer.Controls.Base.FormBaseSkin)AppState.Skins["dialog"]);
            this.eventData.EditDate(this.sidDate, this.tlvDate);
        }

        // The icon row's file changed (ivPicture.ValueChanged).
        private void IconChanged(object sender, EventArgs e)
        {
            EventData.ImageChanged(sender);
        }

        private void SelectIcon(object sender, string key)
        {
            this.eventData.SelectImage(this, this.ivPicture, delegate(string path) { this.eventData.Icon = path; });
        }

        private void zapisz_Click(object sender, EventArgs e)
        {
            // The check boxes are read into the copy first. Name and icon were already stored by
            // the edit callbacks.
            this.eventData.Read(this.tcbShowCounter, this.tcbShowZodiac);
            this.Options.Title = this.eventData.Name;
            this.Options.Date = this.eventData.Date;
            this.Options.IconPath = this.eventData.Icon;
            this.Options.ShowCounter = this.eventData.ShowCounter;
            this.Options.IsBirthday = this.eventData.ShowZodiac;

            this.IsChanged = true;
            this.Result = DialogResult.OK;
            EventData.Close(this);
        }

        private void anuluj_Click(object sender, EventArgs e)
        {
            this.Result = DialogResult.Cancel;
            EventData.Close(this);
        }
    }
}

using System;
using System.IO;
using Renderer.Animations;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using SharedState;

namespace Reminders
{
    /// <summary>
    /// The values an event editor works on. Both editors (SpecialEventEditorWindow and EventEditorWindow) fill it
    /// from their event when they are shown, their rows change it, and only OK writes it back into the event,
    /// so Cancel leaves the event as it was. The jobs both editors' rows share are here, once.
    /// </summary>
    internal class EventData
    {
        /// <summary>
        /// The strings start empty, not null, so an event that has not been filled shows blank
        /// rows.
        /// </summary>
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>
        /// Until the editor fills it, this is DateTime.MinValue.
        /// </summary>
        public DateTime Date;
        public string Image = string.Empty;
        public string Icon = string.Empty;
        public bool ShowCounter;
        public bool ShowZodiac;

        /// <summary>Puts the values into the editor's rows (rows the editor lacks are null).</summary>
        public void Show(TouchLabelValue name, TouchLabelValue description, TouchLabelValue date, ImageValue image, ImageValue icon, TouchCheckBox showCounter, TouchCheckBox showZodiac)
        {
            name.Value = this.Name;
            // Only description and image may be null. A null name, date, icon or check box row
            // throws here.
            if (description != null)
                description.Value = this.Description;
            // The row shows only the short date in the current culture; the time part is not
            // shown.
            date.Value = this.Date.ToShortDateString();
            if (image != null)
                image.Value = this.Image;
            icon.Value = this.Icon;
            showCounter.Checked = this.ShowCounter;
            showZodiac.Checked = this.ShowZodiac;
        }

        /// <summary>Takes the check boxes' state (the other rows store their value when edited).</summary>
        public void Read(TouchCheckBox showCounter, TouchCheckBox showZodiac)
        {
            // This must run before the values are written back, because check boxes store nothing
            // when they are toggled.
            this.ShowCounter = showCounter.Checked;
            this.ShowZodiac = showZodiac.Checked;
        }

        /// <summary>A text row (name, description): the text is typed in the program's text window.</summary>
        public void EditText(Window owner, TouchLabelValue row, Action<string> store)
        {
            AppState.EditText(owner, row.Text, row.Value, delegate(InputTextWindow sender)
            {
                // Any result but OK leaves both the stored value and the row as they were.
                if (sender.Result == DialogResult.OK)
                {
                    // The data and the row take the same text, so the row shows what OK will save.
                    store(sender.Text);
                    row.Value = sender.Text;
                }
            });
        }

        /// <summary>The date row: the date is chosen in the scrolling date dialog.</summary>
        public void EditDate(ScrollInputDialog dialog, TouchLabelValue row)
        {
            // The dialog starts at the stored Date, not at the row's text.
            ScrollInputDialog.Show(dialog, row.Text, this.Date, ScrollInputDialog.ValueTypeEnum.Date, delegate(object sender, DialogEventArgs e)
            {
                if (e.Result == DialogResult.OK)
                {
                    // This is an unboxing cast, so the Date dialog must hand back a DateTime.
                    this.Date = (DateTime)e.Value;
                    row.Value = this.Date.ToShortDateString();
                }
            });
        }

        /// <summary>A picture row (icon, image): an image file is chosen in the program's open dialog.</summary>
        public void SelectImage(Window owner, ImageValue row, Action<string> store)
        {
            AppState.SelectImage(owner, row.Text, row, delegate(OpenDialog sender, object target)
            {
                if (sender.Result == DialogResult.OK)
                {
                    store(sender.SelectedItem);
                    // The new path is what ImageChanged turns into the row's picture.
                    row.Value = sender.SelectedItem;
                }
            });
        }

        /// <summary>A picture row's file changed: it shows the picture of that file.</summary>
        public static void ImageChanged(object sender)
        {
            ImageValue row = (ImageValue)sender;
            // A null or empty path clears the picture instead of asking the skins for a texture.
            row.Image = string.IsNullOrEmpty(row.Value) ? null : AppState.Skins.GetTexture(row.Value);
        }

        /// <summary>Closes an editor the way the program's windows close.</summary>
        public static void Close(Window editor)
        {
            // These are the same transition flags as the About window's OK.
            editor.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
        }
    }
}

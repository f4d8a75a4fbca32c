/*
 * Gives a reminder row the action buttons that fit its item's kind and turns taps on them into
 * ReminderAction values for whoever subscribes to Action. InitializeButtons makes the buttons
 * through CreateButton, which tags each button with its action and adds it, hidden, to the row's
 * controls. OnButtonClick reads that tag back and passes it to the handler. OnClick shows or hides
 * the buttons by switching the row between the skin's Height and ExpandedHeight, so it needs the
 * skin that SetItemSkin stores. OnContactChanged and OnDataChanged read the row's texts again and
 * collapse the row.
 */
using Renderer.Controls;
using System;
using System.Drawing;

namespace Reminders
{
    public partial class ReminderListItem
    {
        /// <summary>
        /// Creates the action buttons of this item's kind only; a tap on one of them hands its action
        /// to the action handler.
        /// </summary>
        private void InitializeButtons()
        {
            // A kind with no case here gets no buttons, so HasButtons is false and a tap never
            // expands the row. Only Birthday and Anniversary rows get editDate, so the list window
            // can choose between the contact's birthday and anniversary by the kind alone.
            switch (this.Data.Kind)
            {
                case CalendarItem.CalendarItemKind.Birthday:
                case CalendarItem.CalendarItemKind.Anniversary:
                    this.EditUserButton = this.CreateButton(ReminderAction.editUser);
                    this.EditDateButton = this.CreateButton(ReminderAction.editDate);
                    this.AddSpecialButton = this.CreateButton(ReminderAction.addSpecial);
                    this.CallButton = this.CreateButton(ReminderAction.Call);
                    this.SendSmsButton = this.CreateButton(ReminderAction.SendSMS);
                    break;
                case CalendarItem.CalendarItemKind.SpecialLinked:
                    this.EditUserButton = this.CreateButton(ReminderAction.editUser);
                    this.EditSpecialButton = this.CreateButton(ReminderAction.editSpecial);
                    this.RemoveSpecialButton = this.CreateButton(ReminderAction.remSpecial);
                    this.CallButton = this.CreateButton(ReminderAction.Call);
                    this.SendSmsButton = this.CreateButton(ReminderAction.SendSMS);
                    break;
                case CalendarItem.CalendarItemKind.Unlinked:
                    this.EditUnlinkedButton = this.CreateButton(ReminderAction.editUnlinked);
                    this.RemoveUnlinkedButton = this.CreateButton(ReminderAction.remUnlinked);
                    break;
                case CalendarItem.CalendarItemKind.Task:
                    this.EditTaskButton = this.CreateButton(ReminderAction.editTask);
                    this.CompleteTaskButton = this.CreateButton(ReminderAction.comTask);
                    this.RemoveTaskButton = this.CreateButton(ReminderAction.remTask);
                    break;
            }
        }

        private Renderer.Controls.Button CreateButton(ReminderAction action)
        {
            Renderer.Controls.Button button = new Renderer.Controls.Button();
            button.Vibrator = AppState.Vibrator;
            button.NotifyLongMouseDown = false;
            // Each button starts hidden, so a collapsed row shows none of them.
            button.Visible = false;
            // The tag is the only link from a button back to its action; OnButtonClick casts it
            // back, so it must stay a ReminderAction.
            button.Tag = action;
            button.Click += new EventHandler(this.OnButtonClick);
            this.controls.Add(button);
            return button;
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // With no subscriber, a tap on a button does nothing.
            if (this.actionHandler != null)
            {
                this.actionHandler(this, (ReminderAction)((Renderer.Controls.Button)sender).Tag);
            }
        }

        /// <summary>
        /// Raised when one of the item's action buttons is tapped.
        /// </summary>
        public event ReminderActionHandler Action
        {
            add { this.actionHandler += value; }
            remove { this.actionHandler -= value; }
        }

        public void SetItemSkin(ContactItemSkin skin)
        {
            this.itemSkin = skin;
            // The skin is set twice: itemSkin keeps the ContactItemSkin type, which OnClick needs
            // for Height and ExpandedHeight, and the base class gets it as its general skin.
            base.Skin = skin;
        }

        public ContactItemSkin GetItemSkin()
        {
            return this.itemSkin;
        }

        public bool HasButtons()
        {
            return this.EditUserButton != null || this.EditSpecialButton != null || this.RemoveSpecialButton != null
                || this.AddSpecialButton != null || this.EditDateButton != null || this.EditUnlinkedButton != null
                || this.RemoveUnlinkedButton != null || this.EditTaskButton != null || this.CompleteTaskButton != null
                || this.RemoveTaskButton != null || this.CallButton != null || this.SendSmsButton != null;
        }

        /// <summary>
        /// A tap on a selectable item shows its buttons (the item grows to the skin's expanded height),
        /// the next tap hides them again.
        /// </summary>
        public override void OnClick()
        {
            // Example: a Task row with three buttons goes from Height to ExpandedHeight on the
            // first tap and back on the second. The layout invalidation makes the list move the
            // rows below it. base.OnClick runs whether or not the row toggled.
            if (this.IsSelectable && this.HasButtons())
            {
                this.ButtonsVisible = !this.ButtonsVisible;
                this.Height = this.ButtonsVisible ? this.itemSkin.ExpandedHeight : this.itemSkin.Height;
                this.Invalidate(InvalidationFlag.LayoutInvalidated);
            }

            base.OnClick();
        }

        private void OnContactChanged(ContactEntry entry)
        {
            this.OnDataChanged(entry, EventArgs.Empty);
        }

        /// <summary>
        /// The item's data changed: its texts are read again, its picture and signs by ApplySkin.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            this.NameVisual.Text = this.Data.GetName();
            this.DetailVisual.Text = this.Data.GetDetail();
            this.DateVisual.Text = this.Data.GetDateText();

            this.ButtonsVisible = false; // ApplySkin gives the row its skin's (unexpanded) height
            this.ApplySkin();
            this.Invalidate(InvalidationFlag.LayoutInvalidated);
        }
    }
}

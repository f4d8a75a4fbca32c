/*
 * Shows the reminder list as the program's main window and carries out what its rows and menu ask
 * for. The constructor sets up the soft keys and the menu, places the list under the caption and
 * above the toolbar, and fills it. FillList rebuilds the shown order from AppState.Items and
 * reuses the row objects kept in rows. Each action that changes the repository, a contact or a
 * task ends in FillList, either directly or through ConfirmRemove or an editor's Hiding handler.
 * Editors open with this window as their Parent and report back through their Result when they
 * hide.
 */
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Reminders
{
    /// <summary>
    /// The program's main window: the reminder list, one row per item in next-date order, whose row
    /// buttons act on the item, and the soft keys that reach the program's other screens.
    /// </summary>
    internal class ReminderListWindow : BigWindow
    {
        private ListView listView;
        private Menu menu;
        private ContactItemSkin listItemSkin;
        /// <summary>
        /// Holds the rows of the items shown at the last fill, keyed by item. FillList replaces
        /// this dictionary, so a row survives a refill only while its item is still listed.
        /// </summary>
        private Dictionary<CalendarItem, ReminderListItem> rows = new Dictionary<CalendarItem, ReminderListItem>();

        public ReminderListWindow(FormBaseSkin skin)
            : base(skin, SharedRenderState.Context.GetString("Main.Caption"))
        {
            this.toolbar.LeftButton.Text = SharedRenderState.Context.GetString("Menu.NewEvent");
            this.toolbar.RightButton.Text = SharedRenderState.Context.GetString("Menu.Menu");
            this.toolbar.ShowKeyboardButton = false;
            // The left key and the menu's first entry share one handler, so both open a new event.
            this.toolbar.LeftButton.Click += new EventHandler(this.OnNewEventClick);

            this.menu = new Menu();
            this.menu.AddItem(SharedRenderState.Context.GetString("Menu.NewEvent")).Click += new EventHandler(this.OnNewEventClick);
            this.menu.AddItem(SharedRenderState.Context.GetString("Menu.Settings")).Click += new EventHandler(this.OnSettingsClick);
            this.menu.AddItem(SharedRenderState.Context.GetString("Menu.SnoozeOptions")).Click += new EventHandler(this.OnSnoozeOptionsClick);
            this.menu.AddItem(SharedRenderState.Context.GetString("Menu.About")).Click += new EventHandler(this.OnAboutClick);
            this.menu.AddItem(SharedRenderState.Context.GetString("Menu.Exit")).Click += new EventHandler(this.OnExitClick);
            this.toolbar.RightMenu = this.menu;

            this.listItemSkin = (ContactItemSkin)AppState.Skins.Skin("listitem");
            this.listView = new ListView
            {
                Color = this.listItemSkin.BackgroundColor
            };
            // When the skin has a border texture, the list goes inside a TextureDecorator, which
            // takes the bounds and draws the border, and the list gets the skin's margin. Without
            // a border the list takes the bounds itself. Example: a 640-pixel screen with a
            // 50-pixel caption and a 60-pixel toolbar gives an area that starts at y 50 and is 530
            // pixels tall.
            if (this.listItemSkin.GetBorder() != null)
            {
                TextureDecorator textureDecorator = new TextureDecorator(this.listItemSkin.GetBorder());
                textureDecorator.Bounds = new Rectangle(0, this.CaptionHeight, base.Screen.Width, base.Screen.Height - this.toolbar.Height - this.CaptionHeight);
                textureDecorator.Color = this.listItemSkin.BackgroundColor;
                this.listView.Margin = new Margin(this.listItemSkin.ListMargin);
                textureDecorator.Control = this.listView;
                base.Controls.Add(textureDecorator);
            }
            else
            {
                this.listView.Bounds = new Rectangle(0, this.CaptionHeight, base.Screen.Width, base.Screen.Height - this.toolbar.Height - this.CaptionHeight);
                base.Controls.Add(this.listView);
            }

            this.FillList();
        }

        /// <summary>The list of rows, in the order shown.</summary>
        public ListView List
        {
            get { return this.listView; }
        }

        /// <summary>
        /// Puts one row per item of the repository into the list, in next-date order: rows of new items
        /// are made, rows of removed items dropped, and the rest keep their state.
        /// </summary>
        public void FillList()
        {
            // The sort works on a copy, so AppState.Items keeps its own order; the order comes
            // from CalendarItem's own comparison.
            List<CalendarItem> items = new List<CalendarItem>(AppState.Items);
            items.Sort();

            Dictionary<CalendarItem, ReminderListItem> shown = new Dictionary<CalendarItem, ReminderListItem>();
            this.listView.BeginInit();
            this.listView.Items.Clear();
            // Only items that pass AppState.IsListed get rows. A row found in rows is reused as it
            // is, keeping its state and its single Action subscription. Only new rows subscribe,
            // so a refill never adds a second handler to a row.
            foreach (CalendarItem item in items.FindAll(AppState.IsListed))
            {
                ReminderListItem row;
                if (!this.rows.TryGetValue(item, out row))
                {
                    row = new ReminderListItem(item, this.listItemSkin, true, true);
                    row.Vibrator = AppState.Vibrator;
                    row.Action += new ReminderListItem.ReminderActionHandler(this.OnRowAction);
                }
                shown[item] = row;
                this.listView.Items.Add(row);
            }
            // Rows of items that are no longer listed are not carried over, so they are dropped,
            // and an item that is added again gets a fresh row.
            this.rows = shown;
            this.listView.EndInit();
        }

        #region Row actions

        private void OnRowAction(ReminderListItem sender, ReminderListItem.ReminderAction action)
        {
            CalendarItem item = sender.Data;
            switch (action)
            {
                case ReminderListItem.ReminderAction.editUser:
                    // The contact's own dialog is shown, and its name and picture are then read
                    // again, whatever was done in the dialog.
                    item.Owner.sourceContact.ShowDialog();
                    item.Owner.DisplayName = EventRepository.NameOf(item.Owner.sourceContact);
                    OGLImage picture = null;
                    if (item.Owner.sourceContact.Picture != null)
                    {
                        // The contact's picture is encoded to PNG in memory, and the stream is
                        // rewound from the end where Save leaves it, so OGLImage loads it from the
                        // start. A contact without a picture passes null to SetPicture.
                        using (MemoryStream m = new MemoryStream())
                        {
                            item.Owner.sourceContact.Picture.Save(m, ImageFormat.Png);
                            m.Seek(0L, SeekOrigin.Begin);
                            picture = new OGLImage();
                            picture.LoadFromStream(m);
                        }
                    }
                    item.Owner.SetPicture(picture); // the contact's rows take its new name and picture
                    AppState.Repository.Save(); // its special events name the contact
                    this.FillList();
                    break;
                case ReminderListItem.ReminderAction.editDate:
                    // The dialog opens on the contact's birthday for a Birthday row and on the
                    // anniversary otherwise; only Birthday and Anniversary rows have this button.
                    // On OK the date is written into the contact and the contact is updated before
                    // the refill. On Cancel nothing changes.
                    ScrollInputDialog.Show((FormBaseSkin)AppState.Skins["dialog"], SharedRenderState.Context.GetString("Editor.Date"),
                        item.Kind == CalendarItem.CalendarItemKind.Birthday ? item.Owner.sourceContact.Birthday : item.Owner.sourceContact.Anniversary,
                        ScrollInputDialog.ValueTypeEnum.Date, delegate(object s, DialogEventArgs e)
                        {
                            if (e.Result == DialogResult.OK)
                            {
                                if (item.Kind == CalendarItem.CalendarItemKind.Birthday)
                                {
                                    item.Owner.sourceContact.Birthday = (DateTime)e.Value;
                                }
                                else
                                {
                                    item.Owner.sourceContact.Anniversary = (DateTime)e.Value;
                                }
                                item.Owner.sourceContact.Update();
                                this.FillList();
                            }
                        });
                    break;
                case ReminderListItem.ReminderAction.addSpecial:
                    // A new SpecialEvent with a null item makes EditSpecial add the event to the
                    // contact on OK; a cancelled editor just drops the new event.
                    this.EditSpecial(item.Owner, new SpecialEvent(), null);
                    break;
                case ReminderListItem.ReminderAction.editSpecial:
                    this.EditSpecial(item.Owner, item.Special, item);
                    break;
                case ReminderListItem.ReminderAction.remSpecial:
                    // The removal runs only after the user answers yes, and ConfirmRemove refills
                    // the list afterwards, so there is no FillList here.
                    this.ConfirmRemove(item.Special.Title, delegate
                    {
                        AppState.Repository.Remove(item);
                    });
                    break;
                case ReminderListItem.ReminderAction.editUnlinked:
                    this.EditUnlinked(item.Unlinked, item);
                    break;
                case ReminderListItem.ReminderAction.remUnlinked:
                    this.ConfirmRemove(item.Unlinked.Title, delegate
                    {
                        AppState.Repository.Remove(item);
                    });
                    break;
                case ReminderListItem.ReminderAction.editTask:
                    // The task is edited in its own dialog; the repository item is then updated
                    // from it and the list refilled.
                    item.LinkedTask.ShowDialog();
                    AppState.Repository.Update(item);
                    this.FillList();
                    break;
                case ReminderListItem.ReminderAction.comTask:
                    // Completing asks no question: the task is marked complete and saved, and its
                    // item leaves the repository at once.
                    item.LinkedTask.Complete = true;
                    item.LinkedTask.Update();
                    AppState.Repository.Remove(item);
                    this.FillList();
                    break;
                case ReminderListItem.ReminderAction.remTask:
                    this.ConfirmRemove(item.LinkedTask.Subject, delegate
                    {
                        // The task itself is deleted before its item leaves the repository.
                        item.LinkedTask.Delete();
                        AppState.Repository.Remove(item);
                    });
                    break;
                case ReminderListItem.ReminderAction.Call:
                    // Calls and text messages both go to the owner contact's mobile number.
                    Phone.Talk(item.Owner.sourceContact.MobileTelephoneNumber);
                    break;
                case ReminderListItem.ReminderAction.SendSMS:
                    MessagingApplication.DisplayComposeForm("SMS", item.Owner.sourceContact.MobileTelephoneNumber);
                    break;
            }
        }

        /// <summary>
        /// Asks whether to remove the named item; on yes, removes it and shows the list without it.
        /// </summary>
        private void ConfirmRemove(string name, EventHandler remove)
        {
            ConfirmDialog.Show((FormBaseSkin)AppState.Skins["dialog"], AppState.Vibrator,
                SharedRenderState.Context.GetString("Main.Remove"),
                SharedRenderState.Context.GetString("Main.RemoveQuestion", name),
                SharedRenderState.Context.GetString("Common.Yes"),
                SharedRenderState.Context.GetString("Common.No"),
                delegate(object s, DialogEventArgs e)
                {
                    if (e.Result == DialogResult.OK)
                    {
                        // The removal runs before the refill, so the refill no longer finds the
                        // item; on No nothing is removed and the list stays as it is.
                        remove(this, EventArgs.Empty);
                        this.FillList();
                    }
                });
        }

        /// <summary>Opens the special event editor; on OK the event is added (item null) or its item updated.</summary>
        private void EditSpecial(ContactEntry contact, SpecialEvent special, CalendarItem item)
        {
            SpecialEventEditorWindow editor = new SpecialEventEditorWindow();
            editor.Model = contact;
            editor.Options = special;
            editor.Parent = this; // the keys come back to the list when the editor closes
            // Hiding runs on every close, so the Result check keeps Cancel from touching the
            // repository. A null item means the event is new and is added to the contact;
            // otherwise its existing item is updated.
            editor.Hiding += delegate
            {
                if (editor.Result == DialogResult.OK)
                {
                    if (item == null)
                    {
                        AppState.Repository.AddSpecial(contact, special);
                    }
                    else
                    {
                        AppState.Repository.Update(item);
                    }
                    this.FillList();
                }
            };
            editor.Show();
        }

        /// <summary>Opens the free-standing event editor; on OK the event is added (item null) or its item updated.</summary>
        private void EditUnlinked(UnlinkedEvent unlinked, CalendarItem item)
        {
            EventEditorWindow editor = new EventEditorWindow();
            editor.EditedEvent = unlinked;
            editor.Parent = this;
            // Follows the same rule as EditSpecial: OK with a null item adds the unlinked event,
            // OK with an item updates it, and any other result changes nothing.
            editor.Hiding += delegate
            {
                if (editor.Result == DialogResult.OK)
                {
                    if (item == null)
                    {
                        AppState.Repository.AddUnlinked(unlinked);
                    }
                    else
                    {
                        AppState.Repository.Update(item);
                    }
                    this.FillList();
                }
            };
            editor.Show();
        }

        #endregion

        #region Menu

        private void OnNewEventClick(object sender, EventArgs e)
        {
            // A new, empty event with a null item makes the editor's OK add it.
            this.EditUnlinked(new UnlinkedEvent(), null);
        }

        private void OnSettingsClick(object sender, EventArgs e)
        {
            // The callback refills the list when the settings window closes, after either Save or
            // Cancel, so changed display settings take effect at once.
            new SettingsForm((FormBaseSkin)AppState.Skins["form"], delegate(SettingsForm sender)
            {
                this.FillList();
            }) { Parent = this }.Show();
        }

        private void OnSnoozeOptionsClick(object sender, EventArgs e)
        {
            new SnoozeOptionsWindow((FormBaseSkin)AppState.Skins["form"]) { Parent = this }.Show();
        }

        private void OnAboutClick(object sender, EventArgs e)
        {
            new AboutWindow((FormBaseSkin)AppState.Skins["form"]) { Parent = this }.Show();
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            // Ends the whole application, not just this window.
            System.Windows.Forms.Application.Exit();
        }

        #endregion
    }
}

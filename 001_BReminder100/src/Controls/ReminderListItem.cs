/*
 * Shows one CalendarItem as a row in a touch list: a name, detail and date line, a photo, a kind
 * icon, a status image and a set of action buttons. The constructor copies text from the data and
 * turns the owner contact's photo into an OGL image when asked to. It builds the visual list,
 * creates the buttons, applies the skin and subscribes to change events on the contact and the
 * item. OnLayout places the visuals from the skin's coordinates and packs the non-null buttons
 * right to left under the detail text. ApplySkin sets fonts, colors and images by item kind, and
 * CompareTo sorts rows by comparing their data.
 */
using Microsoft.WindowsMobile.PocketOutlook;
using Renderer;
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Reminders
{
    public partial class ReminderListItem : ListViewItem, IComparable
    {
        /// <summary>
        /// Twelve actions, matching the twelve button fields in count; the handler delegate below
        /// passes the item together with one of these values.
        /// </summary>
        public enum ReminderAction
        {
            editUser,
            editSpecial,
            remSpecial,
            addSpecial,
            editDate,
            editUnlinked,
            remUnlinked,
            editTask,
            comTask,
            remTask,
            Call,
            SendSMS
        }

        public delegate void ReminderActionHandler(ReminderListItem sender, ReminderAction action);

        protected StringVisual NameVisual;
        protected StringVisual DetailVisual;
        protected StringVisual DateVisual;
        protected ImageVisual PhotoVisual;
        protected ImageVisual IconVisual;
        protected ImageVisual StatusVisual;
        protected BackgroundVisual Background;
        /// <summary>
        /// Read by OnLayout on every pass to set Visible on every non-null button, so changing it
        /// takes effect at the next layout.
        /// </summary>
        protected bool ButtonsVisible;
        private Animation animation;


        /// <summary>
        /// Any of these may stay null; every use in layout and skinning checks for null first, so a
        /// row shows only the buttons that were created for it.
        /// </summary>
        public Renderer.Controls.Button EditUserButton, EditSpecialButton, RemoveSpecialButton, AddSpecialButton, EditDateButton, EditUnlinkedButton, RemoveUnlinkedButton, EditTaskButton, CompleteTaskButton, RemoveTaskButton, CallButton, SendSmsButton;
        private ControlCollection controls;

        /// <summary>
        /// Supplies the text, kind, picture and sort order of the row; CompareTo and ApplySkin both
        /// read it, and the constructor subscribes to its change event.
        /// </summary>
        internal CalendarItem Data;
        internal bool IsSelectable;
        private ReminderActionHandler actionHandler;
        private ContactItemSkin itemSkin;


        /// <summary>
        /// loadPicture only controls whether a missing contact photo is converted here; a picture
        /// already on the data is shown either way. skin gives both the look and the row height.
        /// </summary>
        public ReminderListItem(CalendarItem data, ContactItemSkin skin, bool loadPicture, bool isSelectable)
        {
            this.IsSelectable = isSelectable;
            this.controls = new ControlCollection(this);
            this.Data = data;

            this.NameVisual = new StringVisual() { Text = data.GetName() };
            this.DetailVisual = new StringVisual() { Text = data.GetDetail() };
            this.DateVisual = new StringVisual() { Text = data.GetDateText() };

            this.PhotoVisual = new ImageVisual();
            this.IconVisual = new ImageVisual();
            this.StatusVisual = new ImageVisual() { Visible = false };

            // The status image starts hidden and is turned on for tasks, items of kind None, and
            // special or unlinked entries marked as birthdays; every other kind keeps it hidden.
            if (this.Data.Kind == CalendarItem.CalendarItemKind.Task || this.Data.Kind == CalendarItem.CalendarItemKind.None)
            {
                this.StatusVisual.Visible = true;
            }
            else
            {
                if (this.Data.Kind == CalendarItem.CalendarItemKind.SpecialLinked && this.Data.Special.IsBirthday)
                {
                    this.StatusVisual.Visible = true;
                }

                if (this.Data.Kind == CalendarItem.CalendarItemKind.Unlinked && this.Data.Unlinked.IsBirthday)
                {
                    this.StatusVisual.Visible = true;
                }
            }

            // Conversion runs only when the item has an owner contact and no picture of its own
            // yet, so an image already loaded is not converted again.
            if (this.Data.Owner != null && this.Data.GetPicture() == null)
            {
                if (loadPicture && this.Data.Owner.sourceContact.Picture != null)
                {
                    // The contact photo is saved as PNG into memory so the OGL image can load it
                    // from a stream.
                    MemoryStream m = new MemoryStream();
                    this.Data.Owner.sourceContact.Picture.Save(m, ImageFormat.Png);
                    // Saving leaves the stream position at the end; rewinding to 0 lets
                    // LoadFromStream read the whole PNG.
                    m.Seek(0L, SeekOrigin.Begin);

                    OGLImage img = new OGLImage();
                    img.LoadFromStream(m);
                    // Stores the converted image on the owner entry rather than on this row.
                    this.Data.Owner.SetPicture(img);
                }
            }

            if (this.Data.GetPicture() != null)
            {
                this.PhotoVisual.Image = this.Data.GetPicture();
            }


            Background = new BackgroundVisual();
            Background.Style = RenderStyle.Default;


            // The base item works with this array; the visuals created above join it here, with
            // Background listed first.
            Visuals = new Renderer.Visuals.Visual[] {
                this.Background,
                this.NameVisual,
                this.DateVisual,
                this.DetailVisual,
                this.PhotoVisual,
                this.IconVisual,
                this.StatusVisual
            };

            this.InitializeButtons();
            this.SetItemSkin(skin);
            // Width follows the screen and height comes from the skin passed in, so every row
            // built with the same skin is the same height.
            base.Size = new Size(base.Screen.Width, skin.Height);

            if (this.Data.Owner != null)
            {
                // The contact subscription is made only when there is an owner; the item's own
                // change event is always subscribed.
                this.Data.Owner.AddChangedHandler(new ContactEntry.ContactChangedHandler(this.OnContactChanged));
            }

            this.Data.AddChangedHandler(new EventHandler(this.OnDataChanged));
        }

        /// <summary>
        /// Bounds are recomputed only while the layout-invalidated flag is set, but button
        /// visibility below is applied on every call.
        /// </summary>
        protected override void OnLayout()
        {
            if (CheckFlag(InvalidationFlag.LayoutInvalidated))
            {
                this.Background.Bounds = new Rectangle(0, 0, base.Width, base.Height);
                this.PhotoVisual.Bounds = new Rectangle(GetItemSkin().PictureSkin.X, GetItemSkin().PictureSkin.Y, this.itemSkin.PictureSkin.Width, this.itemSkin.PictureSkin.Height);
                // Each text line starts at its skin X and Y and stretches to the client width
                // minus the list margin; its height is the measured text height.
                this.NameVisual.Bounds = new Rectangle(GetItemSkin().NameSkin.X, GetItemSkin().NameSkin.Y, ClientWidth - GetItemSkin().NameSkin.X - GetItemSkin().ListMargin, NameVisual.TextSize.Height);
                this.DateVisual.Bounds = new Rectangle(GetItemSkin().EventSkin.X, GetItemSkin().EventSkin.Y, ClientWidth - GetItemSkin().EventSkin.X - GetItemSkin().ListMargin, DateVisual.TextSize.Height);
                this.DetailVisual.Bounds = new Rectangle(GetItemSkin().DescriptionSkin.X, GetItemSkin().DescriptionSkin.Y, ClientWidth - GetItemSkin().DescriptionSkin.X - GetItemSkin().ListMargin, DetailVisual.TextSize.Height);


                // Buttons sit in one row 10 pixels below the detail text. Starting from the item's
                // right edge, each present button moves left by its width plus a skin margin and
                // is placed there. For example, with width 480, 60-pixel buttons and a margin of
                // 5, the first present button lands at x 415 and the next at x 350. Absent buttons
                // leave no gap.
                if (this.HasButtons())
                {
                    int top = this.DetailVisual.Bounds.Bottom + 10;
                    int left = base.Width;

                    if (this.EditUnlinkedButton != null)
                    {
                        // The first seven buttons in this sequence all take their spacing from the
                        // RemoveUnlinked skin's margin; the later ones use their own skin's
                        // margin.
                        left -= this.EditUnlinkedButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.EditUnlinkedButton.Location = new Point(left, top);
                    }

                    if (this.EditDateButton != null)
                    {
                        left -= this.EditDateButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.EditDateButton.Location = new Point(left, top);
                    }

                    if (this.RemoveSpecialButton != null)
                    {
                        left -= this.RemoveSpecialButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.RemoveSpecialButton.Location = new Point(left, top);
                    }

                    if (this.EditSpecialButton != null)
                    {
                        left -= this.EditSpecialButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.EditSpecialButton.Location = new Point(left, top);
                    }

                    if (this.EditUserButton != null)
                    {
                        left -= this.EditUserButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.EditUserButton.Location = new Point(left, top);
                    }

                    if (this.AddSpecialButton != null)
                    {
                        left -= this.AddSpecialButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.AddSpecialButton.Location = new Point(left, top);
                    }

                    if (this.RemoveUnlinkedButton != null)
                    {
                        left -= this.RemoveUnlinkedButton.Width + GetItemSkin().RemoveUnlinkedSkin.InBorderMargin;
                        this.RemoveUnlinkedButton.Location = new Point(left, top);
                    }

                    if (this.SendSmsButton != null)
                    {
                        left -= this.SendSmsButton.Width + GetItemSkin().SendSmsSkin.InBorderMargin;
                        this.SendSmsButton.Location = new Point(left, top);
                    }

                    if (this.RemoveTaskButton != null)
                    {
                        left -= this.RemoveTaskButton.Width + GetItemSkin().RemoveTaskSkin.InBorderMargin;
                        this.RemoveTaskButton.Location = new Point(left, top);
                    }

                    if (this.CallButton != null)
                    {
                        left -= this.CallButton.Width + GetItemSkin().CallSkin.InBorderMargin;
                        this.CallButton.Location = new Point(left, top);
                    }

                    if (this.CompleteTaskButton != null)
                    {
                        left -= this.CompleteTaskButton.Width + GetItemSkin().CompleteTaskSkin.InBorderMargin;
                        this.CompleteTaskButton.Location = new Point(left, top);
                    }

                    if (this.EditTaskButton != null)
                    {
                        left -= this.EditTaskButton.Width + GetItemSkin().EditTaskSkin.InBorderMargin;
                        this.EditTaskButton.Location = new Point(left, top);
                    }
                }
            }

            // hide/show buttons
            if (this.RemoveUnlinkedButton != null) this.RemoveUnlinkedButton.Visible = this.ButtonsVisible;
            if (this.AddSpecialButton != null) this.AddSpecialButton.Visible = this.ButtonsVisible;
            if (this.EditUserButton != null) this.EditUserButton.Visible = this.ButtonsVisible;
            if (this.EditDateButton != null) this.EditDateButton.Visible = this.ButtonsVisible;
            if (this.RemoveSpecialButton != null) this.RemoveSpecialButton.Visible = this.ButtonsVisible;
            if (this.EditSpecialButton != null) this.EditSpecialButton.Visible = this.ButtonsVisible;
            if (this.EditUnlinkedButton != null) this.EditUnlinkedButton.Visible = this.ButtonsVisible;
            if (this.SendSmsButton != null) this.SendSmsButton.Visible = this.ButtonsVisible;
            if (this.RemoveTaskButton != null) this.RemoveTaskButton.Visible = this.ButtonsVisible;
            if (this.CallButton != null) this.CallButton.Visible = this.ButtonsVisible;
            if (this.EditTaskButton != null) this.EditTaskButton.Visible = this.ButtonsVisible;
            if (this.CompleteTaskButton != null) this.CompleteTaskButton.Visible = this.ButtonsVisible;

            base.OnLayout();
        }

        /// <summary>
        /// Hands the base control the collection created in the constructor with this item as its
        /// parent.
        /// </summary>
        protected override IList<Renderer.Controls.Control> SubControls
        {
            get { return this.controls; }
        }



        /// <summary>
        /// The base skin runs first; after it the row background, the three text styles and the
        /// photo are set from the item skin.
        /// </summary>
        protected override void ApplySkin()
        {
            base.ApplySkin();

            GetItemSkin().ApplyBackground(this.Background);

            this.NameVisual.Font = GetItemSkin().NameSkin.Font;
            this.NameVisual.Color = GetItemSkin().NameSkin.TextColor;

            this.DetailVisual.Font = GetItemSkin().DescriptionSkin.Font;
            this.DetailVisual.Color = GetItemSkin().DescriptionSkin.TextColor;

            this.DateVisual.Font = GetItemSkin().EventSkin.Font;
            this.DateVisual.Color = GetItemSkin().EventSkin.TextColor;

            // With no picture on the data, tasks show the skin's task image and every other kind
            // shows the no-picture image.
            this.PhotoVisual.Image = this.Data.GetPicture() ?? (this.Data.Kind == CalendarItem.CalendarItemKind.Task ? GetItemSkin().TaskPictureSkin.NormalBitmap : GetItemSkin().NoPictureSkin.NormalBitmap);

            // Kinds with no case here, such as None, keep whatever icon and status images they
            // already had.
            switch (this.Data.Kind)
            {
                case CalendarItem.CalendarItemKind.Birthday:
                    this.IconVisual.Image = GetItemSkin().BirthdaySkin.Background;
                    this.IconVisual.Bounds = new Rectangle(GetItemSkin().BirthdaySkin.X, GetItemSkin().BirthdaySkin.Y, GetItemSkin().BirthdaySkin.Background.SourceImageInfo.Width, GetItemSkin().BirthdaySkin.Background.SourceImageInfo.Height);
                    // For a plain birthday the status image is a zodiac sign picked from the owner
                    // contact's birthday; its bounds are set only when the skin returns an image.
                    this.StatusVisual.Image = GetItemSkin().Zodiac.GetImage(Data.Owner.sourceContact.Birthday);
                    if (this.StatusVisual.Image != null)
                    {
                        this.StatusVisual.Bounds = new Rectangle(GetItemSkin().Zodiac.X, GetItemSkin().Zodiac.Y, this.StatusVisual.Image.SourceImageInfo.Width, this.StatusVisual.Image.SourceImageInfo.Height);
                    }
                    break;
                case CalendarItem.CalendarItemKind.Anniversary:
                    this.IconVisual.Image = GetItemSkin().AnniversarySkin.Background;
                    this.IconVisual.Bounds = new Rectangle(GetItemSkin().AnniversarySkin.X, GetItemSkin().AnniversarySkin.Y, GetItemSkin().AnniversarySkin.Background.SourceImageInfo.Width, GetItemSkin().AnniversarySkin.Background.SourceImageInfo.Height);
                    break;
                case CalendarItem.CalendarItemKind.SpecialLinked:
                case CalendarItem.CalendarItemKind.Unlinked:
                    // mode becomes the entry's IsBirthday flag and decides both whether the status
                    // image shows and which position the icon uses.
                    bool mode = false;

                    if (this.Data.Kind == CalendarItem.CalendarItemKind.SpecialLinked)
                    {
                        mode = this.Data.Special.IsBirthday;
                        // The icon is a texture looked up by the entry's own icon path, so it may
                        // be null when no texture is found.
                        this.IconVisual.Image = AppState.Skins.GetTexture(this.Data.Special.IconPath);
                    }

                    if (this.Data.Kind == CalendarItem.CalendarItemKind.Unlinked)
                    {
                        mode = this.Data.Unlinked.IsBirthday;
                        this.IconVisual.Image = AppState.Skins.GetTexture(this.Data.Unlinked.IconPath);
                    }
                    this.StatusVisual.Visible = mode;

                    if (mode)
                    {
                        if (this.IconVisual.Image != null)
                        {
                            // In birthday mode the custom icon takes the birthday icon's position
                            // and the birthday background's size, not the size of its own texture.
                            this.IconVisual.Bounds = new Rectangle(GetItemSkin().BirthdaySkin.X, GetItemSkin().BirthdaySkin.Y, GetItemSkin().BirthdaySkin.Background.SourceImageInfo.Width, GetItemSkin().BirthdaySkin.Background.SourceImageInfo.Height);
                        }

                        // The zodiac sign here comes from the item's sort date rather than a
                        // contact birthday.
                        this.StatusVisual.Image = GetItemSkin().Zodiac.GetImage(Data.SortDate);
                        this.StatusVisual.Bounds = new Rectangle(GetItemSkin().Zodiac.X, GetItemSkin().Zodiac.Y, this.StatusVisual.Image.SourceImageInfo.Width, this.StatusVisual.Image.SourceImageInfo.Height);

                    }
                    else if (this.IconVisual.Image != null)
                    {
                        // Outside birthday mode the icon uses the anniversary position with its
                        // own texture size.
                        this.IconVisual.Bounds = new Rectangle(GetItemSkin().AnniversarySkin.X, GetItemSkin().AnniversarySkin.Y, this.IconVisual.Image.SourceImageInfo.Width, this.IconVisual.Image.SourceImageInfo.Height);
                    }
                    break;
                case CalendarItem.CalendarItemKind.Task:
                    // Only low and high importance get an icon; normal importance clears it, so
                    // normal tasks show none.
                    switch (this.Data.LinkedTask.Importance)
                    {
                        case Importance.Low:
                            this.IconVisual.Image = GetItemSkin().ImportanceLowSkin.NormalBitmap;
                            this.IconVisual.Bounds = new Rectangle(GetItemSkin().ImportanceLowSkin.X, GetItemSkin().ImportanceLowSkin.Y, this.IconVisual.Image.SourceImageInfo.Width, this.IconVisual.Image.SourceImageInfo.Height);
                            break;
                        case Importance.Normal:
                            this.IconVisual.Image = null;
                            break;
                        case Importance.High:
                            this.IconVisual.Image = GetItemSkin().ImportanceHighSkin.NormalBitmap;
                            this.IconVisual.Bounds = new Rectangle(GetItemSkin().ImportanceHighSkin.X, GetItemSkin().ImportanceHighSkin.Y, this.IconVisual.Image.SourceImageInfo.Width, this.IconVisual.Image.SourceImageInfo.Height);
                            break;
                    }

                    // The status image shows a reminder bell only while the linked task has a
                    // reminder set; otherwise it is cleared.
                    if (this.Data.LinkedTask.ReminderSet)
                    {
                        this.StatusVisual.Image = GetItemSkin().ReminderSkin.NormalBitmap;
                        this.StatusVisual.Bounds = new Rectangle(GetItemSkin().ReminderSkin.X, GetItemSkin().ReminderSkin.Y, this.StatusVisual.Image.SourceImageInfo.Width, this.StatusVisual.Image.SourceImageInfo.Height);
                    }
                    else
                    {
                        this.StatusVisual.Image = null;
                    }
                    break;
            }

            // Only buttons that exist get a skin, each from its matching entry in the item skin.
            if (this.RemoveUnlinkedButton != null) this.RemoveUnlinkedButton.Skin = GetItemSkin().RemoveUnlinkedSkin;
            if (this.AddSpecialButton != null) this.AddSpecialButton.Skin = GetItemSkin().AddSpecialSkin;
            if (this.EditUserButton != null) this.EditUserButton.Skin = GetItemSkin().EditUserSkin;
            if (this.EditDateButton != null) this.EditDateButton.Skin = GetItemSkin().EditDateSkin;
            if (this.RemoveSpecialButton != null) this.RemoveSpecialButton.Skin = GetItemSkin().RemoveSpecialSkin;
            if (this.EditSpecialButton != null) this.EditSpecialButton.Skin = GetItemSkin().EditSpecialSkin;
            if (this.EditUnlinkedButton != null) this.EditUnlinkedButton.Skin = GetItemSkin().EditUnlinkedSkin;
            if (this.SendSmsButton != null) this.SendSmsButton.Skin = GetItemSkin().SendSmsSkin;
            if (this.RemoveTaskButton != null) this.RemoveTaskButton.Skin = GetItemSkin().RemoveTaskSkin;
            if (this.CallButton != null) this.CallButton.Skin = GetItemSkin().CallSkin;
            if (this.EditTaskButton != null) this.EditTaskButton.Skin = GetItemSkin().EditTaskSkin;
            if (this.CompleteTaskButton != null) this.CompleteTaskButton.Skin = GetItemSkin().CompleteTaskSkin;
        }

        #region IComparable Members

        /// <summary>
        /// Ordering comes entirely from CalendarItem.CompareTo on the two data objects. A
        /// non-ReminderListItem argument throws InvalidCastException from the cast, and null throws
        /// NullReferenceException when its Data is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            ReminderListItem objA = (ReminderListItem)obj;
            return this.Data.CompareTo(objA.Data);
        }

        #endregion
    }
}

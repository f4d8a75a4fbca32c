/*
 * Wraps one dated entry and gives it a common next date for sorting and display. The entry is a
 * contact's birthday or anniversary, a special event linked to a contact, a free-standing event,
 * or a Pocket Outlook task. Each constructor copies the source's date into ItemDate and calls
 * ComputeNextDate, which derives SortDate, Occurrence and Sequence. OnDateChanged rereads the
 * source, recomputes, and then raises the listeners added with AddChangedHandler. CompareTo is the
 * ordering that List.Sort uses in EventRepository.
 */
using ControlHooks;
using Microsoft.WindowsMobile.PocketOutlook;
using Renderer.Controls;
using Renderer.OGL1Engine;
using SharedState;
using System;

namespace Reminders
{
	public partial class CalendarItem : IComparable
	{
		/// <summary>
		/// The raw source date; SortDate is the next date derived from it.
		/// </summary>
		protected DateTime ItemDate;
		public CalendarItemKind Kind;
		public ContactEntry Owner;
		public SpecialEvent Special;
		public UnlinkedEvent Unlinked;
		public Task LinkedTask;
		public int Sequence;
		public int Occurrence;
		public DateTime SortDate;
		private EventHandler dateChanged;

		public CalendarItem(ContactEntry owner, CalendarItemKind kind)
		{
			this.Owner = owner;
			this.Kind = kind;
			switch (this.Kind)
			{
				case CalendarItemKind.Anniversary:
					this.ItemDate = owner.sourceContact.Anniversary;
					// Subscribing to the contact's change event means later edits to the
					// anniversary or birthday recompute this item.
					owner.sourceContact.AnniversaryChanged += new EventHandler(this.OnDateChanged);
					break;
				case CalendarItemKind.Birthday:
					this.ItemDate = owner.sourceContact.Birthday;
					owner.sourceContact.BirthdayChanged += new EventHandler(this.OnDateChanged);
					break;
			}
			this.ComputeNextDate();
		}

		public CalendarItem(ContactEntry owner, SpecialEvent special)
		{
			this.Owner = owner;
			this.Kind = CalendarItemKind.SpecialLinked;
			this.Special = special;
			this.ItemDate = special.Date;
			this.ComputeNextDate();
			// Special events register in their owner's Events list, and EventRepository.Remove
			// takes them out again.
			this.Owner.AddEvent(this);
		}

		public CalendarItem(UnlinkedEvent unlinked)
		{
			this.Owner = null;
			this.Kind = CalendarItemKind.Unlinked;
			this.Unlinked = unlinked;
			this.ItemDate = unlinked.Date;
			this.ComputeNextDate();
		}

		public CalendarItem(Task task)
		{
			this.Owner = null;
			this.Kind = CalendarItemKind.Task;
			this.LinkedTask = task;
			this.ItemDate = task.DueDate;
			this.ComputeNextDate();
		}

		public int CompareTo(object obj)
		{
			// Throws InvalidCastException if the object is not a CalendarItem.
			CalendarItem other = (CalendarItem)obj;
			// No-date items sort before every dated item, and two no-date items compare equal.
			if (EventRepository.IsNoDate(this.SortDate))
			{
				return EventRepository.IsNoDate(other.SortDate) ? 0 : -1;
			}
			if (EventRepository.IsNoDate(other.SortDate))
			{
				return 1;
			}
			int result = this.SortDate.CompareTo(other.SortDate);
			if (result != 0)
			{
				return result;
			}
			// On equal dates, when both items have an owner, last name decides first and then
			// first name.
			if (this.Owner != null && other.Owner != null)
			{
				result = this.Owner.sourceContact.LastName.CompareTo(other.Owner.sourceContact.LastName);
				if (result != 0)
				{
					return result;
				}
				result = this.Owner.sourceContact.FirstName.CompareTo(other.Owner.sourceContact.FirstName);
				if (result != 0)
				{
					return result;
				}
			}
			// Among different kinds on a tie, Birthday sorts after every other kind; the rest
			// follow enum order. For example, Task (4) sorts after Anniversary (1).
			if (this.Kind != other.Kind)
			{
				if (this.Kind == CalendarItemKind.Birthday)
				{
					return 1;
				}
				return other.Kind == CalendarItemKind.Birthday ? -1 : this.Kind.CompareTo(other.Kind);
			}
			return 0;
		}

		/// <summary>
		/// From ItemDate: SortDate is the next occurrence on or after today (yearly kinds) or the due date (tasks),
		/// Occurrence the year count at SortDate (age, n-th anniversary), Sequence the days left until SortDate.
		/// </summary>
		private void ComputeNextDate()
		{
			DateTime today = DateTime.Today;
			this.Occurrence = 0;
			// A no-date item keeps its raw date as SortDate, with Sequence and Occurrence both 0.
			if (EventRepository.IsNoDate(this.ItemDate))
			{
				this.SortDate = this.ItemDate;
				this.Sequence = 0;
				return;
			}
			// Tasks keep their due date even when it has passed. Dates on or after today are used
			// as they are, with Occurrence 0.
			if (this.Kind == CalendarItemKind.Task || this.ItemDate.Date >= today)
			{
				this.SortDate = this.ItemDate.Date;
			}
			else
			{
				// Example: ItemDate is 30 years and 2 months before today. Occurrence starts at
				// 30, that year's date lies 2 months back, so Occurrence becomes 31 and SortDate
				// is about 10 months ahead. AddYears turns 29 February into 28 February in
				// non-leap years.
				this.Occurrence = today.Year - this.ItemDate.Year;
				this.SortDate = this.ItemDate.Date.AddYears(this.Occurrence);
				if (this.SortDate < today)
				{
					this.Occurrence++;
					this.SortDate = this.ItemDate.Date.AddYears(this.Occurrence);
				}
			}
			// Whole days until SortDate. It is 0 when SortDate is today and negative for an
			// overdue task.
			this.Sequence = (this.SortDate - today).Days;
		}

		/// <summary>The item's date changed: read it again, compute the next date and tell the listeners.</summary>
		internal void OnDateChanged(object sender, EventArgs e)
		{
			// Rereads the date from the source that matches the kind.
			switch (this.Kind)
			{
				case CalendarItemKind.Anniversary:
					this.ItemDate = this.Owner.sourceContact.Anniversary;
					break;
				case CalendarItemKind.Birthday:
					this.ItemDate = this.Owner.sourceContact.Birthday;
					break;
				case CalendarItemKind.SpecialLinked:
					this.ItemDate = this.Special.Date;
					break;
				case CalendarItemKind.Unlinked:
					this.ItemDate = this.Unlinked.Date;
					break;
				case CalendarItemKind.Task:
					this.ItemDate = this.LinkedTask.DueDate;
					break;
			}
			this.ComputeNextDate();
			// Listeners are raised only after SortDate has been recomputed, so they see the new
			// value.
			if (this.dateChanged != null)
			{
				this.dateChanged(this, EventArgs.Empty);
			}
		}

		public void AddChangedHandler(EventHandler handler)
		{
			this.dateChanged += handler;
		}

		public string GetName()
		{
			switch (this.Kind)
			{
				case CalendarItemKind.Unlinked:
					return this.Unlinked.Title;
				case CalendarItemKind.Task:
					return this.LinkedTask.Subject;
				default:
					// Birthday, Anniversary and SpecialLinked items all show the owner's display
					// name.
					return this.Owner.DisplayName;
			}
		}

		public string GetDetail()
		{
			RenderContext context = SharedRenderState.Context;
			switch (this.Kind)
			{
				case CalendarItemKind.Birthday:
					return context.GetString("Item.Birthday");
				case CalendarItemKind.Anniversary:
					return context.GetString("Item.Anniversary");
				case CalendarItemKind.SpecialLinked:
					return this.Special.Title;
				case CalendarItemKind.Unlinked:
					return this.Unlinked.Detail;
				default:
					return context.GetString("Item.Task");
			}
		}

		/// <summary>The next date; with the year count for birthdays, anniversaries and events that show their counter.</summary>
		public string GetDateText()
		{
			RenderContext context = SharedRenderState.Context;
			if (EventRepository.IsNoDate(this.SortDate))
			{
				return context.GetString("Item.NoDate");
			}
			// Birthdays and anniversaries always show the year count; special and free-standing
			// events show it only when their ShowCounter is set.
			bool counter = this.Kind == CalendarItemKind.Birthday || this.Kind == CalendarItemKind.Anniversary
				|| (this.Kind == CalendarItemKind.SpecialLinked && this.Special.ShowCounter)
				|| (this.Kind == CalendarItemKind.Unlinked && this.Unlinked.ShowCounter);
			if (counter)
			{
				return context.GetString("Item.DateCounter", this.SortDate, this.Occurrence);
			}
			return context.GetString("Item.Date", this.SortDate);
		}

		/// <summary>The contact's photo, the free-standing event's image (its Source file), none for tasks.</summary>
		public OGLImage GetPicture()
		{
			switch (this.Kind)
			{
				case CalendarItemKind.Task:
					return null;
				case CalendarItemKind.Unlinked:
					// With an empty Source there is no picture; otherwise the texture is looked up
					// by that path.
					if (string.IsNullOrEmpty(this.Unlinked.Source))
					{
						return null;
					}
					return UniversalSkinContainer.MainContainer.GetTexture(this.Unlinked.Source);
				default:
					return this.Owner.GetPicture();
			}
		}

		public enum CalendarItemKind
		{
			Birthday = 0,
			Anniversary = 1,
			SpecialLinked = 2,
			Unlinked = 3,
			Task = 4,
			/// <summary>
			/// None has the same value as Birthday, so it compares and switches as Birthday.
			/// </summary>
			None = Birthday
		}
	}
}

using Microsoft.WindowsMobile.PocketOutlook;
using System;

namespace Reminders
{
	public partial class CalendarItem : IComparable
	{
		protected DateTime ItemDate;
		public CalendarItemKind Kind;
		public ContactEntry Owner;
		public SpecialEvent Special;
		public UnlinkedEvent Unlinked2;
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
					owner.sourceContact.AnniversaryChanged += new EventHandler(this.kk);
					break;
				case CalendarItemKind.Birthday:
					this.ItemDate = owner.sourceContact.Birthday;
					owner.sourceContact.BirthdayChanged += new EventHandler(this.kk);
					break;
			}
			this.tr();
		}

		public CalendarItem(ContactEntry owner, SpecialEvent special)
		{
			this.Owner = owner;
			this.Kind = CalendarItemKind.SpecialLinked;
			this.Special = special;
			this.ItemDate = special.Date;
			this.tr();
			this.Owner.jy(this);
		}

		public CalendarItem(UnlinkedEvent unlinked)
		{
			this.Owner = null;
			this.Kind = CalendarItemKind.Unlinked;
			this.Unlinked2 = unlinked;
			this.ItemDate = unlinked.Date;
			this.tr();
		}

		public CalendarItem(Task task)
		{
			this.Owner = null;
			this.Kind = CalendarItemKind.Task;
			this.LinkedTask = task;
			this.ItemDate = task.DueDate;
			this.tr();
		}

		public int CompareTo(object obj)
		{
			CalendarItem other = (CalendarItem)obj;
			if (EventRepository.lk(this.SortDate))
			{
				return -1;
			}
			if (EventRepository.lk(other.SortDate))
			{
				return 1;
			}
			int result = this.SortDate.CompareTo(other.SortDate);
			if (result != 0)
			{
				return result;
			}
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
			if (this.Kind != other.Kind)
			{
				if (this.Kind == CalendarItemKind.Birthday)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		public enum CalendarItemKind
		{
			Birthday = 0,
			Anniversary = 1,
			SpecialLinked = 2,
			Unlinked = 3,
			Task = 4
		}
	}
}

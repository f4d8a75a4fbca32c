/*
 * Wraps a Pocket Outlook contact with its display name (set by EventRepository.Load), a cached
 * photo and the items of its special events. SetPicture stores the photo and then raises the
 * ContactChangedHandler listeners added through AddChangedHandler.
 */
using Microsoft.WindowsMobile.PocketOutlook;
using Renderer.OGL1Engine;
using System.Collections.Generic;

namespace Reminders
{
	public partial class ContactEntry
	{
		public Contact sourceContact;
		protected OGLImage PhotoImage;
		private ContactChangedHandler contactChanged;
		public string DisplayName = string.Empty;
		/// <summary>
		/// Filled by CalendarItem's special-event constructor through AddEvent and emptied by
		/// EventRepository.Remove.
		/// </summary>
		public List<CalendarItem> Events = new List<CalendarItem>();

		public ContactEntry(Contact contact)
		{
			this.sourceContact = contact;
		}

		/// <summary>Adds a special event's item to the contact's events.</summary>
		public void AddEvent(CalendarItem item)
		{
			this.Events.Add(item);
		}

		public OGLImage GetPicture()
		{
			return this.PhotoImage;
		}

		/// <summary>Keeps the contact's photo and tells the contact's rows.</summary>
		public void SetPicture(OGLImage image)
		{
			this.PhotoImage = image;
			// With no handler added, the photo is stored and nothing is raised.
			if (this.contactChanged != null)
			{
				this.contactChanged(this);
			}
		}

		public void AddChangedHandler(ContactChangedHandler handler)
		{
			this.contactChanged += handler;
		}

		public delegate void ContactChangedHandler(ContactEntry entry);
	}
}

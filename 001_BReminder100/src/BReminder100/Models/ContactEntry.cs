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
		public List<CalendarItem> Events = new List<CalendarItem>();

		public ContactEntry(Contact contact)
		{
			this.sourceContact = contact;
		}

		public delegate void ContactChangedHandler(ContactEntry entry);
	}
}

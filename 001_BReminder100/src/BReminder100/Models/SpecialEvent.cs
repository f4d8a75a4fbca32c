using SharedState;
using System;
using System.Xml;

namespace Reminders
{
	public partial class SpecialEvent
	{
		public const string ElementName = "event";
		public DateTime Date;
		public string Title;
		public string Notes;
		public bool IsRecurring;
		public bool IsHidden;

		public SpecialEvent()
		{
			this.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			this.Title = SharedRenderState.Context.gu("Common.SpecialEvent", new object[0]);
			this.Notes = string.Empty;
			this.IsRecurring = false;
		}

		public SpecialEvent(XmlReader reader)
		{
			this.kt(reader);
		}
	}
}

/*
 * Holds a special event's fields and round-trips them through the attributes of an "event"
 * element. The default constructor sets today's date with no time part and a localized default
 * title. The reader constructor takes every field from attributes: missing text becomes empty and
 * missing flags become false. WriteXml writes every field, so a saved event reads back with the
 * same values.
 */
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
		public bool IsBirthday;
		public bool ShowCounter;
		public string IconPath = string.Empty;

		public SpecialEvent()
		{
			// Only the date part is kept, so the time of day is midnight.
			this.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			this.Title = SharedRenderState.Context.GetString("Common.SpecialEvent");
			this.Notes = string.Empty;
			this.IsRecurring = false;
		}

		public SpecialEvent(XmlReader reader)
		{
			this.ReadXml(reader);
		}

		/// <summary>Reads the fields from the attributes of an "event" element (the contact it belongs to is read by the repository).</summary>
		private void ReadXml(XmlReader reader)
		{
			// A missing or empty date attribute becomes the no-date value from ReadDate.
			this.Date = EventRepository.ReadDate(reader.GetAttribute("date"));
			this.Title = reader.GetAttribute("title") ?? string.Empty;
			this.Notes = reader.GetAttribute("notes") ?? string.Empty;
			// Only the exact lowercase text "true" sets a flag; "True" or "1" read as false.
			this.IsRecurring = reader.GetAttribute("recurring") == "true";
			this.IsHidden = reader.GetAttribute("hidden") == "true";
			this.IsBirthday = reader.GetAttribute("birthday") == "true";
			this.ShowCounter = reader.GetAttribute("counter") == "true";
			this.IconPath = reader.GetAttribute("icon") ?? string.Empty;
		}

		/// <summary>Writes the fields as attributes of the open "event" element.</summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("date", EventRepository.WriteDate(this.Date));
			writer.WriteAttributeString("title", this.Title);
			writer.WriteAttributeString("notes", this.Notes);
			writer.WriteAttributeString("recurring", this.IsRecurring ? "true" : "false");
			writer.WriteAttributeString("hidden", this.IsHidden ? "true" : "false");
			writer.WriteAttributeString("birthday", this.IsBirthday ? "true" : "false");
			writer.WriteAttributeString("counter", this.ShowCounter ? "true" : "false");
			// IconPath is written even when empty, so it reads back as empty rather than missing.
			writer.WriteAttributeString("icon", this.IconPath);
		}
	}
}

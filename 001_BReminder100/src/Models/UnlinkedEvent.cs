/*
 * Holds a free-standing event's fields and round-trips them through the attributes of an
 * "unlevent" element, following the same rules as SpecialEvent. Source is the image path that
 * CalendarItem.GetPicture loads, and IsEnabled and IsNotified are stored as flags. The Icon image
 * lives only in memory, while its IconPath is saved.
 */
using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Xml;

namespace Reminders
{
	public partial class UnlinkedEvent
	{
		public const string ElementName = "unlevent";
		public DateTime Date;
		public string Title;
		public string Detail;
		public string Remarks;
		public string Source;
		public bool IsEnabled;
		public bool IsNotified;
		/// <summary>
		/// Neither ReadXml nor WriteXml touches this field, so it is not kept in the events file.
		/// </summary>
		public OGLImage Icon;
		public bool IsBirthday;
		public bool ShowCounter;
		public string IconPath = string.Empty;

		public UnlinkedEvent()
		{
			this.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			this.Title = SharedRenderState.Context.GetString("Common.UnlinkedEvent");
			this.Detail = string.Empty;
			this.Remarks = string.Empty;
			this.Source = string.Empty;
			// A new event starts with IsEnabled false; IsNotified, IsBirthday and ShowCounter also
			// start false by default.
			this.IsEnabled = false;
		}

		public UnlinkedEvent(XmlReader reader)
		{
			this.ReadXml(reader);
		}

		/// <summary>Reads the fields from the attributes of an "unlevent" element.</summary>
		private void ReadXml(XmlReader reader)
		{
			// A missing or empty date becomes the no-date value, and the item then sorts first.
			this.Date = EventRepository.ReadDate(reader.GetAttribute("date"));
			this.Title = reader.GetAttribute("title") ?? string.Empty;
			this.Detail = reader.GetAttribute("detail") ?? string.Empty;
			this.Remarks = reader.GetAttribute("remarks") ?? string.Empty;
			// An absent attribute gives an empty Source, so GetPicture returns null.
			this.Source = reader.GetAttribute("source") ?? string.Empty;
			// Only the exact text "true" sets a flag.
			this.IsEnabled = reader.GetAttribute("enabled") == "true";
			this.IsNotified = reader.GetAttribute("notified") == "true";
			this.IsBirthday = reader.GetAttribute("birthday") == "true";
			this.ShowCounter = reader.GetAttribute("counter") == "true";
			this.IconPath = reader.GetAttribute("icon") ?? string.Empty;
		}

		/// <summary>Writes the fields as attributes of the open "unlevent" element.</summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("date", EventRepository.WriteDate(this.Date));
			writer.WriteAttributeString("title", this.Title);
			writer.WriteAttributeString("detail", this.Detail);
			writer.WriteAttributeString("remarks", this.Remarks);
			writer.WriteAttributeString("source", this.Source);
			writer.WriteAttributeString("enabled", this.IsEnabled ? "true" : "false");
			writer.WriteAttributeString("notified", this.IsNotified ? "true" : "false");
			writer.WriteAttributeString("birthday", this.IsBirthday ? "true" : "false");
			writer.WriteAttributeString("counter", this.ShowCounter ? "true" : "false");
			writer.WriteAttributeString("icon", this.IconPath);
		}
	}
}

using Reminders;
using Microsoft.WindowsMobile.PocketOutlook;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Reminders
{
	/// <summary>
	/// The events file (FilePath): &lt;events&gt; holding one &lt;event contact="display name" .../&gt; per special
	/// event (linked to the contact of that name) and one &lt;unlevent .../&gt; per free-standing event, the
	/// fields as attributes, dates as yyyy-MM-dd.
	/// </summary>
	public partial class EventRepository
	{
		public const long CutoffTicks = 504911232000000000L;
		/// <summary>
		/// ReadDate turns a missing date into these ticks, which IsNoDate reports as no date.
		/// </summary>
		public const long NoDateTicks = 1420062624000000000L;
		public string FilePath;
		private OutlookSession session = new OutlookSession();
		private List<CalendarItem> items = new List<CalendarItem>();
		private List<ContactEntry> contacts = new List<ContactEntry>();
		/// <summary>Special events whose contact (by name) is not in Pocket Outlook now: kept, and written back by Save.</summary>
		private List<KeyValuePair<string, SpecialEvent>> unmatched = new List<KeyValuePair<string, SpecialEvent>>();

		public EventRepository(string path)
		{
			// Unlike AppConfig.Load, only a leading backslash counts as absolute here. A relative
			// name is joined to the program's folder with exactly one separator.
			if (!path.StartsWith(@"\"))
			{
				string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				if (!directoryName.EndsWith(@"\"))
				{
					directoryName += @"\";
				}
				path = directoryName + path;
			}
			this.FilePath = path;
			// Building a repository reads Pocket Outlook and the events file and replaces
			// AppState.Items.
			this.Load();
		}

		private const string RootElementName = "events";
		private const string ContactAttribute = "contact";
		private const string DateFormat = "yyyy-MM-dd";

		/// <summary>True when the date is Pocket Outlook's "no date" (at or before 1601-01-01, at or after 4501-01-01).</summary>
		public static bool IsNoDate(DateTime date)
		{
			// Both bounds are inclusive.
			return date.Ticks <= CutoffTicks || date.Ticks >= NoDateTicks;
		}

		/// <summary>The name a contact's rows show and its special events name it by.</summary>
		public static string NameOf(Contact contact)
		{
			// Trim drops the space when a part is empty, so a first name "Ann" with no last name
			// gives "Ann".
			return (contact.FirstName + " " + contact.LastName).Trim();
		}

		/// <summary>Reads the contacts and tasks of Pocket Outlook and the events file into the items, in next-date order.</summary>
		private void Load()
		{
			AppState.IsLoading = true;
			// All three lists are emptied first, so the items hold only what this read finds.
			this.items.Clear();
			this.contacts.Clear();
			this.unmatched.Clear();
			foreach (Contact contact in this.session.Contacts.Items)
			{
				ContactEntry entry = new ContactEntry(contact);
				entry.DisplayName = EventRepository.NameOf(contact);
				this.contacts.Add(entry);
				if (!EventRepository.IsNoDate(contact.Birthday))
				{
					this.items.Add(new CalendarItem(entry, CalendarItem.CalendarItemKind.Birthday));
				}
				if (!EventRepository.IsNoDate(contact.Anniversary))
				{
					this.items.Add(new CalendarItem(entry, CalendarItem.CalendarItemKind.Anniversary));
				}
			}
			foreach (Task task in this.session.Tasks.Items)
			{
				// Completed tasks are not listed at all.
				if (!task.Complete)
				{
					this.items.Add(new CalendarItem(task));
				}
			}
			// A missing or empty file means no events; reading an empty file as XML would throw.
			if (File.Exists(this.FilePath) && new FileInfo(this.FilePath).Length > 0)
			{
				using (XmlReader reader = XmlReader.Create(this.FilePath))
				{
					while (reader.Read())
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						if (reader.Name == SpecialEvent.ElementName)
						{
							// Matched by display name. With duplicate names, the first contact in
							// Pocket Outlook order gets the event.
							ContactEntry owner = this.contacts.Find(delegate(ContactEntry c) { return c.DisplayName == reader.GetAttribute(ContactAttribute); });
							SpecialEvent special = new SpecialEvent(reader);
							if (owner != null)
							{
								this.items.Add(new CalendarItem(owner, special));
							}
							else
							{
								// Kept with the name as read, so Save writes it back and it
								// matches again once such a contact exists.
								this.unmatched.Add(new KeyValuePair<string, SpecialEvent>(reader.GetAttribute(ContactAttribute), special));
							}
						}
						else if (reader.Name == UnlinkedEvent.ElementName)
						{
							this.items.Add(new CalendarItem(new UnlinkedEvent(reader)));
						}
					}
				}
			}
			this.items.Sort();
			// The same list object, so later adds, removes and sorts show in AppState.Items
			// directly.
			AppState.Items = this.items;
			AppState.IsLoading = false;
			AppState.IsReady = true;
		}

		/// <summary>Links a new special event to the contact, lists it and saves the events file.</summary>
		public CalendarItem AddSpecial(ContactEntry owner, SpecialEvent special)
		{
			CalendarItem item = new CalendarItem(owner, special);
			this.items.Add(item);
			this.items.Sort();
			// Every change rewrites the whole file and reschedules the reminders.
			this.Save();
			return item;
		}

		/// <summary>Lists a new free-standing event and saves the events file.</summary>
		public CalendarItem AddUnlinked(UnlinkedEvent unlinked)
		{
			CalendarItem item = new CalendarItem(unlinked);
			this.items.Add(item);
			this.items.Sort();
			this.Save();
			return item;
		}

		/// <summary>An item's event was edited: its next date is computed again and the events file saved.</summary>
		public void Update(CalendarItem item)
		{
			// The next date must be recomputed before sorting, or the item sorts by its old date.
			item.OnDateChanged(this, EventArgs.Empty);
			this.items.Sort();
			this.Save();
		}

		/// <summary>Takes the item off the list (and off its contact's events) and saves the events file.</summary>
		public void Remove(CalendarItem item)
		{
			this.items.Remove(item);
			if (item.Owner != null)
			{
				// Owner is null for tasks and free-standing events.
				item.Owner.Events.Remove(item);
			}
			this.Save();
		}

		/// <summary>Writes the special and free-standing events to the events file.</summary>
		public void Save()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Rewrites the file from scratch on every save.
			using (XmlWriter writer = XmlWriter.Create(this.FilePath, settings))
			{
				writer.WriteStartElement(RootElementName);
				// Only special and free-standing events are written; birthdays, anniversaries and
				// tasks come from Pocket Outlook.
				foreach (CalendarItem item in this.items)
				{
					if (item.Kind == CalendarItem.CalendarItemKind.SpecialLinked)
					{
						writer.WriteStartElement(SpecialEvent.ElementName);
						writer.WriteAttributeString(ContactAttribute, item.Owner.DisplayName);
						item.Special.WriteXml(writer);
						writer.WriteEndElement();
					}
					else if (item.Kind == CalendarItem.CalendarItemKind.Unlinked)
					{
						writer.WriteStartElement(UnlinkedEvent.ElementName);
						item.Unlinked.WriteXml(writer);
						writer.WriteEndElement();
					}
				}
				// Unmatched events are written after the listed ones, so their order in the file
				// can change.
				foreach (KeyValuePair<string, SpecialEvent> pair in this.unmatched)
				{
					writer.WriteStartElement(SpecialEvent.ElementName);
					writer.WriteAttributeString(ContactAttribute, pair.Key);
					pair.Value.WriteXml(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			// Null until the scheduler exists; saves before then do not reschedule.
			if (AppState.Scheduler != null)
			{
				AppState.Scheduler.Schedule();
			}
		}

		internal static DateTime ReadDate(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return new DateTime(NoDateTicks);
			}
			// Throws FormatException for any other layout, such as "2024-3-5".
			return DateTime.ParseExact(value, DateFormat, CultureInfo.InvariantCulture);
		}

		internal static string WriteDate(DateTime date)
		{
			// The invariant culture keeps the written digits and calendar independent of the
			// device's culture.
			return date.ToString(DateFormat, CultureInfo.InvariantCulture);
		}
	}
}

using Reminders;
using Microsoft.WindowsMobile.PocketOutlook;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Reminders
{
	public partial class EventRepository
	{
		public const long CutoffTicks = 504911232000000000L;
		public const long MinTicks = 1420062624000000000L;
		public string FilePath;
		private OutlookSession session = new OutlookSession();
		private List<CalendarItem> items = new List<CalendarItem>();
		private List<ContactEntry> contacts = new List<ContactEntry>();

		public EventRepository(string path)
		{
			if (!path.StartsWith(@"\"))
			{
				string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
				if (!directoryName.EndsWith(@"\"))
				{
					directoryName += @"\";
				}
				path = directoryName + path;
			}
			this.FilePath = path;
			this.ts();
		}
	}
}

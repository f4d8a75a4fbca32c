using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Reminders
{
	/// <summary>
	/// The program's settings, kept in one XML file next to the program (every public field is a setting).
	/// Loaded at start (defaults when there is no file yet: then it is the first run), saved by the settings window.
	/// </summary>
	[XmlRoot("config")]
	public class AppConfig
	{
		public const string DefaultFileName = "config.xml";

		/// <summary>True when there was no settings file yet (the program's first start).</summary>
		[XmlIgnore]
		public bool FirstRun = true;

		public string Language = @"Languages\English.xml";
		public string Skin = "Default";
		public string EventsFile = "events.xml";

		[XmlIgnore]
		public string FilePath;

		/// <summary>Reads the settings file (a relative path is taken from the program's folder).</summary>
		public static AppConfig Load(string path)
		{
			// A leading backslash counts as rooted. Anything else is joined to the program's
			// folder, so config.xml becomes <program folder>\config.xml.
			if (!path.StartsWith(@"\") && !Path.IsPathRooted(path))
			{
				path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + path;
			}
			AppConfig config = new AppConfig();
			if (File.Exists(path))
			{
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					// The serializer builds a new AppConfig first, so settings missing from the
					// file keep their field defaults. Malformed XML throws from here.
					config = (AppConfig)new XmlSerializer(typeof(AppConfig)).Deserialize(stream);
				}
				// FirstRun is not serialized, so it stays true only when no file existed.
				config.FirstRun = false;
			}
			// FilePath is not serialized; setting it here makes Save write back to the file that
			// was read.
			config.FilePath = path;
			return config;
		}

		public void Save()
		{
			// FileMode.Create replaces any existing file completely.
			using (FileStream stream = new FileStream(this.FilePath, FileMode.Create, FileAccess.Write))
			{
				new XmlSerializer(typeof(AppConfig)).Serialize(stream, this);
			}
		}

		/// <summary>Reminders through the device's notifications: of which items, how many days before the date,
		/// at which time of the day (minutes after midnight); a reminder comes again SnoozeRepeat times, SnoozeMinutes apart.</summary>
		public bool RemindContacts = true;
		public bool RemindEvents = true;
		public bool RemindTasks = true;
		public int RemindDaysBefore = 0;
		public int TaskRemindDaysBefore = 0;
		/// <summary>
		/// Minutes after midnight: 9 * 60 = 540 is 09:00.
		/// </summary>
		public int RemindTime = 9 * 60;
		public int SnoozeMinutes = 10;
		public int SnoozeRepeat = 2;

		/// <summary>The serial typed into the Register page.</summary>
		public string Serial = string.Empty;

		/// <summary>What the list shows: which kinds of items, and how many days ahead (tasks apart; tasks without a due date apart).</summary>
		public int DaysAhead = 365;
		public bool ShowBirthdays = true;
		public bool ShowAnniversaries = true;
		public bool ShowEvents = true;
		public bool ShowTasks = true;
		public bool ShowUndatedTasks = true;
		public int TaskDaysAhead = 365;
	}
}

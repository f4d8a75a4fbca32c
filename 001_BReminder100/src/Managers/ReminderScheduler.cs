using System;
using System.Collections.Generic;
using System.Text;

namespace Reminders
{
	/// <summary>
	/// Reminds through the device's notifications: one notification per upcoming item that the settings and the
	/// item's flags say to remind of (title and text from the item, time from its next date). Each notification
	/// starts the program again with <see cref="RunArgument"/> at its time, and the device starts it again at the
	/// next day, so that the next dates (and a reminder's snooze repeats) are scheduled anew.
	/// </summary>
	public class ReminderScheduler
	{
		/// <summary>The command line the device starts the program with at a scheduled time.</summary>
		public const string RunArgument = "AppRunAtTime";
		private const NativeMethods.NotificationFlags Flags = NativeMethods.NotificationFlags.Dialog | NativeMethods.NotificationFlags.Led | NativeMethods.NotificationFlags.Vibrate;
		/// <summary>
		/// The full assembly path; ClearNotifications matches notifications by this exact string.
		/// </summary>
		private string application = typeof(ReminderScheduler).Assembly.Location;
		private List<CalendarItem> watchedItems = new List<CalendarItem>();

		public ReminderScheduler()
		{
			// Index 0 is the program itself, so only a real argument counts.
			if (Array.IndexOf(Environment.GetCommandLineArgs(), RunArgument) > 0)
			{
				NativeMethods.PowerOn();
			}
			// the maker's engine sets the notifications: it starts with the program's key and the saved serial
			AppState.IsRegistered = NativeMethods.BRInit(AppState.SerialKey, Encoding.Unicode.GetBytes(AppState.Config.Serial ?? string.Empty));
			// Runs in the constructor, so AppState.Config and AppState.Items must be set before
			// the scheduler is created.
			this.Schedule();
		}

		/// <summary>Clears the notifications set before and sets one for each item due.</summary>
		public void Schedule()
		{
			// Clearing first means repeated calls leave one set of notifications, not duplicates.
			NativeMethods.ClearNotifications(this.application);
			AppConfig config = AppState.Config;
			DateTime now = DateTime.Now;
			foreach (CalendarItem item in AppState.Items)
			{
				// The change handler is attached once per item; removed items stay in
				// watchedItems.
				if (!this.watchedItems.Contains(item))
				{
					this.watchedItems.Add(item);
					item.AddChangedHandler(new EventHandler(this.OnItemChanged));
				}
				if (!ReminderScheduler.IsReminded(item, config))
				{
					continue;
				}
				int daysBefore = item.Kind == CalendarItem.CalendarItemKind.Task ? config.TaskRemindDaysBefore : config.RemindDaysBefore;
				// A SortDate of 10 May, 2 days before and RemindTime 540 give 8 May 09:00.
				DateTime time = item.SortDate.Date.AddDays(-daysBefore).AddMinutes(config.RemindTime);
				// a reminder that has come comes again, SnoozeMinutes apart, SnoozeRepeat times
				for (int repeat = 0; time <= now && repeat < config.SnoozeRepeat && config.SnoozeMinutes > 0; repeat++)
				{
					time = time.AddMinutes(config.SnoozeMinutes);
				}
				// With 09:00 already past at 09:15, SnoozeMinutes 10 and SnoozeRepeat 2, the time
				// moves to 09:10 and then 09:20, which is set. At 09:25 nothing is set.
				if (time > now)
				{
					NativeMethods.CeSetUserNotificationEx(0,
						new NativeMethods.UserNotification(time, this.application, RunArgument),
						new NativeMethods.NotificationDialog(Flags, item.GetName(), item.GetDetail()));
				}
			}
			// Wakes the program at midnight to schedule the next day's reminders.
			NativeMethods.RunAppAtTime(this.application, DateTime.Today.AddDays(1));
		}

		/// <summary>What the settings and the item's own flags say: a dated item the list shows (upcoming), not hidden, enabled, or a task with its reminder set.</summary>
		private static bool IsReminded(CalendarItem item, AppConfig config)
		{
			// Undated items and items the list hides never get reminders.
			if (EventRepository.IsNoDate(item.SortDate) || !AppState.IsListed(item))
			{
				return false;
			}
			switch (item.Kind)
			{
				case CalendarItem.CalendarItemKind.SpecialLinked:
					return config.RemindEvents && !item.Special.IsHidden;
				case CalendarItem.CalendarItemKind.Unlinked:
					return config.RemindEvents && item.Unlinked.IsEnabled;
				case CalendarItem.CalendarItemKind.Task:
					return config.RemindTasks && item.LinkedTask.ReminderSet;
				default:
					return config.RemindContacts;
			}
		}

		private void OnItemChanged(object sender, EventArgs e)
		{
			// Any item change reschedules every reminder.
			this.Schedule();
		}
	}
}

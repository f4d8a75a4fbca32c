using System;
using System.Collections.Generic;

namespace Reminders
{
	/// <summary>
	/// Reminds through the device's notifications: one notification per upcoming item that the settings and the
	/// item's flags say to remind of (title and text from the item, time from its next date). Each notification
	/// starts the program again with <see cref="RunArgument"/> at its time, and the device starts it again at the
	/// next day, so that the next dates are scheduled anew.
	/// </summary>
	public class ReminderScheduler
	{
		/// <summary>The command line the device starts the program with at a scheduled time.</summary>
		public const string RunArgument = "AppRunAtTime";
		private const NativeMethods.NotificationFlags Flags = NativeMethods.NotificationFlags.Dialog | NativeMethods.NotificationFlags.Led | NativeMethods.NotificationFlags.Vibrate;
		private string application = typeof(ReminderScheduler).Assembly.Location;
		private List<CalendarItem> watchedItems = new List<CalendarItem>();

		public ReminderScheduler()
		{
			if (Array.IndexOf(Environment.GetCommandLineArgs(), RunArgument) > 0)
			{
				NativeMethods.PowerOn();
			}
			this.Schedule();
		}

		/// <summary>Clears the notifications set before and sets one for each item due.</summary>
		public void Schedule()
		{
			NativeMethods.ClearNotifications(this.application);
			AppConfig config = AppState.Config;
			DateTime now = DateTime.Now;
			foreach (CalendarItem item in AppState.Items)
			{
				if (!this.watchedItems.Contains(item))
				{
					this.watchedItems.Add(item);
					item.AddChangedHandler(new EventHandler(this.OnItemChanged));
				}
				if (!config.Reminders || !ReminderScheduler.IsReminded(item))
				{
					continue;
				}
				DateTime time = item.SortDate.Date.AddDays(-config.ReminderDays).AddHours(config.ReminderHour);
				if (time > now)
				{
					NativeMethods.CeSetUserNotificationEx(0,
						new NativeMethods.UserNotification(time, this.application, RunArgument),
						new NativeMethods.NotificationDialog(Flags, item.GetName(), item.GetDetail()));
				}
			}
			NativeMethods.RunAppAtTime(this.application, DateTime.Today.AddDays(1));
		}

		/// <summary>The item's own flags: a dated item, not hidden, enabled, or a task with its reminder set.</summary>
		private static bool IsReminded(CalendarItem item)
		{
			if (EventRepository.lk(item.SortDate))
			{
				return false;
			}
			switch (item.Kind)
			{
				case CalendarItem.CalendarItemKind.SpecialLinked:
					return !item.Special.IsHidden;
				case CalendarItem.CalendarItemKind.Unlinked:
					return item.Unlinked2.IsEnabled;
				case CalendarItem.CalendarItemKind.Task:
					return item.LinkedTask.ReminderSet;
				default:
					return true;
			}
		}

		private void OnItemChanged(object sender, EventArgs e)
		{
			this.Schedule();
		}
	}
}

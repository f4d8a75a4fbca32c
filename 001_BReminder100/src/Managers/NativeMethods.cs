/*
 * Wraps Windows CE calls for forcing power on, launching an app at a time, and reading and
 * clearing user notifications, plus two imports from BREngine. CeSetUserNotificationEx is also
 * taken from BREngine rather than coredll. ClearNotifications first asks for the handle count and
 * then fills an array. It reads each notification into a pinned buffer and clears those whose
 * trigger application equals the given string. UserNotification and NotificationDialog are
 * sequential-layout classes whose field order is what gets marshalled.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Reminders
{
	public class NativeMethods
	{
		private const int PowerStateOn = 65536;
		private const int PowerForce = 4096;

		[DllImport("coredll.dll", EntryPoint = "SetSystemPowerState", SetLastError = true)]
		private static extern int SetSystemPowerState(IntPtr systemState, int stateFlags, int options);

		[DllImport("coredll.dll", EntryPoint = "CeRunAppAtTime", SetLastError = true)]
		private static extern bool CeRunAppAtTime(string application, ref SystemTime time);

		[DllImport("BREngine", EntryPoint = "CeSetUserNotificationEx", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern int CeSetUserNotificationEx(int notification, UserNotification trigger, NotificationDialog dialog);

		[DllImport("coredll.dll", EntryPoint = "CeClearUserNotification", SetLastError = true)]
		private static extern bool CeClearUserNotification(int notification);

		[DllImport("coredll.dll", EntryPoint = "CeGetUserNotification", SetLastError = true)]
		private static extern bool CeGetUserNotification(IntPtr notification, int bufferSize, out int bytesNeeded, byte[] buffer);

		[DllImport("coredll.dll", EntryPoint = "CeGetUserNotificationHandles", SetLastError = true)]
		private static extern bool CeGetUserNotificationHandles(IntPtr[] handles, int count, out int needed);

		[DllImport("BREngine", EntryPoint = "BRInit")]
		public static extern bool BRInit(byte[] key, byte[] data);

		internal static void PowerOn()
		{
			// Requests the power-on state with the force option; the native return value is
			// ignored.
			SetSystemPowerState(IntPtr.Zero, PowerStateOn, PowerForce);
		}

		internal static bool RunAppAtTime(string application, DateTime time)
		{
			// The DateTime is converted to the SystemTime layout and passed by reference.
			SystemTime systemTime = new SystemTime(time);
			return CeRunAppAtTime(application, ref systemTime);
		}

		/// <summary>Clears every notification whose trigger starts the application.</summary>
		internal static void ClearNotifications(string application)
		{
			int count;
			// A call with a null array and a count of 0 only reports how many handles exist.
			CeGetUserNotificationHandles(null, 0, out count);
			IntPtr[] handles = new IntPtr[count];
			// Returns when there are no handles or the fill call fails. On success, count is
			// updated to the number written.
			if (count == 0 || !CeGetUserNotificationHandles(handles, count, out count))
			{
				return;
			}
			foreach (IntPtr handle in handles)
			{
				int size;
				// A zero-size call only reports the buffer size this notification needs.
				CeGetUserNotification(handle, 0, out size, null);
				byte[] buffer = new byte[size];
				// The buffer is pinned so its address stays fixed while Marshal reads the pointers
				// inside it. The finally block always unpins it.
				GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned);
				try
				{
					if (CeGetUserNotification(handle, size, out size, buffer))
					{
						// CE_NOTIFICATION_INFO_HEADER: hNotification, dwStatus, pcent, pceun; pointers into the buffer
						IntPtr trigger = Marshal.ReadIntPtr(pinned.AddrOfPinnedObject(), 2 * IntPtr.Size);
						// Reads the application-string pointer at the offset of UserNotification's
						// "application" field. This only works while that class's field order
						// matches the native trigger layout.
						IntPtr triggerApplication = Marshal.ReadIntPtr(trigger, Marshal.OffsetOf(typeof(UserNotification), "application").ToInt32());
						if (Marshal.PtrToStringUni(triggerApplication) == application)
						{
							// The handle is passed as an int, as the import declares.
							CeClearUserNotification(handle.ToInt32());
						}
					}
				}
				finally
				{
					pinned.Free();
				}
			}
		}

		/// <summary>
		/// Values can be combined; for example, Led | Sound gives 9.
		/// </summary>
		[Flags]
		public enum NotificationFlags
		{
			Dialog = 4,
			Led = 1,
			Private = 32,
			Repeat = 16,
			Sound = 8,
			Vibrate = 2
		}
		public enum NotificationTriggerType
		{
			ClassicTime = 4,
			Event = 1,
			Period = 3,
			Time = 2
		}
		public enum SystemEvent
		{
			None,
			TimeChange,
			SyncEnd,
			OnACPower,
			OffACPower,
			NetConnect,
			NetDisconnect,
			DeviceChange,
			IRDiscovered,
			RS232Detected,
			RestoreEnd,
			Wakeup,
			TimeZoneChange,
			MachineNameChange,
			RndisFNDetected,
			InternetProxyChange
		}
		/// <summary>
		/// Fields are in SYSTEMTIME order (year, month, day of week, day, hour, minute, second,
		/// milliseconds), each a 16-bit value.
		/// </summary>
		public struct SystemTime
		{
			public short Year;
			public short Month;
			public short DayOfWeek;
			public short Day;
			public short Hour;
			public short Minute;
			public short Second;
			public short Milliseconds;

			public SystemTime(DateTime time)
			{
				this.Year = (short)time.Year;
				this.Month = (short)time.Month;
				// DayOfWeek converts with Sunday as 0.
				this.DayOfWeek = (short)time.DayOfWeek;
				this.Day = (short)time.Day;
				this.Hour = (short)time.Hour;
				this.Minute = (short)time.Minute;
				this.Second = (short)time.Second;
				this.Milliseconds = (short)time.Millisecond;
			}
		}
		[StructLayout(LayoutKind.Sequential)]
		public class UserNotification
		{
			internal int Size = 52;
			private int triggerType;
			private int triggerEvent;
			[MarshalAs(UnmanagedType.LPWStr)]
			private string application = string.Empty;
			[MarshalAs(UnmanagedType.LPWStr)]
			private string arguments;
			internal SystemTime ActivationTime;
			internal SystemTime ExpiryTime;

			public UserNotification(DateTime time, string application, string arguments)
			{
				// Always a time trigger; triggerEvent stays 0.
				this.triggerType = (int)NotificationTriggerType.Time;
				this.application = application;
				this.arguments = arguments;
				this.ActivationTime = new SystemTime(time);
				// Expiry is set to the same moment as activation.
				this.ExpiryTime = this.ActivationTime;
			}
		}
		[StructLayout(LayoutKind.Sequential)]
		public class NotificationDialog
		{
			private int actionFlags;
			[MarshalAs(UnmanagedType.LPWStr)]
			private string dialogTitle;
			[MarshalAs(UnmanagedType.LPWStr)]
			private string dialogText;
			[MarshalAs(UnmanagedType.LPWStr)]
			private string sound;
			/// <summary>
			/// maxSound and reserved are never assigned, so they marshal as 0. sound stays null
			/// unless another constructor sets it.
			/// </summary>
			private int maxSound;
			private int reserved;

			public NotificationDialog(NotificationFlags flags, string title, string text)
			{
				this.actionFlags = (int)flags;
				this.dialogTitle = title;
				this.dialogText = text;
			}
		}
	}
}

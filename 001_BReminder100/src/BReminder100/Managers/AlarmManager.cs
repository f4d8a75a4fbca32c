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
			private int maxSound;
			private int reserved;
		}
	}
}

/*
 * Holds process-wide state in static fields. These cover skins, the event repository, vibrator,
 * config, the item list, an image cache, the scheduler and the load flags. EventRepository.Load
 * sets IsLoading while it reads, then publishes its list into Items and sets IsReady. The class
 * also declares the native CheckSerial import and two delegates for reading a stream into a list
 * item or an iconic label.
 */
using Resources;
using Renderer.Controls;
using Renderer.OGL1Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using WindowsMobile.Led;
using Renderer.BaseObjects.Controls.Forms;

namespace Reminders
{
	internal static partial class AppState
	{
		public static UniversalSkinContainer Skins;
		public static EventRepository Repository;
		public static Vibration Vibrator;
		public static AppConfig Config;
		public static List<CalendarItem> Items;
		/// <summary>
		/// File patterns for PNG and JPG images.
		/// </summary>
		private static string[] imagePatterns = new string[]
		{
			"*.png",
			"*.jpg"
		};
		/// <summary>
		/// Starts at DateTime.MinValue.
		/// </summary>
		public static DateTime LastCheck = DateTime.MinValue;
		public static Stopwatch Timer = new Stopwatch();
		/// <summary>
		/// Images cached by string key.
		/// </summary>
		public static Dictionary<string, OGLImage> ImageCache = new Dictionary<string, OGLImage>();
		public static OGLImage DefaultImage;
		public static ReminderScheduler Scheduler;
		private static OpenDialog openDialog;
		private static InputTextWindow inputTextWindow;
		public static bool IsLoading = false;
		private static string lastPath = string.Empty;
		/// <summary>
		/// Set to true at the end of EventRepository.Load and never set back to false in the code
		/// shown.
		/// </summary>
		public static bool IsReady = false;


		/// <summary>The program's key for the maker's engine: CheckSerial and BRInit check a serial against it.</summary>
		public static byte[] SerialKey = System.Text.Encoding.Unicode.GetBytes("BReminder");
		/// <summary>The engine's answer at start (NativeMethods.BRInit with the saved serial).</summary>
		public static bool IsRegistered = false;

		/// <summary>
		/// Imported from the BREngine library; it takes the key and a serial as byte arrays.
		/// </summary>
		[DllImport("BREngine", EntryPoint = "CheckSerial")]
		public static extern bool CheckSerial(byte[] key, byte[] serial);

		public delegate void StreamReadHandler(Stream stream, ReminderListItem item);

		public delegate void IconReadHandler(Stream stream, TouchIconicLabel label);
    }
}

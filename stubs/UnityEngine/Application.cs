// Stand-in for Unity's Application, RuntimePlatform, Screen, SleepTimeout, SystemInfo and Debug.
// The host may set the folders and the screen; the log is printed and passed to Debug.logged.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		public static string dataPath = AppContext.BaseDirectory;
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }

		public static void Quit() { Engine.Quit(); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 240f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "0123456789abcdef";
		public static string operatingSystem = "Android OS 4.4.2 / API-19";
	}

	public static class Debug
	{
		/// <summary>Every printed line, for the host and the tests.</summary>
		public static event Action<string> logged;

		static void Print(string line)
		{
			Console.Out.WriteLine(line);
			if (logged != null) logged(line);
		}

		public static void Log(object message) { Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Print("Error: " + (message == null ? "Null" : message.ToString())); }
	}
}

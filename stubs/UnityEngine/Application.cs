// Stand-in for the Unity engine: Application (paths under a data folder the Player names, log callbacks, quit, OpenURL).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum SystemLanguage
	{
		Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
		Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35, Turkish = 37, Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_registered;
		static string s_dataFolder = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

		/// <summary>Stand-in hook: the folder the Player keeps PlayerPrefs and the app's data paths in.</summary>
		public static string DataFolder
		{
			get { return s_dataFolder; }
			set { s_dataFolder = Path.GetFullPath(value); PlayerPrefs.Reload(); }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(s_dataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string absoluteURL { get { return ""; } }

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always true in this stub; Unity returns false when it detects that the built application
		/// was altered.
		/// </summary>
		public static bool genuine { get { return true; } }
		public static string unityVersion { get { return "stand-in"; } }
		public static bool webSecurityEnabled { get { return false; } }
		public static string webSecurityHostUrl { get { return ""; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				if (!culture.IsNeutralCulture && culture.Name.Length > 0) culture = culture.Parent;
				return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// This stub only prints the URL, unlike Unity, which opens it in the system's default
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.RequestQuit(); }
		/// <summary>
		/// These overloads have empty bodies here, so no file is written, unlike Unity, which saves
		/// a PNG screenshot under that name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }

		public static event LogCallback logMessageReceived;
		public static void RegisterLogCallback(LogCallback handler) { s_registered = handler; }

		internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
		{
			s_registered?.Invoke(condition, stackTrace, type);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}
}

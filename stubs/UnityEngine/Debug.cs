// Stand-in for the Unity engine (UnityEngine): Debug (to the console), LogType, StackTraceUtility, Application, SystemInfo.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		/// <summary>
		/// The context object is dropped; in Unity it ties the message to that object in the
		/// editor.
		/// </summary>
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
			=> Application.Emit(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "", exception.ToString());
		/// <summary>
		/// Log and warning messages reach handlers with an empty stack trace; by default Unity
		/// gives one for every type.
		/// </summary>
		static void Write(LogType type, object message)
			=> Application.Emit(type, message?.ToString() ?? "Null", type == LogType.Log || type == LogType.Warning ? "" : StackTraceUtility.ExtractStackTrace());
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => Environment.StackTrace;
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Unknown = 42 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void ClearLogHandlers() => logMessageReceived = null;
		[ThreadStatic] static bool _inHandler;
		internal static void Emit(LogType type, string message, string stack, string consoleText = null)
		{
			if (EngineHost.ConsoleLogging)
			{
				if (type == LogType.Log) Console.WriteLine(message);
				else Console.Error.WriteLine($"{type}: {consoleText ?? message}");
			}
			if (_inHandler) return;
			_inHandler = true;
			try { logMessageReceived?.Invoke(message, stack, type); }
			catch (Exception e) { Console.Error.WriteLine("Exception in a log handler: " + e); }
			finally { _inHandler = false; }
		}

		public static string persistentDataPath => EngineHost.PersistentDataPath;
		public static string dataPath => EngineHost.DataPath;
		/// <summary>
		/// These are fixed whatever the host is: Android, English, not the editor, and reachable
		/// over a local network.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string unityVersion => "2017.4.0f1";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit() => EngineHost.QuitRequested = true;
		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	/// <summary>
	/// Every value is fixed or read from the host process, and both format checks always return
	/// true.
	/// </summary>
	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS 8.0.0 / API-26";
		public static string deviceModel => "Console Host";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Handheld;
		public static int systemMemorySize => 4096;
		public static int graphicsMemorySize => 1024;
		public static string graphicsDeviceName => "None";
		public static string graphicsDeviceVendor => "None";
		public static string processorType => "Generic";
		public static int processorCount => Environment.ProcessorCount;
		public static int maxTextureSize => 4096;
		public static bool SupportsTextureFormat(TextureFormat format) => true;
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}
}

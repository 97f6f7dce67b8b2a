// Stand-in for the Unity engine (UnityEngine): Debug (to the console), LogType, StackTraceUtility, Application, SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild => true;
		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
			=> Application.Emit(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "", exception.ToString());
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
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
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string version { get; set; } = "1.0";
		public static string unityVersion => "2017.4.0f1";
		public static string identifier { get; set; } = "com.game.app";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit() => EngineHost.QuitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		static string _id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (_id != null) return _id;
				var seed = Environment.MachineName + "|" + Environment.UserName;
				try { if (System.IO.File.Exists("/etc/machine-id")) seed += "|" + System.IO.File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
				using (var sha = SHA1.Create()) return _id = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(seed))).Replace("-", "").ToLowerInvariant();
			}
		}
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

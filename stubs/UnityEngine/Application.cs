// Stand-in for the Unity engine's UnityEngine.Application, Screen, SystemInfo and Debug, with the small
// enums and constants around them, the Android Java bridge (AndroidJavaObject, AndroidJavaClass: there is
// no Java here; a Java class that has a C# stand-in of the same full name in stubs/ is called through it,
// as JNI would, and other calls are printed) and WWW (local files only: there is no network).
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// A desktop player.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "unity-stand-in-cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Asks the host to close the game (EngineLoop.QuitRequested).
		/// </summary>
		public static void Quit()
		{
			EngineLoop.QuitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	/// <summary>
	/// A phone screen, held upright.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Desktop (" + RuntimeInformation.OSArchitecture + ")"; } }

		/// <summary>
		/// Stable for a machine: a hash of its name.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>
	/// The engine's console: every line goes to standard error with its level.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		/// <summary>
		/// The exception and its stack, down to the frame where the engine called the script.
		/// </summary>
		public static void LogException(Exception exception)
		{
			StringBuilder text = new StringBuilder("Exception: " + exception.GetType().Name + ": " + exception.Message);
			foreach (string frame in (exception.StackTrace ?? string.Empty).Split('\n'))
			{
				if (frame.Contains("UnityEngine.EngineLoop."))
				{
					break;
				}
				if (frame.Trim().Length > 0 && !frame.Contains("System.Reflection.") && !frame.Contains("InvokeStub_"))
				{
					text.Append(Environment.NewLine).Append(frame.TrimEnd('\r'));
				}
			}
			Console.Error.WriteLine(text.ToString());
		}

		private static void Write(string level, object message)
		{
			Console.Error.WriteLine(level + ": " + (message == null ? "Null" : message.ToString()));
		}
	}

	public class AndroidJavaObject
	{
		private readonly string _className;

		protected internal AndroidJavaObject(string className)
		{
			_className = className;
		}

		/// <summary>
		/// On a Java class stand-in, calls its public method of that name; otherwise prints the call.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName);
			if (GetType() != typeof(AndroidJavaObject) && method != null)
			{
				method.Invoke(this, args);
				return;
			}
			Print(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Print(methodName, args);
		}

		/// <summary>
		/// The default value; a Java object field gives a stand-in object that prints its calls as well.
		/// </summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Console.Error.WriteLine("AndroidJava: " + _className + "." + fieldName + " read");
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type standIn = assembly.GetType(_className);
				if (standIn != null && standIn.GetField(fieldName) != null)
				{
					return (FieldType)standIn.GetField(fieldName).GetValue(null);
				}
			}
			if (typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject(_className + "." + fieldName);
			}
			return default(FieldType);
		}

		private void Print(string methodName, object[] args)
		{
			string[] shown = new string[args == null ? 0 : args.Length];
			for (int i = 0; i < shown.Length; i++)
			{
				shown[i] = args[i] == null ? "null" : args[i].ToString();
			}
			Console.Error.WriteLine("AndroidJava: " + _className + "." + methodName + "(" + string.Join(", ", shown) + ")");
		}

		public override string ToString()
		{
			return _className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>
	/// Done at once: a file:// URL is read from disk, anything else fails with an error.
	/// </summary>
	public class WWW
	{
		private readonly byte[] _bytes = new byte[0];
		private readonly string _error;

		public WWW(string url)
		{
			if (url.StartsWith("file://", StringComparison.Ordinal))
			{
				try
				{
					_bytes = File.ReadAllBytes(url.Substring("file://".Length));
				}
				catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
				{
					_error = exception.Message;
				}
			}
			else
			{
				_error = "Cannot load " + url + ": this build has no network and no package to read from.";
			}
		}

		public bool isDone { get { return true; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
	}
}

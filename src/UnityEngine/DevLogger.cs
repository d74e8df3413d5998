using System;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// A simple logger which logs data in a JSON format, only in development builds.
	/// Includes a code, type, method, message, and exception field.
	/// </summary>
	public static class DevLogger
	{
		/// <summary>
		/// The field names become the JSON keys, so renaming a field changes the log format.
		/// </summary>
		private struct DevLog
		{
			public int code;
			public string type;
			public string method;
			public string message;
			public string exception;

			public DevLog(int code, string type, string method, string message = "", string exception = "")
			{
				this.code = code;
				this.type = type;
				this.method = method;
				this.message = message;
				this.exception = exception;
			}
		}

		/// <summary>
		/// Handlers run only in development builds, because every method returns early otherwise.
		/// They receive the raw object, or the JSON string without the prefix.
		/// </summary>
		public static event Action<object> OnLog;
		public static event Action<object> OnLogWarning;
		public static event Action<object> OnLogError;

		/// <summary>
		/// Variation of Debug.Log except it is only called when a development build is run.
		/// </summary>
		/// <param name="message"></param>
		public static void Log(object message)
		{
			// In release builds nothing is logged and no event is raised.
			if (!Debug.isDebugBuild)
				return;
			Debug.Log(message);
			OnLog?.Invoke(message);
		}

		/// <summary>
		/// Debug.Log with custom fields, overload for a blank code.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void Log(string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			// The JSON form has code 0, which marks a log with no code.
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(0, type, method, message, exception));
			Debug.Log(json);
			OnLog?.Invoke(json);
		}

		/// <summary>
		/// Debug.Log, full method.
		/// </summary>
		/// <param name="code"></param>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void Log(int code, string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(code, type, method, message, exception));
			Debug.Log(json);
			OnLog?.Invoke(json);
		}

		/// <summary>
		/// Variation of Debug.LogWarning except it is only called when a development build is run.
		/// </summary>
		/// <param name="message"></param>
		public static void LogWarning(object message)
		{
			if (!Debug.isDebugBuild)
				return;
			// The console text gets a WARNING: prefix, but the event receives the message without
			// it.
			Debug.LogWarning($"WARNING: {message}");
			OnLogWarning?.Invoke(message);
		}

		/// <summary>
		/// Debug.LogWarning with custom fields, overload for a blank code.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void LogWarning(string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(0, type, method, message, exception));
			Debug.LogWarning($"WARNING: {json}");
			OnLogWarning?.Invoke(json);
		}

		/// <summary>
		/// Debug.LogWarning, full method.
		/// </summary>
		/// <param name="code"></param>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void LogWarning(int code, string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(code, type, method, message, exception));
			Debug.LogWarning($"WARNING: {json}");
			OnLogWarning?.Invoke(json);
		}

		/// <summary>
		/// Variation of Debug.LogError except it is only called when a development build is run.
		/// </summary>
		/// <param name="message"></param>
		public static void LogError(object message)
		{
			if (!Debug.isDebugBuild)
				return;
			// The console text gets an ERROR: prefix, but the event receives the message without
			// it.
			Debug.LogError($"ERROR: {message}");
			OnLogError?.Invoke(message);
		}

		/// <summary>
		/// Debug.LogError with custom fields, overload for a blank code.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void LogError(string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(0, type, method, message, exception));
			Debug.LogError($"ERROR: {json}");
			OnLogError?.Invoke(json);
		}

		/// <summary>
		/// Debug.LogError, full method.
		/// </summary>
		/// <param name="code"></param>
		/// <param name="message"></param>
		/// <param name="type"></param>
		/// <param name="method"></param>
		public static void LogError(int code, string type, string method, string message = "", string exception = "")
		{
			if (!Debug.isDebugBuild)
				return;
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new DevLog(code, type, method, message, exception));
			Debug.LogError($"ERROR: {json}");
			OnLogError?.Invoke(json);
		}
	}
}

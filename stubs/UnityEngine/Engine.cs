// Stand-in for Unity's Debug, Application, Time, legacy Input, coroutine yield types and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

	public static class Debug
	{
		public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log, "");
		public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", "", LogType.Warning, "Warning: ");
		public static void LogError(object message) => Write(message?.ToString() ?? "Null", "", LogType.Error, "Error: ");
		public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception, "");

		static void Write(string condition, string stackTrace, LogType type, string prefix)
		{
			Console.WriteLine(prefix + condition + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
			Application.RaiseLog(condition, stackTrace, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		/// <summary>
		/// Here Quit only saves PlayerPrefs and records a request for the host, unlike Unity, where
		/// the player shuts down.
		/// </summary>
		public static void Quit() { PlayerPrefs.Save(); Host.RequestQuit(); }
		/// <summary>
		/// This stub never reports WindowsEditor, unlike Unity inside its editor.
		/// </summary>
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// These are fixed strings here, unlike Unity, which takes them from the player settings.
		/// </summary>
		public static string companyName => "FakeTV";
		public static string productName => "FakeTV";
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => (float)Host.clock.Elapsed.TotalSeconds;
	}

	// Legacy input: the values the host set for this frame.
	public static class Input
	{
		public static bool GetMouseButtonDown(int button) => Host.mouseDown.Contains(button);
		public static Vector2 mouseScrollDelta => Host.MouseScroll;
		public static float GetAxis(string axisName) => Host.InputAxes.TryGetValue(axisName, out float v) ? v : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}

// Stand-in for UnityEngine.Debug: writes one line per message to standard output.
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
	}
}

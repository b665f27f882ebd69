// Stand-in for UnityEngine.Application, Screen and SystemInfo: what the host tells the game about itself.
// Host members (not Unity's): the setters, which the player uses.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, German }

	public sealed class Application
	{
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static int loadedLevel { get; set; }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public sealed class SystemInfo
	{
		static readonly string id = System.Guid.NewGuid().ToString("N");
		public static string deviceUniqueIdentifier { get { return id; } }
	}
}

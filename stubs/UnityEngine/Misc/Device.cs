// Stand-in for the engine's device information: Screen (a portrait phone), SystemInfo, SystemLanguage,
// NetworkReachability and DeviceOrientation.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Stand-in phone";
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum DeviceOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	// The engine's values for the languages the app names.
	public enum SystemLanguage
	{
		Danish = 8,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Norwegian = 26,
		Russian = 30,
		Spanish = 34,
		Swedish = 35
	}
}

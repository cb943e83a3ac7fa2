// Stand-in for the GameAnalytics SDK (not the SDK itself): records that it was started; nothing is sent.
namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static bool Initialized { get; private set; }
		public static void Initialize() { Initialized = true; }
	}
}

// Stand-in for the GameAnalytics SDK (not the SDK itself): nothing is sent.
namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void Initialize() { }
	}
}

// Stand-in for the Steamworks API (Steamworks.NET) as the game calls it. Steam is not rebuilt and
// never signed in, so every call refuses the way Steamworks does without a signed-in client: it
// throws InvalidOperationException.
namespace Steamworks
{
	internal static class SteamRefusal
	{
		internal static System.InvalidOperationException NotInitialized()
		{
			return new System.InvalidOperationException("Steamworks is not initialized.");
		}
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			throw SteamRefusal.NotInitialized();
		}
	}

	public static class SteamUtils
	{
		public static string GetSteamUILanguage()
		{
			throw SteamRefusal.NotInitialized();
		}
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			throw SteamRefusal.NotInitialized();
		}

		public static bool SetAchievement(string pchName)
		{
			throw SteamRefusal.NotInitialized();
		}

		public static bool StoreStats()
		{
			throw SteamRefusal.NotInitialized();
		}
	}
}

// Stand-in for Steam's sign-in service as the game sees it (the SteamManager component of the
// Steamworks wrapper). Steam is not rebuilt: the client is never signed in, so Initialized is false.
public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}

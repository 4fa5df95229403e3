// Stands in for the Unity engine: the UnityEngine.SceneManagement, UnityEngine.Networking and
// UnityEngine.Audio names. There is one scene; no request reaches a network; no sound is mixed.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		static Scene active = new Scene { name = "Main", buildIndex = 0 };

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { active = new Scene { name = sceneName, buildIndex = 0 }; }
		public static void LoadScene(int sceneBuildIndex) { active = new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }; }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get { return null; } }
		public byte[] data { get { return null; } }
	}

	// No network: every request ends at once with an error.
	public class UnityWebRequest
	{
		public string url { get; set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get { return isDone; } }
		public bool isHttpError { get { return false; } }
		public string error { get { return isDone ? "Cannot connect to destination host" : null; } }
		public long responseCode { get { return 0; } }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }
		public AsyncOperation SendWebRequest() { isDone = true; return new AsyncOperation(); }
		public void Dispose() { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
	}
}

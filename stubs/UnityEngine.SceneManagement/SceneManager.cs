// Stand-in for Unity's SceneManager: loading a scene asks the host to rebuild it.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
	}
}

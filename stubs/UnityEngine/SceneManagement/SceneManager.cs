// Stand-in for the Unity engine's scene manager: loads by build index or name happen at the end of
// the frame, through Host.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { buildIndex = Host.ActiveScene, name = Host.SceneName(Host.ActiveScene) };

		public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);

		public static void LoadScene(string sceneName) => Host.RequestLoad(Host.SceneIndex(sceneName));

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			Host.RequestLoad(sceneBuildIndex, true);
			return new AsyncOperation();
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Host.RequestLoad(Host.SceneIndex(sceneName), true);
			return new AsyncOperation();
		}
	}
}

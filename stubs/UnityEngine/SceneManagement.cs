// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by builders the host registers (EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => EngineHost._activeScene;
		public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
	}
}

// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by builders the host registers (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int _handle;
		internal Scene(int handle, string name, int buildIndex) { _handle = handle; this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
		public int handle => _handle;
		public bool isLoaded => _handle != 0;
		public bool IsValid() => _handle != 0;
		public GameObject[] GetRootGameObjects() { var h = _handle; return EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.scene._handle == h).ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a._handle == b._handle;
		public static bool operator !=(Scene a, Scene b) => a._handle != b._handle;
		public override bool Equals(object o) => o is Scene s && s._handle == _handle;
		public override int GetHashCode() => _handle;
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
		public static Scene GetActiveScene() => EngineHost._activeScene;
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestScene(sceneName, mode);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => EngineHost.RequestScene(EngineHost.SceneName(sceneBuildIndex), mode);
	}
}

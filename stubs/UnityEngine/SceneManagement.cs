// Stand-in for the Unity engine: UnityEngine.SceneManagement. There are no scene files: loading a scene makes an
// empty root GameObject of that name (at the end of the frame, as the engine loads), unloading destroys it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		static readonly Dictionary<string, GameObject> s_roots = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_pending = new List<KeyValuePair<string, LoadSceneMode>>();

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { s_pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

		public static bool UnloadScene(string sceneName)
		{
			if (!s_roots.TryGetValue(sceneName, out GameObject root)) return false;
			s_roots.Remove(sceneName);
			Object.DestroyImmediate(root);
			return true;
		}

		internal static void LoadPending()
		{
			foreach (KeyValuePair<string, LoadSceneMode> load in s_pending.ToArray())
			{
				s_pending.Remove(load);
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (GameObject go in Engine.SceneObjects().ToArray())
						if (!go.m_destroyed && (object)go.transform.parent == null && !go.m_dontDestroyOnLoad) go.DestroyNow();
					s_roots.Clear();
				}
				s_roots[load.Key] = new GameObject(load.Key);
			}
		}
	}
}

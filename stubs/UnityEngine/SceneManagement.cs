// Stand-in for Unity's scene management (UnityEngine.SceneManagement): scenes are registered
// builders (RegisterScene); LoadScene/LoadSceneAsync switch at the end of the frame, keeping
// DontDestroyOnLoad objects, and raise sceneUnloaded and sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string _name;
		public string name { get { return _name; } }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Scene active;
		static string pending;
		static AsyncOperation pendingOp;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		// Registers what a scene holds: build makes its root objects and components (their
		// Awake/OnEnable wait until build returns; null inspector references become placeholders).
		public static void RegisterScene(string name, Action build)
		{
			builders[name] = build;
		}

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName)
		{
			Request(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			if (!Request(sceneName)) return null;
			pendingOp = op;
			return op;
		}

		static bool Request(string sceneName)
		{
			if (sceneName == null || !builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (pendingOp != null) { pendingOp.isDone = true; pendingOp = null; }
			pending = sceneName;
			return true;
		}

		// Called by UnityPlayer at the end of a frame.
		internal static void SwitchIfPending()
		{
			if (pending == null) return;
			string name = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			pendingOp = null;

			Scene old = active;
			UnityPlayer.DestroySceneObjects();
			// The prefabs are built anew for the next scene (a start's prefab may call the scene's objects).
			Resources.Reset();
			if (old._name != null)
			{
				Action<Scene> unloaded = sceneUnloaded;
				if (unloaded != null) UnityPlayer.Guard(() => unloaded(old));
			}
			active = new Scene { _name = name };
			UnityPlayer.BuildScene(builders[name]);
			if (op != null) op.isDone = true;
			Action<Scene, LoadSceneMode> loaded = sceneLoaded;
			if (loaded != null) UnityPlayer.Guard(() => loaded(active, LoadSceneMode.Single));
		}

		// Keeps the registrations; forgets the active scene, a pending switch and the handlers.
		internal static void Reset()
		{
			active = default(Scene);
			pending = null;
			pendingOp = null;
			sceneLoaded = null;
			sceneUnloaded = null;
		}
	}
}

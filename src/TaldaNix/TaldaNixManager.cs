/*
 * Tracks the current scene name and whether it is Play, refreshing resolution and shaders through
 * GameManager after each load. Init hooks SceneManager; LoadScene records the target name, and the
 * load event then sets it to the real one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TaldaNix
{
	public class TaldaNixManager
	{
		private static bool _isNotPlayScene;

		private static string _curSceneName = "Title";

		public static void Init()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.sceneUnloaded += OnSceneUnLoaded;
		}

		public static void LoadScene(string sceneName)
		{
			_curSceneName = sceneName;
			SceneManager.LoadScene(sceneName);
		}

		public static bool IsScene(string sceneName)
		{
			// string.Compare is case-sensitive here, so "play" does not match "Play".
			if(string.Compare(sceneName, _curSceneName) == 0) {
				return true;
			}
			return false;
		}

		public static bool IsNotPlayScene
		{
			get { return _isNotPlayScene; }
		}

		public static string CurSceneName
		{
			get { return _curSceneName; }
			// Setting the name runs the same handling as a real scene load.
			set {
				_curSceneName = value;
				SceneLoaded();
			}
		}

		private static void SceneLoaded()
		{
			GameManager.Instance.PerfectResolution();
			if(IsScene("Play")) {
				_isNotPlayScene = false;
				Resources.UnloadUnusedAssets();
			} else {
				_isNotPlayScene = true;
			}
			GameManager.Instance.SetCharacAndWeaponShaders(GameManager.Instance.GetCurSceneShader);
		}

		private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			_curSceneName = scene.name;
			SceneLoaded();
		}

		private static void OnSceneUnLoaded(Scene scene)
		{
		}
	}
}

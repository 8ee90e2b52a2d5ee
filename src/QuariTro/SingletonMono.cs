using UnityEngine;

namespace QuariTro
{
	/// <summary>
	/// A component that exists once and makes itself on first use: Instance finds the one in the
	/// scene, or else makes a GameObject named after T that is kept across scene loads. Once the
	/// application is quitting, Instance yields null instead of making a new one, so callers that
	/// tidy up in OnDestroy must check for null.
	/// </summary>
	public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static bool _isQuitting;

		public static T Instance
		{
			get
			{
				if (_instance == null && !_isQuitting)
				{
					_instance = FindObjectOfType(typeof(T)) as T;
					if (_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<T>();
					}
				}
				return _instance;
			}
		}

		private void OnApplicationQuit()
		{
			_isQuitting = true;
		}

		private void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}
	}
}

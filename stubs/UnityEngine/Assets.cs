// Stand-in for Unity's ScriptableObject, AssetBundle and AssetBundleManifest (UnityEngine). An
// asset bundle here is the set of named assets it was made with (the asset bundle stand-in makes
// them); it loads them by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	public class AssetBundleManifest : Object { }

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets;

		public AssetBundle(IDictionary<string, Object> assets)
		{
			this.assets = new Dictionary<string, Object>(assets);
		}

		public string[] GetAllAssetNames()
		{
			return new List<string>(assets.Keys).ToArray();
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			Object o;
			return assets.TryGetValue(name, out o) ? o as T : null;
		}
	}
}

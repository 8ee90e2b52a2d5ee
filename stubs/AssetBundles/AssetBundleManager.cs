// Stand-in for the AssetBundle Manager plug-in (AssetBundles.AssetBundleManager), the part of the
// asset bundle code that src/AssetBundles/AssetBundleDatas.cs leaves out. No bundles exist here:
// nothing needs downloading, caching a bundle marks it loaded (an empty AssetBundle) and calls
// back at once, and loading an asset calls back at once with what Resources.Load gives for the
// asset's name and type (a file under Resources/ for text, else a blank placeholder: a prefab
// carrying the component named by the asset's name, or an empty asset of the asked type). The
// bundles' prefabs are NGUI atlases, so a prefab placeholder also carries a blank UIAtlas.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
	public class AssetBundleManager
	{
		static readonly Dictionary<string, LoadedAssetBundle> loadedBundles = new Dictionary<string, LoadedAssetBundle>();

		public static string BaseDownloadingURL { get; set; }

		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		public static bool IsLoadAssetBundleManifast
		{
			get { return AssetBundleManifestObject != null; }
		}

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			BaseDownloadingURL = absolutePath;
		}

		// Loads the manifest; the returned operation is finished, and a coroutine yielding it
		// goes on at once.
		public static AssetBundleLoadManifestOperation Initialize()
		{
			var operation = new AssetBundleLoadManifestOperation("AssetBundles", "AssetBundleManifest", typeof(AssetBundleManifest));
			while (operation.Update())
			{
			}
			return operation;
		}

		public static bool ValidateAssetBundleName(string assetBundleName)
		{
			string[] names = AssetBundleDatas.GetAllAssetBundleNames();
			return names != null && Array.IndexOf(names, assetBundleName) >= 0;
		}

		public static bool CheckingIsNeedToDownload(string assetBundleName)
		{
			return false;
		}

		public static Hash128 GetAssetBundleHash(string assetBundleName)
		{
			return new Hash128();
		}

		// No download ever runs: the caching process is already complete.
		public static UnityWebRequest GetCachingProcess(string assetBundleName)
		{
			return new UnityWebRequest { downloadProgress = 1f };
		}

		public static void CachingAssetBundle(string assetBundleName, Action callback)
		{
			LoadedAssetBundle bundle;
			if (loadedBundles.TryGetValue(assetBundleName, out bundle))
				bundle.m_ReferencedCount++;
			else
				loadedBundles.Add(assetBundleName, new LoadedAssetBundle(new AssetBundle(new Dictionary<string, UnityEngine.Object>()) { name = assetBundleName }));
			if (callback != null)
				callback();
		}

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			LoadedAssetBundle bundle;
			loadedBundles.TryGetValue(assetBundleName, out bundle);
			error = bundle == null ? "AssetBundle " + assetBundleName + " is not loaded" : null;
			return bundle;
		}

		public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects = false)
		{
			loadedBundles.Remove(assetBundleName);
		}

		public static void LoadAsset<T>(string assetName, Action<T> callback) where T : UnityEngine.Object
		{
			T asset = FastLoadAsset<T>(assetName);
			if (callback != null)
				callback(asset);
		}

		public static void LoadAsset<T>(string assetBundleName, string assetName, Action<T> callback) where T : UnityEngine.Object
		{
			LoadAsset(assetName, callback);
		}

		public static T FastLoadAsset<T>(string assetName) where T : UnityEngine.Object
		{
			UnityEngine.Object asset = Resources.Load(assetName, typeof(T));
			// The prefabs in this game's bundles are NGUI atlases, and every caller takes the
			// UIAtlas off them: a placeholder without one gets a blank atlas (blank texture).
			GameObject prefab = asset as GameObject;
			if (prefab != null && prefab.GetComponent<UIAtlas>() == null)
				prefab.AddComponent<UIAtlas>().spriteMaterial = new Material(new Shader()) { name = assetName, mainTexture = new Texture2D(1, 1) };
			return asset as T;
		}
	}
}

// Stand-in for the AssetBundle Manager plug-in's AssetBundleLoadAssetOperationFull (AssetBundles):
// loads one asset of a bundle. No bundles exist here: the first Update finishes the request with
// what Resources.Load gives for the asset's name and type (see AssetBundleManager).
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected string m_AssetBundleName;
		protected string m_AssetName;
		protected Type m_Type;
		// Unity's AssetBundleRequest in the plug-in; here a finished AsyncOperation.
		protected AsyncOperation m_Request;
		UnityEngine.Object m_Asset;

		public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
		{
			m_AssetBundleName = bundleName;
			m_AssetName = assetName;
			m_Type = type;
		}

		public override T GetAsset<T>()
		{
			return m_Asset as T;
		}

		// Returns true if more Update calls are required.
		public override bool Update()
		{
			if (m_Request == null)
			{
				m_Asset = Resources.Load(m_AssetName, m_Type);
				m_Request = new AsyncOperation { isDone = true };
			}
			return false;
		}

		public override bool IsDone()
		{
			return m_Request != null && m_Request.isDone;
		}
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using AssetBundles;

/// <summary>
/// Version Control을 위한 스트립트.
/// Title에서 계속 참조되는 고정된 object에 물림.
/// </summary>
public class Predownloader : MonoBehaviour
{
	private static bool _isCompDownload;
	public static bool IsCompDownload
	{
		get { return _isCompDownload; }
		set
		{
			_isCompDownload = value;
			if(!value)
				_compDownloadCount = 0;
		}
	}

    public static MySecurityInt curIdxOfAllBundle;
    public static MySecurityInt curIdxOfDownload;
	private static int _compDownloadCount;
	private static int CompDownload
	{
		get { return _compDownloadCount; }
		set
		{
			_compDownloadCount++;
			int threadCount = SystemInfo.processorCount > 4 ? 4 : SystemInfo.processorCount;
			if(_compDownloadCount >= threadCount)
				IsCompDownload = true;
		}
	}

	private static int _compDownloadSize;
	public static int CompDownloadSize
	{
		get { return _compDownloadSize; }
		set { _compDownloadSize = value; }
	}


	public static IEnumerator GetNeedToPatchAssetBundleNamesAndTotalSize(System.Action<int, int, int, bool> callback)
	{
		#if UNITY_EDITOR
		if(!AppData.IsManageScene && AppData.BundleMode == AppData.eBundle.UNBUNDLE)
		{
			callback(1, 1, 0, false);
			yield break;
		}
		#endif

		string[] allABNames = AssetBundleDatas.GetAllAssetBundleNames();
		int availSize = 0;
		List<string> availBundleNames = new List<string>();
		int maxCount = 0;

		for (int idxOfAllABNames = 0; idxOfAllABNames < allABNames.Length; ++idxOfAllABNames)
		{
			if (!AssetBundleManager.ValidateAssetBundleName(allABNames[idxOfAllABNames]))
				continue;
			availBundleNames.Add(allABNames[idxOfAllABNames]);
			++maxCount;
		}

		bool isNeedDownload = false;
		for (int i = 0; i < maxCount; ++i)
		{
			callback(i, availBundleNames.Count, availSize, isNeedDownload);

			if(!AssetBundleManager.CheckingIsNeedToDownload(availBundleNames[i]))
			{
				isNeedDownload = false;
				continue;
			}

			isNeedDownload = true;

            System.Uri uri = new System.Uri(AssetBundleManager.BaseDownloadingURL + availBundleNames[i]);

			WebRequest req = WebRequest.Create(uri);
			req.Method = "HEAD";
			WebResponse response = req.GetResponse();
            yield return response;
            string contentLength = response.Headers.Get("Content-Length");
            response.Close();
            availSize += int.Parse(contentLength);
		}

		callback(availBundleNames.Count, maxCount, availSize, isNeedDownload);
	}

	public static IEnumerator StartDownload(int maxIdx, string[] allABNames, List<int> downloadSizeList, System.Action<int, string, float> downloadProcessCallback)
	{
        int i = 0;
        bool isDownloadComplete;
		while(i < maxIdx)
        {
            lock (curIdxOfAllBundle)
            {
                i = curIdxOfAllBundle.Value;
                ++curIdxOfAllBundle.Value;
            }

            if (i >= maxIdx)
                break;

            if (!AssetBundleManager.ValidateAssetBundleName(allABNames[i]))
                continue;

            var hash = AssetBundleManager.GetAssetBundleHash(allABNames[i]);
            string url = AssetBundleManager.BaseDownloadingURL + allABNames[i];
            if(Caching.IsVersionCached(url, hash))
            {
                if(!Caching.MarkAsUsed(url, hash))
                    Debug.Log("Cache marking fail!!");
                continue;
            }

            int curIdx = curIdxOfDownload.Value;
            lock(curIdxOfDownload)
                curIdxOfDownload.Value++;
            
            isDownloadComplete = false;

            AssetBundleManager.CachingAssetBundle(allABNames[i],
                () =>{
                    isDownloadComplete = true;
                    AssetBundleManager.UnloadAssetBundle(allABNames[i], false);
                });

            var process = AssetBundleManager.GetCachingProcess(allABNames[i]);
            while (!isDownloadComplete)
            {
                yield return null;
                downloadProcessCallback(curIdx, allABNames[i], process.downloadProgress);
            }

            CompDownloadSize += downloadSizeList[curIdx];
        }

        CompDownload += 1;
	}

    public static void MakeSubProgressBars(Transform patchProgressParentTf, ref List<UISlider> _subPatchProgressBars, ref List<UILabel> _subPatchProgressLabels)
    {
		int threadCount = SystemInfo.processorCount > 4 ? 4 : SystemInfo.processorCount;
        var tempPrefab = Resources.Load("Title/SubProgressBar") as GameObject;
        _subPatchProgressBars = new List<UISlider>();
        _subPatchProgressLabels = new List<UILabel>();
        var tempTfList = new List<Transform>();

        for (int idxOfHash = 0; idxOfHash < threadCount; ++idxOfHash)
        {
            var tempGo = GameObject.Instantiate(tempPrefab) as GameObject;
            var tempTf = tempGo.transform;
            tempTf.parent = patchProgressParentTf;
            tempTf.localScale = Vector3.one;

            tempTfList.Add(tempTf);
            _subPatchProgressBars.Add(tempTf.GetComponent<UISlider>());
            _subPatchProgressLabels.Add(tempTf.GetComponentInChildren<UILabel>());
        }

        switch (threadCount)
        {
            case 1:
                _subPatchProgressBars[0].foregroundWidget.localSize = new Vector2(1738, 16);
                _subPatchProgressBars[0].backgroundWidget.localSize = new Vector2(1750, 16);
                tempTfList[0].localPosition = new Vector3(0, -15);
            break;

            case 2:
                for (int idxOfHash = 0; idxOfHash < threadCount; ++idxOfHash)
                {
                    _subPatchProgressBars[idxOfHash].foregroundWidget.localSize = new Vector2(862, 16);
                    _subPatchProgressBars[idxOfHash].backgroundWidget.localSize = new Vector2(875, 16);
                }
                tempTfList[0].localPosition = new Vector3(-437.5f, -15);
                tempTfList[1].localPosition = new Vector3(437.5f, -15);
				break;

            case 3:
				for (int idxOfHash = 0; idxOfHash < threadCount; ++idxOfHash)
				{
	                _subPatchProgressBars[idxOfHash].foregroundWidget.localSize = new Vector2(570, 16);
	                _subPatchProgressBars[idxOfHash].backgroundWidget.localSize = new Vector2(583.333f, 16);
				}
                tempTfList[0].localPosition = new Vector3(-583.333f, -15);
                tempTfList[1].localPosition = new Vector3(0, -15);
                tempTfList[2].localPosition = new Vector3(583.333f, -15);
				break;

            default: // 4개 이상부터
				for (int idxOfHash = 0; idxOfHash < threadCount; ++idxOfHash)
				{
	                _subPatchProgressBars[idxOfHash].foregroundWidget.localSize = new Vector2(425, 16);
	                _subPatchProgressBars[idxOfHash].backgroundWidget.localSize = new Vector2(437.5f, 16);
				}
                tempTfList[0].localPosition = new Vector3(-656.25f, -15);
                tempTfList[1].localPosition = new Vector3(-218.75f, -15);
                tempTfList[2].localPosition = new Vector3(218.75f, -15);
                tempTfList[3].localPosition = new Vector3(656.25f, -15);
				break;

        }
    }
}

/*
 * Runs the title screen start-up as one chain of coroutines: version check, platform login, server
 * login, asset-bundle manifest setup and server data loading. After that, new users get the terms
 * window and returning users go straight to patching. The waiting loops poll shared flags such as
 * isLoginFinished, isPatchStart and _isDoneVersionChk, which callbacks and UI handlers set to let
 * them continue. Patching first sizes the bundles that need downloading, may ask for confirmation,
 * and then runs at most four download coroutines that feed per-coroutine bars and one total bar.
 * New users reach patching later, when AccessTermsWindow.OnStart calls OnGoToIntro.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Security.Cryptography;

using UnityEngine;
using Firebase.Auth;

public class TitleEventReceiver : MonoBehaviour
{
	public UISprite testSprite;

	static TitleEventReceiver _instance;

	/// <summary>
	/// Finds the scene object on first access and caches it; OnDestroy clears the cache so a
	/// reloaded scene finds its new object.
	/// </summary>
	public static TitleEventReceiver Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(TitleEventReceiver)) as TitleEventReceiver;
			}

			return _instance;
		}
	}

	public SelectLogintypeWindow selectLoginWindow;
	public GoToPlaystoreWindow gotoPlayStoreWindow;

	public UILabel progressText;
	public UILabel versionText;

	public UISprite bgSprite;

	public Transform parentTf;
	public GameObject titleObj;
	public GameObject accessTermsWindowObj;

	public GameObject plzTouchObj;

	public GameObject patchProgressBarContainer;
	public UISlider totalPatchProgressBar;
	public UILabel totalPatchProgressBarText;
	public Transform patchProgressParentTf;
	/// <summary>
	/// Filled by MakeSubProgressBars before the download coroutines index these lists by barIdx.
	/// </summary>
	List<UISlider> _subPatchProgressBars;
	List<UILabel> _subPatchProgressLabels;
	public bool isVersionOk = false;
	/// <summary>
	/// Set true once downloading may begin, or at once when nothing needs patching, and reset when
	/// StartPatching ends; _GoToIntro polls it.
	/// </summary>
	public bool isPatchStart = false;
	public bool isLoginFinished = false;

	/// <summary>
	/// One handle per download coroutine, sized by the capped processor count.
	/// </summary>
	Coroutine[] _patchCors;




	/// <summary>
	/// Only OnSkipUpdate sets this; _CheckVersion waits on it while the store window is open.
	/// </summary>
	bool _isDoneVersionChk;

	public void OnStart()
	{
		TaldaNix.TaldaNixManager.LoadScene("ToLobby");
	}

	private void OnDestroy()
	{
		_instance = null;
	}

    /// <summary>
    /// Hides the login, terms and store windows before Start runs, and loads the base localization
    /// table in the saved language, falling back to Korean.
    /// </summary>
    private void Awake()
	{
        print(" This is "+(BitConverter.IsLittleEndian?"Little":"Big")+" Endian");
		selectLoginWindow.gameObject.SetActive(false);

		Localization.LoadCSV((TextAsset)Resources.Load("Localize/localization0"), false);
		Localization.language = PlayerPrefs.GetString("language", "Korean");

		accessTermsWindowObj.gameObject.SetActive(false);
		gotoPlayStoreWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// The version file holds the minimum version on its first line, the current version on its
	/// second and an optional maintenance window on its third.
	/// </summary>
	IEnumerator _CheckVersion()
	{
		progressText.text = Localization.Get("@CheckVersion");

		string url = string.Format("{0}version{1}.txt", GameManager.Instance.cdnURL, 0);
		WWW webSite = new WWW(url);
		yield return webSite;

		print("Version Chk!!");
		// Any download error shows a server-busy message whose confirm button quits the app
		// through Confirm.
		if (webSite.error != null)
		{
			LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@ServerStressed"), RewardType.none, 0, 99, Confirm, false, Localization.Get("@Confirm"));
			print(webSite.error + ", " + webSite.text);
			yield break;
		}
        else
        {
            string[] strs = webSite.text.Split('\n');
            var minVersion = strs[0];
            var curVersion = (strs.Length > 1)? strs[1]:strs[0]; // 구버젼 패치파일이랑 하위호환을 위해~

            if(strs.Length > 2)
            {
                // A third line longer than five characters means maintenance: it is split on a tab
                // into a start and end stamp, both are shown, and the coroutine ends without
                // checking versions. The insert offsets 2, 6, 10, 14 and 18 already count the
                // labels inserted before them, so they only split a stamp into two-digit fields
                // when each localized label is two characters long.
                if(strs[2].Length > 5)
                {
                    string[] fromAndConTimeStr = strs[2].Split('\t');
                    StringBuilder fromTime = new StringBuilder(fromAndConTimeStr[0]);
                    fromTime = fromTime.Insert(2, Localization.Get("@Year"));
                    fromTime = fromTime.Insert(6, Localization.Get("@Month"));
                    fromTime = fromTime.Insert(10, Localization.Get("@Day"));
                    fromTime = fromTime.Insert(14, Localization.Get("@Hour"));
                    fromTime = fromTime.Insert(18, Localization.Get("@Minute"));
                    fromTime = fromTime.Append(" ~ ");
                
                    StringBuilder toTime = new StringBuilder(fromAndConTimeStr[1]);
                    toTime = toTime.Insert(2, Localization.Get("@Year"));
                    toTime = toTime.Insert(6, Localization.Get("@Month"));
                    toTime = toTime.Insert(10, Localization.Get("@Day"));
                    toTime = toTime.Insert(14, Localization.Get("@Hour"));
                    toTime = toTime.Insert(18, Localization.Get("@Minute"));

                    StringBuilder sb = new StringBuilder(Localization.Get("@ServerMaintaining"));
                    sb.Append(fromTime.ToString());
                    sb.Append(toTime.ToString());
                    sb.Append(Localization.Get("@SorryForMaintaining"));
                    LobbyManager.Instance.confirmWindow.ShowConfirmWindow(sb.ToString(), RewardType.none, 0, 99, Confirm, false, Localization.Get("@Confirm"));
                    yield break;
                }
            }

            // The local version comes from a bundled resource and is stored in PlayerData as well
            // as shown on screen.
            TextAsset versionAsset = (TextAsset)Resources.Load("version");
            string myVersion = versionAsset.text;

            PlayerData.Instance.myVersion = myVersion;
            versionText.text = ("v" + myVersion);

            print("myVersion = "+myVersion+", curVersion = "+curVersion);
            
			// Versions are compared part by part as integers, so "1.10" counts as higher than "1.9",
			// and text that is not a number throws.
			if(CompareVersion(minVersion, myVersion) > 0)
            {
                // The argument is true when below the minimum version and false when only below
                // the current one; either way, Start cannot go on until OnSkipUpdate releases the
                // loop.
                gotoPlayStoreWindow.Show(true);
                while(!_isDoneVersionChk)
                    yield return null;
            }
            else if(CompareVersion(curVersion, myVersion) > 0)
            {
                gotoPlayStoreWindow.Show(false);
                while(!_isDoneVersionChk)
                    yield return null;
            }
        }
	}

	/// <summary>
	/// Unity runs this as a coroutine, and each stage waits for the one before it; the token and
	/// email captured by the login callback feed the server login and WaitGetMyData.
	/// </summary>
	IEnumerator Start()
	{
		CALVITIACrashListener.Instance.Initialize();

		yield return StartCoroutine(_CheckVersion());

		progressText.text = Localization.Get("@CheckExtensionFiles");

		// Cleared so that the privateID wait below can only end on a value set by this session's
		// server login.
		PlayerData.Instance.privateID = null;
		Time.timeScale = 1f;

		// Placeholders that the login callback overwrites.
		string userEmail = "00";
		string idToken = "0";
		
		print("LoginType - "+PlayerPrefs.GetInt("loginType",-1));
		PlayerData.Instance.userLoginType = UserLoginType.google; // 구글만!
		
		while(PlayerData.Instance.userLoginType == UserLoginType.none)
			yield return null;

        OBROVELPlatformManager.Instance.Init();
        progressText.text = Localization.Get("@LogingIn");

        Time.timeScale = 1f;
        OBROVELPlatformManager.Instance.Login((success, id, email, errStr)=>{
            if(!success)
            {
                Debug.Log("login fail!!!!");
                progressText.text = Localization.Get("@LoginFailMessage_Google");
            }
            isLoginFinished = success;
            idToken = id;
            userEmail = email;
            print("idToken = "+(string.IsNullOrEmpty(idToken)?"(none)":"(hidden)")+", userEmail="+userEmail);

            if(!string.IsNullOrEmpty(errStr))
            {
                progressText.text = errStr;
            }
            else
            {
                if(isLoginFinished)
                {
                    progressText.text = "구글플레이 플러그인 로그인에 성공했습니다.";
                }
                else
                {
                    progressText.text = "구글플레이 플러그인 로그인에 실패했습니다. 카페에 문의해주세요.";
                }
            }
        });
        // Only a successful login sets isLoginFinished to true and ends this wait.
        while(!isLoginFinished)
            yield return null;

		progressText.text = "서버에 로그인 중입니다.";
		ConnectServer.Instance.LoginMyServer(idToken, userEmail);

		// Waits until privateID is set and begins with a digit; a value starting with any other
		// character keeps the loop waiting.
		while (PlayerData.Instance.privateID == null || (PlayerData.Instance.privateID[0] < '0' || PlayerData.Instance.privateID[0] > '9'))
        {
            yield return null;
        }
		
		progressText.text = "버전 확인 중입니다.";
        // The manifest is initialized only once per process; when it is already loaded, only the
        // dictionary wait below runs.
        if (!AssetBundles.AssetBundleManager.IsLoadAssetBundleManifast)
        {
            AssetBundles.AssetBundleManager.SetSourceAssetBundleURL(GameManager.Instance.cdnURL+"AsBd_Korean/");
            yield return AssetBundles.AssetBundleManager.Initialize();
            AssetBundles.AssetBundleDatas.SetDictionary((TextAsset)Resources.Load("version_AssetBundle"));
        }
        while (!AssetBundles.AssetBundleDatas.IsSetDictionary)
            yield return null;

        progressText.text = "기타 데이터 세팅중입니다.";

        OBROVELPlatformManager.Instance.InitProductNames();
        NotificationManager.Instance.Init();


        yield return ConnectServer.Instance.WaitGetCharacEvolveData(progressText);
        yield return ConnectServer.Instance.WaitGet_Charac_Weapon_Magic_Data(progressText);
        yield return ConnectServer.Instance.WaitGetCharacData(progressText);
        yield return ConnectServer.Instance.WaitGetMonsterInform(progressText);
		yield return ConnectServer.Instance.WaitGetMyData(progressText, idToken);

        DisableSystemUI.Initial();
        ObjectPoolManager.Initial();
        BaseObjPoolManager.Initial();

        yield return ConnectServer.Instance.WaitGetTempleInforms();

        // A tutoLevel of 0 marks a new user, who gets the terms window and the full localization
        // table from a bundle; their patching waits until the terms are accepted.
        bool isNewUser = PlayerData.Instance.tutoLevel==0;

        if(isNewUser)
        {
            accessTermsWindowObj.SetActive(true);
            progressText.text = string.Empty;

			AssetBundles.AssetBundleManager.LoadAsset<TextAsset>("localization"+PlayerData.Instance.ab_TextureCompressType, "Localization3", (text)=>{
                Localization.LoadCSV(text, true);
            });
        }
        else
        {
            yield return StartPatching();
        }

        progressText.text = string.Empty;
        plzTouchObj.SetActive(true);

        OBROVELPlatformManager.Instance.RecoverBuy();
	}

	/// <summary>
	/// The first pass walks the bundle list through Predownloader, recording the size of each
	/// bundle that needs downloading and summing those sizes. The shown percentage is
	/// curIdx*100/maxIdx, so 30 of 120 shows 25.
	/// </summary>
	public IEnumerator StartPatching()
    {
        isPatchStart = false;

        progressText.text = Localization.Get("@CheckPatchFiles");

        int curIdx = 0;
        int maxIdx = 0;
        int patchSize = 0;
        List<int> downloadSizeList = new List<int>();
        yield return Predownloader.GetNeedToPatchAssetBundleNamesAndTotalSize((cIdx, mIdx, size, isNeedDownload)=>{
            curIdx = cIdx;
            maxIdx = mIdx;
            progressText.text = string.Format(Localization.Get("@CheckPatchFilesCount"), (float)(curIdx*100f/maxIdx));

            if(isNeedDownload)
            {
                downloadSizeList.Add(size);
                patchSize += size;
            }

        });
        isPatchStart = false;
        
        if( patchSize > 0 )
        {

            Predownloader.MakeSubProgressBars(patchProgressParentTf, ref _subPatchProgressBars, ref _subPatchProgressLabels);

            var sizeToMB = (patchSize/1024f/1024f);
            // For example, 6291456 bytes is 6 MB, so a user still at tutoLevel 0 must confirm; a
            // smaller patch, or a user past the tutorial, starts at once.
            if(sizeToMB > 5f && PlayerData.Instance.tutoLevel == 0)// 5MB 이상이며 튜토리얼이 끝나지 않았을때
            {
                LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@NeedPatch"), sizeToMB), RewardType.none, 0, 0, (RewardType priceType, int price, int val)=>{
                    isPatchStart = true;
                }, false, Localization.Get("@Confirm"));
            }
            else
            {
                isPatchStart = true;
            }

            while(!isPatchStart)
                yield return null;

            progressText.text = string.Empty;

            patchProgressBarContainer.SetActive(true);

            var pos = progressText.transform.localPosition;
            // Moves the progress text 900 units down while the bars show; it is restored from pos
            // afterwards.
            progressText.transform.localPosition = pos+Vector3.down*900f;

            Predownloader.IsCompDownload = false;
            
            // Runs one download coroutine per processor, up to four. The shared static counters on
            // Predownloader are reset to zero before any of them start.
            var cpuCount = SystemInfo.processorCount;
            if(cpuCount > 4)
                cpuCount = 4;
            
            _patchCors = new Coroutine[cpuCount];
            string[] allABNames = AssetBundles.AssetBundleDatas.GetAllAssetBundleNames();
            Predownloader.curIdxOfAllBundle = new MySecurityInt(0);
            Predownloader.curIdxOfDownload = new MySecurityInt(0);
            for(int i=0; i<cpuCount; i++)
            {
                _patchCors[i] = StartCoroutine(_Download(i, allABNames, downloadSizeList, patchSize));
            }

            // IsCompDownload is cleared above before the coroutines start, and this loop waits for
            // it to become true.
            while(!Predownloader.IsCompDownload)
                yield return null;

            patchProgressBarContainer.SetActive(false);
            progressText.transform.localPosition = pos;
            isPatchStart = false;
        }
        else
        {
            // With nothing to download, isPatchStart stays true for one second so _GoToIntro,
            // which polls it each frame, sees it before it is reset.
            isPatchStart = true;
            progressText.text = string.Empty;
            yield return new WaitForSeconds(1f);
            isPatchStart = false;
        }
    }

    /// <summary>
    /// Each coroutine updates its own sub bar. The total is (downloadSizeList[idx]*progress +
    /// CompDownloadSize) / patchSize, so half of a 2 MB bundle plus 6 MB already finished out of 10
    /// MB gives 0.7.
    /// </summary>
    IEnumerator _Download(int barIdx, string[] allABNames, List<int> downloadSizeList, int patchSize)
    {
        int maxIdx = allABNames.Length;
        var subProgressBar = _subPatchProgressBars[barIdx];
        var subProgressLabel = _subPatchProgressLabels[barIdx];

        yield return Predownloader.StartDownload(maxIdx, allABNames, downloadSizeList, (idx, downloadABName, progress)=>{
            subProgressBar.value = progress;
            subProgressLabel.text = (progress*100f).ToString("0.0")+"%";

            var currSize = downloadSizeList[idx]*progress;
            var all = (currSize + Predownloader.CompDownloadSize) / patchSize;
            lock(totalPatchProgressBar)
            {
                totalPatchProgressBar.value = all;
            }
            lock(totalPatchProgressBarText)
            {
                totalPatchProgressBarText.text = (all*100f).ToString("0.0")+"%";
            }
        });
    }

    /// <summary>
    /// Missing parts count as zero, so "1.2" equals "1.2.0"; the sign of the first differing part
    /// decides the result, positive when a is higher.
    /// </summary>
    private static int CompareVersion(string a, string b)
    {
        string[] pa = a.Trim().Split('.');
        string[] pb = b.Trim().Split('.');
        int count = Math.Max(pa.Length, pb.Length);
        for (int i = 0; i < count; i++)
        {
            int x = i < pa.Length ? int.Parse(pa[i].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 0;
            int y = i < pb.Length ? int.Parse(pb[i].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 0;
            if (x != y)
                return x.CompareTo(y);
        }
        return 0;
    }

    /// <summary>
    /// Unhooks the crash listener's log handler before quitting, the same steps OnGoToPlayStore and
    /// OnBlacklistOk take.
    /// </summary>
    void Confirm(RewardType priceType, int price, int val)
    {
        Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
        Application.Quit();
    }
    

	/// <summary>
	/// Reached from AccessTermsWindow.OnStart once both terms are accepted; it hides the title,
	/// switches to a black background and starts the intro.
	/// </summary>
	public void OnGoToIntro()
	{
		titleObj.SetActive(false);
		bgSprite.spriteName = "black";
		bgSprite.transform.localScale = Vector3.one*2;
		StartCoroutine(_GoToIntro());
	}

	/// <summary>
	/// Does not wait for patching to finish. The intro prefab loads as soon as isPatchStart turns
	/// true, which is once downloads may begin or during the one-second pause when nothing needs
	/// patching.
	/// </summary>
	IEnumerator _GoToIntro()
    {
        StartCoroutine(StartPatching());
        while(!isPatchStart)
            yield return null;

        
		GameManager.Instance.LoadPrefab("Tutorial/Prefabs/IntroManager", parentTf, Vector3.zero, Vector3.one);
    }

	public void OnGoToPlayStore()
	{
		Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
		Application.OpenURL(OBROVELPlatformManager.Instance.GetStoreUrl());
		Application.Quit();
	}
  /// <summary>
  /// Releases the wait in _CheckVersion and hides the store window, so Start continues with login.
  /// </summary>
  public void OnSkipUpdate()
  {
    _isDoneVersionChk = true;
    gotoPlayStoreWindow.gameObject.SetActive(false);
  }

  public void OnBlacklistOk()
  {
    Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
    Application.Quit();
  }
}

/*
 * Runs in a loading scene and prepares the next scene before switching to it. StartLoad first
 * shows a loading illustration, resets time scale and resolution, and frees textures, unused
 * assets and asset bundles. It then reloads localization tables and caches the bundles that the
 * Play or lobby side needs. Before entering stage 602 it saves and overrides every character's
 * evolve exp, and the next non-Play load restores those values. Finally it records the scene name
 * and loads strSceneName asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using TaldaNix;

public class LoadScene : MonoBehaviour
{
    public UISprite loadingIllerSprite;
    public string sceneName; 
    
    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public IEnumerator StartLoad(string strSceneName)
    {
        // The check uses the component's sceneName, not the parameter. Start passes sceneName in,
        // so the two match.
        if (sceneName != "Result")
        {
            _SetLoadingIller();
        }

        GameManager.Instance.PerfectResolution();

        // WaitForSeconds below runs on scaled time, so a time scale left at 0 would stall the
        // load.
        Time.timeScale = 1.0f;

        GameManager.Instance.ClearCharacAtlasAndMats();

        // The unload runs asynchronously while the bundles are unloaded. The loop then waits for
        // it to finish.
        AsyncOperation unloader = Resources.UnloadUnusedAssets();
        string[] unloadAssetBundleNames = AssetBundleDatas.GetAllAssetBundleNames();        
        for (int i = 0; i < unloadAssetBundleNames.Length; ++i)
        {
            AssetBundleManager.UnloadAssetBundle(unloadAssetBundleNames[i]);
        }

        while (!unloader.isDone)
        {
            yield return null;
        }

        if (sceneName == "Play")
        {
            MySecurityInt stageId = GameManager.Instance.curStageId;
            GameObject stageManager = new GameObject("StageManager");
            StageManager sm = stageManager.AddComponent<StageManager>();
            // The new StageManager's setup for the stage id must finish before textures and
            // localization are cleared.
            yield return StartCoroutine(sm._Set(stageId));

            GameManager.Instance.ClearAllTextures(true);

            // After the clear, Localization0 and tables 2 to 4 are reloaded for play.
            Localization.dictionary.Clear();
            // Localization0는 Resources에서 다시 로드함
            Localization.LoadCSV(Resources.Load("Localize/Localization0") as TextAsset, false);
            // Each call runs as a nested coroutine and finishes before the next table loads. Play
            // gets tables 2–4, and the lobby branch below gets 1–5.
            yield return LoadLocalization(2);
            yield return LoadLocalization(3);
            yield return LoadLocalization(4);

            // Once its text has been read into the dictionary, the localization bundle is
            // unloaded.
            AssetBundleManager.UnloadAssetBundle("localization" + PlayerData.Instance.ab_TextureCompressType);

            int thema = PlayManager.GetThema(stageId.Value);
            string[] loadAssetBundleNames = AssetBundleDatas.GetPlayAssetBundleNames(thema);
            // Bundles are cached one at a time in order. Until a bundle's completion callback
            // fires, the caching call is made again each frame.
            for (int i = 0; i < loadAssetBundleNames.Length; ++i)
            {
                bool isDownloadComplete = false;
                while (isDownloadComplete == false)
                {
                    AssetBundleManager.CachingAssetBundle(loadAssetBundleNames[i], () =>
                        {
                            isDownloadComplete = true;
                        });
                    yield return null;
                }
            }

            // Saves each of the first 400 characters' evolve exp and sets it to the exp needed for
            // level 3. This requires characterInform to hold at least 400 slots.
            if (stageId.Value == 602)
            {
                int MAX_COUNT = 400;
                PlayerData.Instance.tempInts = new MySecurityInt[MAX_COUNT];
                for (int i = 0; i < MAX_COUNT; ++i)
                {
                    CharacterInform inform = GameManager.Instance.characterInform[i];
                    if (inform != null)
                    {
                        PlayerData.Instance.tempInts[i] = new MySecurityInt(inform.EvolveExp);
                        int newLv = 3;
                        GameManager.Instance.characterInform[i].EvolveExp = CharacBookLobby.GetNeedExp(newLv);
                    }
                }
            }
        }
        else
        {
            Localization.LoadCSV(Resources.Load("Localize/Localization0") as TextAsset, false);
            yield return LoadLocalization(1);
            yield return LoadLocalization(2);
            yield return LoadLocalization(3);
            yield return LoadLocalization(4);
            yield return LoadLocalization(5);

            AssetBundleManager.UnloadAssetBundle("localization" + PlayerData.Instance.ab_TextureCompressType);

            string[] loadAssetBundleNames = AssetBundleDatas.GetLobbyAssetBundleNames();
            for (int i = 0; i < loadAssetBundleNames.Length; ++i)
            {
                bool isDownloadComplete = false;
                while (isDownloadComplete == false)
                {
                    AssetBundleManager.CachingAssetBundle(loadAssetBundleNames[i], () =>
                        {
                            isDownloadComplete = true;
                        });
                    yield return null;
                }
            }

            // 결과창으로 보냈다가 도로 가져옴.
            if (PlayerData.Instance.tempInts != null && PlayerData.Instance.tempInts.Length == 400)
            {
                int maxCount = 400;
                MySecurityInt[] datas = PlayerData.Instance.tempInts;
                for (int i = 0; i < maxCount; ++i)
                {
                    if (datas[i] != null)
                    {
                        GameManager.Instance.characterInform[i].EvolveExp = datas[i].Value;
                    }
                }
                PlayerData.Instance.tempInts = null;
            }
        }

        PlayerData.Instance.isLoad.Value = 0;
        Time.timeScale = 1.0f;

        yield return new WaitForSeconds(0.5f);

        // The scene name is recorded before the new scene starts loading.
        TaldaNixManager.CurSceneName = sceneName;

        AsyncOperation async = SceneManager.LoadSceneAsync(strSceneName);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits, a frame at a time, until the asset callback has loaded table "Localization"+idx from
    /// the compression-specific localization bundle.
    /// </summary>
    private IEnumerator LoadLocalization(int idx)
    {
        bool isLoaded = false;
        AssetBundleManager.LoadAsset<TextAsset>("localization" + PlayerData.Instance.ab_TextureCompressType, "Localization" + idx, (text) =>
        {
            Localization.LoadCSV(text);
            isLoaded = true;
        });
        while (!isLoaded)
        {
            yield return null;
        }
    }

    private void _SetLoadingIller()
    {
        int stageId = GameManager.Instance.curStageId.Value;
        int result = 0;
        // Some stage ids have a fixed illustration index. The other choices draw from
        // Random.Range, whose integer upper bound is exclusive, so the pick is 0–11.
        Dictionary<int, int> cPics = new Dictionary<int, int>()
        {
            {11, 9}, // 파피루스 인장
            {16, 10}, // 골드 인장
            {20, 11}, // 백금 인장
        };

        if (stageId == 0)
        {
            result = UnityEngine.Random.Range(0, 12);
        }
        else if (sceneName == "Play" || sceneName == "Title") // 인게임과 타이틀.
        {
            result = UnityEngine.Random.Range(0, 12);
        }
        else if (cPics.ContainsKey(stageId)) // 인장.
        {
            result = cPics[stageId];
        }else{
            bool isClear = GameManager.Instance.stageClear;
            if (isClear == true)
            {
                result = UnityEngine.Random.Range(0, 12);
            }
            else
            {
                // A non-cleared stage outside the fixed list picks only from 9–11.
                result = UnityEngine.Random.Range(9, 12);
            }
        }

        string FileName = "newLoadingIller_Korean" + result + ".png";
        // The sprite stays hidden until the texture arrives. If the texture is null, it is never
        // shown.
        loadingIllerSprite.enabled = false;
        BannerTextureManager.Instance.GetTexture(FileName, new BannerTextureManager.BannerTexCallback((Texture2D tex) =>
            {
                if(tex == null)
                    return;
                loadingIllerSprite.atlas.spriteMaterial.mainTexture = tex;
                loadingIllerSprite.MakePixelPerfect();
                loadingIllerSprite.enabled = false;
                // Turning the sprite off and on again makes it pick up the swapped atlas texture.
                loadingIllerSprite.enabled = true;    
            }), null);

        // The same index picks the tip. For example, stage 16 gives 10, so file "...Korean10.png"
        // and tip key @LoadingMsg17.
        LoadingManager.Instance.LoadingTipText(result);        
    }

    void Start()
    {
        // The coroutine is started by name with this object's own sceneName.
        StartCoroutine("StartLoad", sceneName);
    }
}

/*
 * Logs heap allocation growth in kilobytes, relative to a baseline, at stages of a coroutine that
 * loads one atlas from an asset bundle and then releases it. Each stage waits, prints the delta
 * and asks GameManager to print all textures, so every reading comes after loading has settled.
 */
using AssetBundles;
using System.Collections;
using UnityEngine;

public class test2 : MonoBehaviour
{
    public bool isGameManager;
    Texture2D tex;
    int startUseVal;
    int memuseVal;
    bool isWait;
    Material mat;
    public UIAtlas[] go;

    IEnumerator Start() {
        yield return new WaitForSeconds(1f);
        // The baseline is taken after a one-second wait; later deltas are integer-divided by 1024,
        // so growth under 1 KB prints as 0.
        startUseVal = (int)Profiler.GetTotalAllocatedMemory();
        print("Start Val = " + startUseVal);

        yield return new WaitForSeconds(1f);
        print("1 = " + (((int)Profiler.GetTotalAllocatedMemory() - startUseVal) / 1024) + "KB");
        GameManager.Instance.PrintAllTextures();

        yield return new WaitForSeconds(1f);
        go = new UIAtlas[10];
        BaseObjPoolManager.Initial();
        Resources.UnloadUnusedAssets();

        // The manifest is initialized only once, from the CDN base URL plus a folder name, before
        // any bundle asset is requested.
        if (AssetBundleManager.IsLoadAssetBundleManifast == false) {
            AssetBundleManager.SetSourceAssetBundleURL(GameManager.Instance.cdnURL + "AsBd_Korean/");
            yield return AssetBundleManager.Initialize();
        }
        
        yield return new WaitForSeconds(1f);
        print("2 = " + (((int)Profiler.GetTotalAllocatedMemory() - startUseVal) / 1024) + "KB");
        GameManager.Instance.PrintAllTextures();

        // LoadAsset reports completion through the callback, which clears isWait; the loop below
        // polls that flag once per frame.
        isWait = true;
        AssetBundleManager.LoadAsset<GameObject>("characs.dxt1_0_0", "PlayCharacs1", (tex_) => {
            UIAtlas uIAtlas = tex_.GetComponent<UIAtlas>();
            GameManager.Instance.characAtlas[1] = tex_.GetComponent<UIAtlas>();
            isWait = false;
        });

        while (isWait) {
            yield return null;
        }

        yield return new WaitForSeconds(5f);
        print("3 Tex1 = " + (((int)Profiler.GetTotalAllocatedMemory() - startUseVal) / 1024) + "KB");
        GameManager.Instance.PrintAllTextures();
        // Clearing the stored atlas reference before UnloadUnusedAssets lets the final reading
        // show how much of the atlas memory is released.
        GameManager.Instance.characAtlas[1] = null;
        Resources.UnloadUnusedAssets();
        
        yield return new WaitForSeconds(5f);
        print("4 Tex2 = " + (((int)Profiler.GetTotalAllocatedMemory() - startUseVal) / 1024) + "KB");
        GameManager.Instance.PrintAllTextures();
    }
}

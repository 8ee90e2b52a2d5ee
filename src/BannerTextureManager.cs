/*
 * Supplies banner textures through a callback. If a copy is already saved under the persistent
 * data path it reads that file; otherwise it downloads the texture and saves it there as PNG, so
 * later requests read the file. GetTexture picks the path and runs the matching coroutine on the
 * shared instance, which Instance finds in the scene or creates on a new GameObject.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class BannerTextureManager : MonoBehaviour
{
    private static BannerTextureManager _instance;
    
    public delegate void BannerTexCallback(Texture2D tex);
    
    void OnDestroy() { DestroyLink.Play(this); }

    void Awake() { _instance = this; }
    
    IEnumerator _FindTexture(string filePath, BannerTexCallback callback)
    {
        WWW www;
        while (true)
        {
            www = new WWW("file://" + filePath);

            // Yields until the request finishes. On any error the error is logged and the
            // coroutine ends without calling the callback, as a failed download does.
            yield return www;
            if (www.error != null)
            {
                print(www.error);
                yield break;
            }
            break;
        }
        
        callback(www.texture);
    }
    
    IEnumerator _DownloadTexture(string texName, BannerTexCallback callback, string url)
    {
        // With no url given, the address is the configured banner base address followed by the
        // texture name.
        if (url == null) { url = GameManager.Instance.bannerURL + texName; }
        int counter = 0;
        WWW www;
        // Makes at most 10 requests and stops at the first one without an error; if the tenth
        // still errors, the coroutine ends without calling the callback.
        do
        {
            www = new WWW(url);
            
            yield return www;
            ++counter;
            if (!string.IsNullOrEmpty(www.error)) continue;
            
            // WWW download worked
            break;
        } while (counter < 10);

        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        
        // The file is saved under texName, so the next GetTexture call with the same name takes
        // the file branch. A failed write is only logged, and the callback still gets the
        // downloaded texture.
        byte[] bytes = www.texture.EncodeToPNG();
        try { File.WriteAllBytes(Application.persistentDataPath + "/" + texName, bytes); }
        catch (System.Exception err) { Debug.LogWarning("Err = " + err); }
        
        callback(www.texture);
    }
    
    public void GetTexture(string texName, BannerTexCallback callback, string url = null)
    {
        string path = Application.persistentDataPath + "/" + texName;
        if (File.Exists(path)) { StartCoroutine(_FindTexture(path, callback)); }
        else { StartCoroutine(_DownloadTexture(texName, callback, url)); }
    }

    public static BannerTextureManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = (BannerTextureManager)FindObjectOfType(typeof(BannerTextureManager));
                if(_instance == null)
                {
                    GameObject container = new GameObject(typeof(BannerTextureManager).ToString());
                    _instance = container.AddComponent<BannerTextureManager>();
                }
            }
            
            return _instance;
        }
    }
}

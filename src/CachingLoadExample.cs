/*
 * On start, a coroutine waits for Unity's cache to be ready, then loads a text file from cache or
 * network and prints it.
 */
using UnityEngine;
using System;
using System.Collections;

public class CachingLoadExample : MonoBehaviour
{
    string path;
    void Start()
    {
        path = "http://files.example/1.txt";
        StartCoroutine(_LoadAsset(path, 1));
    }

    private IEnumerator _LoadAsset(string path, int version)
    {
        while( Caching.ready == false ) {
            yield return null;
        }

        using( WWW www = WWW.LoadFromCacheOrDownload(path, version) ) {
            yield return www;

            // Throwing ends the coroutine here, so the text is printed only after a load with no
            // error.
            if( www.error != null ) {
                throw new Exception("WWW download had an error:" + www.error);
            }

            print(www.text);
        }
    }
}

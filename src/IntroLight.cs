/*
 * Keeps a set of color animations alive across the next scene load. On that load it sets fixed
 * frame values on each one, then destroys itself three seconds later if it is still active.
 */
using UnityEngine;

public class IntroLight : MonoBehaviour
{
    public ColorAnimation_Ignore[] colorAnimations;

    void OnDestroy()
    {
        colorAnimations = null;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
    }

    private void SceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) 
    {
        // Unsubscribes first, so this handler runs for one scene load only.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
        if (colorAnimations != null) 
        {
            foreach (ColorAnimation_Ignore a in colorAnimations) 
            {
                if (a == null) continue;
                a.nextFrame = 60;
                a.frame[2] = 60;
                a.frame[3] = 120;
            }
        }
        if (gameObject != null && gameObject.activeSelf) 
        {
            Invoke("DestroyMe", 3);
        }
    }

    void DestroyMe()
    {
        if (gameObject != null && gameObject.activeSelf)
        {
            Destroy(gameObject);
        }
    }
}

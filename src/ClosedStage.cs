/*
 * Each time this object is enabled, it waits three seconds, hides itself, then loads the Lobby
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClosedStage : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(ReturnLobby());
    }

    private IEnumerator ReturnLobby()
    {
        yield return new WaitForSeconds(3.0f);
        gameObject.SetActive(false);
        SceneManager.LoadScene("Lobby");
    }
}

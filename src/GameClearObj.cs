/*
 * Clear-screen buttons. The photo button hides the band and the choice window and shows the result
 * button. The result button waits, sells every character one per frame, calls
 * GameManager.UpdateMemory and then loads the ToResult scene.
 */
using UnityEngine;
using System.Collections;

public class GameClearObj : MonoBehaviour 
{
    public GameObject clearBandObj;
    public GameObject closeObj;
    public GameObject choiceWindowObj;
	public GameObject goResultObj;

	public void OnGoResult(GameObject go)
	{
		closeObj.SetActive(true);
		if (PlayManager.Instance != null)
			PlayManager.Instance.StartCoroutine(_GoResult());
	}

    public void OnPhotoTime(GameObject go)
    {
        clearBandObj.SetActive(false);
		goResultObj.SetActive(true);
		choiceWindowObj.SetActive(false);
    }
    
	IEnumerator _GoResult()
	{
		yield return new WaitForSeconds(1.25f);

		// The loop runs over a copy, so changes to characList during Sell do not affect it.
		System.Collections.Generic.List<Character> tempCharacList = new System.Collections.Generic.List<Character>();

		foreach (Character charac in CharacManager.Instance.characList)
		{
			tempCharacList.Add(charac);
		}

		foreach (Character charac in tempCharacList)
		{
			yield return null;

			charac.Sell(true);
		}
           

		GameManager.Instance.UpdateMemory();

		yield return new WaitForSeconds(0.3f);

		PlayManager.Instance.LoadScene("ToResult");
	}
}

/*
 * Sells every character whose id is below 10 once the player confirms in a dialog. The matches are
 * gathered into a separate list first, then sold one by one on PlayManager's coroutine, two frames
 * apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllSellItem : MonoBehaviour
{
	public void OnAllSell(GameObject button)
	{
        PlayManager.Instance.playUI.confirmWindow.Show(Localization.Get("@AskSellAllGrade1Title"), Localization.Get("@AskSellAllGrade1"), OnConfirm);
	}

	private void OnConfirm(int isOk)
	{
		// Only a positive answer goes on; zero or negative cancels.
		if(isOk <= 0) return;
		
		List<Character> sellList = new List<Character>();
		foreach(Character charac in CharacManager.Instance.characList)
		{
			if(charac.id < 10)
				sellList.Add(charac);
		}
		
		if(PlayManager.Instance != null) PlayManager.Instance.StartCoroutine(_Sell(sellList));
	}

	private IEnumerator _Sell(List<Character> sellList)
	{
		foreach(Character charac in sellList)
		{
			charac.Sell(false);
			yield return null;
			yield return null;
		}
	}
}

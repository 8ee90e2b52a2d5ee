/*
 * A press first tries to compose using slot _idx. If that returns false or throws, which is
 * logged, it shows the material list for _id at the item, and a release hides it. SetIdAndIdx has
 * to be called first.
 */
using UnityEngine;

public class ComposeMat : MonoBehaviour
{
	public UICharacterSprite characSprite;
	public MyDynamicStringSprite firstName;
	int _id;
	int _idx;
	
	public bool isCanCompose;
	
	public int ID
	{
		get { return _id; }
	}
	
	public void OnPress(GameObject go)
	{
		try
		{
			if (PlayManager.Instance.ComposeCharacters(_idx))
				return;
		}
		catch (System.Exception e)
		{
			Debug.LogError("Error - " + e + "\nIdx = " + _idx + ", Id = " + _id);
		}
		
		int[] values = ComposeChartManager.Instance.composeMats[_id];
		
		PlayManager.Instance.characUI.showMatsItem.Show(transform.position,
			values);
	}
	
	public void OnRelease(GameObject go)
	{
		PlayManager.Instance.characUI.showMatsItem.ShutDown();
	}
	
	public void SetIdAndIdx(int id, int idx)
	{
		_id = id;
		_idx = idx;
	}
}

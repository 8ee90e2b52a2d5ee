/*
 * Shows a text sticker at a position, using sorting order 7 when x exceeds 1000 and 1000
 * otherwise.
 */
using UnityEngine;

public class EasterEggSticker : MonoBehaviour
{
	public 	MyDynamicStringSprite 	informStringSprite;
	public 	SetChildsSortingOrder 	myOrder;

	public void Show(string inform, Vector3 pos)
	{
		if (pos.x > 1000f)
		{
			myOrder.sortingOrder = 7;
		}
		else
		{
			myOrder.sortingOrder = 1000;
		}
		informStringSprite.Text = inform;
        gameObject.transform.position = pos;
		gameObject.SetActive(true);
	}
}

/*
 * Shows a reward entry with a two-layer progress gauge and a colored text summary. SetGage
 * activates and sizes the gauge sprites and label, and HideGage deactivates them again. Disabling
 * the object hides every character icon.
 */
using UnityEngine;

public class RewardInformItem : MonoBehaviour
{
	public UISprite bgSprite;
	public UILabel nameLabel;
	public UILabel informLabel;

    public GameObject gageNode;

	public UISprite[] gageSprites;		// 0 : base, 1 : max, 2 : prev
	public UILabel gageDescLabel;		// 뭐 쌓이는 양에 따른 설명들

	public CharacIconItem[] characIcons;

	private void OnDestroy()
	{
        DestroyLink.Play(this);
	}

	private void OnDisable()
	{
		foreach (CharacIconItem characIcon in characIcons)
		{
			characIcon.gameObject.SetActive(false);
		}
	}

	public void SetGage(int max, int prev, int getPoint)
	{
		foreach (UISprite gageSprite in gageSprites)
		{
			gageSprite.gameObject.SetActive(true);
		}

		Vector2 s = new Vector2();

		s = gageSprites[1].localSize;
		// Maps 0..max onto a width of 40..base width. With base 240, max 100, prev 30 and getPoint
		// 20, index 1 gets 140 and index 2 gets 100; amounts past max are not clamped.
		s.x = (gageSprites[0].localSize.x - 40) * ((float)((float)prev + (float)getPoint) / (float)max) + 40;
		gageSprites[1].localSize = s;
		gageSprites[1].transform.localPosition = Vector3.zero;

		s = gageSprites[2].localSize;
		s.x = (gageSprites[0].localSize.x - 40) * ((float)prev / (float)max) + 40;
		gageSprites[2].localSize = s;
		gageSprites[2].transform.localPosition = Vector3.zero;

		gageDescLabel.gameObject.SetActive(true);

		// NGUI color tags: prev is shown in green and the gained part in red, each closed by [-].
		if (getPoint > 0)
		{
			gageDescLabel.text = "[27EA20]" + prev + "[E22424] + " + getPoint + "[-] / " + max + "[-]";
		}
		else
		{
            gageDescLabel.text = "[27EA20]" + prev + " / " + max + "[-]";
		}
	}

	public void HideGage()
	{
		foreach (UISprite gageSprite in gageSprites)
		{
			gageSprite.gameObject.SetActive(false);
		}

		gageDescLabel.gameObject.SetActive(false);
	}
}

/*
 * Fills a panel with an inform text and a row of banned-character icons, then moves a parent
 * transform down by the label's scaled height. The icon row is centred by how many ids are given,
 * and icons left over from an earlier call are hidden. ShowSpecialInform and ShutDownSpecialInform
 * only switch this object on and off.
 */
using UnityEngine;

public class ShowSpecialInformItem : MonoBehaviour {

	public UICharacterSprite[] banCharacIcons;
	public MyDynamicStringSprite informLabel;
	public Transform parentTf;

	public void SetSpecialInform(int[] banIds, string informStr) {
		informLabel.Text = informStr;

		if (banIds == null)
		{
			foreach (var banCharacIcon in banCharacIcons)
			{
				banCharacIcon.gameObject.SetActive(false);
			}
		}
		else
		{
			Vector3 targetPos;
			// The start x depends on the count, so that a row stepped 8 units apart is centred on
			// 0. For example, 3 ids land at -8, 0 and 8. Four or more ids all start at -12 (4 ids:
			// -12, -4, 4, 12). An empty array falls to the default case, and then every icon is
			// hidden. banIds.Length must not exceed banCharacIcons.Length, because each id indexes
			// an icon.
			switch (banIds.Length)
			{
				case 1:
				{
					targetPos = new Vector3(0, -5.6f, 0);
				}
				break;

				case 2:
				{
					targetPos = new Vector3(-4, -5.6f, 0);	
				}
				break;

				case 3:
				{
					targetPos = new Vector3(-8, -5.6f, 0);	
				}
				break;

				default:
				{
					targetPos = new Vector3(-12, -5.6f, 0);	
				}
				break;
			}

			for (int i = 0; i < banIds.Length; ++i)
			{
				banCharacIcons[i].transform.localPosition = targetPos;
				targetPos += Vector3.right * 8.0f;

				banCharacIcons[i].atlas = GameManager.Instance.GetCharacIconAtlas(banIds[i]);
				banCharacIcons[i].RemakeSprite(false, 0, GameManager.Instance.s_CharacNames[banIds[i]]);
				banCharacIcons[i].gameObject.SetActive(true);
			}

			for (int i = banIds.Length; i < banCharacIcons.Length; ++i)
			{
				banCharacIcons[i].gameObject.SetActive(false);
			}
		}

		// The offset is the label's maxY times its vertical scale times 1/32, negated, so taller
		// text pushes the parent further down.
		parentTf.localPosition = Vector3.up * (- informLabel.maxY * informLabel.scale.y * 0.03125f);
	}

	public void ShowSpecialInform()
	{
		gameObject.SetActive(true);
	}
	public void ShutDownSpecialInform(GameObject button)
	{
		gameObject.SetActive(false);
	}

}

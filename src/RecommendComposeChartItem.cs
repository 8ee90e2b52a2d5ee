/*
 * Shows a compose recipe as a row of icons. ShowRecommend fetches the material list for a target
 * character and lays out icons and plus signs. ComposeCheck grays out entries no current character
 * matches and highlights the item when all are matched. ComposeCheck runs through Invoke after
 * ShowRecommend, after each compose event, and one second after each wave bonus event; the event
 * handlers are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecommendComposeChartItem : MonoBehaviour
{
	public ComposeIcon[] composeIcons;
	public GameObject[] plusObjs;
	public GameObject selected;

	public LScaleAnimation scaleAnimation;
	
	/// <summary>
	/// ComposeCheck never looks up entry 0; only entries from index 1 onward are matched against
	/// characters.
	/// </summary>
	private int[] matList;

	void Awake()
	{
		PlayManager.Instance.ac_np_ComposeBonus += ComposeAction;
		PlayManager.Instance.ac_np_waveBonus += WaveStartBonus;
	}
	
	void OnDestroy()
	{
		if (PlayManager.Instance != null)
		{
			PlayManager.Instance.ac_np_ComposeBonus -= ComposeAction;
			PlayManager.Instance.ac_np_waveBonus -= WaveStartBonus;
		}
	}

	public void ShowRecommend(int targetCharacId)
	{
		// Unity's overloaded comparison makes this true once the component has been destroyed.
		if (this == null || ComposeChartManager.Instance == null)
		{
			return;
		}
		
		gameObject.SetActive(true);
		ComposeChartManager.Instance.GetMaterialList(targetCharacId, out matList);

		int idNum = matList.Length;
		// A negative last entry is left out of idNum, so no icon is drawn for it, though
		// matList.Length still sets the positions.
		if (matList[matList.Length - 1] < 0)
		{
			idNum--;
		}
		
		// initialize
		for (int i = 0; i < composeIcons.Length; i++)
		{
			composeIcons[i].gameObject.SetActive(false);
			if (i < composeIcons.Length - 1)
			{
				plusObjs[i].gameObject.SetActive(false);
			}
		}

		// Icons fill from right to left: icon i sits 7 * (Length - i - 1) to the left, so with 3
		// entries icon 2 is at 0, icon 1 at -7 and icon 0 at -14.
		for (int i = idNum - 1; i >= 0; i--)
		{
			ComposeIcon comIcon = composeIcons[i];
			comIcon.gameObject.SetActive(true);
			int targetCharId = matList[i];
			comIcon.id = targetCharId;
			comIcon.characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(targetCharId);
			comIcon.characSprite.spriteMaterial = comIcon.characSprite.atlas.spriteMaterial;
			comIcon.characSprite.RemakeSprite(false, 0, GameManager.Instance.s_CharacNames[targetCharId]);
			comIcon.transform.localPosition = Vector3.left * (7.0f * (matList.Length - i - 1));
			MyDynamicStringSprite firstNameLabel = comIcon.firstName;
			string charName;
			// For ids 497 and 498 the label is the next entry's number, and that entry is removed
			// from matList. Cutting the array shortens it, so the removed entry's icon and plus are
			// hidden and this icon moves into the shortened end.
			if (targetCharId == 497 || targetCharId == 498)
			{
				charName = matList[i + 1].ToString();
				int[] newList = new int[matList.Length - 1];
				for (int j = 0; j < newList.Length; j++)
				{
					newList[j] = matList[j];
				}
				matList = newList;
				composeIcons[i + 1].gameObject.SetActive(false);
				plusObjs[i].SetActive(false);
				comIcon.transform.localPosition = Vector3.left * (7.0f * (matList.Length - i - 1));
				idNum--;
			}
			else
			{
				charName = GameManager.Instance.GetNarrowCharacName(targetCharId);
			}
			
			firstNameLabel.Text = charName;
			firstNameLabel.TextColor = GameManager.Instance.GetCharacGradeOneColor(targetCharId);
			comIcon.nameBgTf.localScale = new Vector3(firstNameLabel.maxX * 0.0225f, -firstNameLabel.maxY * 0.05f, 1.0f);
			
			// The plus before icon i sits halfway between icons i - 1 and i, 3.5 further left than
			// icon i.
			int plusIdx = i -1;
			if (plusIdx >= 0)
			{
				plusObjs[plusIdx].SetActive(true);
				plusObjs[plusIdx].transform.localPosition = Vector3.left * (3.5f + 7.0f * (matList.Length - i - 1));
			}
		}

		// Invoke with a delay of 0 still runs the check later, not within this call.
		Invoke("ComposeCheck", 0.0f);
	}

	private void ComposeAction(Character charac, int data)
	{
		Invoke("ComposeCheck", 0.0f);
	}
	
	private void WaveStartBonus(int level, int restSecs)
	{
		Invoke("ComposeCheck", 1.0f);
	}

	private void ComposeCheck()
	{
		if (matList == null)
		{
			return;
		}

		List<Character> charList = new List<Character>();
		// Matched characters are removed from this copy, so a material listed twice needs two
		// separate characters.
		for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
		{
			charList.Add(CharacManager.Instance.characList[i]);
		}

		bool isPossible = true;
		for (int i = matList.Length - 1; i >= 0; i--)
		{
			// Index 0 is reached last and sets the highlight from whether every later entry was
			// matched.
			if (i == 0)
			{
				if (isPossible)
				{
					selected.SetActive(true);
					scaleAnimation.enabled = true;
				}
				else
				{
					selected.SetActive(false);
					scaleAnimation.enabled = false;
					// Resets the scale the animation may have left on the last icon.
					composeIcons[composeIcons.Length - 1].transform.localScale = Vector3.one;
				}
			}
			else
			{
				Character charac = null;
				for (int j = 0; j < charList.Count; j++)
				{
					if (charList[j].id == matList[i])
					{
						charac = charList[j];
						charList.Remove(charac);
						break;
					}
				}
				isPossible = (isPossible && (charac != null));

				// The collider is enabled only for unmatched entries whose id is at least 10.
				composeIcons[i].GetComponent<BoxCollider2D>().enabled = (charac == null && matList[i] >= 10);
				
				if (charac == null)
				{
					composeIcons[i].characSprite.MyColor = Color.gray;
				}
				else
				{
					composeIcons[i].characSprite.MyColor = Color.white;
				}
			}
		}
	}
}

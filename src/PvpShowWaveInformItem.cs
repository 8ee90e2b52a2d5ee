/*
 * Shows each side's three strongest summoned characters as icons during a PvP wave.
 * `_myComposedList` and `_enemyComposedList` hold character ids ordered by falling grade, with a
 * new id placed ahead of any of equal grade. SummonNewCharac inserts an id and, for a compose,
 * removes its first material through DelCharac. Both methods redraw the icons only when the change
 * touches the first three places. For the enemy side, a summon that reaches the current top grade
 * is also announced.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpShowWaveInformItem : MonoBehaviour
{
	const string s_None = "none";
	/// <summary>
	/// Number of icons per side; only this many list entries are ever drawn.
	/// </summary>
	const int LEN_CHARACICONS = 3;
	
	public NumberSprite TEST_TimerSprite;

	public string enemyNickName;
	public MyDynamicStringSprite myNameSprite;
	public MyDynamicStringSprite enemyNameSprite;
	public NumberSprite curMonNumSprite;
	
	public UICharacterSprite[] myCharacIcons;
	public UICharacterSprite[] enemyCharacIcons;
	
	List<int> _myComposedList;
	List<int> _enemyComposedList;

	void Awake()
	{
		enemyNickName = string.Empty;
		
		myNameSprite.Text = PlayerData.Instance.myName;
		enemyNameSprite.Text = enemyNickName;
	
		_myComposedList = new List<int>();
		_enemyComposedList = new List<int>();
		
		for(int i=0; i<LEN_CHARACICONS; i++)
		{
			// Blank slots use the icon atlas for id 499 with the "none" sprite.
			myCharacIcons[i].atlas = GameManager.Instance.GetCharacIconAtlas(499);
			myCharacIcons[i].SpriteName = s_None;
		}
		
		// The play UI's stop and fast buttons are hidden for the whole PvP screen.
		foreach(GameObject obj in PlayManager.Instance.playUI.GetComponent<PlayUI>().stopAndfastButtonObjs)
			obj.SetActive(false);
	}

	public void DelCharac(bool isMyUpdate, int characId)
	{
		List<int> composedList = isMyUpdate ? _myComposedList : _enemyComposedList;
		
		for(int i=0; i<composedList.Count; i++)
		{	
			if(composedList[i] == characId)
			{
				composedList.RemoveAt(i);
				
				// A removal past the third place leaves the visible icons unchanged, so no redraw
				// is needed.
				if(i < LEN_CHARACICONS)
				{
					UpdateCharacIcons(
						composedList, 
						isMyUpdate ? myCharacIcons : enemyCharacIcons);
				}
				
				break;
			}
		}
	}
	
	public void SummonNewCharac(bool isMyUpdate, bool isCompose, int characId, int sentTimerFrame = 0)
	{
		int maxGrade = 0;
		List<int> composedList = isMyUpdate ? _myComposedList : _enemyComposedList;
		
		// Only the visible top entries are checked, up to three.
		int lenComset = (composedList.Count > LEN_CHARACICONS) ? LEN_CHARACICONS : composedList.Count;
		for(int j=0; j<lenComset; j++)
		{
			int target = composedList[j];
			if(target < 0)
				continue;
			
			int targetGrade = GameManager.Instance.GetCharacGrade(target);
			if(targetGrade > maxGrade)
				maxGrade = targetGrade;
		}
		
		int characGrade = GameManager.Instance.GetCharacGrade(characId);
		// Characters of grade 1 or lower are not tracked or shown at all.
		if(characGrade <= 1)
			return;
		
		maxGrade = (maxGrade > 5) ? 5 : maxGrade;
		
		if(isMyUpdate == false )
		{
			// The top grade is capped at 5, so an enemy summon of grade 5 or more is always
			// announced, as is the first one in an empty list.
			if(characGrade >= maxGrade || lenComset == 0)
				Singleton<DisplayManager>.Instance.DisplayPvpSummon(characId, sentTimerFrame);
		}
		
		int i=0;
		// Finds the first entry whose grade is not above the new one. With grades [5,3,2] and a
		// new grade 3, the loop stops at i = 1, giving [5,3(new),3,2].
		for(; i<composedList.Count; i++)
		{
			if(characGrade >= GameManager.Instance.GetCharacGrade(composedList[i]))
				break;
		}
		
		composedList.Insert(i, characId);
		
		if(isCompose)
			DelCharac(isMyUpdate, ComposeChartManager.Instance.composeMats[characId][0]);
		
		if(i < LEN_CHARACICONS)
		{
			UpdateCharacIcons(
				composedList, 
				isMyUpdate ? myCharacIcons : enemyCharacIcons);
		}
	}
	
	void UpdateCharacIcons(List<int> composedList, UICharacterSprite[] characIcons)
	{
		for(int i=0; i<LEN_CHARACICONS; i++)
		{
			if(i < composedList.Count)
			{
				characIcons[i].atlas = GameManager.Instance.GetCharacIconAtlas(composedList[i]);
				characIcons[i].SpriteName = GameManager.Instance.s_CharacNames[composedList[i]];
			}
			else
			{
				characIcons[i].atlas = GameManager.Instance.GetCharacIconAtlas(499);
				characIcons[i].SpriteName = s_None;
			}
		}
	}
}

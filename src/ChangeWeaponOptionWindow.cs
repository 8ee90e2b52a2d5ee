/*
 * Shows one weapon's icon and, for each extra slot in wbs, two rows of option text: the current
 * option built from the weapon data, and a preview built after each slot is re-initialised with
 * (0, -1). Both passes use the same parsing: strings ending in ", " become the unlock-condition
 * label, and the rest are split on "^" into stat and grade labels. Changing the option checks for
 * a pass item and asks for confirmation. It then waits on the server, hides this window, and one
 * second later refreshes the weapon inform window and list. Show must run before LetsChangeOption,
 * because the coroutines read _tempWd.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class ChangeWeaponOptionWindow : SystemBackBase
{
	public UISprite weaponIcon;
	public WeaponStatItem[] curStatItems;
	public WeaponStatItem[] afterStatItems;

	/// <summary>
	/// Weapon passed to the last Show call; _ChangeOption and _Show both read it, so it is null
	/// until Show runs.
	/// </summary>
	WeaponData _tempWd;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	public void Show(WeaponData wd, WeaponBase[] wbs)
	{
		_tempWd = wd;
	
		// The icon is set in a callback once the atlas is available, so the labels below may be
		// filled before the sprite appears.
		GameManager.Instance.GetWeaponAtlas(wd.weaponId, delegate(UIAtlas atlas)
		{
			weaponIcon.atlas = atlas;
			weaponIcon.spriteName = wd.weaponId.ToString();
			weaponIcon.MakePixelPerfect();
		});

		// Index 0 of wbs is skipped, so slot i fills row curStatItems[i - 1].
		for(int i = 1; i < wbs.Length; i++)
		{
			WeaponBase wb = wbs[i];
			// Derives the option index from the unlock level and clamps it at 0: unlockLevel 30
			// gives 2, and anything below 10 gives 0.
			int level = (wb.unlockLevel / 10) - 1;
			if(level < 0)
			{
				level = 0;
			}
			wb.Init(wd.type[level], wd.stat[level]);

			// A slot with no text is skipped and its row keeps whatever active state it already
			// had.
			if(wb.informStringList.Count == 0 )
			{
				continue;
			}

			curStatItems[i - 1].statLabel.transform.parent.gameObject.SetActive(true);
			
			StringBuilder allStatString = new StringBuilder();
			allStatString.Append("[ffe699]");
			
			StringBuilder unlockConditionString = new StringBuilder();
			foreach(string s in wb.informStringList)
			{
				if(s.EndsWith(", "))
				{
					unlockConditionString.Append(s);
				}
				else
				{
					allStatString.Append(s);
				}
			}
			// Drops the last two characters, the ", " ending the final condition piece, so "Lv 10,
			// " becomes "Lv 10".
			unlockConditionString = unlockConditionString.Remove(unlockConditionString.Length - 2, 2);
			curStatItems[i - 1].conditionLabel.text = unlockConditionString.ToString();

			// The text before the first "^" (still led by the colour tag) goes to the stat label
			// and the text after it to the grade label; any further parts are ignored.
			string[] statStrings = allStatString.ToString().Split(new string[]{"^"}, System.StringSplitOptions.None);
			curStatItems[i - 1].statLabel.text = statStrings[0];
			
			if(statStrings.Length > 1)
			{
				curStatItems[i - 1].gradeLabel.text = statStrings[1];
			}
			else
			{
				curStatItems[i - 1].gradeLabel.text = string.Empty;
			}
		}

		// Hides the rows past the used slots, assuming four rows: with wbs.Length 3, rows 2 and 3
		// are hidden.
		for(int i = wbs.Length - 1; i < 4; i++)
		{
			curStatItems[i].gradeLabel.transform.parent.gameObject.SetActive(false);
		}
		
		for(int i = 1; i < wbs.Length; i++)
		{
			WeaponBase wb = wbs[i];
			// Re-initialises the slot for the preview column, so after Show each WeaponBase in wbs
			// is left in this (0, -1) state.
			wb.Init(0, -1);
			
			if(wb.informStringList.Count == 0 )
			{
				continue;
			}
			
			afterStatItems[i - 1].statLabel.transform.parent.gameObject.SetActive(true);
			
			StringBuilder allStatString = new StringBuilder();
			allStatString.Append("[ffe699]");
			
			StringBuilder unlockConditionString = new StringBuilder();
			foreach(string s in wb.informStringList)
			{
				if(s.EndsWith(", "))
				{
					unlockConditionString.Append(s);
				}
				else
				{
					allStatString.Append(s);
				}
			}
			unlockConditionString = unlockConditionString.Remove(unlockConditionString.Length - 2, 2);
			afterStatItems[i - 1].conditionLabel.text = unlockConditionString.ToString();
			
			string[] statStrings = allStatString.ToString().Split(new string[]{"^"}, System.StringSplitOptions.None);
			afterStatItems[i - 1].statLabel.text = statStrings[0];
			
			if(statStrings.Length > 1)
			{
				afterStatItems[i - 1].gradeLabel.text = statStrings[1];
			}
			else
			{
				afterStatItems[i - 1].gradeLabel.text = string.Empty;
			}
		}

		for(int i = wbs.Length - 1; i < 4; i++)
		{
			afterStatItems[i].gradeLabel.transform.parent.gameObject.SetActive(false);
		}


		gameObject.SetActive(true);
	}

	public void LetsChangeOption()
	{
		// The confirm and alert texts insert the name of item 100000.
		if (Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_ChangeWeaponStat))
		{
			LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskChangeOption"), Singleton<InventoryDataManager>.Instance.GetItemName(100000)), RewardType.none, 0, 0, delegate(RewardType priceType, int resultPrice, int additionalVal) {

				StartCoroutine(_ChangeOption());
			}, false, "확인", "취소", false, null);
		}
		else
		{
			LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("@AlertCannotChangeOption"), Singleton<InventoryDataManager>.Instance.GetItemName(100000)), 45);
		}
	}

	IEnumerator _ChangeOption()
	{
		yield return ConnectServer.Instance.WaitChangeWeaponOption(_tempWd);

		gameObject.SetActive(false);
		WeaponLobby.Instance.weaponWindow.weaponInformWindow.changeOptionObj.SetActive(true);
		// Started on LobbyManager because this window was just deactivated, which would stop
		// coroutines run by this component.
		LobbyManager.Instance.StartCoroutine(_Show());
	}
	
	IEnumerator _Show()
	{
		// Waits one second before refreshing the stat view and weapon list with the updated data.
		yield return new WaitForSeconds(1f);
		
		
		WeaponLobby.Instance.weaponWindow.weaponInformWindow.UpdateStat(_tempWd, WeaponInformType.none);
		WeaponLobby.Instance.UpdateList();
	}
}

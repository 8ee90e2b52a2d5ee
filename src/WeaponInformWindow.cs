/*
 * Shows a detail popup for one owned weapon: stars, name, level, experience bar, icon, attack
 * bonus text and per-bonus stat slots, with bands and buttons picked by the WeaponInformType.
 * ShowWeaponInform stores the close callback, shows a connecting indicator and runs
 * _ShowWeaponInform as a coroutine, which fills the widgets, calls UpdateStat to build the bonus
 * slots, then hides the indicator and activates the window. UpdateStat caches the prefab's
 * WeaponBase components and _ShowWeaponInform caches the data; ShowChangeOptionWindow hands both
 * on, so it needs a prior show. ShutDownWeaponInform clears both caches and deactivates, which
 * runs the stored callback through OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;

public class WeaponInformWindow : SystemBackBase
{
	public UISprite nameLight;
	public UISprite[] totalGradeSprite; // 무기의 기본 속성 총 평균 등급
	public UILabel baseAtkPowerLabel; // 무기의 기본 공격력
	
	public UILabel[] gradeLabels;
	public UILabel[] conditionLabels;
	public UILabel[] statLabels;
	public GameObject[] gradeUnits;
	public UILabel nameLabel;
	public UILabel informLabel;
	public UILabel levelLabel;
	public UILabel expLabel;
	public UISlider expBar;
	public UISprite iconSprite;
	public WeaponEquipButtonItem weaponEquipButtonItem;
	public GameObject ChangeOptionButton;
	public GameObject clearButton;
	public GameObject closeButton;

	public GameObject upperCongBand;
	public GameObject newBand;

	public GameObject changeOptionObj;
	public GameObject transcendUpObj;
	public GameObject gradeUpObj;
	public GameObject levelUpObj;

	public ChangeWeaponOptionWindow changeOptionWindow;

	/// <summary>
	/// Replaced on each ShowWeaponInform call and not cleared after use, so every disable of this
	/// window runs it; it also runs when the data passed in is null.
	/// </summary>
	private Action _lobbyPopupCallback = null;
	/// <summary>
	/// Glow effect under the icon for grade 6 and above; the previous one is destroyed before a new
	/// one is made and on shutdown.
	/// </summary>
	private NGUIParticleSystem _weaponParticle = null;
	/// <summary>
	/// Set by UpdateStat and, with _tempWd, read by ShowChangeOptionWindow; both are null after
	/// ShutDownWeaponInform.
	/// </summary>
	private WeaponBase[] _tempWeaponBases;
	private WeaponData _tempWd;

	private void OnDestroy()
	{
		base.OnDestroy();

		DestroyLink.Play(this);
	}

	private void OnEnable()
	{
		base.OnEnable();
		// The option-change sub-window starts hidden each time this window is enabled.
		changeOptionWindow.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		base.OnDisable();
		if(_lobbyPopupCallback != null)
			_lobbyPopupCallback();
	}

	public void ShowChangeOptionWindow() {
		changeOptionWindow.Show(_tempWd, _tempWeaponBases);
	}

	/// <summary>
	/// Tweens the star toward magenta over 2 seconds, then sets the sprite color directly and
	/// removes the tween so the final color holds; it is the same magenta the star loop gives older
	/// transcended stars.
	/// </summary>
	private IEnumerator _TranscendAnimation(GameObject starObj) {
		TweenColor tc = starObj.AddComponent<TweenColor>();
		tc.to = new Color(1f, 0f, 1f, 1f);
		tc.duration = 2.0f;

		yield return new WaitForSeconds(2.0f);

		starObj.GetComponent<UISprite>().color = new Color(1f, 0f, 1f, 1f);

		GameObject.Destroy(tc);
	}

	/// <summary>
	/// preLevel above 0 turns on the level-up comparison; the default -1 means none.
	/// </summary>
	public void ShowWeaponInform(WeaponData wd, int preLevel = -1, WeaponInformType informType = WeaponInformType.none, Action callback = null) {
		_lobbyPopupCallback = callback;

		ConnectServer.Instance.ShowConnecting_NoBlack();
		// Started on LobbyManager because this window may still be inactive, and Unity cannot
		// start a coroutine on an inactive GameObject.
		LobbyManager.Instance.StartCoroutine(_ShowWeaponInform(wd, preLevel, informType));
	}

	private IEnumerator _ShowWeaponInform(WeaponData wd, int preLevel, WeaponInformType informType) {
		// Defers all work one frame after the connecting indicator was requested.
		yield return null;

		// With null data the callback runs and the window is never activated.
		if(wd == null) {
			if(_lobbyPopupCallback != null)
				_lobbyPopupCallback();
			yield break;
		}

		_tempWd = wd;

		int weaponId = wd.weaponId;
		
		WeaponInform weaponInform;
		
		// An id with no table entry gets zero attack stats, and id 500 is used for the grade,
		// name, icon and description lookups; the prefab and button code later still use
		// wd.weaponId.
		if(WeaponDataManager.Instance.weaponInform[weaponId] == null)
		{
			weaponInform = new WeaponInform(new MySecurityFloat(0), new MySecurityFloat(0));
			weaponId = 500;
		}
		else
			weaponInform = WeaponDataManager.Instance.weaponInform[weaponId];

		switch(informType) {
		case WeaponInformType.levelUp:
		case WeaponInformType.gradeUp:
		case WeaponInformType.transcend:
		case WeaponInformType.newSkill:
		case WeaponInformType.newWeapon:
			LobbySoundManager.Instance.PlaySuccessSound();
			break;
		}

		int level = wd.level;
		
		int grade = WeaponDataManager.Instance.GetWeaponGrade(weaponId);
		// Grades above 6 still show 6 stars, e.g. grade 8 gives 6 active units.
		int starCount = (grade > 6) ? 6 : grade;
		
		for(int i=0; i<gradeUnits.Length; i++)
		{
			gradeUnits[i].SetActive(i < starCount);

			// On transcend only the newest star (index transcendCount-1) animates; e.g. with
			// transcendCount 3, stars 0 and 1 turn magenta at once and star 2 fades in.
			if(informType == WeaponInformType.transcend && wd.transcendCount - 1 == i) {
				LobbyManager.Instance.StartCoroutine(_TranscendAnimation(gradeUnits[i]));
			}
			else
				gradeUnits[i].GetComponent<UISprite>().color = (wd.transcendCount > i) ? new Color(1f, 0f, 1f, 1f) : Color.white;
		}
		
		nameLabel.text = WeaponDataManager.Instance.GetWeaponName(weaponId);
		nameLight.localSize = new Vector2(nameLabel.localSize.x + 50f, 95);
		
		levelLabel.text = level.ToString();
		// Two-digit levels shift the label further left.
		if(level>=10)
			levelLabel.transform.localPosition = Vector3.left*204.7f;
		else
			levelLabel.transform.localPosition = Vector3.left*186f;
		
		int curExp = wd.exp;
		int maxExp = WeaponDataManager.Instance.GetCurMaxExp(level);
		
		// At the maximum level for this grade and transcend count the bar is full and shows the
		// localized Max text; otherwise e.g. 30 of 120 exp gives a 0.25 bar.
		if(level>=WeaponDataManager.Instance.GetMaxLevel(grade, wd.transcendCount))
		{
			expLabel.text = Localization.Get("@Max");
			expBar.value = 1f;
		}
		else
		{
			expLabel.text = curExp+" / "+maxExp;
			expBar.value = curExp/(float)maxExp;
		}
		
		// The atlas arrives through a callback, and the lambda uses the possibly substituted id
		// 500.
		GameManager.Instance.GetWeaponAtlas(weaponId, atlas => {
			iconSprite.atlas = atlas;
			iconSprite.spriteName = weaponId.ToString();
			iconSprite.MakePixelPerfect();
			iconSprite.transform.localScale = Vector3.one * 1.5f;
		});
		
		informLabel.text = WeaponDataManager.Instance.GetWeaponInformString(weaponId);
		
		StringBuilder sb = new StringBuilder();
		sb.Append(Localization.Get("@WP_NormalInformText"));

		// Green marks the value as changed when comparing levels or after a transcend.
		if(preLevel > 0 || informType == WeaponInformType.transcend) {
			sb.Append("[00ff00]");
		}
		
		
		sb.Append("+");
		float atkPower = weaponInform.attackPower.Value;
		// Attack bonus is base plus one unit per level above 1, then 10% of that per transcend;
		// e.g. base 10, unit 0.5, level 5, transcendCount 2: 10+2 = 12, 12+12*2*0.1 = 14.4, shown
		// as "+14.4%".
		atkPower += weaponInform.attackPowerUnit.Value * (level - 1);
		float resultAtkPower = atkPower + atkPower * wd.transcendCount * 0.1f;

		sb.Append(resultAtkPower.ToString("0.0"));
		sb.Append("%");

		if(informType == WeaponInformType.transcend) {
			sb.Append("[sup][ff0000]+");
			
			// The earlier value scales only the base by one fewer transcend and adds the level
			// units unscaled; with the numbers above it is 10+1+2 = 13, so the superscript shows
			// +1.4%.
			float preAtkPower = weaponInform.attackPower.Value + weaponInform.attackPower.Value * (wd.transcendCount - 1) * 0.1f;
			float preResultAtkPower = preAtkPower + weaponInform.attackPowerUnit.Value * (level - 1);

			sb.Append((resultAtkPower - preResultAtkPower).ToString("0.0"));
			sb.Append("%");
		} else if(preLevel > 0) {
			sb.Append("[sup][ff0000]+");
			// Level gain is one unit per level gained, and the level label gets a red superscript
			// with the count, e.g. preLevel 3 to level 5 shows +2.
			sb.Append(WeaponLobby.Instance.GetFloatStringFromFloat(weaponInform.attackPowerUnit.Value * (level - preLevel)));
			sb.Append("%");
			
			levelLabel.text = "[00ff00]" + levelLabel.text + "[ff0000][sup]+" + (level - preLevel);
		}
		
		baseAtkPowerLabel.text = sb.ToString();

		WeaponBase newSkillWb = null;
		// Also fills newSkillWb with an unlocked bonus when the type is newSkill.
		UpdateStat(wd, informType, ref newSkillWb);

		switch(informType) {
		case WeaponInformType.equip:
			// In stage 0 an equipped weapon only offers the clear button; an unequipped one offers
			// equip and, unless grade is 6 or more or it is an experience weapon, option change.
			// Other stages test the legendary flag instead of the grade.
			if(WeaponLobby.Instance.CurStage == 0) {
				bool isEquiping = false;

				if(PlayerData.Instance.weaponEquipData.IsCurEquip(wd)) {
					weaponEquipButtonItem.SetActive(false, wd.weaponId);
					ChangeOptionButton.SetActive(false);
					closeButton.SetActive(false);
					clearButton.SetActive(true);

					isEquiping = true;
				}

				if(isEquiping == false) {
					weaponEquipButtonItem.SetActive(true, wd.weaponId);
				
					if(grade >= 6 || WeaponLobby.Instance.IsExpWeapon(wd.weaponId)) {
						ChangeOptionButton.SetActive(false);
					} else {
						ChangeOptionButton.SetActive(true);
					}
				
					clearButton.SetActive(false);
					closeButton.SetActive(false);
				}
			}
			else
			{
				weaponEquipButtonItem.SetActive(true, wd.weaponId);
					
				if(WeaponLobby.Instance.IsLegendaryWeapon(wd.weaponId) || WeaponLobby.Instance.IsExpWeapon(wd.weaponId)) {
					ChangeOptionButton.SetActive(false);
				} else {
					ChangeOptionButton.SetActive(true);
				}
				
				clearButton.SetActive(false);
				closeButton.SetActive(false);
			}
			break;
		case WeaponInformType.clear:
			weaponEquipButtonItem.SetActive(false, wd.weaponId);
			ChangeOptionButton.SetActive(false);
			clearButton.SetActive(true);
			closeButton.SetActive(false);
			break;
		case WeaponInformType.none:
			weaponEquipButtonItem.SetActive(false, wd.weaponId);
			ChangeOptionButton.SetActive(false);
			clearButton.SetActive(false);
			closeButton.SetActive(true);
			break;
		default:
			weaponEquipButtonItem.SetActive(false, wd.weaponId);
			ChangeOptionButton.SetActive(false);
			clearButton.SetActive(false);
			closeButton.SetActive(true);
			break;
		}

		transcendUpObj.SetActive(informType == WeaponInformType.transcend);
		gradeUpObj.SetActive(informType == WeaponInformType.gradeUp);
		levelUpObj.SetActive(informType == WeaponInformType.levelUp);
		newBand.SetActive(informType == WeaponInformType.newWeapon);
		upperCongBand.SetActive(informType == WeaponInformType.transcend || informType == WeaponInformType.gradeUp || informType == WeaponInformType.levelUp);

		// For levelUp, gradeUp, transcend and newWeapon every button is hidden, overriding the
		// layout above; newSkill opens the skill window only when UpdateStat found an unlocked
		// bonus.
		switch(informType) {
		case WeaponInformType.equip:
		case WeaponInformType.clear:
		case WeaponInformType.newSkill:
		case WeaponInformType.none:

			switch(informType) {
			case WeaponInformType.newSkill:
				if(newSkillWb == null)
				break;

				WeaponLobby.Instance.weaponWindow.openedWeaponSkillWindow.Show(grade, level, weaponId, newSkillWb);
				break;
			}
			
			break;
		default:
			weaponEquipButtonItem.SetActive(false, wd.weaponId);
			ChangeOptionButton.SetActive(false);
			clearButton.SetActive(false);
			closeButton.SetActive(false);
			break;
		}

		if(grade >= 6) {
			if(_weaponParticle != null)
				GameObject.Destroy(_weaponParticle.gameObject);
			
			// Effect tier by transcendCount: 0 gives none, 1 to 3 effect1, 4 and 5 effect2, 6 or
			// more effect3.
			int effId = wd.transcendCount < 1 ? 0 : wd.transcendCount < 4 ? 1 : wd.transcendCount < 6 ? 2 : 3;
			
			if(effId > 0) {
				_weaponParticle = (GameObject.Instantiate(Resources.Load("Lobby/Prefabs/Weapon/effect" + effId)) as GameObject).GetComponent<NGUIParticleSystem>();
				_weaponParticle.transform.parent = iconSprite.transform.parent;
				_weaponParticle.transform.localPosition = Vector3.zero;
				// One depth below the icon draws the effect behind it.
				_weaponParticle.depth = iconSprite.depth - 1;
			}
		}

		yield return null;
		
		ConnectServer.Instance.ShutdownConnecting();

		// For newSkill the skill window is shown instead and this window stays inactive.
		if(informType != WeaponInformType.newSkill) {
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same as the full overload but discards the new-skill result.
	/// </summary>
	public void UpdateStat(WeaponData wd, WeaponInformType informType) {
		WeaponBase tempWeaponBase = null;
		UpdateStat(wd, informType, ref tempWeaponBase);
	}

	/// <summary>
	/// Loads the prefab named by the weapon id and skips its first WeaponBase; each later component
	/// fills slot i-1. unlockLevel picks the stored type and stat index as unlockLevel/10-1,
	/// clamped at 0: unlockLevel 30 uses index 2, 5 uses 0. Init's returned powers are summed for
	/// the grade average.
	/// </summary>
	public void UpdateStat(WeaponData wd, WeaponInformType informType, ref WeaponBase newSkillWb) {
		int weaponId = wd.weaponId;
		int level = wd.level;

		GameObject weaponObj = Resources.Load("Weapons/Prefabs/" + weaponId) as GameObject;

		WeaponBase[] wbs = weaponObj.GetComponents<WeaponBase>();
		_tempWeaponBases = wbs;
		
		int attr_cnt = 0;
		int attr_power = 0;

		// Slots from the bonus count up to index 4 are hidden below, so at most five slots exist.
		int visLabelCnt = wbs.Length - 1;

		for(int i=1; i<wbs.Length; i++)
		{
			WeaponBase wb = wbs[i];

			int unlock_lv = wb.unlockLevel/10-1;
			if(unlock_lv < 0) unlock_lv = 0;
			
			wb.SetInLobby(wd.weaponId, wd.transcendCount);
			
			attr_power += wb.Init(wd.type[unlock_lv], wd.stat[unlock_lv]);
			
			attr_cnt += 1;

			// A bonus without text hides its own slot; the later slots keep index i-1.
			if(wb.informStringList.Count == 0) {
				statLabels[i-1].transform.parent.gameObject.SetActive(false);
				continue;
			}
			
			statLabels[i-1].transform.parent.gameObject.SetActive(true);
			
			// Stat ---
			StringBuilder sb = new StringBuilder();
			// Unlocked bonuses are gold, locked ones grey; for newSkill each unlocked bonus
			// overwrites newSkillWb, so the last one wins.
			if(level>=wb.unlockLevel) {
				sb.Append("[ffe699]");
				
				if(informType == WeaponInformType.newSkill) {
					newSkillWb = wb;
				}
			}
			else
				sb.Append("[666666]");
			
			StringBuilder conditionSb = new StringBuilder();
			for(int j=0; j<wb.informStringList.Count; j++)
			{
				// Pieces ending in ", " are conditions and go to the condition label; the trailing
				// ", " is trimmed below.
				if(wb.informStringList[j].EndsWith(", "))
					conditionSb.Append(wb.informStringList[j]);
				else
					sb.Append(wb.informStringList[j]);
			}
			
			if(conditionSb.Length >= 2)
				conditionSb.Remove(conditionSb.Length - 2, 2);
			
			conditionLabels[i-1].text = conditionSb.ToString();
			
			// Text after the first "^" goes to the grade label; with no "^" the grade label is
			// emptied.
			string[] strs = sb.ToString().Split(new string[]{"^"}, StringSplitOptions.None);
			
			statLabels[i-1].text = strs[0];
			
			if(strs.Length>1)
				gradeLabels[i-1].text = strs[1];
			else
				gradeLabels[i-1].text = string.Empty;
		}

	 	// 사용되지 않은 슬롯 숨기기
		for(int i=visLabelCnt; i<5; i++) {
			statLabels[i].transform.parent.gameObject.SetActive(false);
		}

		// Integer average of the summed powers, 0 when there are no bonuses. An odd average hides
		// the second sprite: 5 gives level 3 alone, 6 gives level 3 with the second sprite shown.
		int avgPower = attr_cnt > 0 ? attr_power / attr_cnt : 0;
		
		if(avgPower <= 0)
		{
			totalGradeSprite[0].spriteName = "none";
			totalGradeSprite[1].enabled = false;
		}
		else
		{
			if(avgPower % 2 == 1)
				totalGradeSprite[1].enabled = false;
			else
				totalGradeSprite[1].enabled = true;
			
			totalGradeSprite[0].spriteName = "grade_"+
				CharacBookLobby.GetEvolveLevelStringWithLevel((avgPower+1)/2); //  무기 '기본 속성'의 '전체 등급' (예 : 1성, 2성...)
		}
		
		// Callers such as _ShowWeaponInform run their own button layout after this and may hide it
		// again.
		weaponEquipButtonItem.SetActive(true, wd.weaponId);
	}
	
	/// <summary>
	/// Deactivating here fires the stored callback through OnDisable.
	/// </summary>
	public void ShutDownWeaponInform()
	{
		if(_weaponParticle != null) {
			GameObject.Destroy(_weaponParticle.gameObject);
		}

		_tempWeaponBases = null;
		_tempWd = null;
		gameObject.SetActive(false);
	}
}

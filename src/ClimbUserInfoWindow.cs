/*
 * Fills and shows the popup with one ranked player's record: rank, scores, up to four characters
 * and up to eight weapons. Only one record is open at a time, and _climbInform holds it. Opening
 * or closing clears the previous record's showing flag, on its row when ClimbTopLobby still finds
 * one or on the data itself otherwise. The score press handlers pass the open record's values to
 * ClimbTopWindow's tooltip methods.
 */
using UnityEngine;
using System;

public class ClimbUserInfoWindow : SystemBackBase
{
	public MyClimbTopRankItem informRankItem;
	public RewardItem[] cii;
	public WeaponIconItem[] wii;
	public UISprite expRankIcon;
	public UISprite expTierIcon;
	public UILabel userNameLabel;
	/// <summary>
	/// Record currently open; null when the window is closed.
	/// </summary>
	ClimbSpecData _climbInform;
	/// <summary>
	/// Row that opened the record; the score press handlers read from it.
	/// </summary>
	TopRankItem _topRankItem;
	
	protected void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}
	
	// 해당 인포메이션을 베이스로 랭킹창을 꾸밉니다
	public void ShowClimbUserInform(TopRankItem topRankItem)
	{
		
		// Records at level 66 or above are refused with a popup, and the open record stays
		// unchanged.
		if( topRankItem.climbInform.level >= 66)
		{
			LobbyManager.Instance.PopupMessage("구서버 기록(17/06/22 이전 기록)은 조회할 수 없습니다.", 45);
			return;
		}

		_topRankItem = topRankItem;

		// Clears the showing flag of the record that was open before this one.
		if (_climbInform != null)
		{
			TopRankItem tri = ClimbTopLobby.Instance.Findtri(_climbInform);
			
			if (tri != null)
			{
				tri.IsShowing = false;
			}
			else
			{
				_climbInform.isShowing = false;
			}
		}

		_climbInform = topRankItem.climbInform;
		topRankItem.IsShowing = true;

		expRankIcon.spriteName = topRankItem.rankIcon.spriteName;
		expRankIcon.MakePixelPerfect();
		expTierIcon.spriteName = topRankItem.tierIcon.spriteName;
		expTierIcon.MakePixelPerfect();

		int lv = topRankItem.myLevel;
		
		int rank = PlayerData.Instance.GetLevelRank(lv);
		int tier = PlayerData.Instance.GetLevelTier(lv);
		
		informRankItem.expRankLabel.text = LobbyManager.Instance.GetRankName(rank) + " " + tier;
		userNameLabel.text = topRankItem.nameLabel.text;
		informRankItem.waveLabel.text = string.Format(Localization.Get("@SomeFloor"), _climbInform.climbScoreInform.lastWave);
		informRankItem.timeScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(_climbInform.climbScoreInform.timeScore));
		informRankItem.bonusScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(_climbInform.climbScoreInform.totalBonusScore));
		informRankItem.totalScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(_climbInform.climbScoreInform.timeScore + _climbInform.climbScoreInform.totalBonusScore));
		
		int myRank = topRankItem.myRank;
		ClimbTopLobby.Instance.SetRankString(informRankItem.rankLabel, myRank, PlayerData.Instance.myClimbRankData.totalUser, false);
		
		// Four character slots. An id that is negative, past the character table or pointing at a
		// null entry hides its slot; icons are named "c" plus the id in three digits, so id 7
		// gives c007.
		for (int i = 0;i < 4;i++)
		{
			ClimbSpecData csd = _climbInform;

			if (csd.characId[i] < 0 || csd.characId[i] >= GameManager.Instance.characterInform.Length || GameManager.Instance.characterInform[csd.characId[i]] == null)
			{
				cii[i].sprites[1].atlas = LobbyManager.Instance.lobbyAtlas;
				cii[i].sprites[1].spriteName = "none";
				cii[i].sprites[0].spriteName = "none";
				cii[i].gameObject.SetActive(false);
				continue;
			}

			cii[i].sprites[1].atlas = GameManager.Instance.GetCharacIconAtlas(csd.characId[i]);
			cii[i].sprites[1].spriteName = "c" + csd.characId[i].ToString("000");
			cii[i].sprites[0].spriteName = "grade_" + CharacBookLobby.GetEvolveLevelStringWithLevel(CharacBookLobby.GetEvolveLevel(csd.characRank[i])) + "_s";
			cii[i].sprites[0].MakePixelPerfect();
			cii[i].gameObject.SetActive(true);
			cii[i].rewardType = csd.characId[i];
		}

		// Eight weapon slots, with the same id check against the weapon table.
		for (int i = 0;i < 8;i++)
		{
			ClimbSpecData csd = _climbInform;

			if (csd.weaponId[i] < 0 || csd.weaponId[i] >= Singleton<WeaponDataManager>.Instance.weaponInform.Length || Singleton<WeaponDataManager>.Instance.weaponInform[csd.weaponId[i]] == null)
			{
				wii[i].icon.atlas = LobbyManager.Instance.lobbyAtlas;
				wii[i].icon.spriteName = "none";
				wii[i].bg.spriteName = "none";
				wii[i].gradeSprite.spriteName = "none";
				wii[i].transcendSprite.spriteName = "none";
				wii[i].gameObject.SetActive(false);
				continue;
			}
			
			// 무기 아이콘 셋팅
			// 해당 무기 아틀라스를 구한다
			
			Action<int> call = (int index) => {

				GameManager.Instance.GetWeaponAtlas(csd.weaponId[index],
				                                    (UIAtlas atlas) =>
				{
					wii[index].icon.atlas = atlas;
					wii[index].icon.spriteName = csd.weaponId[index].ToString();
					wii[index].icon.MakePixelPerfect();
					wii[index].icon.transform.localScale = Vector3.one * 0.75f;
				});
			};
			
			call(i);
			
			// 무기 등급 셋팅
			int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(csd.weaponId[i]);
			wii[i].bg.spriteName = WeaponLobby.Instance.weaponBgPreName + grade;
			wii[i].gradeSprite.spriteName = "grade" + grade;
			wii[i].transcendSprite.spriteName = "transcend" + csd.transcends[i];
			
			// Kept on the icon so that OnClickWeapon can open the weapon details.
			wii[i].weaponData = new WeaponData(0, csd.weaponId[i], 1, 0, csd.weaponTypes[i], csd.weaponStats[i], csd.transcends[i], 0);
			
			wii[i].gameObject.SetActive(true);
		}
		
		// The window is activated only after every slot is filled.
		this.gameObject.SetActive(true);
	}
	
	public void ShutDownUserInform()
	{
		// Clears the open record's showing flag the same way as on open, forgets the record and
		// hides the window.
		_topRankItem = null;
		
		TopRankItem tri = ClimbTopLobby.Instance.Findtri(_climbInform);
		
		if (tri != null)
		{
			tri.IsShowing = false;
		}
		else if (_climbInform != null)
		{
			_climbInform.isShowing = false;
		}
		
		_climbInform = null;
		
		// 이거 하나만 끄고 창이 꺼지도록 처리
		this.gameObject.SetActive(false);
	}
	
	public void OnClickWeapon(WeaponData wd)
	{
		WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(wd, -1, WeaponInformType.none, null);
	}
	
	
	public void OnPressShowBaseScore(Transform tf)
	{
		ClimbTopLobby.Instance.climbTopWindow.ShowBaseScore(tf, _topRankItem.climbInform.climbScoreInform.lastFlowTime, _topRankItem.climbInform.climbScoreInform.seconds, _topRankItem.climbInform.climbScoreInform.totalSkipTime);
	}
	
	public void OnPressShowBonusScore(Transform tf)
	{
		ClimbTopLobby.Instance.climbTopWindow.ShowBonusScore(tf, _topRankItem.climbInform.climbScoreInform);
	}
}

/*
 * Shows a confirmation popup for extracting powder from, or selling, the currently selected item,
 * and sends that choice to the server. LobbyManager's StageState picks the side: 4 means the
 * weapon lobby's clickedWd, and any other value means the artifact lobby's clickedAd.
 * OpenExtractionWindow and OpenSellWindow fill the same sprites and label; they differ only in
 * which node is visible and what number the label shows. LetsExtraction and LetsSell send the
 * request. SuccessExtraction and SuccessSell take the consumed and gained resource lists, clear
 * the selection, refresh the lobby list and hide this window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtractionWindow : SystemBackBase {
	public UISprite bg;
	public UISprite icon;
	public UISprite gradeSprite;
	public UISprite transcendSprite;
	public UILabel powderCountLabel;
	/// <summary>
	/// Reused to announce the powder gained from an extraction; only its nameLabel and active state
	/// are set here.
	/// </summary>
	public OpenedWeaponSkillWindow successGetPowderWindow;
	
	public GameObject 		extractionNode;
	public GameObject		sellNode;
	
	void OnDestroy()
	{
		base.OnDestroy();
		
		DestroyLink.Play(this);
	}
	
	public void OnClose(){
		gameObject.SetActive(false);
	}
	
	public void OpenExtractionWindow()
	{
		// Only one of the two nodes is visible at a time; OpenSellWindow sets them the other way
		// round.
		extractionNode.SetActive(true);
		sellNode.SetActive(false);
						
		int powderValue = 0, minPowderValue = 0, maxPowderValue = 0;
		if(LobbyManager.Instance.StageState == 4){
			WeaponData wd = WeaponLobby.Instance.clickedWd;
			int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
			
			// The weapon background is taken from the atlas requested with id 499, and the icon
			// from the weapon's own atlas. Both are filled in callbacks, so these sprites may
			// change after this method returns.
			GameManager.Instance.GetWeaponAtlas(499, (atlas)=>{
				bg.atlas = atlas;
				bg.spriteName = WeaponLobby.Instance.weaponBgPreName + grade;
				bg.MakePixelPerfect();
			});
			gradeSprite.spriteName = "grade" + grade.ToString();
			gradeSprite.MakePixelPerfect();
			
			// The transcend badge shows only when transcendCount is above 0. Its sprite name is
			// still set, to "transcend0", when it is hidden.
			transcendSprite.enabled = wd.transcendCount > 0 ? true : false;
			transcendSprite.spriteName = "transcend" + wd.transcendCount;
						
			GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas)=>{
				icon.atlas = atlas;
				icon.spriteName = wd.weaponId.ToString();
				icon.MakePixelPerfect();
				// Weapon icons are shrunk to 65% of their pixel-perfect size; magic icons use 90%.
				icon.localSize *= 0.65f;
			});
			
			powderValue = Singleton<WeaponDataManager>.Instance.powderValue[grade];
			powderValue = Singleton<WeaponDataManager>.Instance.AddTranscendPrice(powderValue, wd.transcendCount);
			// The range is the base value minus and plus powderPercent of it. The lower spread is
			// rounded up and the upper spread truncated by integer division. Example: 105 at 15%
			// gives 15.75, so min = 105 - 16 = 89 and max = 105 + 15 = 120.
			minPowderValue =  powderValue - Mathf.CeilToInt(powderValue * (Singleton<WeaponDataManager>.Instance.powderPercent.Value)/100f);
			maxPowderValue =  powderValue + (powderValue * Singleton<WeaponDataManager>.Instance.powderPercent.Value) / 100;
		}
		else{
			MagicData ad = ArtifactLobby.Instance.clickedAd;
			int grade = Singleton<MagicDataManager>.Instance.GetGrade(ad.itemId);
			
			// Unlike the weapon branch, the grade sprite and the hidden transcend badge are also
			// set inside the atlas callback here.
			GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas)=>{
				bg.atlas = atlas;
				bg.spriteName = "bg" + grade;
				bg.MakePixelPerfect();
				gradeSprite.spriteName = "grade" + grade.ToString();
				gradeSprite.MakePixelPerfect();
				
				transcendSprite.enabled = false;
				
				icon.atlas = atlas;
				icon.spriteName = ad.itemId.ToString();
				icon.MakePixelPerfect();
				icon.localSize *= 0.9f;
			});
			
			powderValue = Singleton<MagicDataManager>.Instance.powderValue[grade];
			minPowderValue =  powderValue - Mathf.CeilToInt(powderValue * (Singleton<MagicDataManager>.Instance.powderPercent.Value)/100f);
			maxPowderValue =  powderValue + (powderValue * Singleton<MagicDataManager>.Instance.powderPercent.Value) / 100;
		}
		
		// Shows the range as text, e.g. "89 ~ 120".
		powderCountLabel.text = minPowderValue + " ~ " + maxPowderValue;
		
		gameObject.SetActive(true);
	}
	
	public void OpenSellWindow(){
		extractionNode.SetActive(false);
		sellNode.SetActive(true);
		
		int sellPrice = 0;
		if(LobbyManager.Instance.StageState == 4){
			WeaponData wd = WeaponLobby.Instance.clickedWd;
			int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
			
			GameManager.Instance.GetWeaponAtlas(499, (atlas)=>{
				bg.atlas = atlas;
				bg.spriteName = WeaponLobby.Instance.weaponBgPreName + grade;
				bg.MakePixelPerfect();
			});
			gradeSprite.spriteName = "grade" + grade.ToString();
			gradeSprite.MakePixelPerfect();
			
			transcendSprite.enabled = wd.transcendCount > 0 ? true : false;
			transcendSprite.spriteName = "transcend" + wd.transcendCount;
						
			GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas)=>{
				icon.atlas = atlas;
				icon.spriteName = wd.weaponId.ToString();
				icon.MakePixelPerfect();
				icon.localSize *= 0.65f;
			});
			
			// Weapon prices depend on grade, level and transcend count; magic prices below use
			// only grade and level.
			sellPrice = Singleton<WeaponDataManager>.Instance.GetSellPrice(grade, wd.level, wd.transcendCount);
		}
		else{
			MagicData ad = ArtifactLobby.Instance.clickedAd;
			int grade = Singleton<MagicDataManager>.Instance.GetGrade(ad.itemId);
			
			GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas)=>{
				bg.atlas = atlas;
				bg.spriteName = "bg" + grade;
				bg.MakePixelPerfect();
				gradeSprite.spriteName = "grade" + grade.ToString();
				gradeSprite.MakePixelPerfect();
				
				transcendSprite.enabled = false;
				
				icon.atlas = atlas;
				icon.spriteName = ad.itemId.ToString();
				icon.MakePixelPerfect();
				icon.localSize *= 0.9f;
			});
			
			sellPrice = Singleton<MagicDataManager>.Instance.GetSellPrice(grade, ad.itemLevel);
		}
		
		// The same label that shows the powder range now shows the sale price.
		powderCountLabel.text = sellPrice.ToString();
		
		gameObject.SetActive(true);
	}
	
	public void LetsExtraction()
	{
		bool isWeapon = LobbyManager.Instance.StageState == 4 ? true : false;
		if(isWeapon){
			// The server is told which kind of item it is and gets that item's table id.
			ConnectServer.Instance.WaitExtraction(isWeapon, WeaponLobby.Instance.clickedWd.weaponTableId);
		}
		else{
			ConnectServer.Instance.WaitExtraction(isWeapon, ArtifactLobby.Instance.clickedAd.magicTableId);
		}
	}
	
	public void LetsSell()
	{
		bool isWeapon = LobbyManager.Instance.StageState == 4 ? true : false;
		if(isWeapon){
			// A sale also sends the item's current level.
			ConnectServer.Instance.WaitSell(isWeapon, WeaponLobby.Instance.clickedWd.weaponTableId, WeaponLobby.Instance.clickedWd.level);
		}
		else{
			ConnectServer.Instance.WaitSell(isWeapon, ArtifactLobby.Instance.clickedAd.magicTableId, ArtifactLobby.Instance.clickedAd.itemLevel);
		}
	}
	
	/// <summary>
	/// Every weapon or magic entry in useList closes that lobby's info window, clears its selection
	/// and refreshes its list; other types are skipped. This leaves clickedWd or clickedAd null,
	/// and both Open methods read them without a check.
	/// </summary>
	public void SuccessExtraction(List<ResourceData> useList, List<ResourceData> getList)
	{
		foreach(ResourceData rd in useList){
			switch(rd.type){
			case RewardType.weapon:
				WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShutDownWeaponInform();
				WeaponLobby.Instance.clickedWd = null;
				
				WeaponLobby.Instance.UpdateList();
				break;
			case RewardType.magic:
				ArtifactLobby.Instance.ExitArtifactInformWindow();
				ArtifactLobby.Instance.clickedAd = null;
				
				ArtifactLobby.Instance.UpdateList();
				break;
			default:
				break;
			}	
		}
		
		// Every powder entry opens the success popup with its count. With more than one entry, the
		// last count stays on the label and the sound plays once per entry.
		foreach(ResourceData rd in getList){
			RewardType rType = rd.type;
			switch(rType){
			case RewardType.powder:
				int resultPowder = ConnectServer.Instance.GetIntRewardCount(rd);
				ShowSuccessExtraction(resultPowder);
				break;
			}
		}
		gameObject.SetActive(false);
	}
	
	public void ShowSuccessExtraction(int getPowder){
		// The localized text is used as a format string with the powder count as its first
		// argument.
		successGetPowderWindow.nameLabel.text = string.Format(Localization.Get("@SomePowder"), getPowder);
		successGetPowderWindow.gameObject.SetActive(true);
		LobbySoundManager.Instance.PlaySuccessSound();
	}
	
	public void SuccessSell(List<ResourceData> useList, List<ResourceData> getList)
	{
		// The same selection cleanup as after an extraction, followed by the localized sale
		// message instead of the powder popup.
		foreach(ResourceData rd in useList){
			switch(rd.type){
			case RewardType.weapon:
				WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShutDownWeaponInform();
				WeaponLobby.Instance.clickedWd = null;
				
				WeaponLobby.Instance.UpdateList();
				break;
			case RewardType.magic:
				ArtifactLobby.Instance.ExitArtifactInformWindow();
				ArtifactLobby.Instance.clickedAd = null;
				
				ArtifactLobby.Instance.UpdateList();
				break;
			default:
				break;
			}	
		}
		
		LobbyManager.Instance.PopupMessage(Localization.Get("@SellSuccess"), 45);
		gameObject.SetActive(false);
	}
}

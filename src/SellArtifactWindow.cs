/*
 * Drives the panel for selling or extracting magic items. It binds the player's magic list to a
 * recycled grid, ticks rows whose item sits in a sell slot, and keeps a running total as Add and
 * Del are called. Sell mode sums gold into the artifact window's resultPrice, while extract mode
 * keeps a min~max powder range in minNum and maxNum. ShowSellArtifactWindow sets the mode, and
 * activation runs OnEnable, which rebinds the grid and resets the range.
 */
using UnityEngine;
using System.Collections.Generic;	// for List<>

public class SellArtifactWindow : SystemBackBase
{
	public UILabel		priceLabel;
	public GameObject[]	sellMatObjs;
	public UIWidget[]	sellButtonWidgets;	// 0:Mat Slot	1:Sell Button(icon) 2: sell price  3:Sell Button(text)

	public List<MagicData>	magicDatas;

	public UILabel		titleLabel;

	bool				_isExtraction = false;
	MySecurityInt	minNum;
	MySecurityInt	maxNum;

	void OnDestroy()
	{
		base.OnDestroy();

		DestroyLink.Play(this);
	}

	void OnDisable()
	{
		base.OnDisable();

		// Clears EquipCheck on every inventory item when the panel closes.
		var ais = ArtifactLobby.Instance.artifactWindow.inventoryGrid.GetComponentsInChildren<ArtifactItem>();

		foreach(var ai in ais) ai.EquipCheck = false;
	}

	public void Init()
	{
		magicDatas = PlayerData.Instance.magicDatas;
		// Updateai is called for each visible row with the data index it should draw.
		ArtifactLobby.Instance.artifactWindow.udp2.Init( magicDatas.Count, Updateai, true );
	}

	void OnEnable()
	{
		base.OnEnable();
		Init();

		// The sell button's collider starts off and all four widgets grey; the range counters
		// restart at zero, but resultPrice is not reset here.
		sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false; sellButtonWidgets[0].color = Color.grey;
		sellButtonWidgets[1].color = Color.grey;
		sellButtonWidgets[2].color = Color.grey;
		sellButtonWidgets[3].color = Color.grey;
		sellButtonWidgets[2].GetComponent<UILabel>().text = "0";
		minNum						= new MySecurityInt( 0 );
		maxNum						= new MySecurityInt( 0 );
	}

	void	Updateai( UIListItem uli, int idx, bool isUpdateAll )
	{
		// Rows past the end of the list are left as they are.
		if( idx >= magicDatas.Count ) return;

		var			ai	= uli.ai;
		var			ad	= magicDatas[idx];
		 // A recycled row is redrawn only on a full update or when it holds a different
		 // magicTableId.
		 if( isUpdateAll || ai.myMagicData.magicTableId != magicDatas[idx].magicTableId )	// 모두 업데이트
		 {
			ai.myMagicData = ad;
	
			ai.tempPId = ai.myMagicData.magicTableId;
	
			ai.grade = MagicDataManager.Instance.GetGrade( ad.itemId );
	
			ai.gradeSprite.spriteName = "grade"+ai.grade;
			// Icon and background are set when the atlas arrives, which may be after this method
			// returns.
			GameManager.Instance.GetMagicAtlas( ad.itemId, (atlas)=>{
				ai.iconSprite.atlas = atlas;
				ai.iconSprite.spriteName	= ad.itemId.ToString();
				ai.iconSprite.MakePixelPerfect();
				ai.bg.spriteName			= "bg" + ai.grade.ToString();

				ai.bg_Icon.spriteName = "bg_Magic" + ai.grade;
				ai.iconSprite.transform.localScale	= Vector3.one*0.75f;
				ai.bg.transform.localScale			= Vector3.one*0.75f;
				}
			);
			if( ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel() )
				ai.levelLabel.text = "+ Max";
			else
				ai.levelLabel.text = "+ "+ai.myMagicData.itemLevel;
	
			int	magicInventoryId = ad.magicTableId;
			bool bIsSellList = false;
			// Sell slots are scanned from the first until an inactive one, so only a leading run
			// of active slots is checked.
			for( int i = 0 ; i < sellMatObjs.Length ; ++i )
			{
				if( !sellMatObjs[i].activeSelf ) break;
				if( magicInventoryId == sellMatObjs[i].GetComponent<ArtifactItem>().myMagicData.magicTableId ) // 판매 리스트에 올라가 있으면 체크 처리함 
				{
					ai.Check = true;
					bIsSellList = true;
					break;
				}
			}
			if( !bIsSellList ) ai.Check = false;
	
			ai.transform.localScale = Vector3.one*0.9f;
			ArtifactLobby.Instance.artifactWindow.CheckEquipping( ai );
		 }
	}

	public void ShutDownWindow()
	{
		// 창이 닫히기전 팔 목록에 리스트가 있다면 선택해제해줌
		for( int i = 0 ; i < sellMatObjs.Length ; ++i )
		{
			// Each pass reads slot 0 and stops as soon as it is inactive, for at most
			// sellMatObjs.Length passes; items without a grid row go through tempAi with Check
			// set.
			if( !sellMatObjs[0].activeSelf ) break;

			MagicData		md	= sellMatObjs[0].GetComponent<ArtifactItem>().myMagicData;
			ArtifactItem	ai	= ArtifactLobby.Instance.FindAi( md );
			if( ai != null )
				ArtifactLobby.Instance.ClickedArtifact( ai );	// 실제 슬롯에 존재
			else
			{
				ArtifactLobby.Instance.tempAi.myMagicData	= md;
				ArtifactLobby.Instance.tempAi.Check			= true;
				ArtifactLobby.Instance.ClickedArtifact( ArtifactLobby.Instance.tempAi );	// 가짜 슬롯
			}
		}
		gameObject.SetActive( false );
	}

	public void Add( ArtifactItem ai )
	{
		int	grade = MagicDataManager.Instance.GetGrade( ai.myMagicData.itemId );
		if( _isExtraction )
		{
			int	num = MagicDataManager.Instance.powderValue[grade];
			// Range per item: with a powder value of 7 and 15 percent, 7*15/100 is 1.05, so min is
			// 7 minus 2 (rounded up) = 5 and max is 7 plus 1 (integer division) = 8.
			int	min = num - Mathf.CeilToInt(num*MagicDataManager.Instance.powderPercent.Value/100f);
			int	max = num + num*MagicDataManager.Instance.powderPercent.Value/100;
			minNum.Value += min;
			maxNum.Value += max;
			priceLabel.text = minNum.Value + "~" + maxNum.Value;
		}
		else
		{
			ArtifactLobby.Instance.artifactWindow.resultPrice.Value += MagicDataManager.Instance.GetSellPrice( grade, ai.myMagicData.itemLevel );
			priceLabel.text = ArtifactLobby.Instance.artifactWindow.resultPrice.Value.ToString();
		}
	}

	public void Del( ArtifactItem ai )
	{
		// Mirrors Add with the same formulas, so an Add followed by a Del in the same mode
		// restores the totals.
		int	grade = MagicDataManager.Instance.GetGrade( ai.myMagicData.itemId );
		if( _isExtraction )
		{
			int	num = MagicDataManager.Instance.powderValue[grade];
			int	min = num - Mathf.CeilToInt(num*MagicDataManager.Instance.powderPercent.Value/100f);
			int	max = num + num*MagicDataManager.Instance.powderPercent.Value/100;
			minNum.Value -= min;
			maxNum.Value -= max;
			priceLabel.text = minNum.Value + "~" + maxNum.Value;
		}
		else
		{
			ArtifactLobby.Instance.artifactWindow.resultPrice.Value -= MagicDataManager.Instance.GetSellPrice( grade, ai.myMagicData.itemLevel );
			priceLabel.text = ArtifactLobby.Instance.artifactWindow.resultPrice.Value.ToString();
		}
	}

	public void	ShowSellArtifactWindow( bool isExtraction )
	{
		titleLabel.text = isExtraction ? Localization.Get("@Extraction") : Localization.Get("@MagicSell");

		if( gameObject.activeSelf )
		{	
			// If the panel is already open, each filled slot is released from the last back to the
			// first before the mode changes.
			for( int i = ArtifactLobby.Instance.MAX_SELLCOUNT-1; i >= 0; i-- )	// 팔때
			{
				if( !sellMatObjs[i].activeSelf ) continue;
				ArtifactItem	ai	= sellMatObjs[i].GetComponent<ArtifactItem>();
				ArtifactLobby.Instance.ClickedLinkArtifact( i, ai );
			}
		}
		if( isExtraction )
		{	
			sellButtonWidgets[1].GetComponent<UISprite>().spriteName = "powder";
			sellButtonWidgets[3].GetComponent<UILabel>().text = Localization.Get("@Extracting");
		}
		else
		{
			sellButtonWidgets[1].GetComponent<UISprite>().spriteName = "gold";
			sellButtonWidgets[3].GetComponent<UILabel>().text = Localization.Get("@Sell");
		}
		sellButtonWidgets[1].GetComponent<UISprite>().MakePixelPerfect();

		// If the object was inactive, this runs OnEnable, which resets the range and price text;
		// the mode flag is set right after.
		gameObject.SetActive( true );
		_isExtraction = isExtraction;
	}

	public bool	IsExtraction { get{ return _isExtraction; } }
}

/*
 * Builds the stage-selection screen for the current chapter from pooled objects. Awake creates
 * nine stage items on a stack and the reward preview items; each OnEnable or chapter change runs
 * UpdateChapter, which returns active items to the pool, then pops one per stage id, one for the
 * temple and, with the hidden-stage ability, one more. It also refreshes the chapter reward,
 * background, preview icons and move buttons.
 */
using UnityEngine;


using System.Collections;
using System.Collections.Generic;

public class SelectStageWindow : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	public ChapterRewardItem chapterRewardItem;
	public UIGrid grid;
	public GameObject showCanGetItemObj;
	public ShowInformWhenOpenItem showInformWhenOpenItem;
	
	public GameObject moveChapterLeftButtonObj;
	public GameObject moveChapterRightButtonObj;
	public UISprite arrowSprite;
	public UISprite chapterNameSprite;
	public MySprite bgSprite;
	
	bool _isAwaked = false;
	bool _isStarted = false;
	
	Stack< SelectStageItem > _selectStageItemStack;
	List< SelectStageItem > _activingStageItemList;
	List< RewardItem > _showCanGetItemList;

	/// <summary>
	/// Awake is public and guarded, so a direct early call and Unity's own call run setup only
	/// once.
	/// </summary>
	public void Awake()
	{
		if( _isAwaked ) return;
		_isAwaked = true;
		
		// stack 생성
		_selectStageItemStack = new Stack< SelectStageItem >();
		_activingStageItemList = new List< SelectStageItem >();
		
		// stack으로 만들 prefab 가져오기
		GameObject gameObj = Resources.Load( "Lobby/Prefabs/Chapters/SelectStageItem" ) as GameObject;
		// Only nine items are pooled, so a chapter's stages plus the temple and the optional
		// hidden stage must fit in nine pops.
		for( int i = 0; i < 9; i++ )
		{
			GameObject newGameObj = Instantiate ( gameObj ) as GameObject;
			newGameObj.transform.parent = transform; // 중첩
			newGameObj.transform.localScale = Vector3.one; 
			_selectStageItemStack.Push( newGameObj.GetComponent< SelectStageItem >() );
			newGameObj.SetActive( false );
		}
		
		arrowSprite.enabled = false;
		_showCanGetItemList = new List< RewardItem >();
		showCanGetItemObj.SetActive( false );
		MakeShowCanGetItemObj( 6 );
		showInformWhenOpenItem.gameObject.SetActive( false );
		
		bgSprite.transform.localPosition = Vector3.forward * 0.01f;
	}

	void Start()
	{
		if( _isStarted ) return;
		_isStarted = true;
	}
	
	void OnEnable()
	{
		UpdateChapter();
	}
	
	void UpdateChapter()
	{		
		// stack에 pop 되었던 스테이지 items들 다시 push
		CollectStageItems();
		
		// stack에 pop 되었던 ShowCanGetItems들 다시 push
		CollectShowCanGetItems();
		// Any inform popup left from the previous chapter is hidden before the rebuild.
		SelectStageLobby.Instance.selectStageWindow.showInformWhenOpenItem.gameObject.SetActive( false );
		
		// 챕터 리워드
		int curChapter = WorldMapLobby.Instance.CurChapter;
		chapterRewardItem.UpdateStatus( curChapter );
		
		chapterNameSprite.spriteName = curChapter.ToString();
		chapterNameSprite.MakePixelPerfect();
		// Chapter 3 loads ChapterBG_03; the texture is applied by WaitSettingStageBGMat once the
		// sprite has a material.
		AssetBundles.AssetBundleManager.LoadAsset< Texture2D >( string.Format( "ChapterBG_{0:00}", curChapter ), ( tex ) =>
		{
			StartCoroutine( WaitSettingStageBGMat( tex  ) );
		});
		
		// The arrow stays hidden unless PopStageItem finds the player's highest stage in this
		// chapter.
		arrowSprite.enabled = false;
		
		// Positions are used in order: stage ids first, the temple at the next index, then the
		// hidden stage at the one after, so poses needs the stage count plus two entries when that
		// ability is on.
		Vector3[] poses = SelectStageLobby.Instance.GetStagePoses( curChapter );
		int idx = 0;
		foreach( int id in WorldMapLobby.Instance.GetStageStartIdAndCount( curChapter ) )
		{
			PopStageItem( false, id, poses[ idx++ ] );
		}
		
		// 사원
		PopStageItem( true, 2000 + curChapter * 100, poses[ idx++ ] );
		// The temple id 2000 + chapter * 100 is what SelectStageItem turns back into a chapter;
		// the hidden stage id is 20000 + chapter.
		if( Singleton< AbillityManager >.Instance.IsUsing( AbillityType.Show_HiddenStage ) )
		{
			// 숨겨진 스테이지 (사원 바로 다음 인덱스의 숨겨진 스테이지)
			PopStageItem( false, 20000 + curChapter, poses[ idx ] );
		}

		// Preview items are only added when a chapter needs more than exist; the first Length are
		// filled and shown, and any extras stay hidden from CollectShowCanGetItems.
		int[] canGetItemsList = GetCanGetItemList( curChapter );
		
		// 수가 적으면 만든당
		if( _showCanGetItemList.Count < canGetItemsList.Length ) MakeShowCanGetItemObj( canGetItemsList.Length - _showCanGetItemList.Count );
		for( int i = 0; i < canGetItemsList.Length; i++ )
		{
			RewardItem rewardItem = _showCanGetItemList[ i ];
			rewardItem.rewardType = canGetItemsList[ i ];
			// Slot 1 of the item's sprites carries the icon, named by the preview id in the
			// inventory atlas.
			rewardItem.sprites[ 1 ].atlas = LobbyManager.Instance.inventoryAtlas;
			rewardItem.sprites[ 1 ].spriteName = canGetItemsList[ i ].ToString();
			rewardItem.gameObject.SetActive( true );
		}
		
		UpdateMoveButtons();
	}

	/// <summary>
	/// Polls each frame until the sprite has a material, assigns the texture, then calls the
	/// sprite's Awake again with it in place.
	/// </summary>
	IEnumerator WaitSettingStageBGMat( Texture2D tex )
	{
		while( bgSprite.spriteMaterial == null ) yield return null;

		bgSprite.spriteMaterial.mainTexture = tex;

		bgSprite.Awake();
	}
	
	public void UpdateMoveButtons()
	{
		// Left is hidden at chapter 1 or below; right is hidden when the world map says the next
		// chapter cannot be shown.
		if( WorldMapLobby.Instance.CurChapter <= 1 )
		{
			moveChapterLeftButtonObj.SetActive( false );
		}
		else
		{
			moveChapterLeftButtonObj.SetActive( true );
		}
		
		if( !WorldMapLobby.Instance.worldmapWindow.IsCanShowChapter( WorldMapLobby.Instance.CurChapter + 1 ) )
		{
			moveChapterRightButtonObj.SetActive( false );
		}
		else
		{
			moveChapterRightButtonObj.SetActive( true );
		}
	}
	
	public void HideMoveButtons()
	{
		moveChapterLeftButtonObj.SetActive( false );
		moveChapterRightButtonObj.SetActive( false );
	}
	
	void PopStageItem( bool isTemple, int stageId, Vector3 pos )
	{
		SelectStageItem item = _selectStageItemStack.Pop();
		if( item == null ) return;
		
		_activingStageItemList.Add( item );
		item.gameObject.SetActive( true );
		
		// The block label is reset on each use because a pooled item may still show it from its
		// last stage.
		item.blockLabel.gameObject.SetActive( false );
		
		// pos
		item.transform.localPosition = pos;
		
		int curChapter = WorldMapLobby.Instance.CurChapter;
		IngameStageType stageType = GameManager.Instance.GetIngameStageType( stageId );
		
		// Hidden stages format @StageName20000 with stageId - 20000, so 20003 gives 3; others show
		// the temple name or chapter, dash, stage number.
		if( stageType != IngameStageType.hidden )
		{
			item.stageNameBg.enabled = true;
			item.stageNameLabel.text = ( isTemple ) ? StageInformLobby.GetTempleName(curChapter) : curChapter + "-" +
										SelectStageLobby.Instance.GetStageNumber( curChapter, stageId );
		}
		else
		{
			item.stageNameLabel.text = string.Format(Localization.Get("@StageName20000"), stageId - 20000);
		}
		item.stageId = stageId;
		
		if( isTemple )
		{
			item.bgSprite.spriteName = "footHold_Big";
			
			int chapter = ( stageId - 2000 ) / 100;
			item.lockSprite.spriteName = "temple" + chapter;
			
			// 할머니 집보다 높은 순간
			int maxStage = PlayerData.Instance.GetMyMaxStageLevel();
			// The temple lock is gray until the max stage plus three reaches templeOpenStageIdx
			// and the world map reports this temple open.
			if( maxStage + 3 < SelectStageLobby.Instance.templeOpenStageIdx )
			{
				item.lockSprite.color = Color.gray;
			}
			else
			{
				// 할머니집을 넘겼지만 해당 사원에 따른 스테이지가 적음
				if( WorldMapLobby.Instance.IsOpenTemple( chapter ) )
				{
					item.lockSprite.color = Color.white;
				}
				else
				{
					item.lockSprite.color = Color.gray;
				}
			}
		}
		else
		{
			if( WorldMapLobby.Instance.IsStoryStage( stageId ) )
			{
				item.bgSprite.spriteName = "footHold1";
			}
			else if( stageType != IngameStageType.hidden )
			{
				item.bgSprite.spriteName = "footHold0";
			}
			else
			{
				item.bgSprite.spriteName = "footHold4";
			}
			
			// Hidden stages show the plain foothold; the player's highest stage gets the arrow
			// moved under it, or a lock with condition text when it is the temple-opening stage
			// below tutorial level 76; lower ids show clear and higher ids locked.
			if( stageType == IngameStageType.hidden )
			{
				item.lockSprite.spriteName = "showFootHold0";
			}
			else if( SelectStageLobby.Instance.IsMyHighestStage( PlayerData.Instance.GetMyMaxStageLevel(), stageId ) )
			{
				// 마지막.. 잠김
				if( stageId == SelectStageLobby.Instance.templeOpenStageIdx && PlayerData.Instance.TutoLevelWithoutSurve < 76 )
				{
					item.lockSprite.spriteName = "icon_Lock";
					item.blockLabel.text = Localization.Get( "@TempleOpenCondition1" );
					item.blockLabel.gameObject.SetActive( true );
				}
				else
				{
					item.lockSprite.spriteName = "showFootHold0";
					arrowSprite.transform.parent = item.transform;
					arrowSprite.transform.localScale = Vector3.one;
					arrowSprite.enabled = true;
				}
			}
			else if( stageId < PlayerData.Instance.GetMyMaxStageLevel() )
			{
				item.lockSprite.spriteName = "icon_Clear";
			}
			else if( stageId > PlayerData.Instance.GetMyMaxStageLevel() )
			{
				item.lockSprite.spriteName = "icon_Lock";
			}
			// The colour is reset to white because a pooled item may keep the gray from a previous
			// temple use.
			item.lockSprite.color = Color.white;
		}
		
		item.bgSprite.MakePixelPerfect();
		item.lockSprite.MakePixelPerfect();
		if( isTemple )
		{
			item.lockSprite.transform.localScale = Vector3.one * 0.7f; // 사원(footHold_big)에 자물쇠크기가 너무 큼
		}
	}
	
	void CollectStageItems()
	{
		// Returns each active item to the stack and hides it; the list is cleared after the loop
		// because it cannot change while being enumerated.
		foreach( SelectStageItem item in _activingStageItemList )
		{
			_selectStageItemStack.Push( item );
			item.gameObject.SetActive( false );
		}
		_activingStageItemList.Clear();
	}
	
	void MakeShowCanGetItemObj( int count )
	{
		for( int i = 0; i < count; i++ )
		{
			GameObject gameObj = Instantiate ( showCanGetItemObj ) as GameObject;
			gameObj.transform.parent = grid.transform; // 중첩
			gameObj.transform.localScale = Vector3.one; 
			_showCanGetItemList.Add( gameObj.GetComponent< RewardItem >() );
			gameObj.SetActive( false );
		}
		// The grid is repositioned once after all clones are added.
		grid.Reposition();
	}
	
	public void CollectShowCanGetItems()
	{
		foreach( RewardItem item in _showCanGetItemList )
		{
			item.gameObject.SetActive( false );
		}
	}
	
	public void OnNextChapter( bool isNext )
	{
		// The chapter is clamped to 1..GetMaxChapter, so Previous at chapter 1 stays at 1, then
		// the view is rebuilt.
		int curChapter = WorldMapLobby.Instance.CurChapter;
		
		if( isNext )
		{
			curChapter++;
			if( curChapter > WorldMapLobby.Instance.GetMaxChapter() )
			{
				curChapter = WorldMapLobby.Instance.GetMaxChapter();
			}
		}
		else
		{
			curChapter--;
			if( curChapter < 1 )
			{
				curChapter = 1;
			}
		}
		
		WorldMapLobby.Instance.CurChapter = curChapter;
		UpdateChapter();
	}
	
	public void EnterDescend( int stageId )
	{
		// Unlike SelectStageItem, this writes Value on the existing SelectStageId instead of
		// assigning a new MySecurityInt.
		SelectStageLobby.Instance.SelectStageId.Value = stageId;
		
		LobbyManager.Instance.EnterStage(10, true);
	}
	
	int[] GetCanGetItemList( int chapter )
	{
		// Six preview ids per chapter from 1 to 10; any other chapter gets the chapter 8 list.
		switch( chapter )
		{
		case 1 : return new int[] { 101000, 102000, 103000, 104000, 105000, 106000 };
		case 2 : return new int[] { 101001, 102001, 103001, 104001, 105001, 106001 };
		case 3 : return new int[] { 101002, 102002, 103002, 104002, 105002, 106002 };
		case 4 : return new int[] { 101003, 102003, 103003, 104003, 105003, 106003 };
		case 5 : return new int[] { 101004, 102004, 103004, 104004, 105004, 106004 };
		case 6 : return new int[] { 101005, 102005, 103005, 104005, 105005, 106005 };
		case 7 : return new int[] { 101006, 102006, 103006, 104006, 105006, 106006 };
		case 8 : return new int[] { 101007, 102007, 103007, 104007, 105007, 106007 };
		case 9 : return new int[] { 101008, 102008, 103008, 104008, 105008, 106008 };
		case 10 : return new int[] { 101009, 102009, 103009, 104009, 105009, 106009 };
		}
		
		return new int[] { 101007, 102007, 103007, 104007, 105007, 106007 };
	}
}

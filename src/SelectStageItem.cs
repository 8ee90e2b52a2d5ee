/*
 * Decides whether tapping a stage icon may enter that stage. Normal stages beyond the max level
 * must be the player's highest stage, temples need the opening stage nearly reached and the temple
 * open, and the temple-opening stage needs tutorial level 76; passing every gate stores the stage
 * id and enters the stage screen.
 */
using UnityEngine;

public class SelectStageItem : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}
	
	public UISprite bgSprite;
	public UISprite lockSprite;
	public UISprite stageNameBg;
	public UILabel stageNameLabel;
	public UILabel blockLabel;
	public int stageId;
	
	public void OnEnterStage( int stageId, Transform tf )
	{		
		int maxStageId = PlayerData.Instance.GetMyMaxStageLevel();
		IngameStageType stageType = GameManager.Instance.GetIngameStageType( stageId );
		
		if( stageId > maxStageId && stageType == IngameStageType.normal &&
			!SelectStageLobby.Instance.IsMyHighestStage( maxStageId, stageId ) ) return;
		
		if( stageType == IngameStageType.temple )
		{
			// Temple ids are 2000 + chapter * 100, so 2300 gives chapter 3.
			int chapter = ( stageId - 2000 ) / 100;
			if( ( ( maxStageId + 3 ) < SelectStageLobby.Instance.templeOpenStageIdx ) ||
				!WorldMapLobby.Instance.IsOpenTemple( chapter ) )
			{
				SelectStageLobby.Instance.selectStageWindow.showInformWhenOpenItem.ShowInformWhenOpen( chapter, tf.position );
				return;
			}
		}
		else if( stageId == SelectStageLobby.Instance.templeOpenStageIdx )
		{
			if( PlayerData.Instance.TutoLevelWithoutSurve < 76 ) return;
		}
		
		if( !SelectStageLobby.Instance.IsCanEnterStage ) return;
		
		SelectStageLobby.Instance.SelectStageId = new MySecurityInt( stageId, MySecurity.MySecurityType.none );
		LobbyManager.Instance.EnterStage(10, true);
	}
}

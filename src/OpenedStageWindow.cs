/*
 * Announces the stage that opens after a given stage and hands control back through a callback.
 * ShowOependStageWindow stores the callback, finds the next id in the chapter's list or the first
 * of the next chapter, and shows its name; _ShutDownWindow hides the window after a delay and runs
 * the stored callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class OpenedStageWindow : SystemBackBase
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	public UILabel stageNameLabel;
	public LScaleAnimation[] scaleAnimations;

	System.Action _lobbyPopupCallback;

	public void ShowOependStageWindow( int stageId, System.Action callback )
	{
		_lobbyPopupCallback = callback;
		if( stageId >= SelectStageLobby.Instance.maxStageCount )
		{
			callback();
			return;
		}

		// 챕터가 업되는 부분인가 체크하는 부분
		int accessChapter = ( ( stageId - 1 ) / 10 ) + 1;
		
		// accessChapter uses integer division, so stage 10 falls in chapter 1 and stage 11 in
		// chapter 2.
		List< int > stageStartIdAndCount = WorldMapLobby.Instance.GetStageStartIdAndCount( accessChapter );
		int openStageNumber = -1;
		for( int i = 0; i < stageStartIdAndCount.Count; i++ )
		{
			if( stageStartIdAndCount[ i ] == stageId )
			{
				if( i >= stageStartIdAndCount.Count - 1 ) // 마지막 스테이지
				{
					stageStartIdAndCount = WorldMapLobby.Instance.GetStageStartIdAndCount( accessChapter + 1 );
					if( stageStartIdAndCount == null ) break;
					openStageNumber = stageStartIdAndCount[ 0 ];
				}
				else
					openStageNumber = stageStartIdAndCount[ i + 1 ]; // 다음 스테이지

				break;
			}
		}
		
		if( openStageNumber < 0 )
		{
			// The coroutine runs on LobbyManager because Unity cannot start one on an inactive
			// object, which this window may be at this point.
			LobbyManager.Instance.StartCoroutine( _ShutDownWindow() );
			return;
		}

		stageNameLabel.text = string.Format( Localization.Get( "@StageOpen" ), StageInformLobby.GetStageName( openStageNumber ) );
		gameObject.SetActive( true );
		LobbySoundManager.Instance.PlaySuccessSound();
	}

	public void OnShutDownWindow()
	{
		foreach( LScaleAnimation la in scaleAnimations )
		{
			la.enabled = true;
		}
		
		LobbyManager.Instance.StartCoroutine( _ShutDownWindow() );
	}

	IEnumerator _ShutDownWindow()
	{
		yield return new WaitForSeconds( 0.35f );
		
		gameObject.SetActive( false );

		if( _lobbyPopupCallback != null )
		{
			// The field is cleared before the call, so a second shutdown does not run the callback
			// again.
			System.Action callback = _lobbyPopupCallback;
			_lobbyPopupCallback = null;
			callback();
		}
	}
}

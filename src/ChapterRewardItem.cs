/*
 * Shows one chapter's first-clear reward and lets the player claim it. UpdateStatus reads the
 * claimed bit, covers or opens the button, sets the reward icon and starts the pulse when a claim
 * is possible. A click passes IsCanReceive, blocks further clicks, waits on the server in _Get,
 * then calls UpdateStatus again and shows a popup. Press and release share one scale coroutine
 * slot.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ChapterRewardItem : MonoBehaviour 
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}
	
	public Collider collider;
	public UISprite coverSprite;
	public RewardItem rewardItem;
	
	int _curChapter;
	bool _isReceivedBefore;
	
	Coroutine _coroutine;


	public void UpdateStatus( int chapter )
	{
		_curChapter = chapter;
		// Bit n of chapterFirstRewardVal marks chapter n as claimed; with a value of 8 and chapter
		// 3, (8 >> 3) & 1 is 1, so the reward is covered.
		_isReceivedBefore = ( ( ( PlayerData.Instance.chapterFirstRewardVal >> chapter ) & 1 ) > 0 );
		if( _isReceivedBefore )
		{
			coverSprite.enabled = true;
			collider.enabled = false;
		}
		else
		{
			coverSprite.enabled = false;
			collider.enabled = true;
		}

		int rewardType;
		int rewardCount;
		GetRewardInform( chapter, out rewardType, out rewardCount );
		rewardItem.rewardType = rewardType;
		StageInformLobby.Instance.GetRewardsIcon( rewardItem, rewardCount, -1, 144.0f );
		
		if(	IsCanReceive( false ) ) GetComponent< LScaleAnimation >().enabled = true;
		else GetComponent< LScaleAnimation >().enabled = false;
	}

	IEnumerator _ReleaseAnimation()
	{
		Transform tf = transform;
		while( tf.localScale.x < 1.0f )
		{
			yield return null;
			tf.localScale += Vector3.one * ( 0.035f );
		}
		tf.localScale = Vector3.one;
	}
	
	IEnumerator _PressAnimation()
	{
		Transform tf = transform;
		// From scale 1 this takes five steps of 0.035 down to 0.825, then snaps to exactly 0.85.
		while( tf.localScale.x > 0.85f )
		{
			yield return null;
			tf.localScale -= Vector3.one * ( 0.035f );
		}
		tf.localScale = Vector3.one * 0.85f;
	}
	
	public void OnPress()
	{
		// Stopping the running coroutine first keeps press and release from changing the scale in
		// the same frames.
		if( _coroutine != null ) StopCoroutine( _coroutine );
		_coroutine = StartCoroutine( _PressAnimation() );
	}
	
	public void OnRelease()
	{
		if( _coroutine != null ) StopCoroutine( _coroutine );
		_coroutine = StartCoroutine( _ReleaseAnimation() );
	}
	
	bool _isClicked;
	bool IsCanReceive( bool isPopMessage )
	{
		// _isClicked stays set while _Get waits on the server, so repeated clicks send no second
		// request.
		if( _isClicked ) return false;
		if( _isReceivedBefore ) return false;

		// Integer math maps the max stage level to the chapter in play: level 21 gives 20 / 10 + 1
		// = 3, so chapter 3 is refused and chapter 2 may be claimed.
		if( ( ( PlayerData.Instance.GetMyMaxStageLevel() - 1 ) / 10 + 1 ) <= _curChapter )
		{
			if( isPopMessage ) LobbyManager.Instance.PopupMessage( string.Format( Localization.Get( "@CannotReceiveChapterClearBonus" ), _curChapter ), 45 );	
			return false;
		}

		return true;
	}
	
	public void OnClick()
	{
		if( !IsCanReceive( true ) ) return;
		_isClicked = true;

		StartCoroutine( _Get() );
	}

	IEnumerator _Get()
	{
		yield return ConnectServer.Instance.WaitGetChapterReward( _curChapter );
		_isClicked = false;

		UpdateStatus( _curChapter );

		LobbyManager.Instance.PopupMessage( string.Format( Localization.Get( "@ReceivedChapterClearBonus" ), _curChapter ), 45 );
	}


	void GetRewardInform( int chapter , out int rewardType , out int rewardCount )
	{
		switch( chapter )
		{
		case 1:	
			rewardType = 1502;	
			rewardCount = 1;
			break;	
		case 2:	
			rewardType = 10501;	
			rewardCount = 1;
			break;	
		case 3:	
			rewardType = 100003;	
			rewardCount = 1;
			break;	
		case 4:	
			rewardType = 10502;	
			rewardCount = 1;
			break;	
		case 5:	
			rewardType = 1503;	
			rewardCount = 1;
			break;	
		case 6:	
			rewardType = 100003;	
			rewardCount = 2;
			break;	
		case 7:	
			rewardType = 10503;	
			rewardCount = 1;
			break;	
		case 8:	
			rewardType = 100001;	
			rewardCount = 1;
			break;	
		case 9:	
			rewardType = 100003;	
			rewardCount = 3;
			break;	
		case 10:	
			rewardType = 110000;	
			rewardCount = 1;
			break;	
		default:
			rewardType = 1502;	
			rewardCount = 1;
			break;	
		}
	}
}

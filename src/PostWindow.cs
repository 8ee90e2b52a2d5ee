/*
 * Keeps the mailbox entries and fills list rows from them. UpdateList hands the entry count and
 * UpdatePost to the draggable panel, which calls UpdatePost with row indices, and it refreshes the
 * new-mail counter and icon in PostLobby. FindAndDel and DellAllPost remove one entry by id or all
 * entries, passing each removed entry to SendReceiveLog first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PostWindow : MonoBehaviour
{
	/// <summary>
	/// One mailbox entry: pId identifies it for deletion, sendID picks the title, type and count
	/// describe the reward, and restTime drives the remaining-time text.
	/// </summary>
	public class PostInform
	{
		public long pId;
		public int sendID;
		public int type;
		public int count;
		public int restTime;
		
		public PostInform( long pId_, int sendID_, int type_, int count_, int restTime_ )
		{ 
			pId = pId_; sendID = sendID_; type = type_; count = count_;
			restTime = restTime_;		
		}
	}

	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	public UIDraggablePanel2 udp2;
	public ClimbTopResultWindow climbTopResultWindow;
	public UIGrid grid;
	
	public List<PostInform> postList;

	void Awake()
	{
		climbTopResultWindow.gameObject.SetActive(false);
		if( postList == null )
		{
			postList = new List<PostInform>();
		}
	}

	void OnEnable()
	{
	}

	public void UpdateList()
	{
		if( postList == null )
		{
			postList = new List< PostInform >();
		}
		
		udp2.Init( postList.Count, UpdatePost, false );

		PostLobby.Instance.newPostCount.text = postList.Count.ToString();
		if( postList.Count <= 0  ) PostLobby.Instance.newPostIcon.SetActive( false );
		else PostLobby.Instance.newPostIcon.SetActive( true );
	}

	void UpdatePost ( UIListItem uli , int idx , bool isUpdateAll )
	{
		// An out-of-range index returns with the row left unchanged.
		if( idx < 0 || idx >= postList.Count ) return;

		PostInform postInform = postList[ idx ];

		PostItem postItem = uli.Target.GetComponent< PostItem >();
		postItem.type = postInform.type;
		postItem.count = postInform.count;
		postItem.rewardItem.rewardType = postInform.type;

		StageInformLobby.Instance.GetRewardsIcon( postItem.rewardItem, postInform.count, -1, 150.0f ); 
		postItem.text_type.text = StageInformLobby.Instance.GetRewardsFullName( postInform.type, postInform.count );
		postItem.text_sendUser.text = GetPostTitle( postInform.sendID );

		// restTime under 3600 shows restTime / 60 + 1 minutes, so 59 gives 1 and 3599 gives 60;
		// under 86400 it shows whole hours (7200 gives 2); anything larger shows whole days.
		if( postInform.restTime < 3600 )
			postItem.text_restTime.text = string.Format( Localization.Get( "@PostRestTime" ), string.Format( Localization.Get( "@TimeMin" ), postInform.restTime / 60 + 1 ) );
		else if( postInform.restTime < 86400 )
			postItem.text_restTime.text = string.Format( Localization.Get( "@PostRestTime" ), string.Format( Localization.Get( "@TimeHour" ), postInform.restTime / 3600 ) );
		else
			postItem.text_restTime.text = string.Format( Localization.Get( "@PostRestTime" ), string.Format( Localization.Get( "@TimeDay" ), postInform.restTime / 86400 ) );

		postItem.pId = postInform.pId;

		UIWidget[] widgets = uli.Target.GetComponentsInChildren< UIWidget >();
		// Turning each child widget off and on makes it run its disable and enable handlers again
		// with the new values.
		for( int i = 0; i < widgets.Length; i++ )
		{
			widgets[ i ].enabled = false;
			widgets[ i ].enabled = true;
		}
	}

	string GetPostTitle( int id )
	{
		// An exact @PostTitle key wins; otherwise ids 101 to 199 format @PostTitle100 with id -
		// 100 (105 gives 5), ids above 1000 use the shop goods name when one is found, and all
		// others fall back to @PostTitle0.
		if( Localization.Exists( "@PostTitle" + id ) ) return Localization.Get( "@PostTitle" + id );

		if( id > 100 && id < 200 )
		{
			return string.Format( Localization.Get( "@PostTitle100" ), id - 100 );
		}
		else if( id > 1000 )
		{
			ShopGoodsData shopData = ShopLobby.Instance.GetShopGoodsData( id );
			if( shopData != null ) return shopData.name;
		}

		return Localization.Get( "@PostTitle0" );
	}

	public int FindAndDel( PostItem pi )
	{
		// Linear search by pId; the return value is the index the entry had before removal, or -1
		// when no entry matches.
		long pId = pi.pId;
		int i = 0;
		while( true )
		{
			if( i >= postList.Count ) break;
			
			PostInform postInform = postList[i];

			if( postInform.pId == pId )
			{
				PostLobby.Instance.postWindow.SendReceiveLog( postInform.sendID, postInform.type , postInform.count ); 
				postList.Remove( postInform );
				return i;
			}

			i++;
		}
		return -1;
	}

	public void DellAllPost()
	{
		// Every entry is logged before the list is cleared.
		for( int i = 0; i < postList.Count; i++ )
		{
			PostInform postInform = postList[i];
			PostLobby.Instance.postWindow.SendReceiveLog( postInform.sendID, postInform.type , postInform.count ); 
		}

		postList.Clear();
	}

	public void SendReceiveLog( int sendId , int rewardType , int rewardCount )
	{
		switch( sendId )
		{
				
		case 0:
		case 3:
		case 4:
		case 5:
		case 6:
		case 10:
			break;

		case 1:
		case 2:
			break;

		case 53:
		case 54:
		case 55:
		case 56:
		case 57:
		case 58:
			break;
		case 64:   // 초급 
			break;
		case 63:  // 중급강화
			break;
		case 65:  // 고급강화
			break;
		case 66:  // 중급 
			break;
		case 67:  // 고급
			break;
		case 74:  // 골동품 초급

			break;
		case 75:  // 골동품 중급 강화

			break;
		case 76:  // 골동품 고급 강화

			break;
		case 77:  // 골동품 중급 

			break;
		case 78:  // 골동품 고급 

			break;

		case 81:  // 선택상자 슈퍼 골동
		case 82:  // 선택상자 슈퍼 후반
		case 83:  // 선택상자 슈퍼 초반

		case 84:  // 선택상자 히어로 골동
		case 85:  // 선택상자 히어로 후반
		case 86:  // 선택상자 히어로 초반

		case 87:  // 선택상자 전설 골동
		case 88:  // 선택상자 전설 후반
		case 89:  // 선택상자 전설 초반

			break;

		default:
			if( sendId > 100 && sendId < 131 ) // pickStage들
			{
			}
			else if( sendId >= 200 ) // NoticeMail 들
			{
			}


			break;
		}
	}

}

/*
 * Lobby stage for the mailbox. Init copies post UI references from LobbyManager and hides the
 * panel and window, and Enter and Leave toggle only the panel. InsertPost keeps
 * postWindow.postList ordered by restTime. The two coroutines delete posts through the server and
 * then refresh the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PostLobby : LobbyStage
{
	private static PostLobby _instance;
	
	public UIGrid postGrid;
	public UILabel newPostCount;
	public GameObject newPostIcon;
	
	public GameObject postPanel;
	public GameObject postList;

	public PostWindow postWindow;

	public static PostLobby Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}

	public override void Init()
	{
		_instance = this;
		newPostCount = LobbyManager.Instance.newPostCount;
		newPostIcon = LobbyManager.Instance.newPostIcon;
		postPanel = LobbyManager.Instance.postPanel;
		postGrid = LobbyManager.Instance.postGrid;
		
		postPanel.SetActive(false);
		
		postWindow = LobbyManager.Instance.scene_Post;
		postWindow.gameObject.SetActive(false);
	}
	
	public override void Enter()
	{
		postPanel.SetActive(true);
	}
	
	public override void Leave()
	{
		postPanel.SetActive(false);
	}

	public override void Update()
	{
	}

	public void InsertPost(long pId, int sendID, int type, int count, int restTime)
	{
		if (postWindow.postList == null)
		{
			// The list is created on first insert if the window has none.
			postWindow.postList = new List<PostWindow.PostInform>();
		}
		
		bool isInserted = false;
		// The new post goes before the first entry with a strictly larger restTime, so equal times
		// keep their arrival order. With [10, 30], inserting 20 gives [10, 20, 30], and inserting
		// 40 appends it.
		for (int i = 0; i < postWindow.postList.Count; i++)
		{
			if (postWindow.postList[i].restTime > restTime)
			{
				isInserted = true;
				postWindow.postList.Insert(i, new PostWindow.PostInform(pId, sendID, type, count, restTime));
				break;
			}
		}
		
		if (isInserted == false)
		{
			postWindow.postList.Add(new PostWindow.PostInform(pId, sendID, type, count, restTime));
		}
	}

	public IEnumerator RecvPost(PostItem pi)
	{
		yield return ConnectServer.Instance.WaitDeletePost(pi);
		LobbyManager.Instance.UpdateAll();
	}

	public IEnumerator RecvAllPost()
	{
		// Popups are blocked while all posts are deleted. LetsConfirmAll then runs after
		// unblocking, followed by the refresh.
		LobbyManager.Instance.BlockPopupWindow = true;
		// Passing null asks WaitDeletePost for every post rather than one.
		yield return ConnectServer.Instance.WaitDeletePost(null);
		LobbyManager.Instance.BlockPopupWindow = false;
		LobbyManager.Instance.LetsConfirmAll();
		LobbyManager.Instance.UpdateAll();
	}
}

/*
 * Shows the rank-up popup after a level gain: the old and new rank icons and names, the heart
 * counts, and the skill points unlocked at the new rank. ShowUserRankUpWindow starts a coroutine
 * on LobbyManager that fills the view, loads skill-point prefabs by numbered resource path and
 * reuses or creates icon objects. Only then does the coroutine activate the window. Tapping an
 * icon shows a tooltip built from the name and text lists filled in the same pass, and closing the
 * window runs the stored callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UserRankUpWindow : SystemBackBase
{
	public UISprite preRankSprite;
	public UISprite curRankSprite;
	
	public UILabel preRankLabel;
	public UILabel curRankLabel;
	public UILabel preCurHeartLabel;
	public UILabel afterCurHeartLabel;
	public UILabel preMaxHeartLabel;
	public UILabel afterMaxHeartLabel;

	public UIGrid skillPointGrid;
	public GameObject newSkillIconObj;
	public UISprite[] newSkillIconSprites;

	private List<string> _skillPointNameList;
	private List<string> _skillPointInformList;
	/// <summary>
	/// Pooled icon objects kept across showings; entries beyond the current count are hidden rather
	/// than destroyed.
	/// </summary>
	private List<GameObject> _newSkillObjList;

	private System.Action _lobbyPopupCallback = null;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	/// <summary>
	/// Hides the popup, then runs the callback passed to the last ShowUserRankUpWindow call, if
	/// there was one.
	/// </summary>
	public void OnShutDownRankUpWindow()
	{
		this.gameObject.SetActive(false);
		if(this._lobbyPopupCallback != null)
		{
			this._lobbyPopupCallback();
		}
	}

	/// <summary>
	/// The coroutine runs on LobbyManager because this window stays inactive until the coroutine
	/// ends, and Unity cannot start a coroutine on an inactive object. The connecting indicator
	/// covers the wait. The lists are replaced so that icon ids index only this showing.
	/// </summary>
	public void ShowUserRankUpWindow(int[] datas, System.Action callback)
	{
		this._lobbyPopupCallback = callback;

		ConnectServer.Instance.ShowConnecting();

		this._skillPointNameList = new List<string>();
		this._skillPointInformList = new List<string>();

		LobbyManager.Instance.StartCoroutine(this._ShowUserRankUpWindow(datas));
	}
	IEnumerator _ShowUserRankUpWindow(int[] datas)
	{
		yield return null;

		// datas must hold at least six values in this order: previous level, current level,
		// previous and new current heart, previous and new max heart.
		int preLevel = datas[0];
		int curLevel = datas[1];
		int addPreCurHeart = datas[2];
		int addLaterCurHeart = datas[3];
		int preMaxHeart = datas[4];
		int afterMaxHeart = datas[5];
		
		// Makes the skill point window initialize if its dictionary has not been built yet.
		if(SkillPointLobby.Instance.skillPointWindow.skillPointDic == null)
		{
			SkillPointLobby.Instance.skillPointWindow.Awake();
		}
		
		int prePreRank = PlayerData.Instance.GetLevelRank( preLevel );
		int preCurRank = PlayerData.Instance.GetLevelRank( curLevel );
		
		this.preRankSprite.spriteName = "level" + prePreRank;
		this.curRankSprite.spriteName = "level" + preCurRank;

		this.preRankLabel.text = LobbyManager.Instance.GetRankName(prePreRank);
		this.curRankLabel.text = LobbyManager.Instance.GetRankName(preCurRank);
		
		this.preCurHeartLabel.text = addPreCurHeart.ToString();
		this.afterCurHeartLabel.text = addLaterCurHeart.ToString();
		this.preMaxHeartLabel.text = preMaxHeart.ToString();
		this.afterMaxHeartLabel.text = afterMaxHeart.ToString();

		if(this._newSkillObjList == null)
		{
			this._newSkillObjList = new List<GameObject>();
		}

		GameObject createObj;
		SkillPointBase createBase;
		string createStr;
		int skillIndex = 0;
		// Prefabs are numbered from rank × 100 upward, and loading stops at the first missing
		// number. For rank 3 it tries 300, 301 and so on until one is absent.
		int preRankXId = preCurRank * 100; 
		while( (createObj = Resources.Load("SkillPoints/Prefabs/" + preRankXId++ ) as GameObject) != null)
		{
			createBase = createObj.GetComponent<SkillPointBase>();
			createBase.Init(0);
			
			//Inform.
			this._skillPointNameList.Add( createBase.SkillPointName );
			createStr = string.Empty;
			foreach(string str in createBase.informStringList)
			{
				createStr = createStr + str;
			}
			this._skillPointInformList.Add( createStr );
			
			// Reuses the pooled icon at this index when one exists; otherwise it instantiates a
			// new one and parents it to the grid.
			if(skillIndex >= this._newSkillObjList.Count)
			{
				createObj =  Instantiate( this.newSkillIconObj ) as GameObject;
				
				createObj.transform.parent = this.skillPointGrid.transform;
				this._newSkillObjList.Add( createObj );
			}
			else
			{
				createObj = this._newSkillObjList[skillIndex];
			}
			createObj.GetComponent<UISprite>().spriteName = createBase.name;
			createObj.GetComponent<UISprite>().MakePixelPerfect();
			// The id is the index into the name and text lists that PressSkillIcon reads.
			createObj.GetComponent<ID>().id = skillIndex;
			createObj.SetActive(true);
			skillIndex++;
		}
		
		for(int i = skillIndex; i < this._newSkillObjList.Count; i++)
		{
			this._newSkillObjList[i].SetActive(false);
		}
		
		// One more frame passes after the reposition request before the hearts are refreshed and
		// the window is shown.
		this.skillPointGrid.repositionNow = true;
		yield return null;

		LobbyManager.Instance.UpdateHeart();

		ConnectServer.Instance.ShutdownConnecting();

		this.gameObject.SetActive(true);

		LobbySoundManager.Instance.PlaySuccessSound();
	}

	/// <summary>
	/// id must be an index from the last showing. The tooltip background grows with the text height
	/// plus 130, and the tooltip is moved up by that height plus fixed offsets.
	/// </summary>
	public void PressSkillIcon(Transform tf, int id)
	{
		RewardInformItem informItem = LobbyManager.Instance.rewardInformItem;

		informItem.transform.position = tf.position;
		Vector3 infoPos = informItem.informLabel.transform.localPosition;
		infoPos.y = -100;
		informItem.informLabel.transform.localPosition = infoPos;
		informItem.HideGage();
		informItem.nameLabel.text = this._skillPointNameList[id];
		informItem.informLabel.text = this._skillPointInformList[id];
		informItem.bgSprite.localSize = new Vector2(500.0f, 130.0f + informItem.informLabel.localSize.y);

		informItem.bgSprite.transform.localPosition = Vector3.zero;

		informItem.transform.localPosition += Vector3.up * (informItem.bgSprite.localSize.y + 70.0f + 2000.0f);
		informItem.gameObject.SetActive(true);
	}

	public void ReleaseSkillIcon()
	{
		LobbyManager.Instance.rewardInformItem.gameObject.SetActive(false);
	}
}

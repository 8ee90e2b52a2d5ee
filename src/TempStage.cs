/*
 * Shows one tutorial conversation box and then removes it. Awake loads the tutorial texts and
 * spawns the box far off to the right with its contents hidden. Start waits one frame, then shows
 * the message and passes this object and the method name Conversation20 to the box. Conversation20
 * then destroys the box.
 */
using UnityEngine;
using System.Collections;

public class TempStage : MonoBehaviour
{
	
	ConversationBox _conversationBox;
	
	void OnDestroy()
	{
		_conversationBox = null;
	}
	
	void Awake()
	{
		Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset, true);
		
		GameObject go = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, 
			Vector3.right * 4000, Vector3.one * 0.0625f);
		_conversationBox = go.GetComponent<ConversationBox>();
		_conversationBox.objs.SetActive(false);
	}
	
	IEnumerator Start()
	{
		yield return null;

		_conversationBox.ShowConversationBox(1005, Localization.Get("#TutorialTemp_NeedUpdate"), this,
			"Conversation20", 45, ConversationBox.ConversationType.none, 22f, -1, 22, true, null);			
	}
	
	public void Conversation20(GameObject go)
	{
		Destroy(_conversationBox.gameObject);
		_conversationBox = null;
	}
}

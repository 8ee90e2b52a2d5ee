/*
 * Plays scripted dialog sequences read from CSV text assets under Dialogs/. RunDialogs turns rows
 * into DialogData entries, each holding a method name and a typed payload, and queues them. Next
 * dequeues one entry and dispatches it through a name-to-method table. The handlers continue by
 * calling Next directly or by passing it on, until the queue is empty and Finished tears down the
 * conversation box and effect node and runs the caller's callback. GetManager finds or creates the
 * single instance, and the tutorial step waits on IsTutorialFin, which other code must set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour
{
	private delegate void DialogEndCallback();
	private delegate void DialogMethod(BaseData data);
	
	/// <summary>
	/// Invoked each time a Conversation entry is about to be shown.
	/// </summary>
	public System.Action afterConversCallback;
	/// <summary>
	/// The completion callback from the RunDialogs caller; it is copied and cleared before being
	/// invoked.
	/// </summary>
	private System.Action finCallback;
	
	private Dictionary<string, DialogMethod> methodDict = new Dictionary<string, DialogMethod>();
	private Queue<DialogData> dialogDatas = new Queue<DialogData>();
	
	private string dialogId;
	
	private ConversationBox conversationBox;
	
	private DialogEffectNode effectNode;
	
	private int backgroundOpacity = 0;
	
	private System.Action<string[]> tutoStartCallback;

    /// <summary>
    /// Maps an NPC id to its emoticon placement, loaded from Dialogs/NPC_emoticon during Init.
    /// </summary>
    public Dictionary<int, NpcEmoticon> emoticonData = new Dictionary<int, NpcEmoticon>();

	private static DialogManager _instance = null;
	public static DialogManager GetManager()
	{
		// Resolves once: it reuses a scene object named DialogManager if one exists, otherwise
		// creates one, and runs Init only on that first resolution. OnDestroy clears the field, so
		// the next call resolves again.
		if( _instance == null )
		{
			GameObject dialogMgrObj = GameObject.Find( "DialogManager" );
			
			if( dialogMgrObj != null )
			{
				_instance = dialogMgrObj.GetComponent<DialogManager>();
			}
			else
			{
				dialogMgrObj = new GameObject( "DialogManager" );
				_instance = dialogMgrObj.AddComponent<DialogManager>();
			}
			
			_instance.Init();
		}
		
		return _instance;
	}
	
	public ConversationBox ConversationBoxObj
	{
		get
		{
			if (conversationBox == null)
			{
				GameObject go = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, Vector3.right  * 4000, Vector3.one * 0.0625f);
				conversationBox = go.GetComponent<ConversationBox>();
				conversationBox.objs.SetActive(false);
			}
			
			return conversationBox;
		}
	}

	public bool IsTutorialFin { get; set; }


	
	void OnDestroy()
	{
		_instance = null;
	}

	public System.Action<string[]> TutoStartCallback { set { tutoStartCallback = value; } }
	
	public void Init()
	{
		// Cleared first because Dictionary.Add throws on a duplicate key if Init runs again.
		methodDict.Clear();
		methodDict.Add("Conversation", Conversation);
		methodDict.Add("Naration", Naration);
		methodDict.Add("Effect", Effect);
        methodDict.Add("PlayBGM", PlayBGM);
        methodDict.Add("PlaySFX", PlaySFX);
		methodDict.Add("WaitTutorial", WaitTutorial);


        GetNpcEmoticonPosition();
	}
	
	public bool RunDialogs(string dialogId, System.Action finCallback = null)
	{
		dialogDatas.Clear();
		this.dialogId = dialogId;
		
		TextAsset dialogFile = Resources.Load<TextAsset>("Dialogs/" + dialogId);
		
		// A missing file ends the sequence at once: the callback passed in runs and nothing is
		// queued.
		if (dialogFile == null)
		{
			Debug.Log("file not exists =" + dialogId);
			
			if(finCallback != null)
				finCallback();
			
			return false;
		}

		if(conversationBox == null)
		{
			GameObject go = GameManager.Instance.LoadPrefab( "Tutorial/Prefabs/ConversationBox", null , Vector3.right * 4000, Vector3.one * 0.0625f);
			conversationBox = go.GetComponent<ConversationBox>();
			conversationBox.objs.SetActive(false);
		}


		if (effectNode == null)
		{
			// Parented under the conversation box and given its dim layer.
			GameObject go = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/DialogEffectNode", conversationBox.gameObject.transform, Vector3.zero, Vector3.one);
			effectNode = go.GetComponent<DialogEffectNode>();
			effectNode.SetDimLayer(conversationBox.dimLayer);
			conversationBox.dimLayer.gameObject.SetActive(true);
		}

		this.finCallback = finCallback;
		
		ByteReader read = new ByteReader(dialogFile);
		
		BetterList<string> fst = read.ReadCSV();
		
		// Column 3 of the first row holds the dim opacity from 0 to 255; for example, 128 gives
		// 128 / 255 ≈ 0.50.
		backgroundOpacity = int.Parse(fst[3]);

		effectNode.SetDimOpacity(backgroundOpacity / 255f);

		read.ReadCSV();
		
		Dictionary<string, string> variableDict = new Dictionary<string, string>();
		
		while (true)
		{
			read.ReadCSV();

			if(fst == null || fst.size == 0 || string.IsNullOrEmpty(fst[0]))
			{
				break;
			}
			
			List<string> key = new List<string>();
			
			for(int i = 0; i < fst.size; i++)
				key.Add(fst[i]);
			
			read.ReadCSV();
			
			variableDict.Clear();
			
			for(int i = 0; i < key.Count; i++)
			{
				if(string.IsNullOrEmpty(key[i]))
					break;
				
				variableDict.Add(key[i], fst[i]);
			}
			
			DialogData dt = new DialogData();
			
			string value;
			// A row without a method column ends parsing: the stored callback runs once and false
			// is returned without starting any entry.
			if(! variableDict.TryGetValue("method", out value))
			{
				if(this.finCallback != null)
				{
					System.Action callback = this.finCallback;
					this.finCallback = null;
					callback();
				}
				
				return false;
			}
			
			dt.methodName = value;
			
			if(dt.methodName.Equals("Conversation"))
			{
				ConversationData convData = new ConversationData();
                convData.leftCharacId = int.Parse(variableDict["leftCharacId"]);

                string convText = variableDict["text"];

                // Turns the two characters backslash and n from the CSV into a real newline.
                convText = convText.Replace("\\n", "\n");        // 개행 문자 치환

                // Placeholders look like @(USER_NAME) or @(CHARAC:12). For "Hi @(USER_NAME)!",
                // index is 3 and endIndex is 14, so s is "@(USER_NAME)" and s2, taken from index +
                // 2, is "USER_NAME". Every occurrence of s is then replaced by the player's name,
                // and the next '@' is searched.
                int index = convText.IndexOf('@');
                
				while (index != -1)
                {
                    int endIndex = convText.IndexOf(')', index);
                    if (endIndex - index + 1 < 0) break;

                    try
                    {
                        string s = convText.Substring(index, endIndex - index + 1);

                        int p = index + 2;
                        if (endIndex - p < 0) break;

                        string s2 = convText.Substring(p, endIndex - p);

                        string[] n = s2.Split(new char[] { ':' });

                        string str = "";
                        if (n[0].Equals("USER_NAME"))
                        {
                            str = PlayerData.Instance.myName;
                        }
                        else if (n[0].Equals("CHARAC"))
                        {
                            str = GetCharacNameForConvers(int.Parse(n[1]));
                        }
                        else
                        {
                            // An unknown tag stops substitution and leaves that tag and any later
                            // placeholders in the text.
                            break;
                        }

                        convText = convText.Replace(s, str);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("Err - Name=" + PlayerData.Instance.myName + ", " + convText + ", " + index + ", " + endIndex + ", len=" + convText.Length + "\n" + e);
                        // On any exception the text becomes "@Confirm". The next pass finds '@' at
                        // 0 with no ')' (endIndex -1), so the p check breaks the loop.
                        convText = "@Confirm";
                    }

                    index = convText.IndexOf('@');
                }

                convData.text = convText;
                
				if(variableDict.TryGetValue("leftCharacSize", out value))
					convData.leftCharacSize = int.Parse(value);
				
				if(variableDict.TryGetValue("rightCharacId", out value))
					convData.rightCharacId = int.Parse(value);
				
				if(variableDict.TryGetValue("rightCharacSize", out value))
					convData.rightCharacSize = int.Parse(value);
				
				if(variableDict.TryGetValue("isLeftLight", out value))
				{
					// Maps 0 and 1 to strings that bool.Parse accepts; any other value must
					// already be true or false, or it throws.
					if(value == "0")
						value = "false";
					else if(value == "1")
						value = "true";
					
					convData.isLeftLight = bool.Parse(value);
				}
				
				if(variableDict.TryGetValue("textSize", out value))
					convData.textSize = int.Parse(value);
				
				if(variableDict.TryGetValue("conversationType", out value))
				{
					// Enum.Parse throws if the name matches no ConversationType member.
					convData.conversationType = (ConversationBox.ConversationType)System.Enum.Parse(typeof(ConversationBox.ConversationType), value);
				}

                if (variableDict.TryGetValue("emoticon", out value))
                    convData.emoticon = value.ToString();
				
				dt.data = convData;
			}
			else if(dt.methodName.Equals("Naration"))
			{
				NarationData nd = new NarationData();
				
				// Reads text1, text2 and so on, stopping at the first missing number.
				for(int i = 1; variableDict.TryGetValue("text" + i, out value); i++)
				{
                    string narText = value;
                    narText = narText.Replace("\\n", "\n");        // 개행 문자 치환

                    int index = narText.IndexOf('@');
                    while (index != -1)
                    {
                        int endIndex = narText.IndexOf(')', index);
                        if (endIndex - index + 1 < 0) break;

                        try
                        {
                            string s = narText.Substring(index, endIndex - index + 1);

                            int p = index + 2;
                            if (endIndex - p < 0) break;

                            string s2 = narText.Substring(p, endIndex - p);

                            string[] n = s2.Split(new char[] { ':' });

                            string str = "";
                            if (n[0].Equals("USER_NAME"))
                            {
                                str = PlayerData.Instance.myName;
                            }
                            else if (n[0].Equals("CHARAC"))
                            {
                                str = GetCharacNameForConvers(int.Parse(n[1]));
                            }

                            // Unlike the Conversation branch, an unknown tag here is replaced by
                            // an empty string instead of stopping the loop.
                            narText = narText.Replace(s, str);

                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError("Err - Name=" + PlayerData.Instance.myName + ", " + narText + ", " + index + ", " + endIndex + ", len=" + narText.Length + "\n" + e);
                            narText = "@Confirm";
                        }

                        index = narText.IndexOf('@');
                    }
					nd.texts.Add(narText);
				}
				
				if(variableDict.TryGetValue("effectType", out value))
					nd.effectType = (DialogEffectNode.EffectType)System.Enum.Parse(typeof(DialogEffectNode.EffectType), value);
				
				dt.data = nd;
			}
			else if(dt.methodName.Equals("Effect"))
			{
				EffectData ed = new EffectData();
				
				// Same numbering rule as the narration texts: param1 upward until the first gap.
				for(int i = 1 ; variableDict.TryGetValue("param" + i, out value); i++)
				{
					ed.parameters.Add(value);
				}
				
				if(variableDict.TryGetValue("effectType", out value))
					ed.effectType = (DialogEffectNode.EffectType)System.Enum.Parse(typeof(DialogEffectNode.EffectType), value);
				
				dt.data = ed;
			}
            else if (dt.methodName.Equals("PlayBGM"))
            {
                BGMData bgmData = new BGMData();
				
				if(variableDict.TryGetValue("fileName", out value))
					bgmData.fileName = value;

                dt.data = bgmData;
            }
            else if (dt.methodName.Equals("PlaySFX"))
            {
                SFXData sfxData = new SFXData();

                if (variableDict.TryGetValue("sfxType", out value))
                    sfxData.sfxType = value;

                dt.data = sfxData;
            }
			else if(dt.methodName.Equals("WaitTutorial"))
			{
				WaitTutoData wtd = new WaitTutoData();
				
				for(int i = 1 ; variableDict.TryGetValue("data" + i, out value); i++)
				{
					wtd.datas.Add(value);
				}
				
				dt.data = wtd;
			}
			
			dialogDatas.Enqueue(dt);
		}
		
		Next(null);
		
		return true;
	}
	
	public void Next(GameObject go)
	{
		// A method name missing from methodDict makes the indexer throw KeyNotFoundException.
		if(dialogDatas.Count > 0)
		{
			DialogData dt = dialogDatas.Dequeue();
			
			methodDict[dt.methodName](dt.data);
		}
		else
		{
			Finished(null);
		}
	}
	
	public void ForceFinish()
	{
		Finished(null);
	}
	
	/// <summary>
	/// Clears the callback before calling it so it runs only once. Marks the dialog as seen in
	/// PlayerPrefs, using the dialog id as the key.
	/// </summary>
	void Finished(GameObject go)
	{
		System.Action callback = finCallback;

		if(conversationBox != null)
		{
			Destroy(conversationBox.gameObject);
		}
		if(effectNode != null)
		{	
			Destroy(effectNode.gameObject);
		}
		
		// Nulling these makes the next RunDialogs create a fresh box and effect node.
		conversationBox = null;
		effectNode = null;
		finCallback = null;
		
		PlayerPrefs.SetInt(this.dialogId, 1);

		if(callback != null)
			callback();
	}
	
	void Conversation(BaseData data)
	{
		var convData = data as ConversationData;
		
		// A payload of the wrong type ends the sequence through the callback, but leaves the box
		// and effect node in place and the dialog unmarked in PlayerPrefs.
		if (convData == null)
		{
			if (finCallback != null)
			{
				System.Action callback = finCallback;
				finCallback = null;
				callback();
			}
				
			return ;
		}
		
		conversationBox.showNextButton.SetActive(true);
		conversationBox.nextButton.SetActive(false);
		
		if (afterConversCallback != null)
			afterConversCallback();
		
		conversationBox.ShowConversationBox(convData.leftCharacId, convData.text, this, "Next", convData.textSize, convData.conversationType, convData.leftCharacSize, convData.rightCharacId, convData.rightCharacSize, convData.isLeftLight, convData.emoticon);
	}
	
	void Naration(BaseData data)
	{
		var narationData = data as NarationData;
		
		string[] texts = narationData.texts.ToArray();
		
		// The narration display calls Next when it is done; the effect animation gets no callback,
		// so it does not advance the queue.
		effectNode.ShowNaration(texts, Next);
		
		effectNode.ActiveAnim(narationData.effectType, null);
	}
	
	void Effect(BaseData data)
	{
		var effectData = data as EffectData;
		
		// Here the animation's completion callback advances the queue, and the parameter list is
		// passed by reference.
		effectNode.ActiveAnim(effectData.effectType, Next, ref effectData.parameters );
	}
	
	void PlayBGM(BaseData data)
	{
        var bgmData = data as BGMData;

        // In the Play scene the clip goes to the play manager, and elsewhere to the lobby sound
        // manager. Next is called after the load is requested, not from its callback.
        if (TaldaNix.TaldaNixManager.IsScene("Play"))
        {
            AssetBundles.AssetBundleManager.LoadAsset<AudioClip>("soundBGM_" + bgmData.fileName, (clip) =>
            {
                PlayManager.Instance.ChangeBGM(clip);
            });
        }
        else
        {
            AssetBundles.AssetBundleManager.LoadAsset<AudioClip>("soundBGM_" + bgmData.fileName, (clip) =>
            {
                LobbySoundManager.Instance.ChangeBGM(clip);
            });
        }

		Next(null);
	   
	}
	
    void PlaySFX(BaseData data)
    {
        var sfxData = data as SFXData;

        // Only SuccessSound is recognised; any other type is logged and skipped, and the queue
        // continues either way.
        if (sfxData.sfxType.Equals("SuccessSound"))
        {
            LobbySoundManager.Instance.PlaySuccessSound();
        }
        else
        {
            Debug.Log("No sfx type");
        }
        
        Next(null);
    }

	void WaitTutorial(BaseData data)
	{
		// The dim layer stays hidden while the tutorial step runs and is shown again once it ends.
		conversationBox.dimLayer.gameObject.SetActive( false );
		
		var convData = data as WaitTutoData;
		
		// tutoStartCallback must be set through TutoStartCallback before a WaitTutorial entry
		// runs; it receives the data1, data2 and later values in order.
		tutoStartCallback(convData.datas.ToArray());
		
		StartCoroutine(TutorialEndCheck());
	}
	
	/// <summary>
	/// Polls once per frame until other code sets IsTutorialFin, then resets it so the next wait
	/// starts from false.
	/// </summary>
	IEnumerator TutorialEndCheck()
	{
		while(true)
		{
			yield return null;
			
			if ( IsTutorialFin  )
				break;
		}
		
		IsTutorialFin = false;
		
		conversationBox.dimLayer.gameObject.SetActive( true );
		
		Next( null);
	}
	
	
	string GetCharacNameForConvers(int characId)
	{
		// Builds an NGUI color-tagged name: the grade color style, then the name inside 「」
		// brackets, then [-] to close the color.
		System.Text.StringBuilder builder = new System.Text.StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
		builder.Append("「");
		builder.Append(GameManager.Instance.GetCharacName(characId));
		builder.Append("」[-]");
		
		return builder.ToString();
	}
	
	void GetNpcEmoticonPosition()
	{
		TextAsset emoticonPosFile = Resources.Load<TextAsset>("Dialogs/NPC_emoticon");
		
		ByteReader read = new ByteReader(emoticonPosFile);
		
		// The first row is a header and is skipped. Each later row is id, x, y, rightSideX, until
		// ReadCSV returns null at the end of the file.
		BetterList<string> fst = read.ReadCSV();
		
		while (true)
		{
            fst = read.ReadCSV();

            if (fst == null) break;

			NpcEmoticon emoCon = new NpcEmoticon();
			emoCon.position = new Vector2(int.Parse(fst[1]), int.Parse(fst[2]));
            emoCon.rightSideX = int.Parse(fst[3]);
			int emoConId = int.Parse(fst[0]);
			
			emoticonData.Add(emoConId, emoCon);
		}
	}

}

/// <summary>
/// One queued dialog step: the methodDict key to call, and the payload that its handler casts back
/// to the matching subclass.
/// </summary>
class DialogData
{
	public string methodName;
	public BaseData data;
}

[System.Serializable]
class BaseData
{
}

[System.Serializable]
class ConversationData : BaseData
{
	public int leftCharacId;
	/// <summary>
	/// These defaults stay in effect when the matching column is absent from a Conversation row.
	/// </summary>
	public int leftCharacSize = 22;
	public int rightCharacId = -1;
	public int rightCharacSize = 22;
	public bool isLeftLight = true;
	public int textSize = 45;
	public string text;
    public ConversationBox.ConversationType conversationType;
	public bool isInsertUserName = false;
    public string emoticon;
}

[System.Serializable]
class NarationData : BaseData
{
	public List<string> texts = new List<string>();
	public DialogEffectNode.EffectType effectType;
}

[System.Serializable]
class EffectData : BaseData
{
	public List<string> parameters = new List<string>();
	public DialogEffectNode.EffectType effectType;
}

[System.Serializable]
class BGMData : BaseData
{
	public string fileName;
}

[System.Serializable]
class SFXData : BaseData
{
    public string sfxType;
}

[System.Serializable]
class WaitTutoData : BaseData
{
	public List<string> datas = new List<string>();
}

public class NpcEmoticon
{
    public Vector2 position;
    public int rightSideX;
}

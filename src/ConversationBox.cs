/*
 * Shows a modal dialogue line and waits for the player. ShowConversationBox pauses play
 * (PlayManager in the Play scene, time scale 0 elsewhere), loads portraits asynchronously, fills
 * the name, text and emoticon, and restarts the typewriter. Advancing takes two presses:
 * OnShowNextButton finishes the typing and swaps the buttons, then OnPressNextButton restores
 * time, hides the box and calls back by reflection. The callback target stays in fields between
 * those calls, and AutoNext can press both buttons for the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using AssetBundles;

public class ConversationBox : UnityEngine.MonoBehaviour
{
	public enum ConversationType{
		none,
		strongText,
		strongLeftIller,
		strongRightIller,
		strongText_LeftIller,
		strongText_RightIller
	}

	public GameObject objs;
	public GameObject showNextButton;
	public GameObject nextButton;

	public Camera conversationCam;
	public UISprite illerSprite;
	public UISprite illerSprite2;

	public UILabel nameLabel;
	public UILabel textLabel;

	public UISprite nameBgSprite;

	public UISprite emoticonSprite;

	public TypewriterEffect writerEffect;

	/// <summary>
	/// Callback target and public method name stored by ShowConversationBox and invoked by
	/// OnPressNextButton with this GameObject as the only argument; a name matching no public
	/// method makes that call throw.
	/// </summary>
	protected Component _tempComp;
	protected string _tempMethodName;

	public Dictionary<int, Texture2D> illerDic;
	public Dictionary<int, Texture2D> iller_ADic;

	/// <summary>
	/// Called with a null argument by OnSkip, which does nothing while this is unset.
	/// </summary>
	public Action<GameObject> skipAction;

	public GameObject skipButtonObj;

    public UISprite dimLayer;
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	/// <summary>
	/// Starts in the "typing" state: the show-next button is visible and the close button hidden.
	/// </summary>
	void Awake()
	{
		illerDic = new Dictionary<int, Texture2D>();
		iller_ADic = new Dictionary<int, Texture2D>();

		showNextButton.SetActive(true);
		nextButton.SetActive(false);
		skipButtonObj.SetActive (false);
		_timeVal = 1f;
	}

	/// <summary>
	/// Time scale restored when the box closes outside the Play scene: 1 by default, 2 once
	/// AutoNext has started.
	/// </summary>
	private float _timeVal;
	void OnEnable()
	{
		GameManager.Instance.PerfectResolution ();
		SetResolution ();
	}

	/// <summary>
	/// Every 8 rendered frames, while the box is visible, presses whichever button is active, so
	/// one tick finishes the text and the next closes it. Frame yields still advance while the time
	/// scale is 0.
	/// </summary>
	IEnumerator AutoNext()
	{
		_timeVal = 2f;
		for (;;) {
			for (var i = 0; i < 8; ++i) {
				yield return null;
			}

			if (!objs.activeSelf)
				continue;

			if (nextButton.activeSelf)
				OnPressNextButton ();
			else if (showNextButton.activeSelf)
				OnShowNextButton ();
		}
	}

	/// <summary>
	/// Fits the camera's CamViewportRect into a centred 16:9 area. For 2400x1080, width 150 &gt;
	/// height 120, so the side margin ratio is 15/150 = 0.1: x becomes 0.1 + x·0.8 and width
	/// becomes width·0.8, which is 1920 px. An exact 16:9 screen takes the else branch with a ratio
	/// of 0 and keeps the rect unchanged.
	/// </summary>
	void SetResolution()
	{
		float width = UnityEngine.Screen.width / 16.0f;
		float height = UnityEngine.Screen.height / 9.0f;
		if (width > height) {
			float heightRatio_1 = (width - height) * 0.5f;
			float heightRatio_2 = heightRatio_1 / width;
			var camViewportRect = this.conversationCam.GetComponent<CamViewportRect> ();

			// Without a CamViewportRect, the camera rect is left as it is.
			if (camViewportRect == null)
				return;

			this.conversationCam.rect = new Rect (
				( UnityEngine.Screen.width * heightRatio_2 / UnityEngine.Screen.width ) + ( camViewportRect.viewportRect.x * (1f - 2f * heightRatio_2)),
				camViewportRect.viewportRect.y,
				camViewportRect.viewportRect.width * (1f - 2f * heightRatio_2),
				camViewportRect.viewportRect.height
			);
		}
		else {
			float widthRatio_1 = (height - width) * 0.5f;
			float widthRatio_2 = widthRatio_1 / height;
			var camViewportRect = this.conversationCam.GetComponent<CamViewportRect> ();

			if (camViewportRect == null)
				return;

			this.conversationCam.rect = new Rect (
				camViewportRect.viewportRect.x,
				( UnityEngine.Screen.height * widthRatio_2 / UnityEngine.Screen.height ) + ( camViewportRect.viewportRect.y  * (1f - 2f * widthRatio_2)),
				camViewportRect.viewportRect.width,
				camViewportRect.viewportRect.height * (1f - 2f * widthRatio_2)
			);
		}
	}

	/// <summary>
	/// Only restores time and fires skipAction; it neither hides objs nor invokes the stored
	/// method.
	/// </summary>
	public void OnSkip()
	{
		if (skipAction != null) {
			skipAction (null);

			if (TaldaNix.TaldaNixManager.IsScene( "Play")) {
				PlayManager.Instance.ResumeGame ();
			} else {
				Time.timeScale = _timeVal;
			}
		}
	}

	public void OnShowNextButton()
	{
		showNextButton.SetActive(false);
		nextButton.SetActive(true);

		writerEffect.Finish();
	}

	/// <summary>
	/// Closing order: reset the buttons for the next line, resume time, hide the box, then run the
	/// callback, which may open the box again.
	/// </summary>
	public void OnPressNextButton()
	{
		showNextButton.SetActive(true);
		nextButton.SetActive(false);

		if (TaldaNix.TaldaNixManager.IsScene( "Play")) {
			PlayManager.Instance.ResumeGame ();
		} else {
			Time.timeScale = _timeVal;
		}

		objs.SetActive(false);

		if (!string.IsNullOrEmpty(_tempMethodName))
			_tempComp.GetType().GetMethod(_tempMethodName).Invoke(_tempComp, new object[]{this.gameObject});
	}

    /// <summary>
    /// Scales arrive in sixteenths, so the default 22 becomes 1.375. The lit portrait is multiplied
    /// by 1.05 (1.44375) and tinted white, while the unlit one gets ×0.9975 and grey. A negative
    /// illerId always counts as lit.
    /// </summary>
    public void ShowConversationBox(int illerId, string text, Component targetComp, string methodName, int fontSize = 45, ConversationType conversType = ConversationType.none, float illerScale = 22f, int iller2Id = -1, float iller2Scale = 22f, bool isLeftLight = true, string emotionName = null)
	{
		illerScale /= 16f;
		iller2Scale /= 16f;

		if (TaldaNix.TaldaNixManager.IsScene( "Play")) {
			PlayManager.Instance.PauseGame ();
		} else {
			Time.timeScale = 0;
		}

		_tempComp = targetComp;
		_tempMethodName = methodName;

		// Kept hidden until its texture arrives; the callbacks check for null because the box may
		// be gone by then.
		illerSprite.enabled = false;

		AssetBundleManager.LoadAsset ("NPC_" + illerId, delegate(Texture2D tex) {
			if (illerSprite != null) {
				illerSprite.enabled = true;
                // The portrait is drawn by replacing the atlas material's main texture, and
                // MakePixelPerfect resets the size to that texture before the scale is applied.
                illerSprite.atlas.spriteMaterial.mainTexture = tex;
				illerSprite.MakePixelPerfect();
				illerSprite.localSize *= illerId >= 0 ? (isLeftLight ? (illerScale * 1.05f) : (illerScale * 0.9975f)) : illerScale * 1.05f;
				illerSprite.color = illerId >= 0 ? (isLeftLight ? Color.white : Color.gray) : Color.white;
				illerSprite.transform.localPosition = new Vector3 (-440f, -220f, 0f);
			}
		});

		// The matching "_A" asset goes into the _AlphaTex slot of the same material.
		AssetBundleManager.LoadAsset ("NPC_" + illerId + "_A", delegate(Texture2D tex) {
			if (illerSprite != null && illerSprite.atlas.spriteMaterial != null) {
				illerSprite.atlas.spriteMaterial.SetTexture("_AlphaTex", tex);
			}
		});

		// Shows the right speaker's name only when a second portrait exists and the right side is
		// lit.
		this.nameLabel.text = (iller2Id >= 0 && isLeftLight == false) ? GameManager.Instance.GetMonsterName(iller2Id) : GameManager.Instance.GetMonsterName(illerId);
		var localSize = this.nameLabel.localSize;
		// Name background is twice the label's size, offset by half of it.
		this.nameBgSprite.localSize = (localSize * 2f);
		this.nameBgSprite.transform.localPosition = (Vector3)(localSize * 0.5f);

		illerSprite2.enabled = false;
		if (iller2Id >= 0) {
			AssetBundleManager.LoadAsset ("NPC_" + iller2Id, delegate(Texture2D tex) {
				if (illerSprite2 != null) {
					illerSprite2.enabled = true;
					illerSprite2.atlas.spriteMaterial.mainTexture = tex;
					illerSprite2.MakePixelPerfect();
					illerSprite2.localSize *= iller2Id >= 0 ? (isLeftLight == false ? (iller2Scale * 1.05f) : (iller2Scale * 0.9975f)) : iller2Scale * 1.05f;
					illerSprite2.color = iller2Id >= 0 ? (isLeftLight == false ? Color.white : Color.gray) : Color.white;
					illerSprite2.transform.localPosition = new Vector3 (440f, -220f, 0f);
				}
			});

			AssetBundleManager.LoadAsset ("NPC_" + iller2Id + "_A", delegate(Texture2D tex) {
				if (illerSprite2 != null && illerSprite2.atlas.spriteMaterial != null) {
					illerSprite2.atlas.spriteMaterial.SetTexture("_AlphaTex", tex);
				}
			});
		}

		// Every emphasis animation is switched off first so none carries over from the previous
		// line; ConversationType.none leaves them all off.
		textLabel.GetComponent<LScaleAnimation_Ignore>().enabled = false;
		textLabel.transform.localScale = Vector3.one;
		illerSprite.GetComponent<LPositionAnimation_Ignore>().enabled = false;
		illerSprite2.GetComponent<LPositionAnimation_Ignore>().enabled = false;
		switch(conversType){
		case ConversationType.strongText:
			textLabel.GetComponent<LScaleAnimation_Ignore>().enabled = true;
			break;
		case ConversationType.strongLeftIller:
			illerSprite.GetComponent<LPositionAnimation_Ignore>().enabled = true;
			break;
		case ConversationType.strongRightIller:
			illerSprite2.GetComponent<LPositionAnimation_Ignore>().enabled = true;
			break;
		case ConversationType.strongText_LeftIller:
			textLabel.GetComponent<LScaleAnimation_Ignore>().enabled = true;
			illerSprite.GetComponent<LPositionAnimation_Ignore>().enabled = true;
			break;
		case ConversationType.strongText_RightIller:
			textLabel.GetComponent<LScaleAnimation_Ignore>().enabled = true;
			illerSprite2.GetComponent<LPositionAnimation_Ignore>().enabled = true;
			break;
		}

		if (emotionName == null) {
			emoticonSprite.gameObject.SetActive (false);
		} else {
			emoticonSprite.spriteName = emotionName;
			// The right side uses iller2Id, which may be -1 and then falls back to the default
			// position.
			var emotionIller = isLeftLight ? illerId : iller2Id;
			var emoticonPosition = GetEmoticonPosition (emotionIller, isLeftLight);
			emoticonSprite.transform.localPosition = emoticonPosition;
			emoticonSprite.gameObject.SetActive (true);
		}

		objs.SetActive(true);
		textLabel.text = text;
		textLabel.fontSize = fontSize;

		// Restarts the typewriter after the new text is set, so the new line is typed from the
		// start.
		writerEffect.ResetToBeginning();
	}

	/// <summary>
	/// Ids missing from emoticonData get (-250, 350, 0) on either side. On the right side, a
	/// positive rightSideX replaces x; otherwise x is mirrored, so 200 becomes -200.
	/// </summary>
	Vector3 GetEmoticonPosition(int illerId, bool isLeftLight)
	{
		var emoticonData = DialogManager.GetManager ().emoticonData;
		var position = new Vector3 ();

		if (!emoticonData.ContainsKey (illerId)) {
			return new Vector3 (-250f, 350f, 0);
		}

		position = emoticonData [illerId].position;

		if (!isLeftLight) {
			if (emoticonData [illerId].rightSideX > 0) {
				position.x = emoticonData [illerId].rightSideX;
			} else {
				position.x = -position.x;
			}
		}

		return position;
	}
}

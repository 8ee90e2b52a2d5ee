/*
 * Sets up one chapter temple on the world map. It computes the first stage level of the chapter,
 * shows the temple in full colour with a collider only when the player has reached that level, and
 * otherwise greys it out. It wires press and release to a squash-and-stretch animation and wires a
 * click to the world map window's OnEnterChapter with this chapter. Set adds the delegates on
 * every call, so calling it twice registers them twice.
 */
using UnityEngine;
using System.Collections;

public class ChapterTempleItem : MonoBehaviour
{
	public int myChapter;
	public int minimumStageLevel;
	public UISprite templeSprite;
	public UILabel templeNameLabel;
	public UIWidget[] widgets;
	public Collider enterCollider;
	public GameObject getParticleObj;
	public GameObject getRewardButtonObj;
	public GameObject connectingObj;
	public UISprite particle_RewardSprite;
	public UILabel particle_RewardCountLabel;
	public UISlider gageSlider;
	public UISprite gageSliderSprite;
	public UISprite showRewardSprite;


	/// <summary>
	/// True from a press until the release animation finishes; while it is set, further presses are
	/// ignored.
	/// </summary>
	bool _isPressing;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	public void Set(int chapter)
	{
		myChapter = chapter;
		// First stage of the chapter: chapter 1 gives 1, and chapter 3 gives 21.
		minimumStageLevel = (myChapter - 1) * 10 + 1;

		SetStatus();

		UIEventTrigger ue = GetComponent<UIEventTrigger>();
		ue.onPress.Add(new EventDelegate(this, "OnPress"));
		ue.onRelease.Add(new EventDelegate(this, "OnRelease"));

		EventDelegate ed = new EventDelegate();
		ed.target = WorldMapLobby.Instance.worldmapWindow;
		ed.methodName = "OnEnterChapter";
		// The chapter number is passed as the single argument of OnEnterChapter.
		ed.parameters[0] = new EventDelegate.Parameter();
		ed.parameters[0].value = myChapter;
		ue.onClick.Add(ed);
	}

	void OnEnable()
	{
		// The reward particle object is hidden again every time the item is enabled.
		getParticleObj.SetActive(false);
	}

	void SetStatus()
	{
		templeSprite.spriteName = "temple" + myChapter;
		templeSprite.MakePixelPerfect();

		templeNameLabel.text = Localization.Get("@Stage" + myChapter);

		// Unlocked once the highest stage reached is at least this chapter's first stage; locked
		// temples lose their collider, so they cannot be clicked.
		if (PlayerData.Instance.GetMyMaxStageLevel() >= minimumStageLevel)
		{
			enterCollider.enabled = true;
			foreach (var widget in widgets)
			{
				widget.color = Color.white;
			}

			int particle_RewardType = WorldMapLobby.Instance.GetTempleResourceType(myChapter);
			// Only unlocked temples recolour the gauge by their resource type; locked ones keep
			// the gauge's previous colour.
			gageSlider.foregroundWidget.color = LobbyManager.Instance.GetResourceColor(particle_RewardType);
		}
		else
		{
			enterCollider.enabled = false;
			foreach (var widget in widgets)
			{
				widget.color = Color.gray;
			}
		}
	}

	public void OnPress()
	{
		if (_isPressing)
		{
			return;
		}
		_isPressing = true;

		// Runs on LobbyManager, so the animation continues even if this item is disabled.
		LobbyManager.Instance.StartCoroutine(_Press());
	}
	IEnumerator _Press()
	{
		Transform tf = widgets[0].transform;
		Vector3 startScale = new Vector3(1f, 1f, 1f);
		Vector3 targetScale = new Vector3(1.1f, 0.9f, 1f);
		// Five frames, each moving another 20% toward the target: frame 1 gives scale (1.02,
		// 0.98), and frame 5 lands exactly on (1.1, 0.9).
		for (int i = 1; i <= 5; i++)
		{
			yield return null;

			tf.localScale = startScale + (targetScale - startScale) * ((float)i * 0.2f);
		}
	}

	public void OnRelease()
	{
		LobbyManager.Instance.StartCoroutine(_Release());
	}
	/// <summary>
	/// Two five-frame stages: from the pressed squash to a stretch of (0.9, 1.1), then back to (1,
	/// 1).
	/// </summary>
	IEnumerator _Release()
	{
		Transform tf = widgets[0].transform;
		Vector3 startScale = new Vector3(1.1f, 0.9f, 1f);
		Vector3 targetScale = new Vector3(0.9f, 1.1f, 1f);
		for (int i = 1; i <= 5; i++)
		{
			yield return null;

			tf.localScale = startScale + (targetScale - startScale) * ((float)i * 0.2f);
		}

		startScale = new Vector3(0.9f, 1.1f, 1f);
		targetScale = new Vector3(1f, 1f, 1f);
		for (int i = 1; i <= 5; i++)
		{
			yield return null;

			tf.localScale = startScale + (targetScale - startScale) * ((float)i * 0.2f);
		}

		// Only now can the next press start an animation.
		_isPressing = false;
	}

	public void ShowConnecting()
	{
		connectingObj.SetActive(true);
	}

	public void ShutdownConnecting()
	{
		connectingObj.SetActive(false);
	}
}

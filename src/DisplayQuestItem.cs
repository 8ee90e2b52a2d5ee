/*
 * A play-scene quest panel that counts down a frame timer and counts kills toward a target. Set
 * resets the count and timer and redraws the panel; OnEnable registers MyFixedUpdate, which
 * decrements the timer on each fixed step and marks the quest failed at zero. GetScore adds kills,
 * re-lays out the row when the count gains a digit, and schedules SetClear once the target is met.
 * Either outcome shows an EventManager result object over the panel and removes the display after
 * 1.5 seconds. The exception is a failed quest of type 390 or below, which ends the game instead.
 */
using UnityEngine;
using System.Collections;

public sealed class DisplayQuestItem : DisplayBase
{
	public Srlz_QuestInform questInform;

	/// <summary>
	/// 아이템 받기 스프라이트 위치를 조정하기 위함
	/// </summary>
	public Rewards rewardItem;
	public MyDynamicStringSprite slashLabel;
	public NumberSprite curCountLabel;
	public NumberSprite targetCountLabel;
	public MilliTimerSprite timer;

	ObjBase _missionResultOb;
	int _curQuestKillCount;
	int _maxQuestKillCount;
	int _frameCount;
	/// <summary>
	/// Set on failure or clear; once it is set, MyFixedUpdate and GetScore return early.
	/// </summary>
	bool _isEnd;

	public int FrameCount { get { return _frameCount; } }
	public int MaxQuestKillCount { get { return _maxQuestKillCount; } }

	void OnEnable()
	{
		base.OnEnable();
		AddOnlyPlaySceneFixedUpdate();
	}
	void OnDisable()
	{
		base.OnDisable();
		DelOnlyPlaySceneFixedUpdate();
	}

	public void Set(Srlz_QuestInform questInform_, int timerFrame)
	{
		_isEnd = false;
		_curQuestKillCount = 0;
		questInform = questInform_;
		
		UpdateShow();
		
		gameObject.SetActive(true);
		_frameCount = timerFrame;

		myHeight = 7.125f;

		// Hides a result object left over from an earlier run of this display.
		if (_missionResultOb != null)
			_missionResultOb.go.SetActive(false);
	}
	public override void Load()
	{
		print(@"Load!");
		base.Load();

		if (gameObject.activeSelf)
			UpdateShow();
	}

	public override void MyFixedUpdate()
	{
		// The timer also stops once PlayManager reaches the game-over status or later.
		if (_isEnd || PlayManager.Instance.timerStatus >= (int)PlayManager.TimerStatus.GAMEOVER)
			return;

		--_frameCount;
		timer.UpdateTimer(_frameCount);

		if (_frameCount <= 0 && !_isEnd)
		{
			_isEnd = true;
			_missionResultOb = EventManager.Instance.ShutDownQuest(false, this);
			_missionResultOb.GetComponent<UICharacterSprite>().RemakeSprite(false, 0, "Fail");
			_missionResultOb.tf.parent = tf;
			// Toggling off and then on makes Unity run the object's disable and enable again, even
			// if it was already active.
			_missionResultOb.tf.localPosition = Vector3.zero;
			_missionResultOb.go.SetActive(false);
			_missionResultOb.go.SetActive(true);
			
			// Types 390 and below end the whole game on timeout; higher types only remove this
			// panel after 1.5 seconds.
			if (questInform.questType.Value <= 390)
				PlayManager.Instance.GameOver(false);
			else
				StartCoroutine(_DelDisplay());
		}
	}

	IEnumerator _DelDisplay()
	{
		yield return new WaitForSeconds(1.5f);
		Singleton<DisplayManager>.Instance.DelDisplay(id);
	}
	void UpdateShow()
	{
		MyDynamicStringSprite tempInformString = informStringSprite;
		tempInformString.spriteOrientation = SpriteBase.SpriteOrientation.MiddleLeft;
		// Type 399 uses the first text key and every other type uses the second; both are filled
		// with the monster name looked up from the quest type.
		switch (questInform.questType.Value) // 하드코딩
		{
			case 399:
				tempInformString.Text = string.Format(Localization.Get("@QuestTypeText0"),
					GameManager.Instance.GetMonsterName(questInform.questType.Value));
				break;
			default:
				tempInformString.Text = string.Format(Localization.Get("@QuestTypeText1"), 
					GameManager.Instance.GetMonsterName(questInform.questType.Value));
				break;
		}
		
		// Types below 390 are red and the rest are green, so type 390 is green yet still ends the
		// game on timeout.
		Color curColor = questInform.questType.Value < 390 ? Color.red : Color.green;
		tempInformString.SetColor(curColor, curColor);
		curCountLabel.UpdateNumber(false, _curQuestKillCount, curColor);
		slashLabel.SetColor(curColor, curColor);


		// Read before UpdateX, which sizes the target label from it.
		_maxQuestKillCount = EventManager.Instance.GetQuestKillCount(questInform.questType.Value);

		targetCountLabel.UpdateNumber(false, _maxQuestKillCount, curColor);
		UpdateX();

		if (questInform.rewardCount.Value > 0)
		{
			rewardItem.UpdateShape(questInform.rewardType);

			Color spriteColor;

			switch (questInform.rewardType)
			{
				case RewardsType.soul:
					spriteColor = new Color32(156, 222, 255, 255);
					break;
				case RewardsType.darkSoul:
					spriteColor = new Color32(241, 111, 255, 255);
					break;
				case RewardsType.jewel:
					spriteColor = new Color32(200, 200, 255, 255);
					break;
				default:
					spriteColor = Color.white;
					break;
			}
			rewardItem.price.UpdateNumber(false, questInform.rewardCount.Value, spriteColor);

			rewardItem.gameObject.SetActive(true);
		}
		else
		{
			rewardItem.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 정보표시 부분 위치 조절, 숫자 크기에 맞춰 조절하기 때문에
	/// Update시 다시 해줄 것.
	/// </summary>
	void UpdateX()
	{
		// Lays out the text, current count, slash and target from left to right, centred on x 0 at
		// y 1.1. Each width is sprite size × scale / 16, and the two count widths are multiplied
		// by their digit count. For example, 150 gives floor(log10 150) + 1 = 3 digits, and values
		// below 1 count as one digit. The text width gets an extra 1 as a gap.
		float[] informXPosArray = new float[4];

		float curQuestCount100 = (_curQuestKillCount < 1) ? 1 : Mathf.Floor(Mathf.Log10(_curQuestKillCount)) + 1;
		float maxQuestKillCount100 = (_maxQuestKillCount < 1) ? 1 : Mathf.Floor(Mathf.Log10(_maxQuestKillCount)) + 1;

		informXPosArray[0] = informStringSprite.maxX * informStringSprite.scale.x * 0.0625f + 1;
		informXPosArray[1] = curCountLabel.spriteSize.x * curCountLabel.scale.x * 0.0625f * curQuestCount100;
		informXPosArray[2] = slashLabel.maxX * slashLabel.scale.x * 0.0625f;
		informXPosArray[3] = targetCountLabel.spriteSize.x * targetCountLabel.scale.x * 0.0625f * maxQuestKillCount100;

		float sumXValue = informXPosArray[0] + informXPosArray[1] + informXPosArray[2] + informXPosArray[3];

		float thisXPos = -sumXValue * 0.5f;

		informStringSprite.transform.localPosition = new Vector3(thisXPos, 1.1f, 0);
		thisXPos += informXPosArray[0];

		curCountLabel.transform.localPosition = new Vector3(thisXPos, 1.1f, 0);
		thisXPos += informXPosArray[1];

		slashLabel.transform.localPosition = new Vector3(thisXPos, 1.1f, 0);
		thisXPos += informXPosArray[2];

		targetCountLabel.transform.localPosition = new Vector3(thisXPos, 1.1f, 0);
	}

	public override void GetScore(int amount)
	{
		if (_isEnd || EmptySingleton<p_PlayManager>.Instance == null)
			return;

		// Comparing the digit counts before and after means the row is re-laid out only when the
		// count gains a digit, e.g. from 9 to 10.
		int curDigit = Mathf.FloorToInt(Mathf.Log10(_curQuestKillCount));
		_curQuestKillCount += amount;

		curCountLabel.UpdateNumber(false, _curQuestKillCount);

		int nextDigit = Mathf.FloorToInt(Mathf.Log10(_curQuestKillCount));

		// Layout and clearing go through CallToMainThread, so they run later on the main thread
		// rather than inside this call.
		if (nextDigit > curDigit)
			EmptySingleton<p_PlayManager>.Instance.CallToMainThread(UpdateX);

		if (_curQuestKillCount >= _maxQuestKillCount)
		{
			// Set before SetClear runs, so further kills and the timer stop at once.
			_isEnd = true;
			EmptySingleton<p_PlayManager>.Instance.CallToMainThread(SetClear);
		}
	}

	void SetClear()
	{
		_missionResultOb = EventManager.Instance.ShutDownQuest(true, this);

		// If the panel is inactive or no result object came back, the display is removed
		// immediately, without the Clear sprite.
		if (!gameObject.activeSelf || _missionResultOb == null)
		{
			if (Singleton<DisplayManager>.Instance != null)
				Singleton<DisplayManager>.Instance.DelDisplay(id);
			return;
		}
		
		_missionResultOb.GetComp<UICharacterSprite>("UICharacterSprite").RemakeSprite(false, 0, "Clear");
		_missionResultOb.tf.parent = tf;
		_missionResultOb.tf.localPosition = Vector3.zero;
		_missionResultOb.go.SetActive(false);
		_missionResultOb.go.SetActive(true);

			StartCoroutine(_DelDisplay());
	}
}

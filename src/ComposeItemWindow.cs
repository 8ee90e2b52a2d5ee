/*
 * Lets the player choose how many times to compose a material rune into its result rune, limited
 * by both the rune count and the powder. ShowComposeWindow loads the ids, owned amounts and unit
 * costs, then resets the slider. SetCurrentCount turns the slider position into a count and
 * refreshes the labels and the button. Holding plus or minus steps the count on a repeat that
 * speeds up until release. Confirming sends the count to the server, then shows the success window
 * and hides this one.
 */
using UnityEngine;
using System.Collections;

public class ComposeItemWindow : SystemBackBase
{
	public InventoryWindow inventoryWindow;
	public ComposeSuccessWindow composeSuccessWindow;
	public UISprite matIcon;
	public UISprite resultIcon;
	public UILabel matNameLabel;
	public UILabel resultNameLabel;
	public UILabel consumeMatCountLabel;
	public UILabel consumePowderCountLabel;
	public UILabel resultCountLabel;
	public UILabel curStatusLabel;
	public UILabel consumeRuneUnitLabel;
	public UILabel consumePowederUnitLabel;
	public UISlider countBar;
	public UIWidget[] composeButtonWidgets;

	Coroutine pressBtnCoroutine;
	int _matRuneId;
	int _resultRuneId;

	int _maxCount;
	int _composeCount;

    int _havingRuneCount;
	int _havingPowderCount;
   
	int _needRuneUnitCount;
	int _needPowderUnitCount;
	
	void OnDestroy()
	{
		base.OnDestroy ();
		
		DestroyLink.Play (this);
	}

	public void SetCurrentCount()
	{
		// The slider's 0 to 1 value scales to a count. For example, 0.4 with _maxCount 7 rounds
		// 2.8 to 3, then the slider snaps to 3/7 so it always rests on whole steps.
		_composeCount = Mathf.RoundToInt(countBar.value*_maxCount);
		if(_composeCount > _maxCount) 
		{
			_composeCount = (int)_maxCount;
		}
		else if(_composeCount < 0)
		{
			_composeCount = 0;
		}

		// With nothing composable, the slider is pinned to 0 so no division by zero happens.
		if(_maxCount == 0) countBar.value = 0.0f;
		else countBar.value = (float)_composeCount/(float)_maxCount;

		consumeMatCountLabel.text = _composeCount * _needRuneUnitCount + "/" + _havingRuneCount;
		consumePowderCountLabel.text = _composeCount * _needPowderUnitCount + "/" + _havingPowderCount;
		resultCountLabel.text = "x " + _composeCount;
		curStatusLabel.text = _composeCount + " / " + _maxCount;

		// A count of zero grays all button widgets and disables the collider on the first widget's
		// parent, so the compose button can't be pressed.
		if(_composeCount == 0)
		{
			foreach (UIWidget widget in composeButtonWidgets) {
				widget.color = Color.gray;
			}
			composeButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = false;
		}
		else
		{
			foreach (UIWidget widget in composeButtonWidgets) {
				widget.color = Color.white;
			}
			composeButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = true;
		}
	}

	public void ShowComposeWindow(int matRuneId, int itemCount)
	{
		// Returns without showing anything when the rune can't be composed; earlier state stays as
		// it was.
		if (!Singleton<InventoryDataManager>.Instance.IsCanComposeItem (matRuneId))
		{
			return;
		}

		_resultRuneId = Singleton<InventoryDataManager>.Instance.GetComposeResultId(matRuneId);
		_matRuneId = matRuneId;
        print("MatId = " + _matRuneId + ", ResultId = " + _resultRuneId);
		_havingRuneCount = itemCount;
		_havingPowderCount = PlayerData.Instance.powder.Value;

		_needRuneUnitCount = Singleton<InventoryDataManager>.Instance.GetNeedCountWhenComposeItem(matRuneId);
		_needPowderUnitCount = Singleton<InventoryDataManager>.Instance.GetNeedPowderWhenComposeItem(matRuneId);

        // The maximum is the smaller of the two quotients. For example, 25 runes at 4 each gives 6
        // and 500 powder at 100 each gives 5, so the maximum is 5.
        int runeBaseCount = itemCount / _needRuneUnitCount; 
		int powderBaseCount = PlayerData.Instance.powder.Value / _needPowderUnitCount;

		_maxCount = runeBaseCount > powderBaseCount ? powderBaseCount : runeBaseCount;

		matIcon.atlas = LobbyManager.Instance.inventoryAtlas;
		matIcon.spriteName = matRuneId.ToString();
		
		resultIcon.atlas = LobbyManager.Instance.inventoryAtlas;
		resultIcon.spriteName = _resultRuneId.ToString();
		
		matNameLabel.text = Singleton<InventoryDataManager>.Instance.GetItemName(matRuneId);
		resultNameLabel.text = Singleton<InventoryDataManager>.Instance.GetItemName(_resultRuneId);

		consumeRuneUnitLabel.text = "x " + _needRuneUnitCount;
		consumePowederUnitLabel.text = "x " + _needPowderUnitCount;
        
		countBar.value = 0.0f;
		SetCurrentCount();

        gameObject.SetActive(true);
	}

	/// <summary>
	/// Moves the count by one, clamped to 0.._maxCount, and moves the slider to match; this method
	/// sets no labels itself.
	/// </summary>
	void IncreaseOrDecreaseSellCount( bool isIncrease )
	{
		_composeCount = Mathf.Min( Mathf.Max(isIncrease? _composeCount+1 :_composeCount-1, 0), _maxCount);

		if(_composeCount > _maxCount) 
		{
			_composeCount = (int)_maxCount;
		}
		else if(_composeCount < 0)
		{
			_composeCount = 0;
		}

		if(_maxCount == 0) countBar.value = 0.0f;
		else countBar.value = (float)_composeCount/(float)_maxCount;
	}
	
	public void OnPressPlusMinusBtn( bool isPlusBtn )
	{
		// Each press starts a new repeat coroutine and keeps only the latest handle for release to
		// stop.
		pressBtnCoroutine = StartCoroutine(PressingPlusMinusBtn( isPlusBtn));
	}

	/// <summary>
	/// Steps once immediately, then waits maxAcc seconds before each further step. The wait drops
	/// by 0.1/0.3 (about 0.333) per step: 0.5, then about 0.167, then it stays at the floor of
	/// about 0.033 seconds.
	/// </summary>
	IEnumerator PressingPlusMinusBtn( bool isPlusBtn )
	{
		float acc = 0.0f;
		float maxAcc = 0.5f;
		while(true)
		{
			IncreaseOrDecreaseSellCount( isPlusBtn );

			while(true)
			{
				acc += Time.deltaTime;
				yield return null;
				if(acc >= maxAcc)
				{
					break;
				}
			}
			acc = 0.0f;
			maxAcc -= 0.1f*1.0f/0.3f;
			if(maxAcc < 0.1f/3.0f )
			{
				maxAcc = 0.1f/3.0f;
			}
		}
	}

	public void OnReleasePlusMinusBtn( bool isPlusBtn )
	{
		if( pressBtnCoroutine != null)
		{
			StopCoroutine(pressBtnCoroutine);
		}
		pressBtnCoroutine = null;
	}

	public void OnCompose()
	{
		// ConsumeConfirm runs only after the player accepts this confirm window.
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskCompose"), RewardType.powder, 0, 0, ConsumeConfirm);
	}

	void ConsumeConfirm( RewardType priceType, int price, int val )
	{
		StartCoroutine(_LetsComposetem( priceType, price, val ));
	}

	IEnumerator _LetsComposetem( RewardType priceType, int price, int val )
	{
		// Waits for the server compose call with the current count before showing the result.
		yield return ConnectServer.Instance.WaitComposeRune(_matRuneId, _resultRuneId, _composeCount);

		composeSuccessWindow.Show( _resultRuneId, _composeCount);

		// Calls the inventory window's OnEnable and then OnDisable directly, without changing
		// whether it is active.
		inventoryWindow.OnEnable();
		inventoryWindow.OnDisable();

		gameObject.SetActive(false);
	}

}

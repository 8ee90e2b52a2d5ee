/*
 * A reusable confirm dialog. ShowConfirmWindow sets the message, an optional price row and the
 * button texts, sizes the background, then places the buttons, price and message upward from the
 * bottom. OnConfirm checks that the player can pay the stored price unless the dialog was opened
 * for a sale, and closes with a shortage popup if not. Otherwise it closes and, after a short
 * delay, passes price type, price and value to the callback.
 */
using UnityEngine;

public class ConfirmWindow : SystemBackBase
{
	public UIWidget		bgWidget;
    public Transform	yesButton;
	public Transform	noButton;
	private bool		_isAwaked = false;

	public UISprite		priceIcon;
	public UILabel		informLabel;
	public UILabel		yesLabel;
	public UILabel		noLabel;
	public UILabel		priceLabel;
	public UILabel		priceCurrency;

	float	minTotalWidth = 650f;
	float	sideSpace = 50f;
	float	upperSpace = 50f;
	float	inform_price_Space = 20f;
	float	price_button_Space = 40f;
	float	buttonHeight = 72f;

	public int				value;
	public int				price;
	public RewardType		priceType = RewardType.none;
	private ConfirmCallback	_confirmCallback = null;
	private bool			_isSell = false;

	void OnDestroy()
	{
		base.OnDestroy();

		DestroyLink.Play(this);
	}

	void Awake()
	{
		if( _isAwaked ) return;
		_isAwaked = true;
	}

	public void ShowConfirmWindow( string informStr, RewardType priceType_ = RewardType.none,
		int price_ = 0, int val_ = 0, ConfirmCallback confirmCallback = null, bool isSell = false,
		string yesStr = "확인", string noStr = "취소", bool isStack = false, string iabName = null)
	{
		_isSell			= isSell;		// 판매시 골드부족 체크않함

		// Height starts with top and bottom margins and grows with each shown row; width is the
		// message width plus side margins, at least 650.
		float	contentHeight = upperSpace * 2;
		float	contentWidth  = sideSpace  * 2;

		informLabel.text = informStr;
		contentHeight	+= informLabel.localSize.y;
		contentWidth	+= informLabel.localSize.x;
		_confirmCallback = confirmCallback;
		priceType  = priceType_;
		// Negative prices are stored and shown as positive.
		price_ = Mathf.Abs( price_ );
		price	   = price_;
		value	   = val_;

		float		currentPrice = 0f;
		string		currentPriceCurrency = null;
		if (string.IsNullOrEmpty(iabName) == false)
		{
			// For a store item the price is forced nonzero only to show the price row; the stored
			// price keeps the caller's value, and the label shows the platform price with its
			// currency symbol instead of an icon.
			price_ = 100;
			OBROVELPrice	obrovelPrice	= OBROVELPlatformManager.Instance.GetPrice(iabName);
			currentPrice			= obrovelPrice.price;
			currentPriceCurrency	= obrovelPrice.currencySymbol;
		}

		if( price_ == 0 )
		{
			priceLabel.gameObject.SetActive(false);
			priceIcon.gameObject.SetActive(false);
			priceCurrency.gameObject.SetActive(false);
		}
		else
		{
			contentHeight += inform_price_Space;
			priceLabel.gameObject.SetActive(true);
			priceIcon.gameObject.SetActive(currentPriceCurrency == null);
			priceCurrency.gameObject.SetActive(currentPriceCurrency != null);
			if (currentPriceCurrency == null)
			{
				// Assigning localPosition here also zeroes y; the vertical offset is added further
				// down.
				LobbyManager.Instance.SetPriceIconLabel(priceType_, ref priceIcon, ref priceLabel);
				priceLabel.text = LobbyManager.Instance.Number2DotNumberStr(price_);
				float totalWidth = priceIcon.localSize.x + priceLabel.localSize.x + 10;
				priceIcon.transform.localPosition = Vector3.left * totalWidth * 0.5f;
				priceLabel.transform.localPosition = Vector3.right * totalWidth * 0.5f;
			}
			else
			{
				priceCurrency.text = currentPriceCurrency;
				priceLabel.text = LobbyManager.Instance.Number2DotNumberStr(Mathf.RoundToInt(currentPrice));
				float totalWidth = priceCurrency.localSize.x + priceLabel.localSize.x + 10;
				priceCurrency.transform.localPosition = Vector3.left * totalWidth * 0.5f;
				priceLabel.transform.localPosition = Vector3.right * totalWidth * 0.5f;
				priceLabel.color = new Color32(255, 255, 255, 255);
				priceLabel.applyGradient = true;
				priceLabel.gradientTop = new Color32(255, 142, 4, 255);
				priceLabel.gradientBottom = new Color32(255, 214, 90, 255);
				priceLabel.effectColor = new Color32(67, 27, 28, 255);
			}
			contentHeight += priceLabel.localSize.y;
		}
		contentHeight += price_button_Space;
		contentHeight += buttonHeight;

		// The default Korean texts are replaced by localized Confirm and Cancel texts; any other
		// text is used as given.
		yesLabel.text = yesStr == "확인" ? Localization.Get("@Confirm") : yesStr ;
		noLabel.text  = noStr  == "취소" ? Localization.Get("@Cancel") : noStr;

		contentWidth = contentWidth > minTotalWidth ? contentWidth : minTotalWidth ;
		// Example: a 400 by 60 message with no price gives height 100+60+40+72 = 272 and width
		// 650, so the buttons sit at y -50 and the message centre at y 56, leaving 50 above it.
		float y = contentHeight * 0.5f;
		float bottomY = -y + upperSpace + buttonHeight * 0.5f;
		// A null noStr hides the cancel button and centres the confirm button; otherwise the two
		// sit near the thirds of the width, each pushed 20 outward.
		if (noStr == null)
		{
			noButton.gameObject.SetActive(false);
			yesButton.localPosition = new Vector3(0.0f, bottomY, 0.0f);
		}
		else
		{
			noButton.gameObject.SetActive(true);
			yesButton.localPosition = new Vector3(-contentWidth * 0.5f + contentWidth/3 - 20, bottomY, 0.0f);
			noButton.localPosition = new Vector3(-contentWidth * 0.5f + contentWidth/3 * 2 + 20, bottomY, 0.0f);
		}

		// From the button row upward, bottomY steps to each row's centre in turn, first the price
		// row, then the message.
		bottomY += buttonHeight * 0.5f + price_button_Space;
		
		if(price_ > 0)
		{
			bottomY += priceLabel.localSize.y * 0.5f;
			priceIcon.transform.localPosition += Vector3.up * bottomY;
			priceLabel.transform.localPosition += Vector3.up * bottomY;
			priceCurrency.transform.localPosition += Vector3.up * bottomY;
			bottomY += priceLabel.localSize.y * 0.5f;
			bottomY += inform_price_Space;
		}
		
		bottomY += informLabel.localSize.y * 0.5f;
		informLabel.transform.localPosition = Vector3.up * bottomY;
		
		bgWidget.localSize = new Vector2( contentWidth, contentHeight );
		gameObject.SetActive( true );
	}
	
	public void OnConfirm()
	{
		// 판매시 골드 체크않함(가득찬상황에서 장비를 먹기위해 판매한다던지)
		if (_isSell == false)　// 13.10.29 장비를 판매할땐 재화체크 하지 않음
		{
		switch( priceType )
		{
		case RewardType.gold:
			if( PlayerData.Instance.gold.Value < price )
			{
				ShutDown( priceType );
				return;
			}
			break;
			
		case RewardType.jewel:
			if( PlayerData.Instance.jewel.Value < price )
			{
				ShutDown( priceType );
				return;
			}
			break;
			
		case RewardType.powder:
			if( PlayerData.Instance.powder.Value < price )
			{
				ShutDown( priceType );
				return;
			}
			break;
			
		case RewardType.heart:
			if( PlayerData.Instance.heart.IsCantUse(price) )
			{
				ShutDown( priceType );
				return;
			}
			break;

		}
		}
		// The callback is queued with a 0.01 second delay rather than called in this frame.
		Invoke("CallNext", 0.01f);
		ShutDown( RewardType.none );
	}
		
	private void CallNext()
	{
		if( _confirmCallback != null )
			_confirmCallback( priceType, price, value );
	}
	
	public void ShutDown( RewardType resourceType = RewardType.none )
	{
		// Passing a currency type shows a popup naming that resource as not enough before the
		// dialog hides.
		if( resourceType != RewardType.none )
			LobbyManager.Instance.PopupMessage(GameManager.Instance.GetResourceName((int)resourceType)+Localization.Get("@IsNotEnough"), 45);
		gameObject.SetActive( false );
	}
}

/*
 * One entry of the shop list, filled by SetData from a goods record and reused through the shop
 * window's pool. SetData sets the text, the price and the title colors by category. The price is
 * shown as normal currency, a store price, or a free-chest pass count. The image comes either from
 * an asset-bundle atlas or from a downloaded texture. A downloaded image may carry a countdown;
 * when it runs out, the item hides itself, re-enables the grid and drops its goods from the shop
 * lobby.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;
using System;

public class ShopItem : MonoBehaviour
{
    public int id;
    
    // shop data
    public UILabel    titleLabel;
    public UILabel    informLabel;
    public UILabel    priceLabel;
    public UILabel    priceCurrencyLabel;
    public UILabel    remainTimeLabel;
    public UISprite   priceIcon;
    public UISprite   itemSprite;
    public UITexture itemTexture;
    /// <summary>
    /// Kept so that a later SetData on this pooled item stops the old countdown first.
    /// </summary>
    private Coroutine timer;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
    
    public void SetData(int catIdx, int idx, ShopGoodsData data)
	{
		remainTimeLabel.gameObject.SetActive(false);
		if (timer != null)
		{
			ShopLobby.Instance.shopWindow.StopCoroutine(timer);
			timer = null;
		}

		// set data
		id = data.id;
		titleLabel.text = data.name;
		var informStr = data.desc;
		// Turns the literal backslash-n pairs in the description into real line breaks.
		informStr          = informStr.Replace("\\n", "\n");
		
		informLabel.text = informStr;

		var gettableByPass = false;
		var remainCount = Singleton<InventoryDataManager>.Instance.GetPassCount(InventoryItemType.pass_FreePremiumChest);
		// Integer division: a cost of 300 needs 10 passes, and any cost under 30 gives 0.
		var cost = data.cost / 30;
		// 프리미엄 상자 30일권 가격이 remainDay라서 그렇다
		if (catIdx == 2 && data.costType == RewardType.jewel && remainCount >= cost)
		{
			// Category 2 jewel goods whose pass count suffices show xN with the pass icon, sized
			// to 60% of its pixel size, and a gradient of their own.
			priceLabel.applyGradient = true;
			priceLabel.gradientTop = new Color32(255, 142, 4, 255);
			priceLabel.gradientBottom = new Color32(255, 214, 90, 255);
			priceLabel.effectColor = new Color32(67, 27, 28, 255);
			
			gettableByPass = true;
			priceIcon.atlas = LobbyManager.Instance.inventoryAtlas;
			priceIcon.spriteName = 100003.ToString();
			priceLabel.text = "x" + cost;
			priceIcon.MakePixelPerfect();
			priceIcon.localSize = priceIcon.localSize * 0.6f; 
		}
		
		priceIcon.gameObject.SetActive(data.costType != RewardType.koreanDollor);
		priceCurrencyLabel.gameObject.SetActive(data.costType == RewardType.koreanDollor);
		
		if (!gettableByPass)
		{
			priceLabel.text = data.cost.ToString();
			
			LobbyManager.Instance.SetPriceIconLabel(data.costType, ref priceIcon, ref priceLabel);
			if (data.costType == RewardType.koreanDollor)
			{
				// Real-money prices come from the platform store by iabId and overwrite the raw
				// cost text.
				var iapPrice               = OBROVELPlatformManager.Instance.GetPrice(data.iabId);
				priceLabel.text         = iapPrice.price.ToString();
				priceCurrencyLabel.text = iapPrice.currencySymbol;
			}
		}

		// 말풍선 글자 색
		switch (catIdx)
		{
		    case 0:
		    case 3:
		    case 4:
		        titleLabel.applyGradient = true;
		        titleLabel.gradientTop = new Color32(62, 255, 228, 255);
		        titleLabel.gradientBottom = new Color32(255, 255, 233, 255);
		        titleLabel.effectColor = new Color32(72, 43, 11, 255);
		        break;
		    case 1:
		    case 2:
		    case 5:
		    case 6:
		        titleLabel.applyGradient = true;
		        titleLabel.gradientTop = new Color32(255, 208, 69, 255);
		        titleLabel.gradientBottom = new Color32(255, 252, 224, 255);
		        titleLabel.effectColor = new Color32(60, 9, 75, 255);
		        break;
		}

		// The atlas field either names one asset-bundle atlas or, when it contains ';', holds a
		// key and a duration in seconds for a timed web image.
		var splitedAtlas = data.atlas.Split(';');
		if (splitedAtlas.Length > 1 || string.IsNullOrEmpty(data.atlas))
		{
		    if (data.image.StartsWith("http"))
		    {
			    itemSprite.gameObject.SetActive(false);
			    itemTexture.gameObject.SetActive(true);
			    
			    // The cache key is the URL tail from its last '/' on, slash included; the full URL
			    // is passed along for the download.
			    var last = data.image.Substring(data.image.LastIndexOf("/"));
			    BannerTextureManager.Instance.GetTexture(last, (texture) =>
			    {
				    itemTexture.mainTexture = texture;
			    }, data.image);

			    if(int.Parse(splitedAtlas[1]) != -1)
			    {
				    remainTimeLabel.gameObject.SetActive(true);
				    // The start time is read from PlayerPrefs under "pst_" plus the key; if none
				    // is stored it defaults to now, so the whole duration remains.
				    var startTime = DateTime.Parse(PlayerPrefs.GetString("pst_" + splitedAtlas[0], DateTime.Now.ToString()));
				    var span = DateTime.Now - startTime;
				    var passSecs = (int)span.TotalSeconds;
				    var duration = int.Parse(splitedAtlas[1]);
				    var remainDuration = duration - passSecs;

				    if (remainDuration < 0)
				    {
					    gameObject.SetActive(false);
				    }
				    
				    // Started on the shop window, because a coroutine on this component would stop
				    // when the item is deactivated.
				    timer = ShopLobby.Instance.shopWindow.StartCoroutine(StartTimer(startTime, duration));
			    }
			}
		}
		else
		{
			itemTexture.gameObject.SetActive(false);
			itemSprite.gameObject.SetActive(true);
			
			AssetBundleManager.LoadAsset<GameObject>(data.atlas, (prefab) => {
				var atlas              = prefab.GetComponent<UIAtlas>();
				itemSprite.atlas       = atlas;
				itemSprite.spriteName = data.image;
				itemSprite.MakePixelPerfect();
				// The sprite is set only in the load callback and is enlarged to 1.5× its
				// pixel-perfect size.
				itemSprite.localSize *= 1.5f;
			});
		}
	}

	private IEnumerator StartTimer(DateTime startTime, int duration)
	{
		var accuTime = 0f;
		while (true)
		{
			accuTime += Time.deltaTime;
			
			yield return null;
			// The label updates once 0.33 s has built up, and the surplus carries over: with 0.2 s
			// frames, the second frame reaches 0.4, updates, and keeps 0.07.
			if (accuTime > 0.33f)
			{
				accuTime -= 0.33f;
			}
			else continue;

			var span             = DateTime.Now - startTime;
			var passSecs         = (int)span.TotalSeconds;
			var remainDuration   = duration - passSecs;

			if (remainDuration < 0)
			{
				break;
			}
			
			// Example: a duration of 3600 with 100 s passed leaves 3500 s, shown as 00:58:20.
			var remainSpan       = new TimeSpan(0, 0, remainDuration);
			remainTimeLabel.text = string.Format(Localization.Get("@SwayRemainTime2"), remainSpan);
		}
	    
	    gameObject.SetActive(false);

	    transform.parent.GetComponent<UIGrid>().enabled = true; // 리스트에 변동이 생겨 reposition이 필요
	    
	    ShopLobby.Instance.RemoveShopGoodsData(id);
	}
}

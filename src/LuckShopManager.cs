/*
 * Runs a luck shop whose purchases grant one of 12 random effect types, stored under ids 651 to
 * 662 with a fractional value. AddHavingItem rolls the type and value, adds the value to the held
 * total under a per-type cap, raises the price and redraws the item grid. Init subscribes the held
 * effects to monster events: GetBuff applies them when a monster is bonused, CollectBuffs takes
 * back some magic-power changes on death, and GetBuffStone applies types 5 to 7 to stones. In PvP,
 * received items go into a separate dictionary that the PvP handlers read.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuckShopManager : Singleton<LuckShopManager> {
	/// <summary>
	/// Optional hook that can replace the rolled type; it is passed the rolled type and 0.
	/// </summary>
	public System.Func<int, int, int> af_LuckCardGamble;
	
	public MySecurityFloat priceSalePercent;
	
	protected List<LuckShopItem> _havingItemList;
	protected Dictionary<int, MySecurityFloat> _havingItemInformDic;
	protected Dictionary<int, MySecurityFloat> _pvpHavingItemInformDic;
	
	private ShowLuckCardItem _shopLuckCardItem;
	
	/// <summary>
	/// Price = start + unit * purchases, with the unit part reduced by priceSalePercent.
	/// </summary>
	protected MySecurityInt _startPrice;
	protected MySecurityInt _unitPrice;
	protected MySecurityInt _popCount;
	
	/// <summary>
	/// Type 0 maps to this id, so every dictionary key is this plus its type.
	/// </summary>
	private int _baseLuckId;
	
	private MyRan myRan;
	
	private void Awake()
	{
		myRan = RandomManager.GetRan();
		
		if(priceSalePercent == null)
			priceSalePercent = new MySecurityFloat(0);
		_havingItemInformDic = new Dictionary<int, MySecurityFloat>();
		_havingItemList = new List<LuckShopItem>();
		_startPrice = new MySecurityInt(3000);
		_unitPrice = new MySecurityInt(500);
		_popCount = new MySecurityInt(0);
		_baseLuckId = 651;
		
		// One shared card popup, created hidden far to the side.
		_shopLuckCardItem = GameManager.Instance.LoadPrefab("Play/LuckShop/ShowLuckCardItem", null, Vector3.right * 1000.0f, Vector3.one).GetComponent<ShowLuckCardItem>();
		_shopLuckCardItem.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Subscribes only while loading in game; otherwise Init(false) is not called from this class.
	/// </summary>
	void Start()
	{
		if(GameManager.Instance.isLoadingIngame)
			Init(false);
	}
	
	/// <summary>
	/// Each call adds handlers again, so calling it twice for one mode makes every handler run
	/// twice per event. The PvP dictionary exists only after Init(true), which RecvAddHavingItem
	/// and the PvP handlers need.
	/// </summary>
	public void Init(bool isPvp)
	{
		if(isPvp)
		{
			PvpPlayManager.Instance.ac_cp_monBonus += Pvp_GetBuffMonAndBoss;
			PvpPlayManager.Instance.ac_cp_monDieBonus += Pvp_CollectBuff;
			
			_pvpHavingItemInformDic = new Dictionary<int, MySecurityFloat>();
		}
		else{
			PlayManager.Instance.loadCompAction += SetToSavedData;
			
			PlayManager.Instance.ac_cp_monBonus += GetBuffMonAndBoss;
			
			EventManager.Instance.af_stoneBonus += GetBuffStone;
			
			PlayManager.Instance.ac_cp_monDieBonus += CollectBuff;
		}
	}
	
	/// <summary>
	/// Adds count hidden grid entries from the LuckShopItem prefab.
	/// </summary>
	private void MakeItem(int count)
	{
		GameObject tmpObj = Resources.Load("Play/LuckShop/LuckShopItem") as GameObject;
		for(int i = 0; i < count; ++i)
		{
			GameObject go = Instantiate(tmpObj) as GameObject;
			_havingItemList.Add(go.GetComponent<LuckShopItem>());
			go.SetActive(false);
		}
	}
	
	public void SetToSavedData()
	{
		Set();
		UpdateLuckItemList();
	}
	
	/// <summary>
	/// Example: popCount 4 and sale 0.1 give 2000 - 200 = 1800, so the price is 4800, written as
	/// the third element of a chart entry.
	/// </summary>
	public void Set()
	{
		int priceExceptSale = _unitPrice.Value * _popCount.Value;
		priceExceptSale -= Mathf.RoundToInt(priceExceptSale * priceSalePercent.Value);
		
		int result = _startPrice.Value + priceExceptSale;
		
		ComposeChartManager.Instance.composeChart[450][7] = new int[]{650, 497, result, 696};
	}
	
	private int GetRandomType()
	{
		int randomType = myRan.Ran(0, 12);
		
		if(af_LuckCardGamble != null)
			return af_LuckCardGamble(randomType, 0);
		return randomType;
	}
	
	/// <summary>
	/// The first roll of a type keeps its value; later rolls add to it, clamped at GetMaxValue.
	/// Example: type 3 held at 0.48 plus 0.05 gives 0.53, clamped to 0.5. The card shows only the
	/// new roll.
	/// </summary>
	public void AddHavingItem(bool isShowCard = true, bool isPvp = false)
	{
		int curId = GetRandomType() + _baseLuckId;
		
		MySecurityFloat value = GetValue(curId - _baseLuckId);
		
		MySecurityFloat beforeValue;
		float result = value.Value;
		if(_havingItemInformDic.TryGetValue(curId, out beforeValue))
		{
			result += beforeValue.Value;
			MySecurityFloat maxValue = GetMaxValue(curId - _baseLuckId);
			if(result > maxValue.Value)
				result = maxValue.Value;
			_havingItemInformDic[curId] = new MySecurityFloat(result);
		}
		else
		{
			_havingItemInformDic.Add(curId, value);
		}
		
		// Counting the purchase before Set makes the new price include it.
		++_popCount.Value;
		
		Set();
		
		UpdateLuckItemList();

		
		if(isShowCard)
		{
			_shopLuckCardItem.Show(curId - _baseLuckId, value.Value);
		}
		
		// A type-7 roll also takes effect at once on the current stone, adding only this roll's
		// value.
		const int cupId = 7;
		switch(curId - _baseLuckId)
		{
		case cupId:
			if(EventManager.Instance.curStoneCharac != null)
			{
				EventManager.Instance.curStoneCharac.hp.MagicPowerAmplify += value.Value;
			}
			break;
		}
			
		if(PlayManager.Instance.characUI.isActive)
		{
			p_PlayManager.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);
		}
		
		
		
		if(DefineManager.IsPvp)
		{
			// Sent in hundredths, e.g. 0.13 becomes 13; RecvAddHavingItem divides by 100.
			PvpManager.Instance.SendCUSTOM_LuckShop_GetItem(curId, Mathf.RoundToInt(value.Value * 100));
		}
	}
	
	public void ProccessBuy(int resultId, int idx)
	{
		AddHavingItem();
	}
	
	/// <summary>
	/// Lays entries out six per row, 3.5 units apart, by type: type 7 goes to column 1, row 1 from
	/// basePos. Extra entries stay hidden.
	/// </summary>
	private void UpdateLuckItemList()
	{
		for(int i = 0; i < _havingItemList.Count; ++i)
			_havingItemList[i].gameObject.SetActive(false);
		if(_havingItemList.Count < _havingItemInformDic.Count)
			MakeItem(_havingItemInformDic.Count - _havingItemList.Count);
		
		Vector3 basePos = new Vector3(1020.5f, 16, 0);
		int i_tmp = 0;
		foreach(KeyValuePair<int, MySecurityFloat> elem in _havingItemInformDic)
		{
			_havingItemList[i_tmp].Show(elem.Key, elem.Value);
			int key = elem.Key - _baseLuckId;
			_havingItemList[i_tmp].transform.localPosition = basePos + Vector3.right * 3.5f * (key % 6) + Vector3.down * 3.5f * (key / 6);
			++i_tmp;
		}
	}
	
	/// <summary>
	/// Scales the rolled step by 0.01; types outside 0 to 11 give 0.
	/// </summary>
	private MySecurityFloat GetValue(int id)
	{
		switch(id)
		{
		case 0:
		case 1:
		case 2:
		case 5:
		case 8:
		case 9:
		case 10:
		case 11:
			return new MySecurityFloat(myRan.Ran(1, 20) * 0.01f);
		case 3:
			return new MySecurityFloat(myRan.Ran(1, 8) * 0.01f);
		case 4:
			return new MySecurityFloat(myRan.Ran(1, 30) * 0.01f);
		case 6:
			return new MySecurityFloat(myRan.Ran(1, 40) * 0.01f);
		case 7:
			return new MySecurityFloat(myRan.Ran(1, 25) * 0.01f);
		}
		return new MySecurityFloat(-0);
	}
	
	/// <summary>
	/// Cap on the summed value per type, used by AddHavingItem and RecvAddHavingItem; types outside
	/// 0 to 11 give 0.
	/// </summary>
	private MySecurityFloat GetMaxValue(int id)
	{
		switch(id)
		{
		case 0:
		case 1:
			return new MySecurityFloat(0.7f);
		case 2:
			return new MySecurityFloat(1.0f);
		case 3:
			return new MySecurityFloat(0.5f);
		case 4:
			return new MySecurityFloat(1.0f);
		case 5:
			return new MySecurityFloat(0.9f);
		case 6:
			return new MySecurityFloat(0.6f);
		case 7:
			return new MySecurityFloat(0.8f);
		case 8:
		case 9:
		case 10:
		case 11:
			return new MySecurityFloat(0.5f);
		}
		return new MySecurityFloat(-0);
	}
	#region 아이템 사용
	/// <summary>
	/// Type 5 removes a fraction of max HP from current HP, type 6 a fraction of defence, and type
	/// 7 raises magic-power amplify.
	/// </summary>
	private void GetBuffStone(Character monCharac)
	{
		foreach(KeyValuePair<int, MySecurityFloat> elem in _havingItemInformDic)
		{
			const int lifeMinus = 5;
			const int stoneMinus = 6;
			const int cupMinus = 7;
			
			switch(elem.Key - _baseLuckId)
			{
			case lifeMinus:
				monCharac.hp.CurHp -= monCharac.hp.HP * elem.Value.Value;
				break;
			case stoneMinus:
				monCharac.hp.Def.Value -= monCharac.hp.Def.Value * elem.Value.Value;
				break;
			case cupMinus:
				monCharac.hp.MagicPowerAmplify += elem.Value.Value;
				break; 
			}
		}
	}
	
	private void CollectBuff(Character monCharac)
	{
		CollectBuffs(monCharac, _havingItemInformDic);
	}
	
	private void Pvp_CollectBuff(Character monCharac)
	{
		CollectBuffs(monCharac, _pvpHavingItemInformDic);
	}
	
	/// <summary>
	/// Only magic-power amplify is taken back: type 2 for non-bosses, type 7 for stones and type 10
	/// for non-event bosses. HP, defence and speed changes stay.
	/// </summary>
	private void CollectBuffs(Character monCharac, Dictionary<int, MySecurityFloat> dic)
	{
		foreach(KeyValuePair<int, MySecurityFloat> elem in dic)
		{
			const int statuePlus = 0;
			const int cursePlus = 1;
			const int hypnosisPlus = 2;
			const int restraintPlus = 3;
			const int lifePlus = 4;
			const int cupPlus = 7;
			
			const int statueMinus = 8;
			const int curseMinus = 9;
			const int hypnosisMinus = 10;
			const int restraintMinus = 11;
			
			switch(elem.Key - _baseLuckId)
			{
			case statuePlus:
			case cursePlus:
				break;
			case hypnosisPlus:
				if(!monCharac.hp.isBoss)
					monCharac.hp.MagicPowerAmplify -= elem.Value.Value;
				break;
			case restraintPlus:
			case lifePlus:
				break;
			case cupPlus:
				if(monCharac.IsContain(Character.CharacType.Stone))
					monCharac.hp.MagicPowerAmplify -= elem.Value.Value;
				break; 
			case statueMinus:
			case curseMinus:
				break;
			case hypnosisMinus:
				if(monCharac.hp.isBoss && !monCharac.IsContain(Character.CharacType.Event))
					monCharac.hp.MagicPowerAmplify -= elem.Value.Value;
				break;
			case restraintMinus:
				break;
			}
		}
    }
	
	private void GetBuffMonAndBoss(Character monCharac, int isUpdate_)
	{
		GetBuff(monCharac, isUpdate_, _havingItemInformDic);
	}
	
	private void Pvp_GetBuffMonAndBoss(Character monCharac, int isUpdate_)
	{
		GetBuff(monCharac, isUpdate_, _pvpHavingItemInformDic);
	}
	
	/// <summary>
	/// isUpdate_ &gt; 0 skips the one-time HP, defence, magic and skill effects but still applies
	/// the speed cuts (types 3 and 11), so each such call slows again. Types 0 to 4 affect
	/// non-bosses; types 8 to 11 affect bosses without the Event type.
	/// </summary>
	private void GetBuff(Character monCharac, int isUpdate_, Dictionary<int, MySecurityFloat> dic)
	{
		bool isUpdate = isUpdate_ > 0 ? true : false;
		
		foreach(KeyValuePair<int, MySecurityFloat> elem in dic)
		{
			const int statuePlus = 0;
			const int cursePlus = 1;
			const int hypnosisPlus = 2;
			const int restraintPlus = 3;
			const int lifePlus = 4;
			
			const int statueMinus = 8;
			const int curseMinus = 9;
			const int hypnosisMinus = 10;
			const int restraintMinus = 11;
			
			switch(elem.Key - _baseLuckId)
			{
			case statuePlus:
				if(!monCharac.hp.isBoss && !isUpdate)
					monCharac.hp.CurHp -= monCharac.hp.HP * elem.Value.Value;
				break;
			case cursePlus:
				if(!monCharac.hp.isBoss && !isUpdate)
					monCharac.hp.Def.Value -= monCharac.hp.Def.Value * elem.Value.Value;
				break;
			case hypnosisPlus:
				if(!monCharac.hp.isBoss && !isUpdate)
					monCharac.hp.MagicPowerAmplify += elem.Value.Value;
				break;
			case restraintPlus:
				if(!monCharac.hp.isBoss)
					monCharac.monRun.RunSpeed -= monCharac.monRun.RunSpeed * elem.Value.Value;
				break;
			case lifePlus:
				// Succeeds when the roll, scaled by 0.01, is below the held value. Exceptions from
				// Destroyed are swallowed so the skill info is still cleared.
				if(myRan.Ran(0, 100) * 0.01f < elem.Value.Value && !monCharac.hp.isBoss  && !isUpdate)
				{
					D0_SkillBase returnObj;
					if( (returnObj = monCharac.GetComponent<D0_SkillBase>()) != null)
					{
						try {
							returnObj.Destroyed(returnObj, false);
						} catch {
						}
						monCharac.ClearSkillNameInforms(returnObj.MyIdx);
					}			
				}
				break;
			case statueMinus:
				if(monCharac.hp.isBoss && !monCharac.IsContain(Character.CharacType.Event) && !isUpdate)
					monCharac.hp.CurHp -= monCharac.hp.HP * elem.Value.Value;
				break;
			case curseMinus:
				if(monCharac.hp.isBoss && !monCharac.IsContain(Character.CharacType.Event) && !isUpdate)
					monCharac.hp.Def.Value -= monCharac.hp.Def.Value * elem.Value.Value;
				break;
			case hypnosisMinus:
				if(monCharac.hp.isBoss && !monCharac.IsContain(Character.CharacType.Event) && !isUpdate)
					monCharac.hp.MagicPowerAmplify += elem.Value.Value;
				break;
			case restraintMinus:
				if(monCharac.hp.isBoss && !monCharac.IsContain(Character.CharacType.Event))
					monCharac.monRun.RunSpeed -= monCharac.monRun.RunSpeed * elem.Value.Value;
				break;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// type is the full id. Example: a held 0.12 returns "12.0"; a missing id returns "0".
	/// </summary>
	public string GetEffectValue(int type)
	{
		MySecurityFloat beforeValue;
		if(_havingItemInformDic.TryGetValue(type, out beforeValue))
		{
			return (beforeValue.Value * 100).ToString("0.0");
		}
		return "0";
	}
	
	/// <summary>
	/// val is in hundredths. It uses the same clamp as AddHavingItem, but updates no price, grid or
	/// card.
	/// </summary>
	public void RecvAddHavingItem(int luckId, int val)
	{
		MySecurityFloat value = new MySecurityFloat(val * 0.01f);
		MySecurityFloat beforeValue;
		float result = value.Value;
		if(_pvpHavingItemInformDic.TryGetValue(luckId, out beforeValue))
		{
			result += beforeValue.Value;
			MySecurityFloat maxValue = GetMaxValue(luckId - _baseLuckId);
			if(result > maxValue.Value)
				result = maxValue.Value;
			_pvpHavingItemInformDic[luckId] = new MySecurityFloat(result);
		}
		else
		{
			_pvpHavingItemInformDic.Add(luckId, value);
		}
	}
	
	/// <summary>
	/// Serializable pairing of an id with a value.
	/// </summary>
	[System.Serializable]
	public class LuckItemInform
	{
		public MySecurityInt id;
		public MySecurityFloat val;
		
		public LuckItemInform(MySecurityInt id_, MySecurityFloat val_)
		{
			id = id_;
			val = val_;
		}
	}
}

/*
 * Holds the soul and dark-soul reward a character drops and pays it out when Die is called during
 * a running game. SetPrice stores the soul amount with the evolve bonus cached in Awake already
 * applied. Die adds the item bonus, may double the result, credits it to PlayManager and shows a
 * pooled coin or jewel animation with the amount.
 */
using UnityEngine;

public sealed class GiveGoldWhenDie : MonoBehaviour {

    // F i e l d s
    private const string s_CoinAnimation = "CoinAnimation";
    private int          _amount;
    private int          _darkSoul;
    private Character    _charac;
	private float        _bonusGoldPercent;

    // P e r s i s t e n t  
    void Awake() {
        _charac = GetComponent<Character>();
		_bonusGoldPercent  = 0f;
		// The EvolveStats result is treated as a percentage and scaled to a fraction.
		_bonusGoldPercent += PlayerData.Instance.EvolveStats(500, 5, false) * 0.01f;
    }

    // P u b l i c  
    public void Die(int ranVal) {
        if (PlayManager.Instance.isGameStart) {
            // Example: an amount of 110 with a 0.2 soul bonus gives 110 + 22 = 132, which is
            // doubled to 264 when ranVal falls below the double-bonus percent.
            int coin = _amount + Mathf.RoundToInt(_amount * PlayManager.Instance.item_soulBonusPercent);
            if (PlayManager.Instance.item_soulDoubleBonusPercent > 0 && ranVal < PlayManager.Instance.item_soulDoubleBonusPercent) {
                coin <<= 1;
            }
            if (coin > 0) {
                PlayManager.Instance.AddSoul(coin);
                ObjBase gold = BaseObjPoolManager.Pop("coin");
                if (gold != null) {
                    gold.pos = (Vector3)_charac.myPos + new Vector3(0f, _charac.height * 0.5f, 0f);
                    gold.GetComp<CoinAnimation>(s_CoinAnimation).Number(coin);
                }
                // Clearing the amounts means a second Die call pays nothing.
                _amount = 0;
            }
            if (_darkSoul > 0) {
                PlayManager.Instance.AddDarkSoul(_darkSoul);
                ObjBase gold = BaseObjPoolManager.Pop("jewel");
                if (gold != null) {
                    gold.pos = (Vector3)_charac.myPos + new Vector3(0f, _charac.height * 0.5f, 0f);
                    gold.GetComp<CoinAnimation>(s_CoinAnimation).Number(_darkSoul);
                }
                _darkSoul = 0;
            }
        }
    }

    // =============================================================
    // P r o p e r t i e s
    public int Amount {
        get {
            return _amount;
        }
        set {
            _amount = value;
        }
    }

    public void SetPrice(int amount) {
        // With an amount of 100 and a 10% evolve bonus, this stores 110.
        _amount = amount + Mathf.RoundToInt(amount * _bonusGoldPercent);
    }

    public void SetDarkSoul(int amount) {
        _darkSoul = amount;
    }

}

/*
 * Awards a fixed number of souls when the character dies during a running game, adds one to the
 * event score and shows a pooled coin carrying that number 5 units above the character.
 */
using UnityEngine;

public sealed class Quest_GiveGoldWhenDie : MonoBehaviour
{
    public int amount;
    
    private Character _charac;
    private int _eventIdx;
    
    void Awake()
    {
        _charac = GetComponent<Character>();
        _charac.hp.additionalDie += GetMoney;
    }
    
    public void GetMoney(Character charac)
    {
        int amount_ = amount;
        if (PlayManager.Instance.isGameStart) {
	        PlayManager.Instance.AddSoul(amount_);

            Singleton<DisplayManager>.Instance.GetScore(_eventIdx, 1);
            Vector2 randomPos = new Vector2(0, 5f);
            ObjBase coin = BaseObjPoolManager.Pop("coin");
            if (coin != null) {
                coin.pos = _charac.myPos + randomPos;
                coin.GetComp<CoinAnimation>("CoinAnimation").Number(amount_);
            }
        }
    }

    public int EventIdx
    {
        set
        {
            _eventIdx = value;
        }
    }
}

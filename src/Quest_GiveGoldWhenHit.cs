/*
 * Awards souls on each magical or physical hit during a running game, scaled by the base-5
 * logarithm of the hit amount, and drops a pooled coin at a random offset within the min/max box
 * around the character.
 */
using UnityEngine;


public sealed class Quest_GiveGoldWhenHit : MonoBehaviour
{
    public int minX;
    public int maxX;
    public int minY;
    public int maxY;
    
	private const string s_CoinAnimation = "CoinAnimation";
	private MyRan myRan;
    private Character _charac;
    
    private int _eventIdx;
    void Awake()
    {
        #region to drop coin
        myRan = RandomManager.GetRan();
        _charac = GetComponent<Character>();
        _charac.hp.additionalHit_Magical += GetMoney;
        _charac.hp.additionalHit_Pysical += GetMoney;
        #endregion
    }

    
    public void GetMoney(Hp hp, ref float amount, bool isShootObj) 
    {
        // Because amount is passed by ref, raising a non-positive hit to 1 also changes it for the
        // caller; this keeps the logarithm defined.
        if (amount <= 0f) {
            amount = 1f;
        }
        // Truncated: an amount of 130 gives log5 ≈ 3.02, so 3 souls; hits below 5 give 0.
        int prefix = (int)Mathf.Log(amount, 5);

        if (PlayManager.Instance.isGameStart) {
            PlayManager.Instance.AddSoul(prefix);
            Singleton<DisplayManager>.Instance.GetScore(_eventIdx, prefix);
            #region to drop coin
            Vector2 randomPos = new Vector2(myRan.Ran(minX, maxX), myRan.Ran(minY, maxY));
            ObjBase coin = BaseObjPoolManager.Pop("coin");
            if (coin != null) {
                coin.pos = _charac.myPos + randomPos;
                coin.GetComp<CoinAnimation>(s_CoinAnimation).Number(prefix);
            }
            #endregion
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

/*
 * Stores an int alongside its XOR with a random per-instance seed. On each write it checks that
 * the two still agree and reports a mismatch to GameManager before storing the new value.
 */
using UnityEngine;
using System.Security;
using System;

[System.Serializable]
public class MySecurityInt
{
    private IntVector2 _vals;
    private int _seed;

    private MySecurity.MySecurityType _secType;

    public MySecurityInt(int value, MySecurity.MySecurityType type = MySecurity.MySecurityType.none)
    {
        _seed = GameManager.Instance.ran.Next(1, 100000000);
        // For value 5 and seed 12 the pair is (5, 9), since 9 ^ 12 gives back 5.
        _vals = new IntVector2(value, value ^ _seed);

        _secType = type;
    }

    public int Value{
        get{
            return _vals.x;
        }
        set{
            // A mismatch is re-checked up to five times with 1 ms sleeps before it is reported,
            // and a zero seed skips the check. The getter never checks.
            if ((_vals.y ^ _seed) != _vals.x && _seed != 0) {
                bool isHacking = true;

                for (int i = 0; i < 5; i++) {
                    System.Threading.Thread.Sleep(1);
                    if ((_vals.y ^ _seed) == _vals.x) {
                        isHacking = false;
                        break;
                    }
                }
                
                if (isHacking) {
                    Debug.LogError("Hack! val1=" + _vals.x + ", val2=" + (_vals.y ^ _seed));
                    GameManager.Instance.StartCoroutine(GameManager.Instance.SendBlockHacker(_secType, _vals.x, _vals.y ^ _seed));
                }
            }
            // The new pair is written whether or not a mismatch was reported.
            _vals = new IntVector2(value, value ^ _seed);
        }
    }

}

/*
 * Makes a monster wander to random nearby points until its first hit, then flee once to one random
 * point. Both behaviours fill the three-point localPos path of the monster's MonsterRun, with the
 * start at the current position and the next two points at the destination, then call
 * ResetPointer.
 */
using UnityEngine;
using System.Collections;

public sealed class RunawayWhenHit : MonoBehaviour
{
    Character _charac;
    MonsterRun _run;
    bool _isHited = false;
    MyRan myRan;

    void Awake()
    {
        _charac = GetComponent<Character>();
        // Both magical and physical hits trigger the escape.
        _charac.hp.additionalHit_Magical += Runaway;
        _charac.hp.additionalHit_Pysical += Runaway;
        _run = _charac.monRun;
    }
    void OnEnable()
    {
        myRan = RandomManager.GetRan();
        // While loading, wandering waits for the load-complete callback; otherwise it starts only
        // after the game has begun.
        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += Set;
        }
        else
        {
            if (PlayManager.Instance.isGameStart == false) return;

            _isHited = false;
            Set();
        }
    }
    void Set()
    {
        if (_charac.isActive == true && _isHited == false) StartCoroutine(_RunSometimes());
    }
    IEnumerator _RunSometimes()
    {
        Vector2 intervalPos = Vector2.zero;
        while (_isHited == false)
        {
            _run.localPos[0] = _charac.myPos;
            if (_charac.IsContain(Character.CharacType.Pvp))
            {
                do
                {
                    // Each axis offset is -16 to 16 in steps of 0.01, redrawn while IsExistPos
                    // returns true for the resulting point.
                    intervalPos = new Vector3(myRan.Ran(-1600, 1600) * 0.01f, myRan.Ran(-1600, 1600) * 0.01f);
                } while (PlayManager.Instance.IsExistPos(Location.pvp_normal, _charac.myPos + intervalPos));
            }
            else
            {
                do
                {
                    intervalPos = new Vector3(myRan.Ran(-1600, 1600) * 0.01f, myRan.Ran(-1600, 1600) * 0.01f);
                } while (PlayManager.Instance.IsExistPos(Location.normal, _charac.myPos + intervalPos));
            }
            _run.localPos[1] = _charac.myPos + intervalPos;
            _run.localPos[2] = _charac.myPos + intervalPos;
            _run.ResetPointer();
            // Waits 2 to 7 seconds before picking the next point.
            yield return new WaitForSeconds(myRan.Ran(200, 700) * 0.01f);
        }
    }
    /// <summary>
    /// Sets the hit flag, which ends the wander loop at its next check, and picks a point within 16
    /// units in steps of 0.1. ResetPointer is passed through CallToMainThread to p_PlayManager. The
    /// damage amount is not changed.
    /// </summary>
    public void Runaway(Hp hp, ref float amount, bool isShootObj)
    {
        _isHited = true;
        Vector2 intervalPos = Vector2.zero;
        _run.localPos[0] = _charac.myPos;
        if (_charac.IsContain(Character.CharacType.Pvp))
        {
            do
            {
                intervalPos = new Vector2(myRan.Ran(-160, 160) * 0.1f, myRan.Ran(-160, 160) * 0.1f);
            } while (PlayManager.Instance.IsExistPos(Location.pvp_normal, _charac.myPos + intervalPos));
        }
        else
        {
            do
            {
                intervalPos = new Vector2(myRan.Ran(-160, 160) * 0.1f, myRan.Ran(-160, 160) * 0.1f);
            } while (PlayManager.Instance.IsExistPos(Location.normal, _charac.myPos + intervalPos));
        }
        _run.localPos[1] = _charac.myPos + intervalPos;
        _run.localPos[2] = _charac.myPos + intervalPos;
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(this._run.ResetPointer);
        hp.animation.Attack(0);
    }
}

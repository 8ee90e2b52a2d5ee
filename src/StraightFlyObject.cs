/*
 * Pooled projectile that moves by a fixed step each fixed update and returns itself to the pool
 * after covering its set distance. When enabled, it copies the owner's non-null enemies. Every
 * second update, it checks that copy against an ellipse around its position and damages each enemy
 * inside. Each damaged enemy is removed from the copy, so it is hit at most once per flight.
 * OnEnable relies on the owner that Set stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class StraightFlyObject : ObjBase
{
    private List<Character> _monList;
    private Vector3 _moveUnit;
    private string s_MyName;
    private float _moveDisUnit;
    private float _fly;
    private float _curFly;
    private float _radiusPow;
    private float _atkPower;
    private int _attribute;
    private float _criVal;
    private DamageType _damageType;

    private Character _deskCharac;
    private int _count;
    void Awake()
    {
        AddPreLoadComp("StraightFlyObject", this);
        base.Awake();
        _monList = new List<Character>(60);
    }

    void OnEnable()
    {
        base.OnEnable();
        _monList.Clear();
        // Without an owner, no copy is taken and the object is not added to fixed updates, so it
        // neither moves nor hits.
        if (_deskCharac == null)
            return;

        try
        {
            List<Character> monList = _deskCharac.enemyDtr.monList;
            for (int i = 0; i < monList.Count; i++)
            {
                if (monList[i] == null)
                    continue;

                _monList.Add(monList[i]);
            }
        }
        catch (Exception er)
        {
            Debug.Log("StraightFlyObject Error = " + er);
        }

        // Reset so that a reused pooled object flies its full distance again.
        _curFly = 0f;
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }
    public override void MyFixedUpdate()
    {
        tf.position += _moveUnit;
        _curFly += _moveDisUnit;

        // Distance is tracked as step length times updates. With step 0.5 and fly 20, the object
        // returns to the pool on the 40th update.
        if (_curFly >= _fly)
        {
            BaseObjPoolManager.HidePush(s_MyName, this);
            return;
        }

        _count++;
        // Hit checks run only on every second update.
        if (_count >= 2)
        {
            _count = 0;
            Vector2 myPos = tf.position;
            int prevListCount = _monList.Count;
            for (int i = 0; i < _monList.Count; i++)
            {
                // After a RemoveAt the list is one shorter, so i steps back to revisit the slot
                // that now holds the next enemy, which would otherwise be skipped.
                while (prevListCount > _monList.Count)
                {
                    prevListCount--;
                    i--;
                    if (i < 0)
                        break;
                }
                prevListCount = _monList.Count;

                Character targetCharac = _monList[i];
                // The check aims at half the enemy's height, and the doubled vertical offset gives
                // the hit area half the reach up and down that it has sideways.
                Vector2 monPos = targetCharac.myPos + Vector2.up * targetCharac.height * 0.5f;
                Vector2 diff = monPos - myPos;
                diff.y *= 2f;

                if (diff.x * diff.x + diff.y * diff.y < _radiusPow)
                {
                    if (_damageType == DamageType.magical)
                        targetCharac.hp.GetMagicalDamage(_deskCharac, _atkPower, _attribute, false, true);
                    else
                        targetCharac.hp.GetDamage(_deskCharac, _atkPower, _attribute, _criVal, false, true);

                    _monList.RemoveAt(i);
                }
            }
        }
    }
    public void Set(Character desktopCharac, string myName, Vector2 moveUnit, float fly, float radius, float atkPower, int attribute, float criVal, DamageType damageType, int timerFrame)
    {
        _deskCharac = desktopCharac;
        s_MyName = myName;
        _moveUnit = moveUnit;
        // The step length, i.e. the magnitude of moveUnit, which is added to _curFly each update.
        _moveDisUnit = Mathf.Sqrt(moveUnit.x * moveUnit.x + moveUnit.y * moveUnit.y);
        _fly = fly;
        _radiusPow = radius * radius;

        _attribute = attribute;
        _criVal = criVal;
        _damageType = damageType;

        _atkPower = atkPower;
    }
}

/*
 * Turns this transform's z rotation toward the current enemy of the grandparent's Character and
 * flips that character to face the same side. OnEnable resets the rotation and starts _LookTarget.
 * That coroutine waits until the hierarchy exists, then caches the Character and its enemy
 * detector. Until both are cached, MyFixedUpdate returns at once. After that, each fixed tick
 * keeps a live target, asking the detector again whenever the target is missing or inactive.
 */
using UnityEngine;

using System.Collections;

public sealed class LookAtMyTarget : FixedUpdateBase
{
    private EnemyDetector _enemyDetector = null;
    private Character _charac = null;

    private Transform _tf = null;

    private void Awake()
    {
        _tf = transform;
    }

    private void OnEnable()
    {
        // Starts at 180 degrees about z until the first fixed update aims it.
        _tf.localEulerAngles = Vector3.forward * 180;
        StartCoroutine(_LookTarget());

        AddOnlyPlaySceneFixedUpdate();
	}


    private void OnDisable()
    {
        // Clearing the detector makes MyFixedUpdate return early until the coroutine caches it
        // again on the next enable.
        if (_enemyDetector != null)
        {
            _enemyDetector = null;
        }
        
        DelOnlyPlaySceneFixedUpdate();
    }

    IEnumerator _LookTarget()
    {
        // 기다린다.
        while (_tf.parent == null || _tf.parent.parent == null)
        {
            yield return null;
        }

        // Polls once per frame and assigns _charac inside the condition, so the loop exits with it
        // already set.
        while ((_charac = _tf.parent.parent.GetComponent<Character>()) == null)
        {
            yield return null;
        }

        _enemyDetector = _charac.enemyDtr;

        yield break;
    }

    public override void MyFixedUpdate()
    {

        if (_charac == null || _enemyDetector == null || _charac.attack == null)
        {
            return;
        }
        
        if (_enemyDetector.Target == null || !_enemyDetector.Target.isActive)
        {
            _enemyDetector.Target = _enemyDetector.FindMonsterInRange(_charac.myPos, _charac.attack.AttackRange);
            if (_enemyDetector.Target == null)
            {
                return;
            }
        }

        try
        {
            Character targetCharac = _enemyDetector.Target;

            Vector2 dis;
            if (targetCharac != null)
            {
                // Aims at the target's mid-height point rather than its feet.
                dis = targetCharac.myPos + Vector2.up * targetCharac.height * 0.5f - (Vector2)_tf.position;
            }
            else
            {
                dis = _charac.IsLookLeft ? -Vector2.right :Vector2.right;
            }

            float radAngle = Mathf.Atan2(dis.y, dis.x);
            float degAngle = radAngle * Mathf.Rad2Deg;
            
            _tf.eulerAngles = Vector3.forward * degAngle;

            float eulerAngle = degAngle;
            // Atan2 gives degrees in -180..180. For example, dis (1,1) gives 45, so Turn(false);
            // dis (-1,0) gives 180, so Turn(true).
            if ((eulerAngle < 90) && (eulerAngle >= -90))
            {
                _charac.Turn(false);
            }
            else
            {
                _charac.Turn(true);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Error = " + ex);
        }
    }
}

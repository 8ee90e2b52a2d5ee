/*
 * Deals repeated magical damage to enemies inside a rotated rectangle. On every fifteenth
 * fixed-update tick it rotates each enemy's offset from this transform into the box's own axes,
 * keeps the enemies that fall inside, and then damages them on behalf of the character given to
 * Set. The box bounds come from center and size once in Awake. The angle is read from the
 * transform on enable, and again on each pass when dynamic. Ticks run only while the object is
 * enabled, through the play-scene fixed-update registration.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class DotDealObject : FixedUpdateBase
{
    float _atkPower;

    int _attribute;

    bool _isDynamic = false;
    bool _isIgnoreDef = false;
    public bool isCompareCenterY = true;

    /// <summary>
    /// size is a half-extent, so the box spans center ± size on each axis; for example, center
    /// (0,0) with size (2,1) accepts local x in (-2,2) and y in (-1,1).
    /// </summary>
    public Vector2 center;
    public Vector2 size;

    Transform _tf;

    Character _deskCharac;
    List<Character> _targetList;

    float _minX;
    float _maxX;
    float _minY;
    float _maxY;
    float _angleDeg;

    int _count = 0;

    void Awake()
    {
        _tf = GetComponent<Transform>();
        _targetList = new List<Character>();

        // The bounds are cached here, so changing center or size after Awake does not move the
        // box.
        _minX = center.x - size.x;
        _maxX = center.x + size.x;
        _minY = center.y - size.y;
        _maxY = center.y + size.y;
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }
    void OnEnable()
    {
        // Negating the z rotation lets the later rotation undo the object's own turn, which maps
        // world offsets into the box's local axes.
        _angleDeg = -_tf.eulerAngles.z;
        AddOnlyPlaySceneFixedUpdate();
    }

    public override void MyFixedUpdate()
    {
        _count++;
        // The counter resets, so scanning and damage happen once per 15 ticks rather than on every
        // tick.
        if(_count >= 15)
        {
            _count = 0;
            if (_isDynamic)
            {
                _angleDeg = -_tf.eulerAngles.z;
            }

            // Until Set supplies a dealing character, each pass stops here.
            if (_deskCharac == null)
            {
                return;
            }

            Vector2 vecTf = _tf.position;

            List<Character> monList = _deskCharac.enemyDtr.monList;

            _targetList.Clear();

            try
            {
                for (int i = 0; i < monList.Count; i++)
                {
                    if (monList[i] == null)
                    {
                        continue;
                    }
                    Character targetCharac = monList[i];

                    Vector3 monVec3 = targetCharac.myPos;
                    Vector2 monVec = monVec3;

                    if (isCompareCenterY)
                    {
                        // This lifts the test point by half the target's height, so the check is
                        // made from the target's middle.
                        monVec += Vector2.up * targetCharac.height * 0.5f;
                    }

                    Vector2 bonusVec = monVec - vecTf;

                    float tempX = (MyMathManager.Cos(_angleDeg) * bonusVec.x) - (MyMathManager.Sin(_angleDeg) * bonusVec.y);
                    float tempY = (MyMathManager.Sin(_angleDeg) * bonusVec.x) + (MyMathManager.Cos(_angleDeg) * bonusVec.y);

                    // The comparisons are strict, so a target lying exactly on an edge is not hit.
                    if (tempX > _minX && tempX < _maxX && tempY > _minY && tempY < _maxY)
                    {
                        _targetList.Add(targetCharac);
                    }
                }

            }
            catch(System.Exception e)
            {
                Debug.Log("DotDealObj Error = " + e);
            }

            // Damage is applied after the scan, so if an exception is logged mid-scan, the targets
            // collected before it are still damaged.
            for (int i = 0; i < _targetList.Count; i++)
            {
                _targetList[i].hp.GetMagicalDamage(_deskCharac, _atkPower, _attribute, _isIgnoreDef, false);
            }
        }
    }

    /// <summary>
    /// No damage happens until this is called. isDynamic makes every pass re-read the angle, which
    /// suits objects that rotate.
    /// </summary>
    public void Set(Character deskCharac, float atkPower, int attribute, bool isDynamic = false, bool isIgnoreDef = false)
    {
        _deskCharac = deskCharac;
        _atkPower = atkPower;
        _attribute = attribute;
        _isDynamic = isDynamic;
        _isIgnoreDef = isIgnoreDef;
    }
}

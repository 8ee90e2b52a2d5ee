/*
 * Animates a range indicator's uniform scale by 1 per play-scene fixed update until it reaches
 * half the range minus 0.4. Assigning Range restarts the growth from zero, while UpdateRange
 * continues from the current scale. OnEnable and OnDisable add and remove the per-tick update.
 */
using UnityEngine;

public class ShowRange : FixedUpdateBase
{
    [HideInInspector]
    public float _showingRange;
    [HideInInspector]
    public float _range;
    [HideInInspector]
    public bool _isShowing;

    public Transform tf;

    private void Awake()
    {
        tf = this.GetComponent<Transform>();
    }

    private void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    private void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    /// <summary>
    /// Only the x scale is read, since this class writes all three axes equally. Range 20 gives a
    /// target of 9.6: the scale climbs from 0 to 9 one unit per tick, then 10 would pass 9.6, so it
    /// snaps to 9.6 and stops. With a range of 0 neither branch runs and the scale stays at zero.
    /// </summary>
    public override void MyFixedUpdate()
    {
        if (_isShowing)
        {
            float cur = tf.localScale.x;

            if (cur < _range)
            {
                if (cur + 1f > _range * 0.5f - 0.4f)
                {
                    _isShowing = false;
                    tf.localScale = Vector3.one * (_range * 0.5f - 0.4f);
                }
                else
                {
                    tf.localScale += Vector3.one * 1f;
                }
            }
            else if (cur > _range)
            {
                if (cur - 1f < _range * 0.5f - 0.4f)
                {
                    _isShowing = false;
                    tf.localScale = Vector3.one * (_range * 0.5f - 0.4f);
                }
                else
                {
                    tf.localScale -= Vector3.one * 1f;
                }
            }
        }
    }

    public float Range
    {
        get
        {
            return _range;
        }
        set
        {
            _range = value;

            // Zeroing the scale makes the indicator grow again from nothing each time Range is
            // assigned.
            tf.localScale = Vector3.zero;
            _isShowing = true;
        }
    }

    public void UpdateRange(float range)
    {
        _range = range;
        _isShowing = true;
    }
}

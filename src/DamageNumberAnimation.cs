/*
 * Shows a number that rises and shrinks for timerFrame physics ticks, then parks at (0, 1000, 0)
 * and deactivates itself.
 */
using UnityEngine;

public class DamageNumberAnimation : MonoBehaviour
{
    public int timerFrame = 60;

    public NumberSprite numberSprite;
    private Transform _tf;
    private float _scaleDownAmount;
    private int _num;
    private int count;



    void Awake()
    {
        _tf = GetComponent<Transform>();
    }


    void OnEnable()
    {
        numberSprite.UpdateNumber(false, _num);

        _tf.localScale = Vector3.one;

        count = 0;
        _scaleDownAmount = 0f;
    }


    void FixedUpdate()
    {
        _tf.position += Vector3.up * 0.05f;

        // The shrink speeds up: tick n removes 0.0005*(n-1) per axis, so after 60 ticks the scale
        // is 1 - 0.0005*1770 ≈ 0.115.
        _tf.localScale -= Vector3.one * _scaleDownAmount;
        _scaleDownAmount += 0.0005f;

        count++;

        if (count >= timerFrame)
        {
            _tf.position = Vector3.up * 1000;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// OnEnable draws _num, so the value must be set before the object is enabled to show.
    /// </summary>
    public int Number
    {
        set
        {
            _num = value;
        }
    }
}

/*
 * Animates one firework spark. On enable it randomizes its spin, direction and fall rate. A
 * coroutine then eases its offset outward along that direction over 100 frames, while Update adds
 * a growing downward drop every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireworkObj : MonoBehaviour
{
    public Vector3 startPos;

    public float radiusMin;
    public float radiusMax;

    public float gravityMin;
    public float gravityMax;

    public float yRatio = 1f;

    private Transform _tf;
    private float _angle;
    private float _gravity;

    private float y;
    private float gravityY;
    private float x;



    void Awake()
    {
        _tf = GetComponent<Transform>();

        // Called before the coroutine's MyMathManager.Cos and Sin calls.
        MyMathManager.SetTrigonometric();
    }


    void OnEnable()
    {
        _tf.localEulerAngles = Vector3.forward * Random.Range(0f, 360f);

        _angle = Random.Range(0f, 360f);
        _tf.localPosition = startPos;

        x = 0;
        y = 0;

        gravityY = 0f;

        _gravity = Random.Range(gravityMin, gravityMax);

        StartCoroutine(_FF(Random.Range(radiusMin, radiusMax)));
    }


    void Update()
    {
        // gravityY grows by _gravity every frame, so the drop grows linearly with frame count,
        // separately from the burst.
        gravityY += _gravity;

        _tf.localPosition = new Vector3(x, y - gravityY, 0);
    }



    IEnumerator _FF(float radius)
    {
        // Frame a sets progress a/100. easeOutQuint reaches about 97% of the radius by the halfway
        // point, because (-0.5)^5 + 1 = 0.96875. y is then scaled by yRatio.
        for (int a = 1; a <= 100; a++)
        {
            yield return null;

            x = easeOutQuint(0f, MyMathManager.Cos(_angle) * radius, a * 0.01f);
            y = easeOutQuint(0f, MyMathManager.Sin(_angle) * radius, a * 0.01f) * yRatio;
        }
    }

    float easeOutQuint(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * (value * value * value * value * value + 1) + start;
    }
}

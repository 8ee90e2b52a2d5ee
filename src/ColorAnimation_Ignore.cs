/*
 * Animates a UISprite's color through keyframes, counting Update calls rather than physics ticks.
 * OnEnable resets the run, sets up the first segment and starts InitColor. InitColor waits until
 * the sprite has a material, then applies color[0] and records it as the start color. Update does
 * nothing until a material exists. After that it eases the sprite's color from the segment start
 * toward color[pointer] and snaps to the key when the count reaches the segment length. At the
 * last key it loops or ends, with optional pooling or deactivation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ColorAnimation_Ignore : MonoBehaviour
{
    private const string s_Brightness = "_Intensity";


    public bool isParentDestroy;
    public bool isPushToObjectPool;
    public bool isDestroy;
    public bool isLoop;

    public int[] frame;
    public float[] brightness;
    public Color[] color;
    public PosEaseType[] easeType;

    private bool isFinished;
    private int pointer;
    private int fixedCount;
    [HideInInspector]
    public int nextFrame;
    private Material _mt;
    private Transform _tf;
    private UISprite _sprite;

    private float startBrightness;
    private Color startColor;
    private float oneDivideNextFrame;





    void Awake()
    {
        _tf = gameObject.GetComponent<Transform>();
    }


    void OnEnable()
    {
        isFinished = false;
        pointer = 0;
        fixedCount = 0;

        _sprite = GetComponent<UISprite>();

        if (_sprite != null)
        {
            // The material may not exist on the first frame, so color setup waits in a coroutine;
            // it is started only when a UISprite is present.
            StartCoroutine(InitColor());
        }

        pointer++;
        nextFrame = frame[pointer] - frame[pointer - 1];
        oneDivideNextFrame = 1f / nextFrame;

        startBrightness = brightness[pointer - 1];
    }


    /// <summary>
    /// Polls once per frame until the sprite's material is non-null, then applies key 0 to the
    /// material and records it as the first segment's start color.
    /// </summary>
    IEnumerator InitColor()
    {
        _mt = _sprite.material;
        while (_mt == null)
        {
            _mt = _sprite.material;
            yield return null;
        }

        _mt.color = color[0];
        startColor = _mt.color;
    }


    void Update()
    {
        if (isFinished)
            return;

        // Returning here holds fixedCount where it is, so the timeline starts only once a material
        // exists.
        _mt = _sprite.material;
        if (_mt == null)
            return;


        // Segment complete: only the color is written at the key, then pointer advances. With
        // frame {0,10}, count 0 to 9 eases and count 10 snaps.
        if (fixedCount >= nextFrame)
        {
            fixedCount = 0;
            _mt.color = color[pointer];
            pointer++;

            if (pointer >= frame.Length)
            {
                if (isLoop)
                {
                    // Loop restart: nextFrame 0 makes the next call snap to key 0 and rebuild the
                    // first segment.
                    pointer = 0;
                    fixedCount = 0;
                    nextFrame = 0;
                }
                else
                {
                    // Later calls return early. Removal pools or deactivates this object or its
                    // parent, depending on the flags.
                    isFinished = true;

                    if (isDestroy)
                    {
                        if (isPushToObjectPool)
                        {
                            if (isParentDestroy)
                            {
                                ObjectPoolManager.Push(_tf.parent.gameObject.name, _tf.parent.gameObject);
                            }
                            else
                            {
                                ObjectPoolManager.Push(gameObject.name, gameObject);
                            }
                        }
                        else
                        {
                            if (isParentDestroy)
                            {
                                _tf.parent.gameObject.SetActive(false);
                            }
                            else
                            {
                                gameObject.SetActive(false);
                            }
                        }
                    }
                }

                // After the last key, whether looping or ending, the sprite takes the material's
                // color.
                _sprite.color = _mt.color;
            }
            else
            {
                // The next segment starts from the snapped color. A zero gap gives nextFrame 0, so
                // that segment snaps on the next call before its reciprocal is used.
                nextFrame = frame[pointer] - frame[pointer - 1];
                oneDivideNextFrame = 1f / nextFrame;
                startBrightness = brightness[pointer - 1];
                startColor = _mt.color;
            }

            _mt = _sprite.material;
        }
        else
        {
            // The eased color goes to the sprite, and the helper writes brightness to the
            // material.
            if (easeType[pointer] == PosEaseType.Linear)
            {
                _sprite.color = linear(oneDivideNextFrame * fixedCount);
            }
            else if (easeType[pointer] == PosEaseType.EaseInCubic)
            {
                _sprite.color = easeInQuad(oneDivideNextFrame * fixedCount);
            }
            else if (easeType[pointer] == PosEaseType.EaseOutCubic)
            {
                _sprite.color = easeOutQuad(oneDivideNextFrame * fixedCount);
            }
        }

        fixedCount++;

        // Keeps the sprite enabled on every frame the animation runs.
        _sprite.enabled = true;
    }

    /// <summary>
    /// Each helper writes start + (key - start) * curve to _Intensity and returns the color on the
    /// same curve. The curves are linear here, value³ next, and 1-(1-value)² last.
    /// </summary>
    private Color linear(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * value);

        return startColor + (color[pointer] - startColor) * value;
    }

    private Color easeInQuad(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * value * value * value);

        return startColor + (color[pointer] - startColor) * value * value * value;
    }

    private Color easeOutQuad(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * (-value * (value - 2)));

        return startColor + (color[pointer] - startColor) * (-value * (value - 2));
    }
}

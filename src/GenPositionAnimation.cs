/*
 * Animates localScale through keyframes one physics tick at a time, with separate ease curves for
 * x and y. During easing, z copies y. OnEnable starts at localScale[0] and sets up the first
 * segment, unless GameManager reports in-game loading; then it only records the current scale.
 * FixedUpdate eases from startLocalScale toward localScale[pointer] and snaps to the key when the
 * tick count reaches the segment length. At the last key it either loops or finishes and disables
 * the component.
 */
using UnityEngine;

public class GenPositionAnimation : MonoBehaviour
{
    public bool isBoss;

    public bool isPushToObjectPool;
    public bool isDestroy;
    public bool isLoop;

    public int[] frame;
    public Vector3[] localScale;
    public PosEaseType[] xEaseType;
    public PosEaseType[] yEaseType;

    /// <summary>
    /// Once set, the next tick disables the component. OnEnable clears it, except during in-game
    /// loading.
    /// </summary>
    [HideInInspector]
    public bool isFinished;
    [HideInInspector]
    public int pointer;
    [HideInInspector]
    public int fixedCount;
    [HideInInspector]
    public int nextFrame;
    private Transform _tf;

    [HideInInspector]
    public Vector3 lpUnit;
    [HideInInspector]
    public Vector3 startLocalScale;
    [HideInInspector]
    public float oneDivideNextFrame;




    void Awake ()
    {
        _tf = gameObject.GetComponent<Transform>();
    }


    void OnEnable ()
    {
        // During in-game loading the keys are skipped: only the current scale becomes the segment
        // start, and pointer, fixedCount and isFinished carry over.
        if (GameManager.Instance.isLoadingIngame)
        {
            startLocalScale = _tf.localScale;
            return;
        }

        isFinished = false;
        pointer = 0;
        nextFrame = 0;

        // Snap to key 0; frame needs at least two entries for the segment setup below.
        _tf.localScale = localScale[pointer];

        fixedCount = 0;

        pointer++;
        nextFrame = frame[pointer] - frame[pointer - 1];
        oneDivideNextFrame = 1f / nextFrame;

        startLocalScale = _tf.localScale;
    }


    void FixedUpdate ()
    {
        // Because the component is disabled here, re-enabling it runs OnEnable and restarts the
        // animation.
        if (isFinished)
        {
            enabled = false;
            return;
        }

        Vector3 lc = new Vector3();


        // The snap writes localScale[pointer] in full, including its own z, while easing sets z
        // from y.
        if (fixedCount >= nextFrame)
        {
            fixedCount = 0;
            _tf.localScale = localScale[pointer];
            pointer++;

            if (pointer >= frame.Length)
            {
                if(isLoop)
                {
                    // Loop restart: nextFrame 0 makes the next tick snap to localScale[0] and
                    // rebuild the first segment.
                    pointer = 0;
                    fixedCount = 0;
                    nextFrame = 0;
                }
                else
                {
                    isFinished = true;
                }
            }
            else
            {
                // Equal consecutive frame values give nextFrame 0, so that segment snaps on its
                // next tick without easing.
                nextFrame = frame[pointer] - frame[pointer - 1];
                oneDivideNextFrame = 1f / nextFrame;
                startLocalScale = _tf.localScale;
            }
        }
        else
        {
            // Ease types not listed fall back to linear.
            switch (xEaseType[pointer])
            {
                case PosEaseType.Linear:
                    lc.x = linear(true, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseInCubic:
                    lc.x = easeInQuad(true, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseOutCubic:
                    lc.x = easeOutQuad(true, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseInBack:
                    lc.x = easeInBack(true, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseOutBack:
                    lc.x = easeOutBack(true, (oneDivideNextFrame * fixedCount));
                    break;

                default:
                    lc.x = linear(true, (oneDivideNextFrame * fixedCount));
                    break;
            }

            switch (yEaseType[pointer])
            {
                case PosEaseType.Linear:
                    lc.y = linear(false, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseInCubic:
                    lc.y = easeInQuad(false, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseOutCubic:
                    lc.y = easeOutQuad(false, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseInBack:
                    lc.y = easeInBack(false, (oneDivideNextFrame * fixedCount));
                    break;

                case PosEaseType.EaseOutBack:
                    lc.y = easeOutBack(false, (oneDivideNextFrame * fixedCount));
                    break;

                default:
                    lc.y = linear(false, (oneDivideNextFrame * fixedCount));
                    break;
            }

            // z takes the y value, so a key's own z is reached only at the snap.
            lc.z = lc.y;

            _tf.localScale = lc;
        }

        fixedCount++;
    }


    /// <summary>
    /// Each helper returns start + (key - start) * curve(value), for x when isX is true and for y
    /// otherwise, with value = fixedCount / nextFrame in [0, 1). Here the curve is linear.
    /// </summary>
    private float linear(bool isX, float value)
    {
        if (isX)
        {
            return startLocalScale.x + (localScale[pointer] - startLocalScale).x * value;
        }

        return startLocalScale.y + (localScale[pointer] - startLocalScale).y * value;
    }


    /// <summary>
    /// Curve is value³.
    /// </summary>
    private float easeInQuad(bool isX, float value)
    {
        if (isX)
        {
            return startLocalScale.x + (localScale[pointer] - startLocalScale).x * value * value * value;
        }

        return startLocalScale.y + (localScale[pointer] - startLocalScale).y * value * value * value;
    }


    /// <summary>
    /// Curve is 1-(1-value)².
    /// </summary>
    private float easeOutQuad(bool isX, float value)
    {
        if (isX)
        {
            return startLocalScale.x + (localScale[pointer] - startLocalScale).x * (-value * (value - 2));
        }

        return startLocalScale.y + (localScale[pointer] - startLocalScale).y * (-value * (value - 2));
    }


    /// <summary>
    /// Back ease-in: v²((s+1)v - s) dips to about -0.1 near v = 0.42 before rising to 1, so the
    /// scale first moves away from the key.
    /// </summary>
    private float easeInBack(bool isX, float value)
    {
        value /= 1;
        float s = 1.70158f;
        if (isX)
        {
            return startLocalScale.x + (localScale[pointer] - startLocalScale).x * value * value * ((s + 1) * value - s);
        }

        return startLocalScale.y + (localScale[pointer] - startLocalScale).y * value * value * ((s + 1) * value - s);
    }


    /// <summary>
    /// Back ease-out with s = 3.70158, where u = value - 1 after the decrement. The curve u²((s+1)u
    /// + s) + 1 peaks at about 1.34 near value 0.48, 34% past the key, then settles back.
    /// </summary>
    private float easeOutBack(bool isX, float value)
    {
        value--;
        float s = 3.70158f;

        if (isX)
        {
            return startLocalScale.x + (localScale[pointer] - startLocalScale).x * ((value) * value * ((s + 1) * value + s) + 1);
        }

        return startLocalScale.y + (localScale[pointer] - startLocalScale).y * ((value) * value * ((s + 1) * value + s) + 1);
    }
}

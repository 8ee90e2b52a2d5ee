/*
 * Plays a keyframed color and brightness animation on either a UI widget or a renderer material,
 * one step per physics tick. OnEnable picks the target: the widget's material when a UIWidget is
 * present, otherwise the Renderer's material. It then applies key 0 and sets up the first segment.
 * FixedUpdate eases from the segment's start values toward key[pointer] with the ease type stored
 * at that index, and snaps to the key when the tick count reaches the segment length. The
 * brightness, color and easeType arrays are read by the same indices as frame. At the last key the
 * run loops, or it stops and can pool or deactivate this object or its parent.
 */
using UnityEngine;


public class ColorAnimation : MonoBehaviour
{
    /// <summary>
    /// Curve for one segment. EaseInCubic applies progress cubed. EaseOutCubic applies 1-(1-t)².
    /// Both are computed in the helpers at the end.
    /// </summary>
    public enum PosEaseType
    {
        Linear,
        EaseInCubic,
        EaseOutCubic
    }

    /// <summary>
    /// Shader float property that receives the eased brightness on the target material.
    /// </summary>
    private const string s_Brightness = "_Intensity";


    /// <summary>
    /// These three flags are read only when a non-looping run ends. isDestroy enables removal,
    /// isPushToObjectPool picks pooling over deactivation, and isParentDestroy targets the parent
    /// instead of this object.
    /// </summary>
    public bool isParentDestroy;
    public bool isPushToObjectPool;
    public bool isDestroy;
    public bool isLoop;

    /// <summary>
    /// Key times in physics ticks; each segment lasts frame[i] - frame[i-1] ticks, so {0, 10, 30}
    /// gives segments of 10 and 20 ticks.
    /// </summary>
    public int[] frame;
    public float[] brightness;
    public Color[] color;
    public PosEaseType[] easeType;

    private bool isFinished;
    /// <summary>
    /// Index of the key the current segment is heading toward; it is 1 right after OnEnable.
    /// </summary>
    private int pointer;
    private int fixedCount;
    [HideInInspector]
    public int nextFrame;
    private Material _mt;
    private Transform _tf;
    private UIWidget _sprite;
    /// <summary>
    /// True when no UIWidget was found, so eased colors go to the Renderer's material instead of a
    /// widget.
    /// </summary>
    private bool _isInGame;

    /// <summary>
    /// Values at the start of the current segment, plus the reciprocal of its length, so progress
    /// is oneDivideNextFrame * fixedCount in [0, 1).
    /// </summary>
    private float startBrightness;
    private Color startColor;
    private float oneDivideNextFrame;





    void Awake()
    {
        _tf = gameObject.GetComponent<Transform>();
    }


    void OnEnable()
    {
        // Reset the run so that re-enabling the object replays from the first key.
        isFinished = false;
        pointer = 0;
        fixedCount = 0;

        _sprite = GetComponent<UIWidget>();

        if (_sprite != null)
        {
            _isInGame = false;

            _mt = _sprite.material;
            // Apply key 0 and use it as the first segment's start. Any exception here, such as
            // from an empty color array, is caught and ignored, and _mt and startColor keep their
            // old values.
            try
            {
                _mt.color = color[pointer];
                startColor = _mt.color;
            }
            catch
            {
            }
        }
        else
        {
            _isInGame = true;

            try
            {
                // A missing Renderer throws inside this try and is swallowed the same way.
                _mt = gameObject.GetComponent<Renderer>().material;
                _mt.color = color[pointer];
                startColor = _mt.color;
            }
            catch
            {
            }
        }

        // Runs outside the try blocks, so frame needs at least two entries and brightness at least
        // one, or OnEnable throws.
        pointer++;
        nextFrame = frame[pointer] - frame[pointer - 1];
        oneDivideNextFrame = 1f / nextFrame;

        startBrightness = brightness[pointer - 1];
    }


    void FixedUpdate()
    {
        if (isFinished)
            return;

        // The material is re-read every tick so that writes go to whatever material the component
        // holds now.
        if (_isInGame)
        {
            _mt = gameObject.GetComponent<Renderer>().material;
        }
        else
        {
            _mt = _sprite.material;
        }


        // Segment complete: snap exactly to key[pointer], then advance. With frame {0,10,30},
        // fixedCount 0 to 9 eases toward key 1, and the tick where it reaches 10 snaps to color[1]
        // and brightness[1].
        if (fixedCount >= nextFrame)
        {
            fixedCount = 0;
            _mt.color = color[pointer];
            _mt.SetFloat(s_Brightness, brightness[pointer]);
            pointer++;

            if (pointer >= frame.Length)
            {
                if (isLoop)
                {
                    // Loop restart: nextFrame 0 makes the next tick snap to key 0 and rebuild the
                    // first segment from frame[1] - frame[0].
                    pointer = 0;
                    fixedCount = 0;
                    nextFrame = 0;
                }
                else
                {
                    // Later ticks return early. Removal hands the object or its parent to
                    // ObjectPoolManager.Push under its name, or deactivates it.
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

                // For a widget, copy the material's final color onto the widget after the last
                // key, whether looping or ending.
                if (!_isInGame)
                {
                    _sprite.color = _mt.color;
                }
            }
            else
            {
                // The next segment starts from the key just snapped to. Equal consecutive frame
                // values make nextFrame 0, so that segment snaps on its next tick and the infinite
                // reciprocal never reaches the easing.
                nextFrame = frame[pointer] - frame[pointer - 1];
                oneDivideNextFrame = 1f / nextFrame;
                startBrightness = brightness[pointer - 1];
                startColor = _mt.color;
            }

            if (_isInGame)
            {
                _mt = gameObject.GetComponent<Renderer>().material;
            }
            else
            {
                _mt = _sprite.material;
            }
        }
        else if (_isInGame)
        {
            // In-game, the eased color goes to the material; the helper also writes brightness to
            // the material.
            if (easeType[pointer] == PosEaseType.Linear)
            {
                _mt.color = linear(oneDivideNextFrame * fixedCount);
            }
            else if (easeType[pointer] == PosEaseType.EaseInCubic)
            {
                _mt.color = easeInQuad(oneDivideNextFrame * fixedCount);
            }
            else if (easeType[pointer] == PosEaseType.EaseOutCubic)
            {
                _mt.color = easeOutQuad(oneDivideNextFrame * fixedCount);
            }
        }
        else
        {
            // For a widget, the eased color goes to the widget while brightness still goes to its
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

        // Keeps the widget enabled on every tick the animation runs.
        if (!_isInGame)
            _sprite.enabled = true;
    }

    /// <summary>
    /// Progress value is fixedCount / nextFrame. Each helper writes start + (key - start) * curve
    /// to _Intensity and returns the color on the same curve; here the curve is linear.
    /// </summary>
    private Color linear(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * value);

        return startColor + (color[pointer] - startColor) * value;
    }

    /// <summary>
    /// Curve is value³, so at value 0.5 only 12.5% of the change is applied.
    /// </summary>
    private Color easeInQuad(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * value * value * value);

        return startColor + (color[pointer] - startColor) * value * value * value;
    }

    /// <summary>
    /// Curve is -value*(value-2) = 1-(1-value)², so at value 0.5 it is 75% of the way.
    /// </summary>
    private Color easeOutQuad(float value)
    {
        _mt.SetFloat(s_Brightness, startBrightness + (brightness[pointer] - startBrightness) * (-value * (value - 2)));

        return startColor + (color[pointer] - startColor) * (-value * (value - 2));
    }
}

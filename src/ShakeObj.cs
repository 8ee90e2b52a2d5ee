/*
 * Tilts the object briefly around Z during a window of physics steps, counted from each enable,
 * between waitFixedTimerFrame and endFixedTimeFrame. Each tilt fires after a countdown that starts
 * at startShakePoint and is scaled by shakeReducePercent after every shake.
 */
using UnityEngine;
using System.Collections;

public class ShakeObj : MonoBehaviour
{
  public int waitFixedTimerFrame;
  public int endFixedTimeFrame;
  public int startShakePoint;

  public float shakeAngle = 1f;
  public float shakeReducePercent = 0.9f;

  Transform _tf;
  int _waitCount;

  int _shakeCount;
  int _shakePoint;

  void Awake()
  {
    _tf = GetComponent<Transform>();
  }

  void OnEnable()
  {
    _tf.localEulerAngles = Vector3.zero;
    _waitCount = 0;

    _shakeCount = 0;
    _shakePoint = startShakePoint;
  }

  void FixedUpdate()
  {
    _waitCount++;
    // Outside the window, the rotation is held at zero and the shake countdown does not advance.
    if (_waitCount < waitFixedTimerFrame || _waitCount >= endFixedTimeFrame) {
      _tf.localEulerAngles = Vector3.zero;
      return;
    }

    _shakeCount++;
    if (_shakeCount >= _shakePoint) {
      _shakeCount = 0;
      // With a start of 10 and 0.9, the intervals go 10, 9, 8, 7, 6, 5, 4 and then stay at 4,
      // because 3.6 rounds back up.
      _shakePoint = Mathf.RoundToInt(_shakePoint * shakeReducePercent);

      StartCoroutine(_Shake());
    }
  }

  /// <summary>
  /// Tilts +angle for two frames, then -angle for two, then level.
  /// </summary>
  IEnumerator _Shake()
  {
    yield return null;

    _tf.localEulerAngles = Vector3.forward * shakeAngle;

    yield return null;
    yield return null;

    _tf.localEulerAngles = Vector3.back * shakeAngle;

    yield return null;
    yield return null;

    _tf.localEulerAngles = Vector3.zero;
  }
}

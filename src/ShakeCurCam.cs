/*
 * Shakes the main camera from PlayManager by stepping its orthographic size and X position over
 * five phases of five frames each. Unless isNoEnableControl is set, the component disables itself
 * in Awake and again after a shake, so enabling it runs exactly one shake. Disabling mid-shake
 * stops the coroutine and restores the captured size and X.
 */
using UnityEngine;
using System.Collections;

public class ShakeCurCam : MonoBehaviour
{
  Camera _curCam;
  float _startSize;
  float _startX;
  bool _isShaking;

  public float power = 0.1f;
  public bool isNoEnableControl;

  void Awake()
  {
    if (!isNoEnableControl) {
      enabled = false;
    }
  }

  void OnEnable()
  {
    // Without a PlayManager nothing is captured, and _isShaking stays false so OnDisable leaves
    // the camera alone.
    if(PlayManager.Instance == null) {
      return;
    }

    _curCam = PlayManager.Instance.MainCam;
    _startSize = _curCam.orthographicSize;
    _startX = _curCam.transform.position.x;
    _isShaking = true;
    StartCoroutine(_Shake());  
  }

  void OnDisable()
  {
    // Restoring happens only while a shake is running. A finished shake clears the flag before it
    // disables itself.
    if (!_isShaking) {
      return;
    }

    _isShaking = false;
    StopAllCoroutines();
    if (_curCam != null) {
      _curCam.orthographicSize = _startSize;
      Vector3 pos = _curCam.transform.position;
      pos.x = _startX;
      _curCam.transform.position = pos;
    }
  }

  IEnumerator _Shake()
  {
    // Per-frame deltas of -p, +2p, -2p, +2p, -p per phase sum to zero. With power 0.1, the size
    // goes S-0.5, S+0.5, S-0.5, S+0.5 and ends back at S.
    for (int i = 0; i < 5; ++i) {
      yield return null;

      _curCam.orthographicSize -= power;
      _curCam.transform.position -= Vector3.right * power;
    }

    for (int i = 0; i < 5; ++i) {
      yield return null;

      _curCam.orthographicSize += power * 2;
      _curCam.transform.position += Vector3.right * power * 2;
    }

    for (int i = 0; i < 5; ++i) {
      yield return null;

      _curCam.orthographicSize -= power * 2;
      _curCam.transform.position -= Vector3.right * power * 2;
    }

    for (int i = 0; i < 5; ++i) {
      yield return null;

      _curCam.orthographicSize += power * 2;
      _curCam.transform.position += Vector3.right * power * 2;
    }

    for (int i = 0; i < 5; ++i) {
      yield return null;

      _curCam.orthographicSize -= power;
      _curCam.transform.position -= Vector3.right * power;
    }

    _isShaking = false;
    if (!isNoEnableControl) {
      enabled = false;
    }
  }
}

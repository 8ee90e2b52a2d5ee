/*
 * Every four physics steps, flips the local Y scale between 1.5 and -1.5, mirroring the object
 * vertically.
 */
using UnityEngine;

public class Thunder : MonoBehaviour
{
  Transform _tf;

  int _count;
  bool _isUp;

  void Awake()
  {
    _tf = GetComponent<Transform>();
  }

  void FixedUpdate()
  {
    _count++;

    if (_count >= 4) {
      _count = 0;

      _isUp = !_isUp;
      if (_isUp) {
        var s = _tf.localScale;
        s.y = 1.5f;
        _tf.localScale = s;
      }
      else {
        var s = _tf.localScale;
        s.y = -1.5f;
        _tf.localScale = s;
      }
    }
  }
}

/*
 * Each physics step sets this object's X scale from the target's Y rotation. The scale is 1 at 0°
 * or 180° and minScale at 90° or 270°.
 */
using UnityEngine;

public class UpdateScale : MonoBehaviour
{
  Transform _tf;

  public Transform targetTf;
  public float minScale;

  void Awake()
  {
    _tf = GetComponent<Transform>();
  }

  void FixedUpdate()
  {
    float value = Mathf.Abs(targetTf.localEulerAngles.y);
    if (value < 0f) {
      value += 360f;
    }
    if (value > 180f) {
      value -= 180f;
    }
    // At 45°, value is 0.5, and the ease gives minScale + 0.75 × (1 − minScale).
    value = Mathf.Abs(90f - value);
    value /= 90f;

    _tf.localScale = new Vector3(easeOutQuad(minScale, 1f, value), 1f, 1f);
  }

  float easeOutQuad(float start, float end, float value)
  {
    return start + (end - start) * (-value * (value - 2));
  }
}

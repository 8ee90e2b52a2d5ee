/*
 * On each enable, picks a random per-step velocity within the X and Y ranges and faces the object
 * left when X is negative. It then adds that velocity to the local position on every physics step.
 */
using UnityEngine;

public class RandomGo : MonoBehaviour
{
  Transform _tf;

  public Vector3 startPos;

  Vector3 _unitPos;
  public float minX = -1f;
  public float maxX = 1f;
  public float minY = -1f;
  public float maxY = 1f;

  void Awake()
  {
    _tf = GetComponent<Transform>();
  }
    
  void OnEnable()
  {
    // A zero startPos means the current position is kept.
    if (startPos != Vector3.zero) {
      _tf.localPosition = startPos;
    }
    _unitPos = Vector3.right * Random.Range(minX, maxX) + Vector3.up * Random.Range(minY, maxY);

    Vector3 ea = Vector3.zero;
    if (_unitPos.x < 0) {
      ea.y = 180f;
    }
    _tf.eulerAngles = ea;
  }

  void FixedUpdate()
  {
    gameObject.transform.localPosition += _unitPos;
  }
}

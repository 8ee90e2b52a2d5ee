/*
 * On enable, picks a random speed and moves the object from its local position to (limit, limit,
 * limit) over a number of physics steps. The step count is the distance divided by that speed, and
 * the motion eases in cubically. When the move ends, the object deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class gravitationParticle : MonoBehaviour
{
  Transform _tf;

  float _speed;
  public float limit = 0f;
  public float minSpeed = 0f;
  public float maxSpeed = 0f;

  void Awake()
  {
    _tf = gameObject.GetComponent<Transform>();
  }

  void OnEnable()
  {
    _speed = Random.Range(minSpeed, maxSpeed);

    // Converting to Vector2 drops Z, so the distance covers X and Y only, though the move also
    // brings Z to limit.
    float distance = Vector2.Distance(_tf.localPosition, Vector2.one * limit);
    // For example, a distance of 5 at speed 0.5 gives 10 steps, each advancing t by 0.1.
    int count = Mathf.RoundToInt(distance / _speed);

    StartCoroutine(_Play(_tf.localPosition, Vector3.one * limit, count));
  }

  IEnumerator _Play(Vector3 startPos, Vector3 endPos, int count)
  {
    float val = 1f / count;

    // When count rounds to 0, the loop never runs and the object is deactivated at once.
    for (int i = 1; i <= count; ++i) {
      yield return new WaitForFixedUpdate();

      _tf.localPosition = easeInQuad(startPos, endPos, val * i);
    }

    gameObject.SetActive(false);
  }

  Vector3 easeInQuad(Vector3 start, Vector3 end, float value)
  {
    return start + (end - start) * value * value * value;
  }

  Vector3 easeOutQuad(Vector3 start, Vector3 end, float value)
  {
    return start + (end - start) * (-value * (value - 2));
  }
}

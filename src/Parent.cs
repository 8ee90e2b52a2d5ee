/*
 * Mirrors this object's enable state onto its direct children, turning every child on when enabled
 * and off when disabled.
 */
using UnityEngine;

public class Parent : MonoBehaviour
{
  Transform _tf;

  void Awake()
  {
    _tf = gameObject.GetComponent<Transform>();
  }

  void OnEnable()
  {
    for (int i = 0; i < transform.childCount; ++i) {
      _tf.GetChild(i).gameObject.SetActive(true);
    }
  }

  void OnDisable()
  {
    for (int i = 0; i < transform.childCount; ++i) {
      _tf.GetChild(i).gameObject.SetActive(false);
    }
  }
}

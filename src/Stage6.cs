/*
 * Unity component whose Awake callback is empty, so loading it does no work.
 */
using UnityEngine;

public class Stage6 : MonoBehaviour {
  void Awake() {
  }
}

using UnityEngine;

public class SetActiveShakeCam : MonoBehaviour
{
  void OnEnable()
  {
    // Starts one shake on the ShakeCurCam of this same object each time this object is enabled.
    GetComponent<ShakeCurCam>().enabled = true;
  }
}

/*
 * Runs global time at double speed while the left mouse button is held, and resets it to 1 on
 * release or disable.
 */
using UnityEngine;

public class AnimationTimeController : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Time.timeScale = 2.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    void OnDisable()
    {
        Time.timeScale = 1.0f;
    }
}

/*
 * Sets the global game speed to timeScale each time this component is enabled.
 */
using UnityEngine;

public class SetTimeScale : MonoBehaviour
{
    public float timeScale = 1.0f;

    void OnEnable()
    {
        Time.timeScale = timeScale;
    }
}

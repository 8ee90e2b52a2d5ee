/*
 * Advances the attached ParticleSystem by real elapsed time each frame, so it keeps moving even
 * when Time.timeScale is zero.
 */
using UnityEngine;

public class ParticaleAnimator : MonoBehaviour
{
    double lastTime;
    private ParticleSystem particle;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }
    // Use this for initialization
    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        var timePassed = Time.realtimeSinceStartup - (float)lastTime;
        // With restart false, the system continues from its current state; withChildren true
        // advances child systems as well.
        particle.Simulate(timePassed, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}

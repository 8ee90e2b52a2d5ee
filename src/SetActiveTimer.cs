/*
 * Activates the particle objects one by one after the delays in timer, which is indexed alongside
 * particles. Scheduling happens once per activation, from Start on the first one and from OnEnable
 * after that. OnDisable clears the flags so the next enable replays the sequence.
 */
using UnityEngine;

public class SetActiveTimer : MonoBehaviour
{
  private const string s_PlayParticle = "PlayParticle";

  public GameObject[] particles;
  public float[] timer;

  int _idx;
  bool _isStarted;
  bool _isPlayed;

  void OnDestroy()
  {
    for (int i = 0; i < particles.Length; ++i) {
      Destroy(particles[i]);
    }
    particles = null;
  }

  void Start()
  {
    _isStarted = true;

    if (_isPlayed) {
      return;
    }
    _isPlayed = true;

    _idx = 0;
    for (int i = 0; i < particles.Length; ++i) {
      particles[i].SetActive(false);
      Invoke(s_PlayParticle, timer[i]);
    }
  }

  void OnEnable()
  {
    // OnEnable runs before Start on the first activation, so scheduling is left to Start there.
    if (!_isStarted) {
      return;
    }

    if (_isPlayed) {
      return;
    }
    _isPlayed = true;

    _idx = 0;
    for (int i = 0; i < particles.Length; ++i) {
      particles[i].SetActive(false);
      Invoke(s_PlayParticle, timer[i]);
    }
  }

  void OnDisable()
  {
    _idx = 0;
    _isPlayed = false;
  }

  void PlayParticle()
  {
    if (_idx >= particles.Length) {
      return;
    }
    // Each Invoke activates the next particle in array order, not the one whose delay fired. With
    // timer {1, 0.5}, particle 0 appears at 0.5 s.
    particles[_idx++].SetActive(true);
  }
}

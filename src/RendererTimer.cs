/*
 * Shows the mesh renderer for timer seconds after each ResetTimer call. _count tracks overlapping
 * pending hides, so the renderer is hidden only when the last one expires.
 */
using UnityEngine;

public class RendererTimer : MonoBehaviour
{
  private const string s_ActiveFalse = "ActiveFalse";
  public float timer;

  int _count;
  MeshRenderer _renderer;

  void OnEnable()
  {
    _count = 0;
    ResetTimer();
  }

  void Start()
  {
    _renderer = GetComponent<MeshRenderer>();
  }

  public void ResetTimer()
  {
    // When no renderer is cached yet, as on the first enable before Start, this call only fetches
    // it and schedules no hide.
    if (_renderer == null) {
      _renderer = GetComponent<MeshRenderer>();
      return;
    }

    if (!_renderer.enabled) {
      _renderer.enabled = true;
    }
    _count++;

    Invoke(s_ActiveFalse, timer);
  }

  void ActiveFalse()
  {
    _count--;
    if (_count <= 0) {
      _renderer.enabled = false;
    }
  }
}

/*
 * Deactivates the object, or pushes it to the object pool under its name with "(Clone)" removed,
 * once timerSec seconds of unscaled time have passed since the last enable or ResetTimer. Because
 * it reads Time.unscaledTime, a timeScale of zero does not delay it.
 */
using UnityEngine;

/// <summary>
/// timeScale을 무시하는 타이머.
/// </summary>
public class Timer_Ignore : MonoBehaviour
{
  string s_MyName;

  public string MyName
  {
    set {
      s_MyName = value;
    }
  }

  public bool isPushToObjectPool;

  public float timerSec;

  float _endTime;

  void Start()
  {
    MyName =  gameObject.name.Replace("(Clone)", string.Empty);
  }

  void OnEnable()
  {
    ResetTimer();
  }

  void Update()
  {
    if (Time.unscaledTime >= _endTime) {
      if (isPushToObjectPool) {
        ObjectPoolManager.Push(s_MyName, gameObject);
      }
      else {
        gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// 끝나는 타이머를 리셋
  /// </summary>
  public void ResetTimer()
  {
    _endTime = Time.unscaledTime + timerSec;
  }
}

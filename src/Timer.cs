using UnityEngine;

public sealed class Timer : ObjBase
{
  public bool isPushToObjectPool;

  public bool isBaseObj;

  /// <summary>
  /// 타이머 작동 후, 부모를 null 시킨다.
  /// Dash 후 쓰이는 이펙트는 타이머가 끝날 즈음, 부모가 죽기 때문에 동반사망 이펙트를 피하기 위해서 존재한다.
  /// </summary>
  public bool isParentNullWhenEnd;

  public int timerFrame;

  int count;

  void Start()
  {
    // The pool key is the name without the "(Clone)" suffix that Instantiate adds.
    objName = gameObject.name.Replace("(Clone)", string.Empty);
  }

  void OnEnable()
  {
    base.OnEnable();

    count = 0;
  }

  /// <summary>
  /// After timerFrame physics ticks the object goes back to its pool or is deactivated. count
  /// restarts for the next use.
  /// </summary>
  void FixedUpdate()
  {
    count++;
    if (count >= timerFrame) {
      count = 0;

      if (isParentNullWhenEnd) {
        transform.parent = null;
      }

      if (isPushToObjectPool) {
        if (isBaseObj) {
          // isBaseObj selects the ParallelManager pool, which takes the component rather than the
          // GameObject.
          Singleton<ParallelManager>.Instance.Push(objName, this);
        }
        else {
          ObjectPoolManager.Push(objName, gameObject);
        }
      }
      else {
        gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// 카운트를 0으로 만들기 위해 작성
  /// </summary>
  public void ResetTimer()
  {
    count = 0;
  }
}

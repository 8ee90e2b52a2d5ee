/*
 * Animates the renderer's texture scale and offset for _MainTex and _AlphaTex through keyframes.
 * frame holds each key's step position, tile and uv hold its values, and easeType holds the curve
 * used when approaching that key. OnEnable or Show restarts from key 0. Each FixedUpdate either
 * interpolates toward the current key or, once the segment's step count is reached, snaps to that
 * key and prepares the next segment. After the last key it loops or, with isDestroy, pools or
 * deactivates itself or its parent.
 */
using UnityEngine;

/// <summary>
/// textureScale, textureOffset 기능
/// </summary>
public class UvAnimation : MonoBehaviour
{
  private const string s_MainTex = "_MainTex";
  private const string s_AlphaTex = "_AlphaTex";

  public bool isParentDestroy;
  public bool isPushToObjectPool;
  public bool isDestroy;
  public bool isLoop;

  /// <summary>
  /// 프레임. 0부터 시작해야 한다.
  /// </summary>
  public int[] frame;

  /// <summary>
  /// textureScale
  /// </summary>
  public Vector2[] tile;

  /// <summary>
  /// textureOffset
  /// </summary>
  public Vector2[] uv;

  public PosEaseType[] easeType;

  Transform _tf;

  bool isFinished;
  int pointer;
  int fixedCount;
  int nextFrame;

  Vector2 startTile;
  Vector2 startUv;
  float oneDivideNextFrame;

  void Awake()
  {
    _tf = gameObject.GetComponent<Transform>();
  }

  public void Show()
  {
    OnEnable();
  }

  void OnEnable()
  {
    isFinished = false;

    pointer = 0;
    fixedCount = 0;
    nextFrame = 0;
    SetShader(tile[pointer], uv[pointer]);
    // From here on, pointer is the key being approached and each segment runs from key pointer-1
    // to key pointer, so at least two keys are needed.
    ++pointer;

    // Segment length is the frame difference. For example, frame {0, 10, 30} gives segments of 10
    // and 20 steps.
    nextFrame = frame[pointer] - frame[pointer - 1];
    oneDivideNextFrame = 1f / nextFrame;

    startTile = tile[pointer - 1];
    startUv = uv[pointer - 1];
  }

  void FixedUpdate()
  {
    if (isFinished) {
      return;
    }

    // Snapping to the exact key avoids relying on the last eased value. The reset to 0 is followed
    // by the ++ below, so later segments interpolate from t = 1/n. The first segment runs t = 0
    // through (n−1)/n and snaps on step n+1.
    if (fixedCount >= nextFrame) {
      fixedCount = 0;

      SetShader(tile[pointer], uv[pointer]);
      ++pointer;

      if (pointer >= frame.Length) {
        // Setting nextFrame to 0 makes the next step snap to key 0 and set up segment 0→1, as
        // OnEnable does.
        if (isLoop) {
          pointer = 0;

          fixedCount = 0;
          nextFrame = 0;
        }
        else {
          // isFinished stops all further steps. Without isDestroy, the last key stays shown.
          isFinished = true;
          if (isDestroy) {
            if (isPushToObjectPool) {
              if (isParentDestroy) {
                ObjectPoolManager.Push(_tf.parent.gameObject.name, _tf.parent.gameObject);
              }
              else {
                ObjectPoolManager.Push(gameObject.name, gameObject);
              }
            }
            else {
              if (isParentDestroy) {
                _tf.parent.gameObject.SetActive(false);
              }
              else {
                gameObject.SetActive(false);
              }
            }
          }
        }
      }
      else {
        nextFrame = frame[pointer] - frame[pointer - 1];
        oneDivideNextFrame = 1f / nextFrame;

        startTile = tile[pointer - 1];
        startUv = uv[pointer - 1];
      }
    }
    else {
      //! 타입별 동작
      switch (easeType[pointer]) {
        case PosEaseType.Linear:
          // t is the step over the segment length. For example, step 5 of a 20-step segment gives
          // 0.25.
          linear(oneDivideNextFrame * fixedCount);
          break;
        case PosEaseType.EaseInCubic:
          easeInQuad(oneDivideNextFrame * fixedCount);
          break;
        case PosEaseType.EaseOutCubic:
          easeOutQuad(oneDivideNextFrame * fixedCount);
          break;
      }
    }

    ++fixedCount;
  }

  /// <summary>
  /// 쉐이더 변경
  /// </summary>
  private void SetShader(Vector2 tile, Vector2 uv)
  {
    // Renderer.material gives this renderer its own material instance, so the change affects only
    // this object.
    gameObject.GetComponent<Renderer>().material.SetTextureScale(s_MainTex, tile);
    gameObject.GetComponent<Renderer>().material.SetTextureOffset(s_MainTex, uv);

    gameObject.GetComponent<Renderer>().material.SetTextureScale(s_AlphaTex, tile);
    gameObject.GetComponent<Renderer>().material.SetTextureOffset(s_AlphaTex, uv);
  }

  void linear(float value)
  {
    SetShader(startTile + (tile[pointer] - startTile) * value, startUv + (uv[pointer] - startUv) * value);
  }

  void easeInQuad(float value)
  {
    // Cubing t makes motion start slowly. For example, 0.5 becomes 0.125.
    value = value * value * value;
    SetShader(startTile + (tile[pointer] - startTile) * value, startUv + (uv[pointer] - startUv) * value);
  }

  void easeOutQuad(float value)
  {
    // 2t − t² starts fast and slows down, reaching 1 at t = 1. For example, 0.5 becomes 0.75.
    value = -value * (value - 2);
    SetShader(startTile + (tile[pointer] - startTile) * value, startUv + (uv[pointer] - startUv) * value);
  }
}

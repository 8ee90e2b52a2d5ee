/*
 * Holds shared settings and runtime playback state for frame-driven animations. Awake caches the
 * Transform and, only when isBaseObj is set, the ObjBase; otherwise _ob stays null.
 */
using UnityEngine;

public class MyAnimationBase : MonoBehaviour
{
    public bool isParentDestroy;
    public bool isPushToObjectPool;
    public bool isBaseObj;
    public bool isDestroy;
    public bool isLoop;

    //------------
    protected ObjBase _ob;
    protected Transform _tf;
    // easeType[i] : i 프레임 부터
    public int[] frame;
    public PosEaseType[] easeType;

    [HideInInspector]
    public bool isFinished;
    [HideInInspector]
    public int pointer;    //현재 프레임
    [HideInInspector]
    public int fixedCount;
    [HideInInspector]
    public int nextFrame;

    protected void Awake()
    {
        _tf = gameObject.GetComponent<Transform>();
        if (isBaseObj == true)
        {
            _ob = gameObject.GetComponent<ObjBase>();
        }
    }
}

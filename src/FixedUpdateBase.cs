/*
 * Lets subclasses receive MyUpdate, or MyFixedUpdate in the play scene only, by registering with
 * FixedUpdateManager, which returns an index that must be passed back when unregistering.
 */
using UnityEngine;

public class FixedUpdateBase : MonoBehaviour
{
    public delegate void AdditionalCallback(Character charac, float a, float b, int c, bool d = false);

    /// <summary>
    /// Shared by both registrations, so registering for both keeps only the later index.
    /// </summary>
    int _myIdx;

    //==============================================

    public void AddOnlyPlaySceneFixedUpdate()
    {
        _myIdx = FixedUpdateManager.Instance.AddOnlyPlaySceneFixedUpdate(this);
    }

    public void DelOnlyPlaySceneFixedUpdate()
    {
        // Unregistering is skipped once the manager no longer exists.
        if (FixedUpdateManager.Instance != null)
        {
            FixedUpdateManager.Instance.DelOnlyPlaySceneFixedUpdate(_myIdx, this);
        }
    }

    public virtual void MyFixedUpdate()
    {
    }
    
    //==============================================

    public void AddUpdate()
    {
        _myIdx = FixedUpdateManager.Instance.AddUpdate(this);
    }

    public void DelUpdate()
    {
        if (FixedUpdateManager.Instance != null)
        {
            FixedUpdateManager.Instance.DelUpdate(_myIdx, this);
        }
    }

    public virtual void MyUpdate()
    {
    }
}

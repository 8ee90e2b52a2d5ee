/*
 * Provides counted pausing for managers. Each Stop raises stopCount and pauses any AudioSource,
 * and Continue resumes only when the count falls back to zero, so two Stops need two Continues.
 */
using UnityEngine;

public class ManagerBase : FixedUpdateBase
{
    protected enum ClickedType
    {
        mainCam = 0,
        none,
        uiCam,
        uiCCCam,
        uiCCBgCam
    }

    [HideInInspector]
    public bool isStoped;

    protected int stopCount;

    protected ClickedType _clickedType;

    //----------------------

    public virtual void Stop()
    {
        isStoped = true;
        stopCount++;
        if ((bool)GetComponent<AudioSource>()) GetComponent<AudioSource>().Pause();
    }

    public virtual void Continue()
    {
        stopCount--;
        if (stopCount > 0)
        {
            return;
        }

        isStoped = false;
        if ((bool)GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
    }
}

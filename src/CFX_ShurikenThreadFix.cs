/*
 * Its enable hook does nothing, and its coroutine, if started, waits one frame.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    void OnEnable ()
	{
	}

	IEnumerator WaitFrame()
	{
        yield return null;
    }
}

/*
 * Component whose Start coroutine waits one frame and then ends; Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class empty : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start ()
    {
        yield return null;
	}

	// Update is called once per frame
	void Update ()
    {
	}
}

/*
 * Component whose only member, Update, has an empty body and does nothing each frame.
 */
using UnityEngine;

public class testValue : MonoBehaviour
{
	void Update ()
    {
	
	}
}

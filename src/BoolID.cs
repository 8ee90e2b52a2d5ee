/*
 * Holds one public on/off flag on a game object for other components to read.
 */
using UnityEngine;

public class BoolID : MonoBehaviour
{
	public bool isOn;
}

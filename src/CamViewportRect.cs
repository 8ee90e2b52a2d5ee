/*
 * Holds a viewport rectangle as a public field editable in the Inspector.
 */
using UnityEngine;

public class CamViewportRect : MonoBehaviour
{
	public Rect viewportRect;
}

/*
 * Groups one compose chart row's icons, plus signs and selection marker.
 */
using UnityEngine;

public class ComposeChartItem : MonoBehaviour
{
	public ComposeIcon[] composeIcons;
	public GameObject[] plusObjs;
	
	public GameObject selected;
}

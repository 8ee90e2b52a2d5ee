// Stand-in for NGUI's UIDrawCall: one batch of widgets drawn with one material. Keeps its render
// queue, sorting order and base material as set.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue = 3000;
	public int sortingOrder = 0;
	public Material baseMaterial;

	public int finalRenderQueue
	{
		get { return renderQueue; }
	}
}

/*
 * Each time it is enabled, sets every cached child renderer's sorting order from world z, so lower
 * z draws on top. A z of -1.3 gives order 13.
 */
using UnityEngine;

public class EnableSortingOrderWithZ : MonoBehaviour
{
	private Renderer[] _renderers;
	private Transform _tf;
	private int _length;
	private bool _isStart;

	private void Start()
	{
		if(_isStart) return;
		
		_renderers = GetComponentsInChildren<Renderer>(true);
		_length = _renderers.Length;
		_tf = GetComponent<Transform>();
		_isStart = true;
	}

	private void OnEnable()
	{
		if(!_isStart) Start();
		
		int sortingOrder = Mathf.RoundToInt(-_tf.position.z * 10f);
		for(int i=0; i<_length; ++i)
		{
			_renderers[i].sortingOrder = sortingOrder;
		}
	}
}

/*
 * Caches every child renderer, inactive ones included, and sets each one's sorting order to the
 * base value minus ten times its local z, rounded. For example, base 100 with z 0.3 gives 97.
 * SetThreadSortingOrder does nothing before Start has run.
 */
using UnityEngine;

public class SortingOrder : UnityEngine.MonoBehaviour
{
	private Renderer[] _renderers;

	private int _length;

	private bool _isStart;

	void Start()
	{
		_renderers = GetComponentsInChildren<Renderer> (true);
		_length = _renderers.Length;

		_isStart = true;
	}

	public void SetSortingOrder(int sortingOrder)
	{
		// Allows a call before Unity has run Start.
		if (!_isStart)
			Start ();

		for (int i = 0; i < _length; ++i) {
			_renderers [i].sortingOrder = sortingOrder - Mathf.RoundToInt (_renderers [i].transform.localPosition.z * 10f);
		}
	}

	public void SetThreadSortingOrder(int sortingOrder)
	{
		if (_renderers != null) {
			for (int i = 0; i < _renderers.Length; ++i) {
				EmptySingleton<p_PlayManager>.Instance.UpdateSortingOrder (_renderers [i], sortingOrder, true);
			}
		}
	}
}

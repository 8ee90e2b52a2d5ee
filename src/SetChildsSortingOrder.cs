/*
 * Gives every child Renderer, inactive ones included, one sortingOrder and caches them; OnEnable
 * applies it again only while the cache is empty.
 */
using UnityEngine;

public class SetChildsSortingOrder : MonoBehaviour
{
    public int sortingOrder;

    private Renderer[] _renderers;

	void OnDestroy()
	{
		_renderers = null;
	}

    public void Start()
    {
        _renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in _renderers) {
            r.sortingOrder = sortingOrder;
        }
    }

    public void OnEnable()
    {
        if (_renderers == null) {
            Start();
            return;
        }
    }
}

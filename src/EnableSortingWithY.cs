/*
 * Sets the sorting order of all child renderers from world y when enabled, so lower objects draw
 * over higher ones, plus a fixed offset and an offset set by WhereMyRenderer. WhereMyRenderer
 * registers the renderers with a CharacterSprite, and OnDisable unregisters them.
 */
using UnityEngine;

public class EnableSortingWithY : MonoBehaviour
{
	public 		int 				interpolSortingOrder;	// 서로 겹칠 경우 보정 값
	private 	Renderer[] 			_renderers;
	private 	CharacterSprite		_handleCS;
	private 	Transform 			_tf;
	private 	int 				_length;
	private 	bool				_isStart;
	private 	bool				_isDisableHandle;
	private 	int 				_interpolAddSortingOrder;
	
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
		
		SetSortingOrder();
	}

	private void SetSortingOrder()
	{
		float posY = _tf.position.y;
		// A y above 900 is treated as not placed yet; the method retries every 0.01 s until the
		// object has moved below that.
		if(posY > 900F)
		{
			Invoke("SetSortingOrder", 0.01F);
			return;
		}
		int sortingOrder = Mathf.RoundToInt(-_tf.position.y * 10F) + interpolSortingOrder + _interpolAddSortingOrder;
		for(int i=0; i<_length; ++i)
		{
			_renderers[i].sortingOrder = sortingOrder;
		}
	}

	private void OnDisable()
	{
		if(_isDisableHandle && _handleCS != null)
		{
			for(int i=0; i<_length; ++i)
			{
				_handleCS.DelChildRenderer(_renderers[i]);
			}
		}
	}
	
	public void WhereMyRenderer(CharacterSprite cs, int interpolSortingOrder)
	{
		_isDisableHandle = true;
		for(int i=0; i<_length; ++i)
		{
			cs.AddChildRenderer(_renderers[i]);
		}
		_interpolAddSortingOrder = interpolSortingOrder;
		_handleCS = cs;
	}
}

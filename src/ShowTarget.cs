using UnityEngine;

public class ShowTarget : MonoBehaviour
{
	private Character _targetCharac;

	/// <summary>
	/// The _tf.
	/// </summary>
	private Transform _tf;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{		
		_tf = transform;	
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Dead or missing targets are parked far off screen instead of disabling the marker.
		if(_targetCharac == null || (_targetCharac.hp != null && _targetCharac.hp.IsDie))
		{
			if(_tf != null)
			{
				_tf.position = Vector3.up * 1000;
			}
			return; 
		}

		if(_tf != null)
		{
			// Follows the target each frame, placed at its head height above its position.
			_tf.position = (Vector3)(_targetCharac.myPos + Vector2.up * _targetCharac.height);
		}
	}

	public Character Target
	{
		get
		{
			return _targetCharac;
		}
		set
		{
			_targetCharac = value;
		}
	}
}

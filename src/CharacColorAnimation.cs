/*
 * Pulses the parent character's sprite color on each play-scene fixed tick. For 40 ticks it lowers
 * red and green, and for the next 40 it raises them again, while _count holds the net number of
 * steps.
 */
using UnityEngine;

public class CharacColorAnimation : FixedUpdateBase
{
	
	Transform _tf;
	Color _colorUnit;
	CharacterSprite _cs;
	
	int _count;
	bool _isUp;
	
	void Awake()
	{
		_tf = GetComponent<Transform>();
		_colorUnit = new Color(0.02f, 0.01f, 0);
	}
	
	void OnEnable()
	{
		Transform tf = _tf.parent;
		if (tf != null)
		{
			_cs = tf.GetComponent<Character>().myAnimation;
			_count = 0;
			_isUp = true;
		}
		AddOnlyPlaySceneFixedUpdate();
	}
	
	void OnDisable()
	{
		if (_cs != null)
		{
			// Adds back the _count steps still applied, so the sprite returns to its base color.
			// For example, disabling at _count 25 adds (0.5, 0.25, 0).
			_cs.AddColor(_colorUnit * _count);
		}
		_cs = null;
		DelOnlyPlaySceneFixedUpdate();
	}
	
	public override void MyFixedUpdate()
	{
		if (_isUp)
		{
			_cs.AddColor(new Color(-0.02f, -0.01f, 0));
			_count++;
			if (_count >= 40)
			{
				_isUp = false;
			}
		}
		else
		{
			_cs.AddColor(_colorUnit);
			_count--;
			if (_count <= 0)
			{
				_isUp = true;
			}
		}
	}
}

/*
 * Volume slider for background music or sound effects. Awake loads the saved volume from
 * PlayerPrefs, applies it to the PlayManager audio source and places the thumb. UpdatePos clamps a
 * dragged x, converts it to a volume from 0 to 1, then applies and saves it.
 */
using UnityEngine;

public class MyUISliderBar : MonoBehaviour
{
	private const string s_VolumeSE = "volumeSE";
	private const string s_VolumeBGM = "volumeBGM";
	
	public bool isBGM;
	public GameObject thumb;
	/// <summary>
	/// Half the track width: the thumb travels from length left of the origin to length right of
	/// it.
	/// </summary>
	public float length;
	
	private float _percent;
	
	private Transform _tf;
	private Vector2 _startPos;
	
	void Awake()
	{
		_tf = GetComponent<Transform>();
		_startPos = _tf.position;
		if (_startPos.x < 500)
		{
			_startPos += Vector2.right * 1000;
		}
		
		// get sound volume
		if (isBGM)
		{
			_percent = PlayerPrefs.GetFloat(s_VolumeBGM, 1.0f);
			PlayManager.Instance.audio_BG.volume = _percent;
		}
		else
		{
			_percent = PlayerPrefs.GetFloat(s_VolumeSE, 1.0f);
			PlayManager.Instance.audio_SE.volume = _percent;
		}
		
		// init thumb pos
		thumb.transform.position = _tf.position + Vector3.right * (-length + length * 2.0f * _percent);
	}
	
	void Start()
	{
	}
	
	public void UpdatePos(float posX)
	{
		Vector3 pos = thumb.transform.position;
		pos.x = posX;
		if (pos.x > _startPos.x + length)
		{
			pos.x = _startPos.x + length;
		}
		else if (pos.x < _startPos.x - length)
		{
			pos.x = _startPos.x - length;
		}
		
		// Maps the clamped x linearly: _startPos.x - length gives 0, the origin gives 0.5 and +
		// length gives 1. With length 4 and x 2 right of the origin, (2 + 4) / 4 * 0.5 = 0.75.
		_percent = ((pos.x - _startPos.x + length) / length) * 0.5f;
		thumb.transform.position = pos;
		
		if (isBGM)
		{
			PlayManager.Instance.audio_BG.volume = _percent;
			PlayerPrefs.SetFloat(s_VolumeBGM, _percent);
		}
		else
		{
			PlayManager.Instance.audio_SE.volume = _percent;
			PlayerPrefs.SetFloat(s_VolumeSE, _percent);
		}
	}
	
	public float GetPercent()
	{
		return _percent;
	}
}

using UnityEngine;

/// <summary>
/// Moves this object by the camera's offset from this object's start position times intervalVal, on
/// x and y only, giving a parallax effect.
/// </summary>
public class FollowCamPos : MonoBehaviour
{
	Transform _tf;

	/// <summary>
	/// 카메라가 움직이는 움직임에 비례해서 이 왼쪽배경이 움직이는 정도.
	/// </summary>
	public float intervalVal;

	Transform _targetTf;
	Vector3 _startPos;

	void Awake()
	{
		_tf = GetComponent<Transform>();
		_startPos = _tf.position;
	}

	void OnEnable()
	{
		_targetTf = PlayManager.Instance.MainCam.transform;
	}

	void Update()
	{
		// For example, with intervalVal 0.5 and the camera 10 units right of the start position,
		// this object moves 5 units right; z stays at its start value.
		Vector3 interval = (_targetTf.position - _startPos) * intervalVal;
		_tf.position = _startPos + new Vector3(interval.x, interval.y);
	}
}

/*
 * Plays one named sound effect through PlayManager each time the object is enabled outside the
 * Lobby scene, either at once or after a delay. Awake fetches the clip and records the scene,
 * Start runs the first play, later enables replay it, and OnDestroy hands the clip name back to
 * PlayManager.
 */
using UnityEngine;

/// <summary>
/// Invoke를 돌림으로서 Play 씬에서만 소리가 작동하도록 제한함.
/// </summary>
public class MyPlaySound : MonoBehaviour {

	public bool isAlwaysPlay;
	public float waitRealTime;

	public string soundName;
	private AudioClip _audioClip;
	private Transform _tf;

	private bool _isPlayScene;

	private bool _isStarted;
	private float _waitRealTime;

	void Awake()
	{
		_tf = GetComponent<Transform>();
		
		PlayManager.Instance.GetAudioClip(ref _audioClip, soundName, true);
		
		if (TaldaNix.TaldaNixManager.IsScene("Lobby")) {
			_isPlayScene = false;
		}
		else {
			_isPlayScene = true;
		}
		
		_waitRealTime = waitRealTime;
	}
    

	/// <summary>
	/// Unity calls OnEnable before Start, and that first call returns early because _isStarted is
	/// still false. Start therefore sets the flag and runs OnEnable itself, exactly once.
	/// </summary>
	void Start()
	{
		if (_isStarted) {
			return;
		}
		_isStarted = true;
		OnEnable();
	}

	void OnDestroy()
	{
		if (PlayManager.Instance != null) {
			PlayManager.Instance.CollectAudioClip(soundName);
		}
	}

	void OnEnable()
	{
		if (!_isPlayScene || !_isStarted) {
			return;
		}

		_waitRealTime = waitRealTime;

		// Objects above y 900 get an extra 0.0101 s, which pushes a zero wait past the 0.01
		// threshold so the sound goes through Invoke instead of playing immediately.
		if (_tf.position.y > 900f) {
			_waitRealTime += 0.0101f;
		}

		if (_waitRealTime < 0.01f) {
			// isAlwaysPlay plays at the player's own location; otherwise the location is derived
			// from this object's position, the same choice P makes after a delay.
			if (isAlwaysPlay) {
				PlayManager.Instance.PlaySE(_audioClip, PlayManager.Instance.MyLocation);
			}
			else {
				PlayManager.Instance.PlaySE(_audioClip, PlayManager.Instance.GetLocation(_tf.position));
			}
		}
		else {
			Invoke("P", _waitRealTime);
		}
	}

	void P()
	{
		if (isAlwaysPlay) {
			PlayManager.Instance.PlaySE(_audioClip, PlayManager.Instance.MyLocation);
		}
		else {
			PlayManager.Instance.PlaySE(_audioClip, PlayManager.Instance.GetLocation(_tf.position));
		}
	}
}

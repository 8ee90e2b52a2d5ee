/*
 * Once PlayScaleDown is called, each physics step shrinks every child by 0.02 and hides this
 * object when a child's x scale reaches zero; OnEnable clears the request.
 */
using UnityEngine;

public class ChildScaleDown : MonoBehaviour {
	private Transform _tf;

	private bool _isPlay;
	
	void Awake () {
		this._tf = GetComponent<Transform>();
	}

	public void PlayScaleDown() {
		this._isPlay = true;
	}

	void OnEnable() {
		this._isPlay = false;
	}
	
	void FixedUpdate () {
		if (this._isPlay == false) {
			return;
		}
		for (int i = 0; i < this._tf.childCount; ++ i) {
			this._tf.GetChild(i).localScale -= (Vector3.one * 0.02f) ;
			
			// A child that starts at scale 1 reaches zero after 50 steps.
			if (this._tf.GetChild(i).localScale.x <= 0.0f) {
                this._isPlay = false;
				this.gameObject.SetActive(false) ;
            }
		}
	}
}

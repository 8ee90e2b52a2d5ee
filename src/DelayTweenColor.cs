/*
 * Each time this object is enabled, the sibling TweenColor gets a random start delay between
 * minDelay and maxDelay.
 */
using UnityEngine;

public class DelayTweenColor : MonoBehaviour {
	public float minDelay;
	public float maxDelay;
	TweenColor _tweenColor;
	
	void Awake(){
		_tweenColor = GetComponent<TweenColor>();
	}
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	void OnEnable(){
		_tweenColor.delay = UnityEngine.Random.Range(minDelay, maxDelay);
	}
}

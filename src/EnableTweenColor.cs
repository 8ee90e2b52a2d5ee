/*
 * Each time this object is enabled, the sibling TweenColor is rewound to its start and played
 * forward.
 */
using UnityEngine;

public class EnableTweenColor : MonoBehaviour {
	TweenColor _tweenColor;
	
	void Awake(){
		_tweenColor = GetComponent<TweenColor>();
	}
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	void OnEnable(){
		_tweenColor.ResetToBeginning();
		_tweenColor.PlayForward();
	}
}

/*
 * Every frame, the widget's depth is derived from world z: -z times 1000, rounded, then pushed
 * intervalDepth further from zero. Example with intervalDepth 10: z -0.012 gives 12 + 10 = 22; z
 * 0.005 gives -5 - 10 = -15. A z of 0 counts as non-negative.
 */
using UnityEngine;

public class UISpriteDepthSetWithZ : MonoBehaviour {
	public int intervalDepth;
	UIWidget _widget;
	Transform _tf;
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	void Awake(){
		_widget = GetComponent<UIWidget>();
		_tf = GetComponent<Transform>();
	}
	
	void Update(){
		int newDepth = Mathf.RoundToInt(-_tf.position.z * 1000f);
		if(newDepth >= 0){
			newDepth += intervalDepth;
		}
		else{
			newDepth -= intervalDepth;
		}
		
		_widget.depth = newDepth;
	}
}

/*
 * Fades a UIWidget's alpha from 1 down to 0 and back up again in an endless loop. Alpha changes by
 * one unit per second of frame time. Every time the component is enabled, the loop restarts at
 * full opacity and fading down.
 */
using UnityEngine;

public class Blink : MonoBehaviour {
	
	public float duration = 1;
	UIWidget targetWidget;
	bool isUp = false;
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	void Start() {
		targetWidget = GetComponent<UIWidget>();
	}
	
	void OnEnable(){
		// On the first enable this runs before Start has fetched the widget, so Reset returns
		// early; later enables restart the cycle at alpha 1.
		Reset();
	}
	
	void Reset() {
		if(targetWidget == null) return;

		isUp = false;
		targetWidget.alpha = 1;
	}
	
	void Update(){
		if(targetWidget == null) return;
		
		float alpha = targetWidget.alpha;
		if(isUp){
			alpha += Time.deltaTime;
			if(alpha > 1){
				alpha = 1;
				isUp = false;
			}
		}
		else{
			alpha -= Time.deltaTime;
			if(alpha < 0){
				alpha = 0;
				isUp = true;
			}
		}
		
		targetWidget.alpha = alpha;
	}
}

/*
 * Every frame, each child Renderer is set one render queue above the widget's draw call, so it
 * draws just after the widget. While the widget has no draw call, the renderers are left
 * unchanged.
 */
using UnityEngine;

public class FollowTargetQueue : MonoBehaviour {
	public UIWidget widget;
	Renderer[] renderers;
		
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	public void OnEnable(){
		renderers = GetComponentsInChildren<Renderer>(true);
	}
	
	void Update(){
		foreach(Renderer re in renderers){
			if(widget.drawCall != null){
				re.material.renderQueue = widget.drawCall.finalRenderQueue + 1;
			}
		}
	}
}

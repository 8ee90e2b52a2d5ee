/*
 * Gives every Renderer under this object the panel's render queue plus the widget's depth, e.g.
 * panel 3000 and depth 5 give 3005. The value is recomputed whenever the panel raises
 * addedSetRenderQueue; the handler is subscribed only while this component is enabled.
 */
using UnityEngine;

public class FollowTargetDepth : MonoBehaviour {
	public UIWidget widget;
	public UIPanel rendererTargetPanel;
	Renderer[] renderers;
		
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	public void OnEnable(){
		// Renderers are collected again on each enable, including ones on inactive children.
		renderers = GetComponentsInChildren<Renderer>(true);
		
		rendererTargetPanel.addedSetRenderQueue += AddSetRenderQueue;
	}
	
	void AddSetRenderQueue(int panelRenderQueue){
		int finalRenderQueue = panelRenderQueue + widget.depth;
		foreach(Renderer re in renderers){
			re.material.renderQueue = finalRenderQueue;
		}
	}

	void OnDisable(){
		rendererTargetPanel.addedSetRenderQueue -= AddSetRenderQueue;
	}
}

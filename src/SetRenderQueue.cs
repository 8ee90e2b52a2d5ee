/*
 * Gives every Renderer under this object the panel's render queue plus a fixed renderQueue offset.
 * The value is applied whenever the panel raises addedSetRenderQueue. The panel can be set in the
 * inspector or later through SetPanel. _isSetedPanel allows only one subscription; it is cleared
 * on disable so the next enable or SetPanel subscribes again.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
	public UIPanel rendererTargetPanel;
	public int renderQueue;
	Renderer[] renderers;
	
	bool _isSetedPanel = false;
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	public void OnEnable(){
		renderers = GetComponentsInChildren<Renderer>(true);
		
		if(rendererTargetPanel != null && _isSetedPanel == false){
			_isSetedPanel = true;
			rendererTargetPanel.addedSetRenderQueue += AddSetRenderQueue;
		}
	}
	
	/// <summary>
	/// Ignored while already subscribed; the panel passed in must not be null.
	/// </summary>
	public void SetPanel(UIPanel panel){
		if(_isSetedPanel){
			return;
		}
		
		_isSetedPanel = true;
		
		rendererTargetPanel = panel;
		rendererTargetPanel.addedSetRenderQueue += AddSetRenderQueue;
	}
	
	void AddSetRenderQueue(int panelRenderQueue){
		// Example: panel queue 3000 with renderQueue 2 gives 3002.
		int finalRenderQueue = panelRenderQueue + renderQueue;
		foreach(Renderer re in renderers){
			re.material.renderQueue = finalRenderQueue;
		}
	}

	void OnDisable(){
		_isSetedPanel = false;
		
		if(rendererTargetPanel != null){
			rendererTargetPanel.addedSetRenderQueue -= AddSetRenderQueue;
		}
	}
}

using UnityEngine;
using System;

/// <summary>
/// 아티팩트 인폼창 오브젝트 클래스.
/// </summary>
public class ArtifactInformWindow : SystemBackBase
{
    /// <summary>
    /// Called shortly after the window is disabled, so a follow-up lobby popup can open.
    /// </summary>
    public Action lobbyPopupCallback;
	public UISprite nameLight;
	public UISlider expBar;
	public GameObject nextStatWindowObj;
	
	
	public UILabel nameLabel;
	public UILabel informLabel;
	public UILabel expLabel;
	public UILabel[] levelLabels;
	public UILabel[] statusLabels;
	public GameObject[] gradeUnits;
	public UISprite iconSprite;
	public UISprite bg;
	
	public GameObject equipButton;
	public GameObject clearButton;
	public GameObject closeButton;

	public GameObject upperCongBand;
	public GameObject newBand;
	
	public GameObject levelUpObj;
	public GameObject gradeUpObj;
	
	void OnDestroy () { base.OnDestroy(); DestroyLink.Play(this); }
    void OnDisable()
    {
        base.OnDisable();
        // CallNext runs after a 0.01 second delay instead of inside OnDisable itself.
        Invoke("CallNext", 0.01f);
    }

    void CallNext()
    {
        if (lobbyPopupCallback != null) lobbyPopupCallback();
    }
}

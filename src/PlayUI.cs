/*
 * Holds references to the play-screen UI parts. Awake hides the weapon info and confirm windows.
 * Start takes a "ManaManager" object from the object pool unless the game is loading in-game.
 */
using UnityEngine;

public class PlayUI : MonoBehaviour
{
	public GameObject[] stopAndfastButtonObjs;
	
	public Material uiMat;

	public UICharacterSprite x2ButtonSprite;
	
	// mana gage objs
	public NumberSprite curManaSprite;
	public NumberSprite maxManaSprite;
	public HpThumbGageSprite manaTumbGageSprite;
	
	public NumberSprite ShowCharCount;
	public NumberSprite ShowCharMaxCount;
	public NumberSprite ShowGold;
	public NumberSprite ShowJewel;

	public GameObject stopUI;

	public GameObject weaponInformWindow;
	
	public GameObject autoSkipObj;

	public Transform timerTf;
	
	public ShowWaveInformItem showWaveInformItem;
	public MyDynamicStringSprite versionSprite;
	void OnDestroy()
	{
		// Only the reference is dropped; the material itself is not destroyed here.
		uiMat = null;
	}
	
	public PlayConfirmWindow confirmWindow;
	
	void Awake()
	{
		weaponInformWindow.SetActive(false);
		confirmWindow.gameObject.SetActive(false);
	}
	
	void Start()
	{
		if (! GameManager.Instance.isLoadingIngame)
		{
			ObjectPoolManager.Pop("ManaManager", Vector3.zero);
		}
	}
}

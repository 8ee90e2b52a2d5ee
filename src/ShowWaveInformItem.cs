/*
 * Rearranges a wave and monster counter panel for pvp by changing positions, scales and visibility
 * only; no counter values are set. The number and label sprites are moved and shrunk, and the
 * slash renderer and the max-wave number are hidden. The timer's background is resized, the play
 * UI's Upper/AutoSkip child is moved 1000 units up, and the fast-forward button passed in is
 * repositioned.
 */
using UnityEngine;

public class ShowWaveInformItem : MonoBehaviour
{
	//	변수 선언부 ================================================================================

	//	에디터 지정 요소 ===========================================================================
	public Transform stageLevelSlashTf;
	public MyColorSprite monSlashSprite;
	public MyColorSprite waveStrSprite;
	public NumberSprite curWaveNumSprite;
	public NumberSprite maxWaveNumSprite;
	public NumberSprite curMonNumSprite;
	public NumberSprite maxMonNumSprite;
	public TimerSprite timerSprite;

	//	함수 정의부 ================================================================================

	/// <summary>
	/// pvp 정보로 변경합니다.
	/// </summary>
	public void SetToPvp(Transform fastForwardButtonTf)
	{
		transform.localPosition = new Vector3(-2.8f, 18.5f); 

		curMonNumSprite.transform.localPosition = new Vector3(-2.8f, 0); 
		curMonNumSprite.Scale = Vector2.one * 0.5f;
		monSlashSprite.Scale = Vector2.one * 0.5f;
		maxMonNumSprite.transform.localPosition = new Vector3(2.8f, 0);
		maxMonNumSprite.Scale = Vector2.one * 0.5f;

		waveStrSprite.transform.localPosition = new Vector3(-1, -3.08f); 
		waveStrSprite.Scale = new Vector2(0.62f, 0.5f);


		stageLevelSlashTf.localPosition = new Vector3(2.8f, -2.53f);
		stageLevelSlashTf.GetComponent<Renderer>().enabled = false;
		
		curWaveNumSprite.transform.localPosition = Vector3.zero;
		curWaveNumSprite.Scale = Vector3.one * 0.6f;
		maxWaveNumSprite.gameObject.SetActive(false);

		Transform timerBg = timerSprite.transform.parent;
		timerBg.localPosition = new Vector3(6.6f, -2.762f);
		timerSprite.Scale = Vector3.one * 0.4f;
		// GetComponentInChildren can return the timer parent itself. Refresh is called after its
		// scale is changed.
		MySprite bg = timerBg.GetComponentInChildren<MySprite>();
		bg.scale = Vector3.one * 0.5f;
		bg.Refresh();
		// Needs the Upper and AutoSkip children to exist, since FindChild results are used without
		// a check.
		PlayManager.Instance.playUI.transform.FindChild("Upper").FindChild("AutoSkip").position = Vector3.up * 1000;

		// The final local position is (0, 23.5, 0), that is, 13.5 plus 10 upward.
		fastForwardButtonTf.transform.localPosition = new Vector3(0, 13.5f, 0) + (Vector3.up * 10f);
	}
}

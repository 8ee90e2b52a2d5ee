/*
 * Runs two one-time dialogue chains in the lobby, gated by the Tuto36_AD and Tuto36_PD PlayerPrefs
 * flags. Awake creates a hidden ConversationBox. Start then plays the arrival chain or clears the
 * pause confirmation, and it hooks clickAction while the stage-entry chain is pending. Each step
 * names the next one as a string, so a chain advances one line per method until Conversation12 or
 * Conversation31 stores its flag. Midway through the stage-entry chain, a coroutine freezes game
 * time and holds clicks for 90 frames before the dialogue resumes.
 */
using UnityEngine;
using System.Collections;

public class Tuto36 : MonoBehaviour{

	private ConversationBox _conversationBox;

	/// <summary>
	/// The static click event would otherwise keep a handler bound to this destroyed component.
	/// </summary>
	void OnDestroy(){
		_conversationBox = null;
		UIEventTrigger.clickAction -= this.EnterStage2;
	}

	void Awake(){
		// Spawned far off-screen at one sixteenth scale, with its content hidden until a line is
		// shown.
		GameObject t = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, Vector3.right * 4000f, Vector3.one * 0.0625f);
		_conversationBox = t.GetComponent<ConversationBox> ();
		_conversationBox.objs.SetActive (false);
	}


	void Start(){
		// 0, or a missing key, means the arrival chain is unfinished; only Conversation12 writes
		// 1.
		if (PlayerPrefs.GetInt ("Tuto36_AD", 0) <= 0) {
			LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/lightStep") as AudioClip);
			_conversationBox.ShowConversationBox (1001, "궁의 수호자여! 경솔한 행동은 삼가라!", this, "Conversation1");
		} else if(LobbyManager.Instance != null) {
			LobbyManager.Instance.PauseConfirm = false;
		}
		// Until Conversation31 writes 1, the hook is added again on every Start.
		if (PlayerPrefs.GetInt ("Tuto36_PD",0) <= 0) {
			UIEventTrigger.clickAction += this.EnterStage2;
		}
	}

	public void Conversation1(GameObject go){
		_conversationBox.ShowConversationBox (1004, "이미 저쪽에서 저희를 눈치 챈것 같아요. 이곳까지 온 이상 구해줘야 할 것 같네요.", this, "Conversation2");
	}

	public void Conversation2(GameObject go){
		_conversationBox.ShowConversationBox (1005, "죄송합니다.\n하지만 두고갈 수는 없었습니다..", this, "Conversation3");
	}

	public void Conversation3(GameObject go){
		_conversationBox.ShowConversationBox (1002, "어째서 그렇게 집착하는 것인가, 엘프?", this, "Conversation4");
	}

	public void Conversation4(GameObject go){
		_conversationBox.ShowConversationBox (1005, "그게...", this, "Conversation6");
	}

	public void Conversation6(GameObject go){
		_conversationBox.ShowConversationBox (1000, "설마 새끼니까 귀여울 것 같아서 목숨을 걸었던 걸까? 아마 아닐거야. 그건 아니라고 해줘.", this, "Conversation7");
	}

	public void Conversation7(GameObject go){
		_conversationBox.ShowConversationBox (1005, "아..아닙니다!\n드래곤은 엘프들과 우호적인 존재들이라고 들었고.. 아직 새끼이기도 하고.. 아니 새끼라서 구하자는 건 아니지만...", this, "Conversation8");
	}

	public void Conversation8(GameObject go){
		_conversationBox.ShowConversationBox (1003, "언니.. 얼굴.. 빨개..", this, "Conversation9");
	}

	public void Conversation9(GameObject go){
		_conversationBox.ShowConversationBox (1005, "...", this, "Conversation10");
	}

	public void Conversation10(GameObject go){
		_conversationBox.ShowConversationBox (1001, "이유는 저 드래곤을 구한 뒤에 듣도록 하겠다. 이미 알 것 같지만.", this, "Conversation11");
	}

	public void Conversation11(GameObject go){
		// Passes 45 and a ConversationType that differs from the one Conversation27 uses.
		_conversationBox.ShowConversationBox (1004, "서두르죠! 드래곤이 고통받고 있습니다.", this, "Conversation12", 45, ConversationBox.ConversationType.strongLeftIller);
	}

	public void Conversation12(GameObject go){
		// End of the arrival chain: it clears the pause confirmation, marks the chain seen and
		// switches back to the lobby track.
		if(LobbyManager.Instance != null) {
			LobbyManager.Instance.PauseConfirm = false;
		}
		PlayerPrefs.SetInt ("Tuto36_AD",1);
		LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);
	}

	/// <summary>
	/// Same gate as the arrival hook elsewhere. isOk is always true here; too few hearts keeps the
	/// hook for the next try, and a valid start unsubscribes before the stage check. The music is
	/// switched again because the arrival chain ends on the lobby track.
	/// </summary>
	private void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args){
		isOk = true;
		if(methodName.CompareTo("OnGameStart") == 0){
			if (PlayerData.Instance.heart.IsCantUse (StageInformLobby.Instance.stageWindow.stageItem.needHearts)) {
				return;
			}
			UIEventTrigger.clickAction -= this.EnterStage2;
			if(SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)){
				if(_conversationBox == null){
					_conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;
				}
				LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/lightStep") as AudioClip);
				_conversationBox.ShowConversationBox (1005, "(역시 귀여워!)", this, "Conversation20");		
			}
		}
	}

	public void Conversation20(GameObject go){
		_conversationBox.ShowConversationBox (1001, "..표정을 보니 알만하군.", this, "Conversation21");
	}

	public void Conversation21(GameObject go){
		_conversationBox.ShowConversationBox (1000, "드래곤이 저렇게 작아도 되는거야?", this, "Conversation22");
	}

	public void Conversation22(GameObject go){
		_conversationBox.ShowConversationBox (1002, "유아기때는 다른 동물들과 다를바 없지.\n서둘러라! 새끼용의 마력이 얼마 남지 않았다.", this, "Conversation23");
	}

	public void Conversation23(GameObject go){
		_conversationBox.ShowConversationBox (1006, "그런데 여기 바닥이 조금 이상한데?!", this, "Conversation24");
	}

	public void Conversation24(GameObject go){
		_conversationBox.ShowConversationBox (1004, "몇몇 마력이 강한 존재들은 주변 지형에 변화를 주기도 해요.", this, "Conversation25");
	}

	public void Conversation25(GameObject go){
		_conversationBox.ShowConversationBox (1007, "주변. 지형. 환경. 이용한. 전투. 배워. LESSON START.", this, "Conversation26");
	}

	public void Conversation26(GameObject go){
		_conversationBox.ShowConversationBox (1003, "저기.. 큰.. 몬스터가.. 드래곤..때리려고..해..", this, "Conversation27");
	}

	public void Conversation27(GameObject go){
		_conversationBox.ShowConversationBox (1005, "!!!", this, "Conversation28", 45, ConversationBox.ConversationType.strongText_LeftIller);
	}

	public void Conversation28(GameObject go){
		// A coroutine is needed because the pause spans many frames, while this method returns at
		// once.
		StartCoroutine(Conversation29());
	}

	IEnumerator Conversation29(){
		// With timeScale at 0, time-scaled updates stop, but yield return null still resumes once
		// per rendered frame, so the wait still ends; at 60 frames per second, 90 frames last
		// about 1.5 seconds.
		Time.timeScale = 0f;
		// While this handler is subscribed, every click is reported with isOk set to false.
		UIEventTrigger.clickAction += DontClickAnything;
		int i = 0;
		while(i < 90){
			yield return null;
			++i;
		}
		// Speed is restored and the blocker removed before the next line is shown, so that line
		// can be advanced.
		Time.timeScale = 1f;
		UIEventTrigger.clickAction -= DontClickAnything;
		_conversationBox.ShowConversationBox (1006, "이봐! 아프지도 않은 화살은 뭐하러 날리는 거야!", this, "Conversation30");
	}

	public void Conversation30(GameObject go){
		_conversationBox.ShowConversationBox (1001, "정말 못말리겠군. 이쪽으로 몰려 온다! 전투준비를!", this, "Conversation31");
	}

	public void Conversation31(GameObject go){
		// Final step: once 1 is stored, Start stops hooking clicks.
		PlayerPrefs.SetInt ("Tuto36_PD",1);
	}

	/// <summary>
	/// Added only for the duration of the Conversation29 pause.
	/// </summary>
	private void DontClickAnything(ref bool isOk, string methodName, object[] args){
		isOk = false;
	}
}

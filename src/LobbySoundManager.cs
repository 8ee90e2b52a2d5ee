/*
 * Plays the lobby's background music and sound effects, with the two volumes kept in PlayerPrefs.
 * On start it applies the saved volumes, waits until the asset bundle data is ready, and requests
 * the effect clips from asset bundles, with callbacks filling the clip fields. It then starts the
 * music, loading the lobby track first if no clip was assigned. Callers reach the single scene
 * instance through Instance. Changing music fades the current track out frame by frame before
 * switching.
 */
using System.Collections;
using UnityEngine;
using AssetBundles;

public class LobbySoundManager : MonoBehaviour {
	private static LobbySoundManager _instance;

	public static LobbySoundManager Instance {
		get {
			// The first access searches the loaded scene and caches the result; if no
			// LobbySoundManager exists, callers get null and the search repeats on the next
			// access.
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(LobbySoundManager)) as LobbySoundManager;

				if (_instance == null) {
					return null;
				}
			}

			return _instance;
		}
	}

	private AudioClip _clickClip;
	private AudioClip _successClip;
	private AudioClip _failClip;
	private AudioClip _collectClip;

	public AudioSource bgmAudio;
	public AudioSource seAudio;
	private void OnDestroy(){
		Destroy (_instance);
		DestroyLink.Play (this);
	}
	private IEnumerator Start() {
		// Passing the stored volumes through the setters applies them to both sources before
		// playback; bgmAudio must be assigned, as SetVolume_BGM does not check it for null.
		SetVolume_SE(PlayerPrefs.GetFloat("volumeSE", 1f));
		SetVolume_BGM(PlayerPrefs.GetFloat("volumeBGM", 1f));
		// Only the wait for bundle data is awaited, so the effect clip loads may still be pending
		// when the music starts.
		yield return StartCoroutine(WaitAssetBundleManagerInitialize());
		if(bgmAudio.clip==null){
			AssetBundleManager.LoadAsset<AudioClip> ("soundBGM_lobbyBGM2", (clip) => {
				bgmAudio.clip = clip;
				bgmAudio.Play();
			});
		}else{
			bgmAudio.Play();
		}
	}

	private IEnumerator WaitAssetBundleManagerInitialize(){
		while (AssetBundleDatas.IsSetDictionary == false) {
			yield return null;
		}
		// Until each callback runs, its field stays null, so an early Play...Sound call passes a
		// null clip.
		AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_click", (clip) => {
			_clickClip = clip;
		});
		AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_success", (clip) => {
			_successClip = clip;
		});
		AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_fail", (clip) => {
			_failClip = clip;
		});
		AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_collect", (clip) => {
			_collectClip = clip;
		});
	}
		
	/// <summary>
	/// SEのボリュームを変更
	/// </summary>
	public void SetVolume_SE(float value){
		PlayerPrefs.SetFloat ("volumeSE", value);
		if (seAudio != null) {
			seAudio.volume = value;
		}
	}

	/// <summary>
	/// BGMのボリュームを変更
	/// </summary>
	public void SetVolume_BGM(float value){
		PlayerPrefs.SetFloat ("volumeBGM", value);
		bgmAudio.volume = value;
	}

	/// <summary>
	/// アイテムゲット
	/// </summary>
	public void PlayCollectSound(){
		if (seAudio != null) {
			seAudio.PlayOneShot (_collectClip);
		}
	}

	/// <summary>
	/// ボタンのクリック音
	/// </summary>
	public void PlayClickSound(){
		if (seAudio != null) {
			seAudio.PlayOneShot (_clickClip);
		}
	}

	/// <summary>
	/// 成功
	/// </summary>
	public void PlaySuccessSound(){
		if (seAudio != null) {
			seAudio.PlayOneShot (_successClip);
		}
	}

	/// <summary>
	/// 失敗
	/// </summary>
	public void PlayFailSound(){
		if (seAudio != null) {
			seAudio.PlayOneShot (_failClip);
		}
	}

	/// <summary>
	/// ステージクリア・失敗
	/// </summary>
	/// <param name="isClear">クリアしたかどうか</param>
	public void PlayStageSound(bool isClear){
		if (seAudio == null) {
			return;
		}
		if(isClear){
			//クリア時
			AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_gameClear", (clip) => {
				seAudio.PlayOneShot (clip);
			});
		}else{
			//ゲームオーバー
			AssetBundleManager.LoadAsset<AudioClip> ("soundLobby_gameOver", (clip) => {
				seAudio.PlayOneShot (clip);
			});
		}
	}

	/// <summary>
	/// BGM変更
	/// </summary>
	public void ChangeBGM(AudioClip ac)
	{
		StartCoroutine (_ChangeBGM (ac, 60));
	}
	/// <summary>
	/// BGM変更（2秒）
	/// </summary>
	public void ChangeBGM2sec(AudioClip ac)
	{
		StartCoroutine (_ChangeBGM (ac, 120));
	}

	/// <summary>
	/// BGM変更
	/// </summary>
	/// <param name="ac">Ac.</param>
	/// <param name="frame">Frame.</param>
	private IEnumerator _ChangeBGM(AudioClip ac,int frame){
		// The fade starts from the saved volume, not the source's current one. Example: 0.6 over
		// 60 frames gives val 0.01, so each frame lowers it by 0.01 to about 0; then the new clip
		// starts and volume + val * frame restores about 0.6.
		float volume = PlayerPrefs.GetFloat("volumeBGM", 1f);
		float val = volume / frame;

		for (int i = 0; i < frame; i++) {
			yield return null;

			volume -= val;
			bgmAudio.volume = volume;
		}
		bgmAudio.clip = ac;
		bgmAudio.Play ();
		bgmAudio.volume = volume + val * frame;
	}
}

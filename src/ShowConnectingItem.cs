/*
 * Shows a random character's animation while connecting, once that character's atlas has loaded.
 * Each id whose atlas arrives while the item is open is queued. ShutDown and OnDestroy hand queued
 * ids back through GetCharacAtlas with -1 as the first argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowConnectingItem : MonoBehaviour {
	public UISprite characSprite;
	public UISprite characSprite1;
	public UISpriteAnimation animation;
	public UISpriteAnimation animation1;

	private Queue<int> _newCharacIdQueue;

	private bool _isOpen;

	void Awake(){
		_newCharacIdQueue = new Queue<int> ();
	}

	void OnDestroy(){
		while (_newCharacIdQueue.Count > 0 && GameManager.Instance != null) {
			GameManager.Instance.GetCharacAtlas (-1, _newCharacIdQueue.Dequeue ());
		}
	}

	public void ShowConnecting(){
		if (PlayerData.Instance.ab_TextureCompressType == null) {
			return;
		}

		_isOpen = true;

		// The grade is 0 to 5, since the int Random.Range excludes 6; the +1 below makes charIdMax
		// reachable.
		int gradeNum = UnityEngine.Random.Range (0, 6);
		int charIdMin, charIdMax;
		GameManager.Instance.GetCharacGradeNumberMinMax (gradeNum, out charIdMin, out charIdMax);
		int charId = UnityEngine.Random.Range (charIdMin, charIdMax + 1);

		GameManager.Instance.GetCharacAtlas (charId, -1, (UIAtlas getAtlas) => {
			characSprite.atlas = getAtlas;
			characSprite1.atlas = getAtlas;
			// Sprite names are c, the id padded to three digits, then a; id 7 gives c007a.
			animation.namePrefix = "c" + charId.ToString ("000") + "a";
			animation1.namePrefix = animation.namePrefix;

			characSprite.transform.localScale = Vector3.one * 1.5f;
			characSprite1.transform.localScale = Vector3.one * 1.65f;

			// If ShutDown ran before the atlas arrived, the id is not queued and the item stays
			// hidden.
			if(_isOpen){
				_newCharacIdQueue.Enqueue (charId);
				gameObject.SetActive(true);
			}
		});
	}

	public void ShutDown(){
		_isOpen = false;

		// Only one queued id is handed back here; OnDestroy drains the rest.
		if (_newCharacIdQueue.Count > 0) {
			GameManager.Instance.GetCharacAtlas (-1, _newCharacIdQueue.Dequeue ());
		}
		gameObject.SetActive(false);
	}
}

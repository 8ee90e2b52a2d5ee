/*
 * At start, turns off story-zone joining, parks and hides the gambler if it exists, and adds 40 to
 * item_genLackOfUnitPercent when it exists.
 */
using UnityEngine;

public class Stage11_20 : MonoBehaviour {

	// Use this for initialization
	void Start () {

		EventManager.Instance.IsCanJoinStoryZone = false;
		
		if (PlayManager.Instance.gamblerTf != null) {
			PlayManager.Instance.gamblerTf.GetComponent<Character> ().myPos = Vector3.up * 1000f;
			PlayManager.Instance.gamblerTf.gameObject.SetActive (false);
		}

		if (PlayManager.Instance.item_genLackOfUnitPercent != null) {
			PlayManager.Instance.item_genLackOfUnitPercent.Value += 40;
		}

	}
}

/*
 * On start, moves the gambler character 1000 units up and hides it, and raises
 * item_genLackOfUnitPercent by 30 when it exists.
 */
using UnityEngine;

public class Stage22_30 : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		if (PlayManager.Instance.gamblerTf != null)
		{
			PlayManager.Instance.gamblerTf.GetComponent<Character>().myPos = Vector3.up * 1000;
			PlayManager.Instance.gamblerTf.gameObject.SetActive(false);
		}
		if (PlayManager.Instance.item_genLackOfUnitPercent != null)
		{
			PlayManager.Instance.item_genLackOfUnitPercent.Value += 30f;
		}
	}
}

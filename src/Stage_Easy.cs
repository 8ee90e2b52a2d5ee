using UnityEngine;

/// <summary>
/// Raises this stage's chance of generating a unit when units are lacking.
/// </summary>
public class Stage_Easy : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
		// Adds 40 to the current value each time this component starts.
		PlayManager.Instance.item_genLackOfUnitPercent.Value += 40f;
	}
}

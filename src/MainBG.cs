/*
 * Holds background references and hides every story and inventory camera follower object on Awake.
 */
using UnityEngine;

public class MainBG : MonoBehaviour {
	
	public GameObject[] storyCamFollower;
	public GameObject[] inventoryCamFollower;
	
	public GameObject inventoryZoneObj;
	
	public Material bgMat;
	
	void Awake()
	{
		foreach(GameObject go in storyCamFollower)
			go.SetActive(false);
		
		foreach(GameObject go in inventoryCamFollower)
			go.SetActive(false);
	}
}

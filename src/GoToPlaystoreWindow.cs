/*
 * Shows a popup whose skip button appears only when isCompulsion is false, placing OK at x -148
 * and skip at x 148; otherwise skip is hidden and OK is centred at x 0.
 */
using UnityEngine;

public class GoToPlaystoreWindow : MonoBehaviour
{
	public GameObject okButton;
	public GameObject skipButton;
	
	public void Show(bool isCompulsion)
	{
		if(isCompulsion)
		{			
			skipButton.SetActive(false);
			Vector3 pos = okButton.transform.localPosition;
			pos.x = 0;
			okButton.transform.localPosition = pos;
		}
		else
		{			
			skipButton.SetActive(true);
			Vector3 pos = okButton.transform.localPosition;
			pos.x = -148;
			okButton.transform.localPosition = pos;
			
			pos = skipButton.transform.localPosition;
			pos.x = 148;
			skipButton.transform.localPosition = pos;
		}

		gameObject.SetActive(true);
	}
}

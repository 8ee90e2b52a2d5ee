/*
 * Enables the start button only while both terms checkboxes are on, turning its widgets white and
 * its collider on, and otherwise grays them out. Pressing it starts the title receiver's intro
 * once and hides this window.
 */
using UnityEngine;

public class AccessTermsWindow : MonoBehaviour
{
	bool[] isOns;

	public BoxCollider collider;
	public UIWidget[] startWidgets;

	bool _isStarted;

	private void Awake()
	{
		isOns = new bool[2];
	}

	public void OnReLogin()
	{
        OBROVELPlatformManager.Instance.Logout();
	}

	public void OnCheck(int idx, bool isOn)
	{
		// idx must be 0 or 1, since the array is sized to two in Awake.
		isOns[idx] = isOn;
		if(isOns[0] && isOns[1])
		{
			for(int i=0; i<startWidgets.Length; i++)
			{
				startWidgets[i].color = Color.white;
			}
			collider.enabled = true;
		}
		else
		{
			for(int i=0; i<startWidgets.Length; i++)
			{
				startWidgets[i].color = Color.gray;
			}
			collider.enabled = false;
		}
	}

	public void OnStart()
	{
		if(_isStarted) return;
		_isStarted = true;
		TitleEventReceiver.Instance.OnGoToIntro();
		gameObject.SetActive(false);
	}
}

/*
 * Shows a network error message on this object and activates it. Known codes map to fixed
 * localization keys, and any other code is formatted into a generic message.
 */
using UnityEngine;

public class NetworkInform : MonoBehaviour {
	public UILabel informLabel;

	public void ShowUnConnect(int errCode){
		switch (errCode) {
		case 0:
			informLabel.text = Localization.Get ("@NetworkErrorMessage0");
			break;
		case 302:
			informLabel.text = Localization.Get("@YouAreBlacklist");
			break;
		case 10001:
			informLabel.text = Localization.Get ("@NetworkErrorMessage1");
			break;
		case 10002:
			informLabel.text = Localization.Get ("@NetworkErrorMessage2");
			break;
		case 10003:
			informLabel.text = Localization.Get ("@NetworkErrorMessage3");
			break;
		case 10004:
			informLabel.text = Localization.Get ("@NetworkErrorMessage4");
			break;
		case 10005:
			informLabel.text = Localization.Get ("@NetworkErrorMessage5");
			break;
		case 10006:
			informLabel.text = Localization.Get ("@NetworkErrorMessage6");
			break;
		default:
			// For example, code 500 is inserted into the @NetworkErrorMessage format.
			informLabel.text = string.Format (Localization.Get("@NetworkErrorMessage"), errCode);
			break;
		}
		gameObject.SetActive (true);
	}

	public void ShowErrorMsg(string str){
		// Shows a ready-made message as it is.
		informLabel.text = str;
		gameObject.SetActive (true);
	}
}

/*
 * Shows the login buttons, records the chosen type on PlayerData.Instance and hides the window;
 * the Google and GameCenter choices are also saved under "loginType". PlayerData.Instance must
 * exist before any press.
 */
using UnityEngine;

public class SelectLogintypeWindow : MonoBehaviour
{
    public GameObject loginButton_Google;
    public GameObject loginButton_GameCenter;
    public GameObject loginButton_Guest;

    private void Awake()
    {
        loginButton_Google.SetActive(true);
        loginButton_GameCenter.SetActive(false);

        loginButton_Google.transform.localPosition = Vector3.up * 75;
        loginButton_Guest.transform.localPosition = Vector3.down * 75;
    }

    public void OnLogin_Google()
    {
        PlayerData.Instance.userLoginType = UserLoginType.google;
        PlayerPrefs.SetInt("loginType", (int)UserLoginType.google);

        gameObject.SetActive(false);
    }

    public void OnLogin_Guest()
    {
        // Guest is not written to PlayerPrefs, so an earlier saved type stays.
        PlayerData.Instance.userLoginType = UserLoginType.guest;
        gameObject.SetActive(false);
    }

    public void OnLogin_GameCenter()
    {
        PlayerData.Instance.userLoginType = UserLoginType.gamecenter;
        PlayerPrefs.SetInt("loginType", (int)UserLoginType.gamecenter);

        gameObject.SetActive(false);
    }

}

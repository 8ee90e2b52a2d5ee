/*
 * Pausing overlay for connection trouble that counts down to a deadline and then ends the game.
 * The result is a loss when started from ShowReqInternet and a win when started from
 * ShowUserDisconnect. Shutdown resumes play and hides the overlay.
 */
using UnityEngine;
using System.Collections;

public class WaitUI : MonoBehaviour
{
    public MyDynamicStringSprite informLabel;
    public MyDynamicStringSprite restTimeLabel;

    public void ShowReqInternet(float gameOverTime)
    {
        // Ignored while the overlay is already showing or after the game has ended, so only one
        // countdown runs.
        if (this.gameObject.activeSelf || PlayManager.Instance.IsGameEnd)
            return;

        this.gameObject.SetActive(true);
        informLabel.text = "인터넷 연결이 불안정합니다.\n제한 시간이 지나면 패배합니다.";
        restTimeLabel.TextColor = Color.red;
        PlayManager.Instance.PauseGame();

        // The time is an absolute Time.unscaledTime deadline, not a duration.
        StartCoroutine(_ShowTimer(gameOverTime, false));
    }

    public void ShowUserDisconnect(float gameWinTime)
    {
        if (this.gameObject.activeSelf || PlayManager.Instance.IsGameEnd)
            return;

        this.gameObject.SetActive(true);
        informLabel.text = "상대방 연결을 기다리는 중입니다.\n제한 시간이 지나면 승리합니다.";
        restTimeLabel.TextColor = Color.green;
        PlayManager.Instance.PauseGame();

        StartCoroutine(_ShowTimer(gameWinTime, true));
    }

    public void Shutdown()
    {
        if (!this.gameObject.activeSelf)
            return;

        PlayManager.Instance.ResumeGame();
        // Deactivating the object also stops _ShowTimer, so an early Shutdown prevents GameOver.
        this.gameObject.SetActive(false);
    }

    IEnumerator _ShowTimer(float targetTime, bool isWin)
    {
        string preShowStr = string.Empty;
        string showStr;
        float restTime;
        while (0 < (restTime = targetTime - Time.unscaledTime))
        {
            // Seconds are rounded to two digits, so 7.6 left shows "00:08". The label is rewritten
            // only when this text changes.
            showStr = ("00:" + restTime.ToString("00"));
            if(string.Compare(preShowStr, showStr) != 0)
            {
                preShowStr = showStr;
                restTimeLabel.Text = preShowStr;
            }
            yield return null;
        }
        PlayManager.Instance.GameOver(isWin);
        Shutdown();
    }
}

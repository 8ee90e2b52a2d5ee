/*
 * Shows a loading tip, then activates the tip sprite and label. Index 9 and above maps to the
 * fixed key idx+7 (so 9 gives @LoadingMsg16), and lower indexes pick a random message 0–18. The
 * label changes only when that key exists.
 */
using UnityEngine;

public class LoadingManager : Singleton<LoadingManager>
{
    public UILabel informLabel;
    public UISprite tipsprite;

    public void LoadingTipText(int idx)
    {        
        if (idx >= 9) // 인장부터.
        {
            int additionValue = idx + 7;

            if (Localization.Exists("@LoadingMsg" + additionValue))
                informLabel.text = Localization.Get("@LoadingMsg" + additionValue);
        }
        else
        {
            int result = UnityEngine.Random.Range(0, 19);
            if (Localization.Exists("@LoadingMsg" + result))
                informLabel.text = Localization.Get("@LoadingMsg" + result);
            
        }

        tipsprite.gameObject.SetActive(true);
        informLabel.gameObject.SetActive(true);
    }
}
